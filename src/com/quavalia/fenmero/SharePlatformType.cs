namespace com.quavalia.fenmero
{
	/// <summary>
	/// Where something was shared to.
	/// </summary>
	public enum SharePlatformType
	{
		WechatFriend,
		WechatMoment,
		QQFriend,
		LocalAlbum,
	}
}
