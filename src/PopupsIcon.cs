/// <summary>
/// Popup icons; MessageBox.IconLogo uses the name as the sprite name.
/// </summary>
public enum PopupsIcon
{
}
