/*
 * Gives typed access to localized text. Each static property passes its own term name to Get. Get
 * hands every argument unchanged to LocalizationManager.GetTranslation and returns the result.
 * Nothing is cached, so every property read does a new lookup and returns whatever the manager
 * gives at that moment. Adding a term means adding a property whose string matches the term key
 * exactly.
 */
#pragma warning disable 114,108

using UnityEngine;
namespace I2.Loc
{
	/// <summary>
	/// The class is static and keeps no state, so any code can read the properties without an
	/// instance.
	/// </summary>
	public static class ScriptLocalization
	{
		/// <summary>
		/// The defaults fix right-to-left text, set no line-length limit, leave right-to-left
		/// numbers as they are, skip parameter substitution, and use no parameter root and no
		/// language override. Callers that need other options must call Get directly, because the
		/// properties always use these defaults.
		/// </summary>
		public static string Get (string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null) { return LocalizationManager.GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage); }

		/// <summary>
		/// Each property name is the same as the term string it passes. Renaming one without the
		/// other makes the property look up a different term.
		/// </summary>
		public static string add { get { return Get("add"); } }
		public static string addcar { get { return Get("addcar"); } }
		public static string addmycar { get { return Get("addmycar"); } }
		public static string angle { get { return Get("angle"); } }
		public static string audio { get { return Get("audio"); } }
		public static string back { get { return Get("back"); } }
		public static string buycar { get { return Get("buycar"); } }
		public static string buyfor { get { return Get("buyfor"); } }
		public static string campos { get { return Get("campos"); } }
		public static string defcampos { get { return Get("defcampos"); } }
		public static string deletesaves { get { return Get("deletesaves"); } }
		public static string distance { get { return Get("distance"); } }
		public static string enternick { get { return Get("enternick"); } }
		public static string favcar { get { return Get("favcar"); } }
		public static string fight { get { return Get("fight"); } }
		public static string finishname { get { return Get("finishname"); } }
		public static string finishrank { get { return Get("finishrank"); } }
		public static string finishscores { get { return Get("finishscores"); } }
		public static string height { get { return Get("height"); } }
		public static string language { get { return Get("language"); } }
		public static string languagenames { get { return Get("languagenames"); } }
		public static string menu { get { return Get("menu"); } }
		public static string menuarenas { get { return Get("menuarenas"); } }
		public static string menucars { get { return Get("menucars"); } }
		public static string menucontinue { get { return Get("menucontinue"); } }
		public static string menulike { get { return Get("menulike"); } }
		public static string menusettings { get { return Get("menusettings"); } }
		public static string menustart { get { return Get("menustart"); } }
		public static string music { get { return Get("music"); } }
		public static string open { get { return Get("open"); } }
		public static string quality { get { return Get("quality"); } }
		public static string restart { get { return Get("restart"); } }
		/// <summary>
		/// These reward terms use camelCase names, unlike the lowercase terms above. The string
		/// must match the term key character for character, casing included.
		/// </summary>
		public static string rewardAdRewards { get { return Get("rewardAdRewards"); } }
		public static string rewardClaim { get { return Get("rewardClaim"); } }
		public static string rewardCongratulations { get { return Get("rewardCongratulations"); } }
		public static string rewardDay { get { return Get("rewardDay"); } }
		public static string rewardEarned { get { return Get("rewardEarned"); } }
		public static string rewardEnableInternetConnection { get { return Get("rewardEnableInternetConnection"); } }
		public static string rewardFailedInternetConnection { get { return Get("rewardFailedInternetConnection"); } }
		public static string rewardLoading { get { return Get("rewardLoading"); } }
		public static string rewardLocked { get { return Get("rewardLocked"); } }
		public static string rewardNewCar { get { return Get("rewardNewCar"); } }
		public static string rewardTimeReward { get { return Get("rewardTimeReward"); } }
		public static string rewardVideoAdRewards { get { return Get("rewardVideoAdRewards"); } }
		public static string savenick { get { return Get("savenick"); } }
		public static string scores { get { return Get("scores"); } }
		public static string selectcar { get { return Get("selectcar"); } }
		public static string skip { get { return Get("skip"); } }
		public static string slowmotion { get { return Get("slowmotion"); } }
		public static string sound { get { return Get("sound"); } }
		public static string spectate { get { return Get("spectate"); } }
		public static string start { get { return Get("start"); } }

	}
}
