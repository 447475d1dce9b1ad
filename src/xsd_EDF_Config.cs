using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.telvitia.net")]
[GeneratedCode("xsd", "2.0.50727.3038")]
[DebuggerStepThrough]
public class xsd_ct_GarageSlot
{
		private xsd_ct_PropertyInfo[] propertyField;
		private string idField;
		private int costField;
		private bool countBasedField;
		private string iconIdField;
		private string iconSilhouetteIdField;
		private string localizationKeyField;
		private string property1Field;
		private string property2Field;
		private string localizationKeyProperty1Field;
		private string localizationKeyProperty2Field;

		public xsd_ct_GarageSlot ()
		{
				countBasedField = false;
				property2Field = string.Empty;
				localizationKeyProperty2Field = string.Empty;
		}

		[XmlElement("Property")]
		public xsd_ct_PropertyInfo[] Property {
				get { return propertyField; }
				set { propertyField = value; }
		}

		[XmlAttribute]
		public string Id {
				get { return idField; }
				set { idField = value; }
		}

		[XmlAttribute]
		public int Cost {
				get { return costField; }
				set { costField = value; }
		}

		[XmlAttribute]
		[DefaultValue(false)]
		public bool CountBased {
				get { return countBasedField; }
				set { countBasedField = value; }
		}

		[XmlAttribute]
		public string IconId {
				get { return iconIdField; }
				set { iconIdField = value; }
		}

		[XmlAttribute]
		public string IconSilhouetteId {
				get { return iconSilhouetteIdField; }
				set { iconSilhouetteIdField = value; }
		}

		[XmlAttribute]
		public string LocalizationKey {
				get { return localizationKeyField; }
				set { localizationKeyField = value; }
		}

		[XmlAttribute]
		public string Property1 {
				get { return property1Field; }
				set { property1Field = value; }
		}

		[XmlAttribute]
		[DefaultValue("")]
		public string Property2 {
				get { return property2Field; }
				set { property2Field = value; }
		}

		[XmlAttribute]
		public string LocalizationKeyProperty1 {
				get { return localizationKeyProperty1Field; }
				set { localizationKeyProperty1Field = value; }
		}

		[DefaultValue("")]
		[XmlAttribute]
		public string LocalizationKeyProperty2 {
				get { return localizationKeyProperty2Field; }
				set { localizationKeyProperty2Field = value; }
		}
}

[Serializable]
[GeneratedCode("xsd", "2.0.50727.3038")]
[XmlType(AnonymousType = true, Namespace = "http://www.telvitia.net")]
[XmlRoot(Namespace = "http://www.telvitia.net", IsNullable = false)]
[DebuggerStepThrough]
[DesignerCategory("code")]
public class xsd_EDF_Config
{
		private xsd_ct_WorldInfo[] worldInfoField;
		private xsd_ct_Equipment[] weaponPrimaryField;
		private xsd_ct_Equipment[] weaponSecondaryField;
		private xsd_ct_Equipment[] itemField;
		private xsd_ct_Equipment[] shieldField;
		private string[] transactionField;
		private string playerNameField;
		private int creditsField;
		private bool showStoryField;
		private bool showGarageHelpField;
		private bool showInGameHelpField;
		private float musicVolumeField;
		private float soundVolumeField;
		private string resolutionField;
		private string languageField;
		private string controlsField;
		private string selectedWorldField;
		private string weaponPrimarySelectedField;
		private string weaponPrimarySlot_1Field;
		private string weaponPrimarySlot_2Field;
		private string weaponPrimarySlot_3Field;
		private string weaponSecondarySlotLeft_1Field;
		private string weaponSecondarySlotLeft_2Field;
		private string weaponSecondarySlotRight_1Field;
		private string weaponSecondarySlotRight_2Field;
		private string itemSlot_1Field;
		private string itemSlot_2Field;
		private string shieldSlotField;

		public xsd_EDF_Config ()
		{
				playerNameField = string.Empty;
				creditsField = 0;
				showStoryField = true;
				showGarageHelpField = true;
				showInGameHelpField = true;
				musicVolumeField = 1f;
				soundVolumeField = 1f;
				resolutionField = string.Empty;
				languageField = "English";
				controlsField = "menu_settings_controls_analog_right";
				selectedWorldField = string.Empty;
				weaponPrimarySelectedField = string.Empty;
				weaponPrimarySlot_1Field = string.Empty;
				weaponPrimarySlot_2Field = string.Empty;
				weaponPrimarySlot_3Field = string.Empty;
				weaponSecondarySlotLeft_1Field = string.Empty;
				weaponSecondarySlotLeft_2Field = string.Empty;
				weaponSecondarySlotRight_1Field = string.Empty;
				weaponSecondarySlotRight_2Field = string.Empty;
				itemSlot_1Field = string.Empty;
				itemSlot_2Field = string.Empty;
				shieldSlotField = string.Empty;
		}

