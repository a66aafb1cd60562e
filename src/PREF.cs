/*
 * Moves settings between CFG and PlayerPrefs under fixed key strings. Init reads the stored values
 * into CFG. Each setter writes one value and saves at once. SetLanguage only stores the value, so
 * CFG.WhereLanguage keeps its old value until the next Init.
 */
using UnityEngine;

public static class PREF 
{
	public static readonly string IsFirstRun   = "isFirstRun";
	public static readonly string IsEnableSFX   = "isEnableSFX";
	public static readonly string IsEnableBGM   = "isEnableBGM";
	public static readonly string WhereContury = "WhereContury";
	public static readonly string LastLoginId   = "LastLoginId";
	public static void Init()
	{
		// A missing key reads as 0, so a fresh install counts as a first run, and any non-zero
		// stored value means an earlier run.
		CFG.isFirstRun = PlayerPrefs.GetInt (IsFirstRun, 0) == 0 ? true : false;

		// Both sound flags default to 1, which means on, when the key is unset, and only a stored
		// 1 enables them.
		CFG.isEnableSFX     =  PlayerPrefs.GetInt (IsEnableSFX, 1) == 1 ? true : false;
		CFG.isEnableBGM     =  PlayerPrefs.GetInt (IsEnableBGM, 1) == 1 ? true : false;
		// The HasKey check sends a missing key to Burmese, so the GetInt default of 1 is never
		// used.
		if (PlayerPrefs.HasKey (WhereContury)) {
			CFG.WhereLanguage = (CountryLanguage)PlayerPrefs.GetInt (WhereContury, 1);
		} else {
			CFG.WhereLanguage = CountryLanguage.Burmese;
		}
		Debug.Log ("CFG.WhereLanguage : " + CFG.WhereLanguage);
	}

	public static void SetBGM(bool isEnable)
	{
		CFG.isEnableBGM = isEnable;

		PlayerPrefs.SetInt (IsEnableBGM, isEnable ? 1 : 0);
		PlayerPrefs.Save ();
	}

	public static void SetSFX(bool isEnable)
	{
		CFG.isEnableSFX = isEnable;

		PlayerPrefs.SetInt (IsEnableSFX, isEnable ? 1 : 0);
		PlayerPrefs.Save ();
	}

	public static void SetLanguage(CountryLanguage lang)
	{
		PlayerPrefs.SetInt (WhereContury, ((int)lang));
		PlayerPrefs.Save ();
	}

	public static void SetLastLoginId(string id)
	{
		PlayerPrefs.SetString (LastLoginId, id);
		PlayerPrefs.Save ();
	}
}
