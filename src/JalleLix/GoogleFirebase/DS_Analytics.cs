/*
 * Turns on Firebase Analytics data collection and sets a static flag recording that Init ran.
 * IsInited only reports that flag, which starts false.
 */
using UnityEngine;
using Firebase;
namespace JalleLix.GoogleFirebase
{
    public class DS_Analytics
    {
        protected static bool firebaseInitialized = false;

        public static bool IsInited
        {
            get
            {
                return firebaseInitialized;
            }
        }

        public static void Init()
        {
            Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

            firebaseInitialized = true;
            Debug.Log("Enabling data collection.");
        }
    }
}
