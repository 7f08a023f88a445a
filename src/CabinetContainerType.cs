/// <summary>
/// Role of a cabinet container and its tab. Normal is the default, which tabs that are never
/// given a type keep.
/// </summary>
public enum CabinetContainerType
{
	Normal,
	COMPOSE,
	SLAVE,
	VISIABLE,
}