		[XmlElement("WorldInfo")]
		public xsd_ct_WorldInfo[] WorldInfo {
				get { return worldInfoField; }
				set { worldInfoField = value; }
		}

		[XmlElement("WeaponPrimary")]
		public xsd_ct_Equipment[] WeaponPrimary {
				get { return weaponPrimaryField; }
				set { weaponPrimaryField = value; }
		}

		[XmlElement("WeaponSecondary")]
		public xsd_ct_Equipment[] WeaponSecondary {
				get { return weaponSecondaryField; }
				set { weaponSecondaryField = value; }
		}

		[XmlElement("Item")]
		public xsd_ct_Equipment[] Item {
				get { return itemField; }
				set { itemField = value; }
		}

		[XmlElement("Shield")]
		public xsd_ct_Equipment[] Shield {
				get { return shieldField; }
				set { shieldField = value; }
		}

		[XmlElement("Transaction")]
		public string[] Transaction {
				get { return transactionField; }
				set { transactionField = value; }
		}

		[DefaultValue("")]
		[XmlAttribute]
		public string PlayerName {
				get { return playerNameField; }
				set { playerNameField = value; }
		}

		[XmlAttribute]
		[DefaultValue(0)]
		public int Credits {
				get { return creditsField; }
				set { creditsField = value; }
		}

		[DefaultValue(true)]
		[XmlAttribute]
		public bool ShowStory {
				get { return showStoryField; }
				set { showStoryField = value; }
		}

		[DefaultValue(true)]
		[XmlAttribute]
		public bool ShowGarageHelp {
				get { return showGarageHelpField; }
				set { showGarageHelpField = value; }
		}

		[DefaultValue(true)]
		[XmlAttribute]
		public bool ShowInGameHelp {
				get { return showInGameHelpField; }
				set { showInGameHelpField = value; }
		}

		[DefaultValue(typeof(float), "1")]
		[XmlAttribute]
		public float MusicVolume {
				get { return musicVolumeField; }
				set { musicVolumeField = value; }
		}

		[XmlAttribute]
		[DefaultValue(typeof(float), "1")]
		public float SoundVolume {
				get { return soundVolumeField; }
				set { soundVolumeField = value; }
		}

		[XmlAttribute]
		[DefaultValue("")]
		public string Resolution {
				get { return resolutionField; }
				set { resolutionField = value; }
		}

		[DefaultValue("English")]
		[XmlAttribute]
		public string Language {
				get { return languageField; }
				set { languageField = value; }
		}

		[XmlAttribute]
		[DefaultValue("menu_settings_controls_analog_right")]
		public string Controls {
				get { return controlsField; }
				set { controlsField = value; }
		}

		[XmlAttribute]
		[DefaultValue("")]
		public string SelectedWorld {
				get { return selectedWorldField; }
				set { selectedWorldField = value; }
		}

		[XmlAttribute]
		[DefaultValue("")]
		public string WeaponPrimarySelected {
				get { return weaponPrimarySelectedField; }
				set { weaponPrimarySelectedField = value; }
		}

		[XmlAttribute]
		[DefaultValue("")]
		public string WeaponPrimarySlot_1 {
				get { return weaponPrimarySlot_1Field; }
				set { weaponPrimarySlot_1Field = value; }
		}

		[DefaultValue("")]
		[XmlAttribute]
		public string WeaponPrimarySlot_2 {
				get { return weaponPrimarySlot_2Field; }
				set { weaponPrimarySlot_2Field = value; }
		}

		[DefaultValue("")]
		[XmlAttribute]
		public string WeaponPrimarySlot_3 {
				get { return weaponPrimarySlot_3Field; }
				set { weaponPrimarySlot_3Field = value; }
		}

		[XmlAttribute]
		[DefaultValue("")]
		public string WeaponSecondarySlotLeft_1 {
				get { return weaponSecondarySlotLeft_1Field; }
				set { weaponSecondarySlotLeft_1Field = value; }
		}

		[DefaultValue("")]
		[XmlAttribute]
		public string WeaponSecondarySlotLeft_2 {
				get { return weaponSecondarySlotLeft_2Field; }
				set { weaponSecondarySlotLeft_2Field = value; }
		}

		[XmlAttribute]
		[DefaultValue("")]
		public string WeaponSecondarySlotRight_1 {
				get { return weaponSecondarySlotRight_1Field; }
				set { weaponSecondarySlotRight_1Field = value; }
		}

