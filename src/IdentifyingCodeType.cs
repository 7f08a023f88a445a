/// <summary>
/// Purpose of an SMS code; sent as the lower-case name ("register", "forget").
/// </summary>
public enum IdentifyingCodeType
{
	REGISTER,
	FORGET,
}
