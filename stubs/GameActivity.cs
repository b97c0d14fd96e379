// Stand-in for the game's Android activity and its ad network, not the device and not an ad
// network: the host's part registers it under JNIHelper.ACTIVITY_CLASS_NAME. An ad type is ready
// once cached; a shown interstitial or rewarded video is used up. Events go to "_ADHelper_" as the
// JSON that AdMessage reads.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class GameActivity
{
    static readonly Dictionary<string, string> loadedCodes = new Dictionary<string, string>
    {
        ["Banner"] = "OnBannerAdLoaded",
        ["Interstitial"] = "OnInterstitialLoaded",
        ["Rewarded"] = "OnRewardedAdLoaded",
    };

    readonly HashSet<string> ready = new HashSet<string>();

    /// <summary>
    /// Where the banner shows: true at the top, false at the bottom, null while hidden.
    /// </summary>
    public bool? bannerTop { get; private set; }

    public void initAds()
    {
        Send("OnSdkInitialized", "initialized", null);
    }

    public void cacheAd(string type)
    {
        ready.Add(type);
        Send(loadedCodes[type], null, type + "-unit");
    }

    public bool hasBanner()
    {
        return ready.Contains("Banner");
    }

    public bool hasInterstitial()
    {
        return ready.Contains("Interstitial");
    }

    public bool hasRewardedVideo()
    {
        return ready.Contains("Rewarded");
    }

    public bool showInterstitial()
    {
        return Show("Interstitial", "OnInterstitialDisplayed", "OnInterstitialDismissed");
    }

    public bool showRewardedVideo()
    {
        return Show("Rewarded", "OnRewardedAdDisplayed", "OnRewardedAdReceived", "OnRewardedAdClosed");
    }

    public bool showBanner(bool top)
    {
        if (hasBanner())
        {
            bannerTop = top;
        }

        return hasBanner();
    }

    public void hideBanner(bool top)
    {
        bannerTop = null;
    }

    bool Show(string type, params string[] codes)
    {
        if (!ready.Remove(type))
        {
            return false;
        }

        foreach (string code in codes)
        {
            Send(code, null, type + "-unit");
        }

        return true;
    }

    static void Send(string code, string msg, string adUnitId)
    {
        UnityPlayer.UnitySendMessage("_ADHelper_", "OnAdMessage", JsonSerializer.Serialize(new { code, succ = true, msg, adUnitId }));
    }
}
