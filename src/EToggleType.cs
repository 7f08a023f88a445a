/// <summary>
/// UIToggle groups of the list items. NGUI groups are global and 0 means no group, so the values
/// start above the groups 3 and 6 that some items set directly.
/// </summary>
public enum EToggleType
{
	EType_UIFurTab = 10,
	EType_UIFurMaterial,
	EType_UIColandtileitem,
	EType_UITopitem,
	EType_UIColandtilematerial,
	EType_UITopmaterial,
	EType_UIHomeFunction,
	EType_UISceneTab,
}