		[DefaultValue("")]
		[XmlAttribute]
		public string WeaponSecondarySlotRight_2 {
				get { return weaponSecondarySlotRight_2Field; }
				set { weaponSecondarySlotRight_2Field = value; }
		}

		[DefaultValue("")]
		[XmlAttribute]
		public string ItemSlot_1 {
				get { return itemSlot_1Field; }
				set { itemSlot_1Field = value; }
		}

		[XmlAttribute]
		[DefaultValue("")]
		public string ItemSlot_2 {
				get { return itemSlot_2Field; }
				set { itemSlot_2Field = value; }
		}

		[XmlAttribute]
		[DefaultValue("")]
		public string ShieldSlot {
				get { return shieldSlotField; }
				set { shieldSlotField = value; }
		}

		// The safe zone setting that SafeZoneManagerScript reads: off unless the save turns it on.
		[XmlAttribute]
		[DefaultValue(false)]
		public bool OverscanCompensation { get; set; }
}

[Serializable]
[XmlType(Namespace = "http://www.telvitia.net")]
[DesignerCategory("code")]
[DebuggerStepThrough]
[GeneratedCode("xsd", "2.0.50727.3038")]
public class xsd_ct_WorldInfo
{
		private xsd_ct_LevelInfo[] levelInfoField;
		private string referencesToField;
		private int lastOpenLevelField;
		private int selectedLevelField;

		public xsd_ct_WorldInfo ()
		{
				lastOpenLevelField = -1;
				selectedLevelField = -1;
		}

		[XmlElement("LevelInfo")]
		public xsd_ct_LevelInfo[] LevelInfo {
				get { return levelInfoField; }
				set { levelInfoField = value; }
		}

		[XmlAttribute]
		public string ReferencesTo {
				get { return referencesToField; }
				set { referencesToField = value; }
		}

		[XmlAttribute]
		[DefaultValue(-1)]
		public int LastOpenLevel {
				get { return lastOpenLevelField; }
				set { lastOpenLevelField = value; }
		}

		[DefaultValue(-1)]
		[XmlAttribute]
		public int SelectedLevel {
				get { return selectedLevelField; }
				set { selectedLevelField = value; }
		}
}

[Serializable]
[DesignerCategory("code")]
[DebuggerStepThrough]
[XmlType(Namespace = "http://www.telvitia.net")]
[GeneratedCode("xsd", "2.0.50727.3038")]
public class xsd_ct_LevelInfo
{
		private string referencesToField;
		private bool openField;
		private int highscoreField;
		private int highscorePreviousField;
		private DateTime highscoreDateField;
		private bool highscoreDateFieldSpecified;

		[XmlAttribute]
		public string ReferencesTo {
				get { return referencesToField; }
				set { referencesToField = value; }
		}

		[XmlAttribute]
		public bool Open {
				get { return openField; }
				set { openField = value; }
		}

		[XmlAttribute]
		public int Highscore {
				get { return highscoreField; }
				set { highscoreField = value; }
		}

		[XmlAttribute]
		public int HighscorePrevious {
				get { return highscorePreviousField; }
				set { highscorePreviousField = value; }
		}

		[XmlAttribute(DataType = "date")]
		public DateTime HighscoreDate {
				get { return highscoreDateField; }
				set { highscoreDateField = value; }
		}

		[XmlIgnore]
		public bool HighscoreDateSpecified {
				get { return highscoreDateFieldSpecified; }
				set { highscoreDateFieldSpecified = value; }
		}
}

[Serializable]
[XmlType(Namespace = "http://www.telvitia.net")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[GeneratedCode("xsd", "2.0.50727.3038")]
public class xsd_ct_Equipment
{
		private string idField;
		private bool availableField;
		private int property1Field;
		private int property2Field;
		private int numberField;

		public xsd_ct_Equipment ()
		{
				availableField = false;
				property1Field = -1;
				property2Field = -1;
				numberField = -1;
		}

		[XmlAttribute]
		public string Id {
				get { return idField; }
				set { idField = value; }
		}

		[DefaultValue(false)]
		[XmlAttribute]
		public bool Available {
				get { return availableField; }
				set { availableField = value; }
		}

		[DefaultValue(-1)]
		[XmlAttribute]
		public int Property1 {
				get { return property1Field; }
				set { property1Field = value; }
		}

		[DefaultValue(-1)]
		[XmlAttribute]
		public int Property2 {
				get { return property2Field; }
				set { property2Field = value; }
		}

		[DefaultValue(-1)]
		[XmlAttribute]
		public int Number {
				get { return numberField; }
				set { numberField = value; }
		}
}
