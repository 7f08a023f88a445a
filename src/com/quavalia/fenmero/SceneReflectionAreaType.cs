namespace com.quavalia.fenmero
{
	/// <summary>
	/// Reflection area of a room's skybox. The lower-case name is the prefix of the skybox child's
	/// name, and the name itself is the key of a reflection item.
	/// </summary>
	public enum SceneReflectionAreaType
	{
		BOX,
		WALL,
		FLOOR,
		BJQ,
		DX,
		GLASS,
		LMZ,
	}
}
