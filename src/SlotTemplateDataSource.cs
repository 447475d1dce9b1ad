/// <summary>
/// Names of the list selector's slot objects (SlotSelectorScript): the slot root's name, the
/// format that numbers it ({0} = root, {1} = index) and the formats of its parts ({0} = the
/// numbered slot).
/// </summary>
[System.Serializable]
public class SlotTemplateDataSource
{
	public string m_slotChangeButtonRootGameObject = "SlotButton";
	public string m_propertyIndexFormat = "{0}_{1:00}";
	public string m_nameLabel = "{0}/Name";
	public string m_countLabel = "{0}/New";
	public string m_selected1Label = "{0}/Selected1";
	public string m_selected2Label = "{0}/Selected2";
	public string m_unitSprite = "{0}/Unit";
	public string m_infoIconSprite = "{0}/InfoIcon";
}
