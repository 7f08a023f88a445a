namespace com.quavalia.fenmero
{
	/// <summary>
	/// Kinds of popup; each name is also the prefab name under Resources/Popups/.
	/// </summary>
	public enum PopupsType
	{
		ToastWithoutImage,
		ProgressBarWithoutText,
		ProgressBar,
		AlertWithoutTitle,
		Alert,
		ConfirmWithoutTitle,
		Confirm,
		Loading,
	}
}
