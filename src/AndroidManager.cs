/// <summary>
/// regId is the push token that the Android push plugin registers; that plugin is not part of
/// this build, so it stays empty.
/// </summary>
public class AndroidManager
{
	public static readonly AndroidManager instance = new AndroidManager();

	public string regId = string.Empty;
}
