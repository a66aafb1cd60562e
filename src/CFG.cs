/*
 * Holds process-wide settings as mutable static flags. PREF.Init overwrites the sound, first-run
 * and language values from PlayerPrefs, so the defaults here only hold until that call.
 */
using UnityEngine;

public static class CFG 
{
	public static bool isFacebookInitialized;
	public static bool isFacebookLogin;
	public static bool useSample;
	public static bool isDebugMode;
	public static bool isInvincible;
	public static bool isEnableBGM = true;
	public static bool isEnableSFX = true;
	public static bool isEnableGyroSensor;
	public static bool isEnableAccelSensor;
	public static bool isEnableVibrate = true;
	public static bool isEnableVRMode = true;
	public static bool isFirstRun = true;
	public static CountryLanguage WhereLanguage = CountryLanguage.Burmese;
}
