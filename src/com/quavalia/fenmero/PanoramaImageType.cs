namespace com.quavalia.fenmero
{
	/// <summary>
	/// Image of a saved panorama. The name is the file name (name + ".jpg") in the panorama folder.
	/// </summary>
	public enum PanoramaImageType
	{
		thumbnail,
		front,
		back,
		left,
		right,
		up,
		down,
	}
}
