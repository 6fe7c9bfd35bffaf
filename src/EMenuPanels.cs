/// <summary>
/// Identifiers of the six menu panels, one value for each panel.
/// </summary>
public enum EMenuPanels
{
	Menu_Select,
	Menu_Build,
	Menu_Shop,
	Menu_Club,
	Menu_Upgrade,
	Menu_Options
}
