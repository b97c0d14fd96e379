/*
 * Drives ADHelper against a GameActivity registered as the Java activity and records every event
 * it hands to the listener. ADHelper starts only once per process, so Start runs a one-time setup
 * and every test shares its static listeners and activity. Most tests go through Delivered, which
 * notes how many events were already recorded, runs the action, runs frames, and returns only the
 * events that arrived. The remaining tests check JNIHelper calls, message routing by code, and the
 * behaviour off Android.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class AdTests
{
    /// <summary>
    /// Each method records its own name, filled in by CallerMemberName, followed by its fields
    /// joined with spaces. For example, OnBannerAdLoaded("u") records "OnBannerAdLoaded u", the
    /// form that EachCodeReachesItsMethod compares against.
    /// </summary>
    class Events : ADInterface
    {
        public readonly List<string> got = new List<string>();

        void Add(string fields, [CallerMemberName] string code = "") => got.Add(code + " " + fields);

        public void OnSdkInitialized(bool isSucc, string msg) => Add(isSucc + " " + msg);
        public void OnBannerAdLoaded(string adUnitId) => Add(adUnitId);
        public void OnBannerAdFailed(string adUnitId, string err) => Add(adUnitId + " " + err);
        public void OnInterstitialLoaded(string adUnitId) => Add(adUnitId);
        public void OnInterstitialDisplayed(string adUnitId) => Add(adUnitId);
        public void OnInterstitialFailed(string adUnitId, string err) => Add(adUnitId + " " + err);
        public void OnInterstitialFailedToDisplay(string adUnitId, string err) => Add(adUnitId + " " + err);
        public void OnInterstitialDismissed(string adUnitId) => Add(adUnitId);
        public void OnRewardedAdLoaded(string adUnitId) => Add(adUnitId);
        public void OnRewardedAdDisplayed(string adUnitId) => Add(adUnitId);
        public void OnRewardedAdFailed(string adUnitId, string err) => Add(adUnitId + " " + err);
        public void OnRewardedAdFailedToDisplay(string adUnitId, string err) => Add(adUnitId + " " + err);
        public void OnRewardedAdReceived(string adUnitId) => Add(adUnitId);
        public void OnRewardedAdClosed(string adUnitId) => Add(adUnitId);
    }

    /// <summary>
    /// events is handed to the first Init and later to the second. later must stay empty, which
    /// shows that the first listener is the one kept.
    /// </summary>
    static readonly Events events = new Events(), later = new Events();

    /// <summary>
    /// There is one activity for the whole process, so its ready set carries over between tests.
    /// This is why OffAndroid can find the banner cached earlier still there.
    /// </summary>
    static readonly GameActivity activity = new GameActivity();

    /// <summary>
    /// beforeInit stays null until Start's first pass, so it also serves as the flag that the setup
    /// has run.
    /// </summary>
    static bool[] beforeInit;

    // ADHelper starts once for the whole process: the first test to get here asks it, on Android,
    // before Init and before the activity is registered (a call that reached the Java side would
    // throw), then starts it with events, and once more with later.
    static void Start()
    {
        // The platform is reset on every call because other tests switch it to LinuxPlayer and do
        // not always switch it back.
        Application.platform = RuntimePlatform.Android;
        if (beforeInit != null)
        {
            return;
        }

        // None of these calls may reach the Java side, because the activity is not registered yet
        // and the constructor would throw. All six results must come back false.
        ADHelper.Cache(ADHelper.AD_TYPE_BANNER);
        ADHelper.HideBanner(true);
        beforeInit = new[] { ADHelper.HasInterstitial(), ADHelper.ShowInterstitial(), ADHelper.HasRewardedVideo(), ADHelper.ShowRewardedVideo(), ADHelper.HasBanner(), ADHelper.ShowBanner(true) };
        // Registration has to come before Init, since the OnSdkInitialized event the test expects
        // comes from the activity's initAds.
        AndroidJavaClass.Register(JNIHelper.ACTIVITY_CLASS_NAME, activity);
        ADHelper.Init(events);
        ADHelper.Init(later);
        // Delivers the OnSdkInitialized message that initAds queued.
        Host.RunFrames();
    }

    // The events that the frames deliver while action runs.
    static List<string> Delivered(System.Action action)
    {
        Start();
        int from = events.got.Count;
        action();
        Host.RunFrames();
        // Returns only the events added after from. For example, with 3 events before and 5 after,
        // it returns the range (3, 2).
        return events.got.GetRange(from, events.got.Count - from);
    }

    [Fact]
    public void InitStartsAdsOnceOnAnObjectKeptOnSceneLoads()
    {
        Start();
        Assert.All(beforeInit, Assert.False);
        Assert.Contains("OnSdkInitialized True initialized", events.got);
        Assert.Empty(later.got);
        // A scene load destroys every object that was not kept on load. Finding "_ADHelper_" after
        // the frames shows that Init's object was kept.
        EngineLoop.LoadScene();
        Host.RunFrames();
        Assert.NotNull(GameObject.Find("_ADHelper_"));
    }

    [Fact]
    public void InterstitialIsCachedShownOnceAndUsedUp()
    {
        Assert.Equal(new[] { "OnInterstitialLoaded Interstitial-unit" }, Delivered(() => ADHelper.Cache(ADHelper.AD_TYPE_INTERSTITIAL)));
        Assert.True(ADHelper.HasInterstitial());
        Assert.Equal(new[] { "OnInterstitialDisplayed Interstitial-unit", "OnInterstitialDismissed Interstitial-unit" }, Delivered(() => Assert.True(ADHelper.ShowInterstitial())));
        // The earlier show removed the interstitial from the activity's ready set, so this second
        // show returns false.
        Assert.False(ADHelper.ShowInterstitial());
    }

    [Fact]
    public void RewardedVideoIsCachedShownOnceAndUsedUp()
    {
        Assert.Equal(new[] { "OnRewardedAdLoaded Rewarded-unit" }, Delivered(() => ADHelper.Cache(ADHelper.AD_TYPE_REWARDED)));
        Assert.True(ADHelper.HasRewardedVideo());
        Assert.Equal(new[] { "OnRewardedAdDisplayed Rewarded-unit", "OnRewardedAdReceived Rewarded-unit", "OnRewardedAdClosed Rewarded-unit" }, Delivered(() => Assert.True(ADHelper.ShowRewardedVideo())));
        Assert.False(ADHelper.ShowRewardedVideo());
    }

    [Fact]
    public void BannerShowsAtTheSideAskedAndHides()
    {
        Assert.Equal(new[] { "OnBannerAdLoaded Banner-unit" }, Delivered(() => ADHelper.Cache(ADHelper.AD_TYPE_BANNER)));
        Assert.True(ADHelper.HasBanner());
        Assert.True(ADHelper.ShowBanner(false));
        // false here means the banner sits at the bottom. null would mean it had not been shown.
        Assert.False(activity.bannerTop);
        ADHelper.HideBanner(false);
        Assert.Null(activity.bannerTop);
    }

    [Theory]
    [InlineData("OnSdkInitialized", "True m")]
    [InlineData("OnBannerAdLoaded", "u")]
    [InlineData("OnBannerAdFailed", "u m")]
    [InlineData("OnInterstitialLoaded", "u")]
    [InlineData("OnInterstitialDisplayed", "u")]
    [InlineData("OnInterstitialFailed", "u m")]
    [InlineData("OnInterstitialFailedToDisplay", "u m")]
    [InlineData("OnInterstitialDismissed", "u")]
    [InlineData("OnRewardedAdLoaded", "u")]
    [InlineData("OnRewardedAdDisplayed", "u")]
    [InlineData("OnRewardedAdFailed", "u m")]
    [InlineData("OnRewardedAdFailedToDisplay", "u m")]
    [InlineData("OnRewardedAdReceived", "u")]
    [InlineData("OnRewardedAdClosed", "u")]
    [InlineData("OnSomethingElse", null)]
    public void EachCodeReachesItsMethod(string code, string fields)
    {
        // The message is built by hand with msg "m" and adUnitId "u", which yields fields such as
        // "u m". The unknown code "OnSomethingElse" must deliver nothing.
        string message = "{\"code\":\"" + code + "\",\"succ\":true,\"msg\":\"m\",\"adUnitId\":\"u\"}";
        List<string> got = Delivered(() => UnityPlayer.UnitySendMessage("_ADHelper_", "OnAdMessage", message));
        Assert.Equal(fields == null ? new string[0] : new[] { code + " " + fields }, got);
    }

    class Echo
    {
        public string said;

        /// <summary>
        /// Invoke picks a method by its name and argument count. The results below show that all
        /// three arguments reach this method in order.
        /// </summary>
        public string say(object ins, object a, object b) => said = ins + ":" + a + "," + b;
    }

    [Fact]
    public void JavaCallsReachTheNamedMethodOnAndroidOnly()
    {
        var echo = new Echo();
        AndroidJavaClass.Register("test.Echo", echo);
        Application.platform = RuntimePlatform.Android;
        JNIHelper.Call("test.Echo", "say", "ins", "a", "b");
        Assert.Equal("ins:a,b", echo.said);
        Assert.Equal("ins:c,d", JNIHelper.Call<string>("test.Echo", "say", "ins", "c", "d"));
        Application.platform = RuntimePlatform.LinuxPlayer;
        // Off Android the call returns null.
        Assert.Null(JNIHelper.Call<string>("test.Echo", "say", "ins", "e", "f"));
        // No class named "test.Missing" is registered, and the test only passes if this call
        // returns without throwing.
        JNIHelper.CallStatic("test.Missing", "nothing");
    }

    [Fact]
    public void OffAndroidAdsAreFalseAndNothingReachesTheActivity()
    {
        // The single event is the banner's loaded event, sent while still on Android.
        Assert.Single(Delivered(() => ADHelper.Cache(ADHelper.AD_TYPE_BANNER)));
        Assert.Empty(Delivered(() =>
        {
            Application.platform = RuntimePlatform.LinuxPlayer;
            ADHelper.Cache(ADHelper.AD_TYPE_INTERSTITIAL);
            // The banner is ready on the activity, yet every query here is false.
            Assert.False(ADHelper.HasBanner() || ADHelper.ShowBanner(true) || ADHelper.HasInterstitial() || ADHelper.HasRewardedVideo());
        }));
        Application.platform = RuntimePlatform.Android;
        Assert.True(ADHelper.HasBanner());
        // If ShowBanner(true) had reached the activity, bannerTop would now be true, because the
        // banner is ready. null shows it never arrived.
        Assert.Null(activity.bannerTop);
    }
}
