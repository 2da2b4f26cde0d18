/*
 * Demo scene controller. Start builds a banner ad control and an interstitial ad control, then
 * registers the interstitial listener. For each of the first three entries in
 * ConstantSdk.listMoreApp, it downloads the icon into btn_mg1 to btn_mg3 and makes that button
 * open the entry's url. The public methods are button targets that forward to the ad controls or
 * the SDK. Escape shows the exit ad when one is loaded and otherwise quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SDK.Api;
using UnityEngine.UI;

public class DemoScript : MonoBehaviour {
    private static SDKControl sdkControl = null;
    private static int countPlay = 0;
    private InterstitialAdControl interAdControl;
    private BannerAdControl bannerAd;
    bool isLoadedPlayGame;
    public Image btn_mg1;
    public Image btn_mg2;
    public Image btn_mg3;

    void Start()
    {
        bannerAd = new BannerAdControl();

        interAdControl = new InterstitialAdControl();
        // Registers the control with its client so native callbacks can raise its events;
        // HandleAdLoaded is then attached to AdLoaded.
        interAdControl.setAdListener();
        interAdControl.AdLoaded += HandleAdLoaded;

        // Intergrated more game
        if (ConstantSdk.listMoreApp != null && ConstantSdk.listMoreApp.Count > 0)
        {
            // Load ảnh
            StartCoroutine(DisplayMoregame(ConstantSdk.listMoreApp[0].icon, btn_mg1));
            // A button whose entry the list does not hold is left as it is.
            if (ConstantSdk.listMoreApp.Count > 1)
            {
                StartCoroutine(DisplayMoregame(ConstantSdk.listMoreApp[1].icon, btn_mg2));
            }
            if (ConstantSdk.listMoreApp.Count > 2)
            {
                StartCoroutine(DisplayMoregame(ConstantSdk.listMoreApp[2].icon, btn_mg3));
            }

            // Xử lí sự kiện ( Mở Googleplay)
            btn_mg1.GetComponent<Button>().onClick.AddListener(() => { OnClickMoregame(ConstantSdk.listMoreApp[0].url); });
            if (ConstantSdk.listMoreApp.Count > 1)
            {
                btn_mg2.GetComponent<Button>().onClick.AddListener(() => { OnClickMoregame(ConstantSdk.listMoreApp[1].url); });
            }
            if (ConstantSdk.listMoreApp.Count > 2)
            {
                btn_mg3.GetComponent<Button>().onClick.AddListener(() => { OnClickMoregame(ConstantSdk.listMoreApp[2].url); });
            }
        }
    }

    /// <summary>
    /// Position passed to showBanner; each ShowBanner call raises it by one first, so the first
    /// call passes 1 and the second passes 2.
    /// </summary>
    int countbanner;
    IEnumerator DisplayMoregame(string url, Image img)
    {
        WWW www = new WWW(url);
        yield return www; // waiting for load image done
        // The sprite spans the whole downloaded texture, with its pivot at the bottom-left corner
        // (Vector2.zero).
        img.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
        www.Dispose();
        Debug.Log("Lay dc data anh");
    }
    // Catch Onclick Moregame
    public void OnClickMoregame(string url)
    {
        Application.OpenURL(url);
    }

    void Awake()
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (ConstantSdk.sdkControl.isExitAdsLoad())
            {
                ConstantSdk.sdkControl.showExitAds();
            }
            else
            {
                Application.Quit();
            }
        }
    }

    #region button click
    public void RateGame()
    {
        ConstantSdk.sdkControl.RateGame();
    }

    public void gamePlayOnclick()
    {
        interAdControl.loadAndShowAds("game_over");
    }

    public void ShowTimeAds()
    {
        interAdControl.showTimeAds();

    }

    public void ShowBanner()
    {
        countbanner++;
        bannerAd.showBanner(countbanner);
    }
    #endregion
    #region load banner events
    public void HandleAdLoaded(object sender, AdListenerEventAgr args)
    {
 
    }

    public void HandleAdError(object sender, AdListenerEventAgr args)
    {

    }

    public void HandleAdDismissed(object sender, AdListenerEventAgr args)
    {

    }
    #endregion

}
