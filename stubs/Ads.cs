// Stand-in for the ConsoliAds ad service that Menus_Script_Handler calls: it prints each ad shown or
// hidden, plays a rewarded video at once, and keeps ads off once "RemoveAds" is saved.
using System;
using UnityEngine;

public class ConsoliAds
{
    public static ConsoliAds Instance = new ConsoliAds();
    public string rateUsURL = "https://play.google.com/store/apps/details?id=com.example.cargame";

    public static event Action onRewardedVideoAdShownEvent;

    public string RateUsURL() => rateUsURL;

    internal static void RewardedVideoShown() => onRewardedVideoAdShownEvent?.Invoke();
}

public static class ConsoliPELDERIXUtills
{
    static void Show(string ad)
    {
        if (PlayerPrefs.GetInt("RemoveAds", 0) != 1) Debug.Log("Ad: " + ad);
    }

    public static void showPanelView(int panel) => Show("panel " + panel);
    public static void showBanner() => Show("banner shown");
    public static void hideBanner() => Show("banner hidden");
    public static void showExitAd() => Show("exit ad");

    public static void showRewardedVideo()
    {
        Debug.Log("Ad: rewarded video");
        ConsoliAds.RewardedVideoShown();
    }

    public static void removeAds() => PlayerPrefs.SetInt("RemoveAds", 1);
}
