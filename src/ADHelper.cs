/*
 * Connects game code to ad calls in the Android activity and sends the activity's replies back to
 * one ADInterface. Init must run first: it stores the callback, creates a persistent receiver
 * object and asks the activity to start ads. Until then the Has and Show methods return false, and
 * Cache and HideBanner do nothing. Requests go out through JNIHelper.CallStatic, which does
 * nothing off Android, so those methods also return false in the editor. Replies arrive as JSON
 * strings at ADNativeMessage.OnAdMessage, which reads the event code and calls the matching
 * ADInterface method.
 */
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Receives the events that OnAdMessage decodes; each method matches the event code of the same
/// name, and every err argument carries the message's msg field.
/// </summary>
public interface ADInterface
{
    void OnSdkInitialized(bool isSucc, string msg);

    void OnBannerAdLoaded(string adUnitId);

    void OnBannerAdFailed(string adUnitId, string err);

    void OnInterstitialLoaded(string adUnitId);

    void OnInterstitialDisplayed(string adUnitId);

    void OnInterstitialFailed(string adUnitId, string err);

    void OnInterstitialFailedToDisplay(string adUnitId, string err);

    void OnInterstitialDismissed(string adUnitId);

    void OnRewardedAdLoaded(string adUnitId);

    void OnRewardedAdDisplayed(string adUnitId);

    void OnRewardedAdFailed(string adUnitId, string err);

    void OnRewardedAdFailedToDisplay(string adUnitId, string err);

    void OnRewardedAdReceived(string adUnitId);

    void OnRewardedAdClosed(string adUnitId);
}

public class ADHelper
{
    /// <summary>
    /// Values for the type argument of Cache; they reach the activity as plain strings.
    /// </summary>
    public const string AD_TYPE_BANNER = "Banner";
    public const string AD_TYPE_INTERSTITIAL = "Interstitial";
    public const string AD_TYPE_REWARDED = "Rewarded";

    /// <summary>
    /// Set by the first Init and never cleared, so later Init calls change nothing, including the
    /// callback.
    /// </summary>
    private static bool _initialized = false;

    private static ADInterface _callback = null;

    /// <summary>
    /// A second call is ignored even if it passes another callback. Passing null still marks the
    /// helper initialized, but OnAdMessage then drops every event.
    /// </summary>
    public static void Init(ADInterface callback)
    {
        if (!_initialized)
        {
            _initialized = true;
            _callback = callback;
            GameObject go = new GameObject();
            go.AddComponent<ADNativeMessage>();
            go.name = "_ADHelper_";
            // Keeps the receiver alive across scene loads; without it a scene change would destroy
            // it and replies would have no receiver.
            MonoBehaviour.DontDestroyOnLoad(go);
            // Runs after the receiver exists, so the initialization reply has an object to reach.
            JNIHelper.CallStatic(JNIHelper.ACTIVITY_CLASS_NAME, "initAds");
        }
    }

    /// <summary>
    /// Asks the activity to preload an ad of the given type, one of the AD_TYPE constants.
    /// </summary>
    public static void Cache(string type)
    {
        if (_initialized)
        {
            JNIHelper.CallStatic(JNIHelper.ACTIVITY_CLASS_NAME, "cacheAd", type);
        }
    }

    public static bool HasInterstitial()
    {
        if (!_initialized)
        {
            return false;
        }

        return JNIHelper.CallStatic<bool>(JNIHelper.ACTIVITY_CLASS_NAME, "hasInterstitial");
    }

    /// <summary>
    /// The return value comes straight from the activity; display events arrive separately through
    /// OnAdMessage.
    /// </summary>
    public static bool ShowInterstitial()
    {
        if (!_initialized)
        {
            return false;
        }

        return JNIHelper.CallStatic<bool>(JNIHelper.ACTIVITY_CLASS_NAME, "showInterstitial");
    }

