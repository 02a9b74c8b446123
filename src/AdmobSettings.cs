using System.Collections.Generic;
using System.IO;
using JalleLix.GoogleFirebase;
using GoogleMobileAds.Api;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif
public class AdmobSettings : ScriptableObject
{
    private static AdmobSettings instance = null;
    private const string PathName = "Packages/DS/FirebaseBundles/Admob/Resources/";

    private const string AssetName = "AdmobSettings";
    private const string AssetExtension = ".asset";

    public enum AdsSettingsMode
    {
        DEFAULT,
        MANUAL,
    }

    public enum DefaultTestAds
    {
        TEST_RELEASE_ADS,
        TEST_ADMOB_ADS
    }

    public AdsSettingsMode adsSettingsMode;
    public DefaultTestAds defaultTestAds;
    public Admob.AdsMode manualAds;

    public List<Admob.AdSource> adsVersion;

    public Admob.Banner.BannerTypes bannerType;
    public List<Admob.Banner.BannerTypes> bannerTypePriorities;
    public AdPosition bannerPosition;
    public int BannerWidth;
    public int BannerHeight;

    public bool canEditID;

    public Admob.AdsMode AdsMode
    {
        get
        {
            if (adsSettingsMode == AdsSettingsMode.DEFAULT)
            {
                if (Debug.isDebugBuild)
                {

                    if (defaultTestAds == DefaultTestAds.TEST_RELEASE_ADS)
                    {
                        return Admob.AdsMode.TEST_RELEASE_ADS;
                    }

                    return Admob.AdsMode.TEST_ADMOB_ADS;
                }

                return Admob.AdsMode.RELEASE_ADS;
            }

            return manualAds;
        }
    }

    public AdSize BannerSize
    {
        get
        {
            switch (bannerType)
            {
                case Admob.Banner.BannerTypes.SMART_BANNER: return AdSize.SmartBanner;
                case Admob.Banner.BannerTypes.CUSTOM: return new AdSize(BannerWidth, BannerHeight);
                default: return AdSize.Banner;
            }
        }
    }

    public AdPosition BannerPosition { get { return bannerPosition; } }

    public Admob.AdsMode Test { get { return AdsMode; } }

    #region Static Accesors
    public static AdmobSettings Instance
    {
        get
        {
            if (instance == null)
            {
#if UNITY_EDITOR
                instance = AssetDatabase.LoadAssetAtPath(FullPath, typeof(AdmobSettings)) as AdmobSettings;
#else
                instance = Resources.Load(AssetName) as AdmobSettings;
#endif
                if (instance == null)
                {
                    instance = CreateInstance<AdmobSettings>();
                }
            }

            return instance;
        }
    }

    private static string FullPath
    {
        get
        {
            return Path.Combine(Path.Combine("Assets", PathName), AssetName + AssetExtension);
        }
    }
    #endregion

    #region File Methords
    private static bool IsFolderExists(string folderPath)
    {
        if (folderPath.Equals(string.Empty))
            return false;

        return Directory.Exists(GetFullPath(folderPath));
    }

    private static void CreateFolder(string folderPath)
    {
    }
    #endregion

    private static string GetFullPath(string srcName)
    {
        if (srcName.Equals(string.Empty))
            return Application.dataPath;

        if (srcName[0].Equals('/'))
            srcName = srcName.Remove(0, 1);

        return Application.dataPath + @"/" + srcName;
    }
}
