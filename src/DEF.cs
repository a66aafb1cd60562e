/// <summary>
/// Groups constant two-letter language codes and a Rank enum whose values run from Stone at 0 up to
/// Dia at 5, in declaration order.
/// </summary>
public static class DEF
{
	public static readonly string LANGUAGE_CODE_ENGLISH = "en";
	public static readonly string LANGUAGE_CODE_FRENCH = "fr";
	public static readonly string LANGUAGE_CODE_JAPANESE = "ja";
	public static readonly string LANGUAGE_CODE_KOREAN = "ko";
	public static readonly string LANGUAGE_CODE_CHINESE = "zh";

	public enum Rank
	{
		Stone,
		Bronze,
		Silver,
		Gold,
		Platinum,
		Dia
	}
}
