/// <summary>
/// Carries no data; receiving it makes listeners re-read the dark mode setting.
/// </summary>
public class DarkModeSettingChanged
{
}
