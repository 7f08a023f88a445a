namespace com.quavalia.fenmero
{
	/// <summary>
	/// Kind of a room area or part. The names are matched against scene object names and
	/// furniture type codes (a code starts with the name and "-"; for HANDLE_KNOB and SOFT_OUTFIT
	/// the code with "-" turned into "_" starts with the name), so they must stay exactly as they
	/// are. NONE is the fallback.
	/// </summary>
	public enum PavingAreaType
	{
		NONE,
		DDZ,
		QQZ,
		LMZ,
		TDD,
		GYG,
		GXGG,
		GJG,
		GDSG,
		GXG,
		GDG,
		GCBG,
		M,
		MGM,
		QQX,
		TDX,
		SOFT_OUTFIT,
		GLASS,
		HANDLE_KNOB,
		GM,
		GYH,
		GSG,
		GCG,
		DDX,
		QYX,
		GXT,
		GMK,
		GMB,
		GX,
		LMZZT,
		QDDX,
		GTJ,
		D2_GYG,
		D3_GYG,
		D2_GSG,
	}
}
