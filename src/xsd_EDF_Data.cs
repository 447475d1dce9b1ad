[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.telvitia.net")]
[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.telvitia.net", IsNullable=false)]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class xsd_EDF_Data {
	
	private xsd_ct_WorldData[] worldDataField;
	
	private xsd_ct_GarageSlot[] equipmentField;
	
	private int initialCreditsField;
	
	public xsd_EDF_Data() {
		this.initialCreditsField = 0;
	}
	
	[System.Xml.Serialization.XmlElementAttribute("WorldData")]
	public xsd_ct_WorldData[] WorldData {
		get {
			return this.worldDataField;
		}
		set {
			this.worldDataField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute("Equipment")]
	public xsd_ct_GarageSlot[] Equipment {
		get {
			return this.equipmentField;
		}
		set {
			this.equipmentField = value;
		}
	}
	
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(0)]
	public int InitialCredits {
		get {
			return this.initialCreditsField;
		}
		set {
			this.initialCreditsField = value;
		}
	}
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvitia.net")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class xsd_ct_WorldData {
	
	private xsd_ct_LevelData[] levelDataField;
	
	private string idField;
	
	public xsd_ct_WorldData() {
	}
	
	[System.Xml.Serialization.XmlElementAttribute("LevelData")]
	public xsd_ct_LevelData[] LevelData {
		get {
			return this.levelDataField;
		}
		set {
			this.levelDataField = value;
		}
	}
	
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string Id {
		get {
			return this.idField;
		}
		set {
			this.idField = value;
		}
	}
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvitia.net")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class xsd_ct_LevelData {
	
	private string sceneNameField;
	
	private bool initiallyOpenField;
	
	private int scoreLimitStar_1Field;
	
	private int scoreLimitStar_2Field;
	
	private int scoreLimitStar_3Field;
	
	public xsd_ct_LevelData() {
		this.initiallyOpenField = false;
	}
	
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string SceneName {
		get {
			return this.sceneNameField;
		}
		set {
			this.sceneNameField = value;
		}
	}
	
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(false)]
	public bool InitiallyOpen {
		get {
			return this.initiallyOpenField;
		}
		set {
			this.initiallyOpenField = value;
		}
	}
	
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public int ScoreLimitStar_1 {
		get {
			return this.scoreLimitStar_1Field;
		}
		set {
			this.scoreLimitStar_1Field = value;
		}
	}
	
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public int ScoreLimitStar_2 {
		get {
			return this.scoreLimitStar_2Field;
		}
		set {
			this.scoreLimitStar_2Field = value;
		}
	}
	
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public int ScoreLimitStar_3 {
		get {
			return this.scoreLimitStar_3Field;
		}
		set {
			this.scoreLimitStar_3Field = value;
		}
	}
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvitia.net")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class xsd_ct_LevelUpInfo {
	
	private int valueField;
	
	private int costField;
	
	public xsd_ct_LevelUpInfo() {
	}
	
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public int Value {
		get {
			return this.valueField;
		}
		set {
			this.valueField = value;
		}
	}
	
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public int Cost {
		get {
			return this.costField;
		}
		set {
			this.costField = value;
		}
	}
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvitia.net")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class xsd_ct_PropertyInfo {
	
	private xsd_ct_LevelUpInfo[] levelField;
	
	private string nameField;
	
	public xsd_ct_PropertyInfo() {
		this.nameField = string.Empty;
	}
	
	[System.Xml.Serialization.XmlElementAttribute("Level")]
	public xsd_ct_LevelUpInfo[] Level {
		get {
			return this.levelField;
		}
		set {
			this.levelField = value;
		}
	}
	
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute("")]
	public string Name {
		get {
			return this.nameField;
		}
		set {
			this.nameField = value;
		}
	}
}