    public static bool HasRewardedVideo()
    {
        if (!_initialized)
        {
            return false;
        }

        return JNIHelper.CallStatic<bool>(JNIHelper.ACTIVITY_CLASS_NAME, "hasRewardedVideo");
    }

    public static bool ShowRewardedVideo()
    {
        if (!_initialized)
        {
            return false;
        }

        return JNIHelper.CallStatic<bool>(JNIHelper.ACTIVITY_CLASS_NAME, "showRewardedVideo");
    }

    public static bool HasBanner()
    {
        if (!_initialized)
        {
            return false;
        }

        return JNIHelper.CallStatic<bool>(JNIHelper.ACTIVITY_CLASS_NAME, "hasBanner");
    }

    /// <summary>
    /// top is passed through as the banner position; HideBanner takes the same flag.
    /// </summary>
    public static bool ShowBanner(bool top)
    {
        if (!_initialized)
        {
            return false;
        }

        return JNIHelper.CallStatic<bool>(JNIHelper.ACTIVITY_CLASS_NAME, "showBanner", top);
    }

    public static void HideBanner(bool top)
    {
        if (_initialized)
        {
            JNIHelper.CallStatic(JNIHelper.ACTIVITY_CLASS_NAME, "hideBanner", top);
        }
    }

    private class ADNativeMessage : MonoBehaviour
    {
        /// <summary>
        /// Parses one JSON reply and forwards it. The JSON keys must match the AdMessage property
        /// names code, succ, msg and adUnitId. Nothing happens while no callback is set.
        /// </summary>
        public void OnAdMessage(string msg)
        {
            if (ADHelper._callback != null)
            {
                AdMessage res = JsonConvert.DeserializeObject<AdMessage>(msg);
                // Example: {"code":"OnBannerAdFailed","adUnitId":"u1","msg":"no fill"} calls
                // OnBannerAdFailed("u1", "no fill"). Only OnSdkInitialized reads succ, and an
                // unknown code reaches default and is dropped.
                switch (res.code)
                {
                    case "OnSdkInitialized":
                        ADHelper._callback.OnSdkInitialized(res.succ, res.msg);
                        break;

                    case "OnBannerAdLoaded":
                        ADHelper._callback.OnBannerAdLoaded(res.adUnitId);
                        break;

                    case "OnBannerAdFailed":
                        ADHelper._callback.OnBannerAdFailed(res.adUnitId, res.msg);
                        break;

                    case "OnInterstitialLoaded":
                        ADHelper._callback.OnInterstitialLoaded(res.adUnitId);
                        break;

                    case "OnInterstitialDisplayed":
                        ADHelper._callback.OnInterstitialDisplayed(res.adUnitId);
                        break;

                    case "OnInterstitialFailed":
                        ADHelper._callback.OnInterstitialFailed(res.adUnitId, res.msg);
                        break;

                    case "OnInterstitialFailedToDisplay":
                        ADHelper._callback.OnInterstitialFailedToDisplay(res.adUnitId, res.msg);
                        break;

                    case "OnInterstitialDismissed":
                        ADHelper._callback.OnInterstitialDismissed(res.adUnitId);
                        break;

                    case "OnRewardedAdLoaded":
                        ADHelper._callback.OnRewardedAdLoaded(res.adUnitId);
                        break;

                    case "OnRewardedAdDisplayed":
                        ADHelper._callback.OnRewardedAdDisplayed(res.adUnitId);
                        break;

                    case "OnRewardedAdFailed":
                        ADHelper._callback.OnRewardedAdFailed(res.adUnitId, res.msg);
                        break;

                    case "OnRewardedAdFailedToDisplay":
                        ADHelper._callback.OnRewardedAdFailedToDisplay(res.adUnitId, res.msg);
                        break;

                    case "OnRewardedAdReceived":
                        ADHelper._callback.OnRewardedAdReceived(res.adUnitId);
                        break;

                    case "OnRewardedAdClosed":
                        ADHelper._callback.OnRewardedAdClosed(res.adUnitId);
                        break;

                    default:
                        break;
                }
            }
        }
    }
}
