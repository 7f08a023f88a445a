namespace com.quavalia.fenmero
{
	/// <summary>
	/// Download state shown by an item.
	/// </summary>
	public enum CachedStatus
	{
		Uncached,
		Downloading,
		Cached,
		Update,
	}
}
