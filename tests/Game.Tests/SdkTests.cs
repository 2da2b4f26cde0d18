/*
 * Exercises the SDK wrappers, which pick a client when they are constructed. If
 * Application.platform is not Android they write to the console. If it is Android they record Java
 * calls in AndroidJavaObject.calls. Each test starts with Capture, then asserts on the log lines,
 * the recorded call keys or the events gathered by Listen. The last test drives a whole GameScene
 * and fills the static ConstantSdk.listMoreApp, so it empties that list afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SDK.Api;
using SDK.Common;
using UnityEngine;
using Xunit;

public class SdkTests
{
    const string Activity = "com.unity3d.player.UnityPlayer.currentActivity";

    /// <summary>
    /// Must run before the code under test. Console output written earlier goes elsewhere, and
    /// stale entries in the shared call record would shift the indexes that the tests read.
    /// </summary>
    static StringWriter Capture()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        AndroidJavaObject.calls.Clear();
        return log;
    }

    static string[] Lines(StringWriter log)
    {
        // Drops lines that begin with "java " so the asserted sequences hold only the SDK's own
        // messages; it also removes the empty entry left by the trailing newline.
        return log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries)
            .Where(line => !line.StartsWith("java ")).ToArray();
    }

    static List<string> Listen(InterstitialAdControl ads)
    {
        var seen = new List<string>();
        // Loaded and dismissed append e.error straight after the param with no space. These
        // strings equal "loaded a" only when no error text comes with those events.
        ads.AdLoaded += (s, e) => seen.Add("loaded " + e.param + e.error);
        ads.AdError += (s, e) => seen.Add("error " + e.param + " " + e.error);
        ads.AdDismissed += (s, e) => seen.Add("dismissed " + e.param + e.error);
        return seen;
    }

    static string[] Keys()
    {
        return AndroidJavaObject.calls.Select(call => call.Key).ToArray();
    }

    [Fact]
    public void BannerLogsOnDummyAndCallsThePluginOnAndroid()
    {
        var log = Capture();
        var dummy = new BannerAdControl();
        dummy.showBanner(3);
        dummy.hideBanner();
        Assert.Equal(new[] { "Created DummyBannerAdClient", "Show Banner Ads with activity, position = 3", "Dummy Hide Banner" }, Lines(log));
        Assert.Empty(AndroidJavaObject.calls);

        // The platform only matters while the constructor runs. It is reset right after, yet later
        // calls still reach the plugin, so the client is chosen once per instance. The record is
        // cleared again because construction may add calls of its own.
        Application.platform = RuntimePlatform.Android;
        var banner = new BannerAdControl();
        Application.platform = RuntimePlatform.LinuxPlayer;
        AndroidJavaObject.calls.Clear();
        banner.showBanner(2);
        banner.hideBanner();
        Assert.Equal(new[] { "a.a.AdConfig.showBanner", "a.a.AdConfig.hideBanner" }, Keys());
        // Non-int arguments are compared through ToString, since the activity object prints as the
        // Activity path. The position 2 is kept as an int so its type is checked too.
        Assert.Equal(new object[] { Activity, 2 }, AndroidJavaObject.calls[0].Value.Select(a => a is int ? a : a.ToString()));
        Assert.Equal(new[] { Activity }, AndroidJavaObject.calls[1].Value.Select(a => a.ToString()));
    }

    [Fact]
    public void InterstitialLogsOrCallsThePluginAndRaisesItsEvents()
    {
        var log = Capture();
        var ads = new InterstitialAdControl();
        var seen = Listen(ads);
        // Each entry point is called once on the console client, in the order of the expected
        // lines. The Time_ads load message has a trailing space, and LoadAndShowTimeAds logs a
        // show line just as showTimeAds does.
        ads.loadAds("p1");
        ads.loadTimeAds();
        ads.showTimeAds();
        ads.LoadAndShowTimeAds();
        ads.loadAndShowAds("p2");
        ads.showAds("p3");
        ads.showTest("hi");
        ads.addDeviceTest("dev");
        var listener = (IAdListener)ads;
        listener.onLoaded("a");
        listener.onError("b", "bad");
        listener.onDismissed("c");
        Assert.Equal(new[]
        {
            "Created DummyAdClient",
            "Dummy load ad with activity, param = p1",
            "Dummy load ad with activity, param = Time_ads ",
            "Dummy show ad with activity, param = Time_ads",
            "Dummy show ad with activity, param = Time_ads",
            "Dummy load & show ad with activity, param = p2",
            "Dummy show ad with activity, param = p3",
            "Dummy hi",
            "Dummy add device test dev",
        }, Lines(log));
        Assert.Equal(new[] { "loaded a", "error b bad", "dismissed c" }, seen);

        Application.platform = RuntimePlatform.Android;
        var android = new InterstitialAdControl();
        Application.platform = RuntimePlatform.LinuxPlayer;
        var heard = Listen(android);
        AndroidJavaObject.calls.Clear();
        android.setAdListener();
        android.loadAds("p1");
        android.loadTimeAds();
        android.showAds("p3");
        android.loadAndShowAds("p2");
        android.addDeviceTest("dev");
        Assert.Equal(new[]
        {
            "a.a.AdConfig.setAdListener", "a.a.AdConfig.loadAds", "a.a.AdConfig.loadAds",
            "a.a.AdConfig.showAds", "a.a.AdConfig.loadAndShowAds", "com.facebook.ads.AdSettings.addTestDevice",
        }, Keys());
        // Skip(1) drops the setAdListener call, whose only argument is the proxy checked below.
        // loadTimeAds passes the activity alone, the named calls pass their param first, and
        // addTestDevice gets only the device id.
        var args = AndroidJavaObject.calls.Skip(1).Select(call => string.Join(",", call.Value.Select(a => a.ToString())));
        Assert.Equal(new[] { "p1," + Activity, Activity, "p3," + Activity, "p2," + Activity, "dev" }, args);
        var proxy = (AndroidJavaProxy)AndroidJavaObject.calls[0].Value.Single();
        Assert.Equal("a.a.AdsListener", proxy.javaInterface);
        // Invoking the proxy by Java method name must raise the same events as the direct
        // IAdListener calls above.
        proxy.Invoke("onLoaded", new object[] { "a" });
        proxy.Invoke("onError", new object[] { "b", "bad" });
        proxy.Invoke("onDismissed", new object[] { "c" });
        Assert.Equal(new[] { "loaded a", "error b bad", "dismissed c" }, heard);
    }

    [Fact]
    public void SdkControlLogsEachCallAndRatesThroughTheMarket()
    {
        var log = Capture();
        var sdk = new SDKControl();
        sdk.exitApp();
        sdk.startSDK();
        Assert.False(sdk.isExitAdsLoad());
        Assert.Equal("", sdk.getMoreApp());
        sdk.setDefaultAds("p", "t", "id", 1, 2, 3, 4, 5, 6);
        sdk.setDefaultAdsAllParam("t", "id", 1, 2, 3, 4, 5, 6);
        sdk.showExitAds();
        sdk.loadExitAds();
        sdk.trackingCPA("cpa");
        // RateGame opens the market page built from Application.identifier. Even off Android it
        // asks the current activity for its package name, which the assert after the log checks.
        sdk.RateGame();
        Assert.Equal(new[]
        {
            "Created DummyClient",
            "Dummy exit App",
            "Dummy start SDK",
            "Dummy Load exit ads false !",
            "Dummy Load data more app !",
            "Dummy Set Ads Default With Param: p type: t ids: id",
            "Dummy Set Ads Default With All Param- Type= t ids: id",
            "Dummy Show exit ads",
            "Dummy Load exit ads",
            "Dummy call tracking CPA tingting",
            "open market://details?id=" + Application.identifier,
        }, Lines(log));
        Assert.Contains(Activity + ".getPackageName", Keys());
    }

    [Fact]
    public void DemoScreenShowsAdsLoadsMoreGamesAndQuitsOnEscape()
    {
        var log = Capture();
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            for (int i = 0; i < 3; i++)
            {
                // Only bytes 19 and 23 are set. Read as the big-endian width and height at offsets
                // 16 and 20 of a PNG header, they give icon 0 a 10 by 20 texture, which the
                // asserts below check.
                var png = new byte[24];
                png[19] = (byte)(10 + i);
                png[23] = (byte)(20 + i);
                var path = Path.Combine(dir, i + ".png");
                File.WriteAllBytes(path, png);
                ConstantSdk.listMoreApp.Add(new ConstantSdk.MoreApp { icon = new Uri(path).AbsoluteUri, url = "https://example.com/" + i });
                // A scene built while the list holds a single app must still give the first button
                // a sprite.
                if (i == 0)
                {
                    var first = new GameScene();
                    first.Step(3);
                    Assert.NotNull(first.Demo.btn_mg1.sprite);
                }
            }
            var game = new GameScene();
            game.Step(3);
            Assert.Equal(10, game.Demo.btn_mg1.sprite.texture.width);
            Assert.Equal(20, game.Demo.btn_mg1.sprite.texture.height);
            // Clicking the second more-games button opens the url of list entry 1.
            game.Demo.btn_mg2.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            // The two ShowBanner runs log positions 1 and 2, so the position changes between
            // calls.
            game.Run("Demo ShowBanner");
            game.Run("Demo ShowBanner");
            game.Run("Demo gamePlayOnclick");
            game.Run("Demo ShowTimeAds");
            game.Run("Demo RateGame");
            Assert.False(game.Quit);
            game.Run("Escape");
            Assert.True(game.Quit);
        }
        finally
        {
            // The list is static, so it is emptied even when an assert fails, which keeps later
            // tests from seeing these entries.
            ConstantSdk.listMoreApp.Clear();
            Directory.Delete(dir, true);
        }
        var expected = new[]
        {
            "open https://example.com/1",
            "Show Banner Ads with activity, position = 1",
            "Show Banner Ads with activity, position = 2",
            "Dummy load & show ad with activity, param = game_over",
            "Dummy show ad with activity, param = Time_ads",
            "open market://details?id=" + Application.identifier,
            "quit",
        };
        // Filtering the log down to the expected lines checks their order and ignores any other
        // output the scene writes.
        Assert.Equal(expected, Lines(log).Where(expected.Contains));
    }
}
