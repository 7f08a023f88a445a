namespace com.quavalia.fenmero
{
	/// <summary>
	/// What a share carries: a local image file, an image URL or a web page URL.
	/// </summary>
	public enum ShareContentType
	{
		LocalImage,
		UrlImage,
		Url,
	}
}
