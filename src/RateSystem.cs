using UnityEngine;

/// <summary>
/// The texts of the rating prompt and the way to the game's store page.
/// </summary>
public static class RateSystem
{
    public static string title = "ENJOYING THE GAME?";
    public static string message = "Tap a star to rate it.";
    public static string textButtonlater = "LATER";
    public static string textButtonNow = "RATE";

    public static void OpenAppInMarket()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            Application.OpenURL("itms-apps://itunes.apple.com/app/id" + CORE.AppleID);
        else
            Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public static void RatedSuccessful()
    {
        PlayerPrefs.SetInt("rated", 1);
        OpenAppInMarket();
    }
}
