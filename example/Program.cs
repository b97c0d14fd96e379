// The start: does the host's part (the engine's frames, the Android side, on the stand-ins in
// stubs/) and calls the scripts as a game would.
// dotnet run --project example [-- FOLDER], FOLDER a StreamingAssets folder.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// The host's part.
Application.streamingAssetsPath = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
// PlayerPrefs keeps its JSON file in this folder, so whatever is stored there carries over from
// one run to the next.
Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-scripts-example");
Application.platform = RuntimePlatform.Android;
// AndroidJavaClass throws for any class name that was never registered, so this must happen before
// any ad call reaches the Java side.
AndroidJavaClass.Register(JNIHelper.ACTIVITY_CLASS_NAME, new GameActivity());

// Runs frames until RunFrame reports nothing pending, meaning no routines, messages or destroyed
// objects are left. The cap of 1000 frames ends the loop even if a routine keeps yielding forever.
static void RunFrames()
{
    for (int frame = 0; frame < 1000 && EngineLoop.RunFrame(); frame++)
    {
    }
}

// The game's part: the bundles and a small scene.
AssetBundleExt.Init();
// Parenting the three children through the parent setter adds them to the scene's child list.
// Transform.Find looks names up in that list, which lets the UnityProxy calls below locate "Icon",
// "Logo" and "Play".
var scene = new GameObject("Scene");
GameObject icon = new GameObject("Icon"), logo = new GameObject("Logo"), play = new GameObject("Play");
foreach (GameObject child in new[] { icon, logo, play })
{
    child.transform.parent = scene.transform;
}

Image iconImage = icon.AddComponent<Image>(), logoImage = logo.AddComponent<Image>();
Button playButton = play.AddComponent<Button>();
// These calls only queue work. The printout waits for RunFrames, which gives the frame loop time
// to finish what they left pending.
UnityProxy.SetImage(scene, "Icon", "images/icon.png");
UnityProxy.SetImage(scene, "Logo", "game_mlogo.png");
UnityProxy.SetButtonInteractable(scene, "Play", false);
UnityProxy.SetGameObjectLocalMoveTo(scene, "Logo", 0, 120, 0);
UnityProxy.SetGameObjectLocalScaleBy(scene, "Logo", 0.5f, 0.5f, 0);
RunFrames();
// An image whose bundle or asset is missing never gets a callback, so its sprite stays null and
// prints as empty.
Console.WriteLine($"Icon shows: {iconImage.sprite?.name}; Logo shows: {logoImage.sprite?.name}");
// Vector3 prints as "(x, y, z)". A scale that was never changed reads (1, 1, 1).
Console.WriteLine($"Play interactable: {playButton.interactable}; Logo at {logo.transform.localPosition}, scale {logo.transform.localScale}");
UnityProxy.DumpTree(scene);

// Daily sign-in.
for (int i = 0; i < 2; i++)
{
    // DoSignin is called twice in a row so that a repeated sign-in can be seen. The callback's
    // bool picks which of the two lines prints.
    SignIn.DoSignin(done => Console.WriteLine(done ? "Sign-in: done" : "Sign-in: refused, already signed in today"));
}

// Ads.
ADHelper.Init(new PrintedAds());
// cacheAd marks each type ready and queues a loaded message for "_ADHelper_". These messages reach
// PrintedAds only on the next frame, which is why RunFrames follows.
ADHelper.Cache(ADHelper.AD_TYPE_REWARDED);
ADHelper.Cache(ADHelper.AD_TYPE_INTERSTITIAL);
ADHelper.Cache(ADHelper.AD_TYPE_BANNER);
RunFrames();
// A shown rewarded video is removed from the ready set, and its displayed, received and closed
// messages are queued. The RunFrames after this line delivers them.
Console.WriteLine($"Rewarded video ready: {ADHelper.HasRewardedVideo()}, shown: {ADHelper.ShowRewardedVideo()}");
RunFrames();
Console.WriteLine($"Interstitial ready: {ADHelper.HasInterstitial()}, shown: {ADHelper.ShowInterstitial()}");
RunFrames();
// A banner is not used up by showing it. false places it at the bottom, and HideBanner then clears
// its position.
Console.WriteLine($"Banner ready: {ADHelper.HasBanner()}, shown at the bottom: {ADHelper.ShowBanner(false)}");
ADHelper.HideBanner(false);

/// <summary>
/// Prints one line for each ad event. ADHelper routes each message code to the method of that name
/// and ignores unknown codes.
/// </summary>
class PrintedAds : ADInterface
{
    static void Print(string ad) => Console.WriteLine("Ad event: " + ad);

    public void OnSdkInitialized(bool isSucc, string msg) => Print($"SDK initialized, {isSucc}, {msg}");
    public void OnBannerAdLoaded(string adUnitId) => Print($"banner loaded, {adUnitId}");
    public void OnBannerAdFailed(string adUnitId, string err) => Print($"banner failed, {adUnitId}, {err}");
    public void OnInterstitialLoaded(string adUnitId) => Print($"interstitial loaded, {adUnitId}");
    public void OnInterstitialDisplayed(string adUnitId) => Print($"interstitial displayed, {adUnitId}");
    public void OnInterstitialFailed(string adUnitId, string err) => Print($"interstitial failed, {adUnitId}, {err}");
    public void OnInterstitialFailedToDisplay(string adUnitId, string err) => Print($"interstitial failed to display, {adUnitId}, {err}");
    public void OnInterstitialDismissed(string adUnitId) => Print($"interstitial dismissed, {adUnitId}");
    public void OnRewardedAdLoaded(string adUnitId) => Print($"rewarded video loaded, {adUnitId}");
    public void OnRewardedAdDisplayed(string adUnitId) => Print($"rewarded video displayed, {adUnitId}");
    public void OnRewardedAdFailed(string adUnitId, string err) => Print($"rewarded video failed, {adUnitId}, {err}");
    public void OnRewardedAdFailedToDisplay(string adUnitId, string err) => Print($"rewarded video failed to display, {adUnitId}, {err}");
    public void OnRewardedAdReceived(string adUnitId) => Print($"reward received, {adUnitId}");
    public void OnRewardedAdClosed(string adUnitId) => Print($"rewarded video closed, {adUnitId}");
}
