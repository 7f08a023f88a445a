namespace com.quavalia.fenmero
{
	/// <summary>
	/// Kind of the signed-in account. The lower-case name is what LoginInfo.CurUserType holds.
	/// </summary>
	public enum UserType
	{
		USER,
		VISITOR,
	}
}
