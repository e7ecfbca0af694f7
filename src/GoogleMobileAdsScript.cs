/*
 * Owns the banner, pause banner, interstitial and rewarded video ads for the whole game. The first
 * instance renames itself and survives scene loads so that scenes can find it by name, and it
 * turns ad SDK events into calls on delegates that scene scripts set through the write-only
 * properties. Showing retries on three-second timers, and a CancelInvoke with no arguments stops
 * every pending timer on this component, banner reloads included.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using waqashaxhmi.AndroidNativePlugin;

public class GoogleMobileAdsScript : MonoBehaviour
{
    private BannerView bannerView;
    private BannerView pauseBanner;
    private InterstitialAd interstitial;
    public delegate void Closed();
    public delegate void Failed();
    public delegate void RClosed();
    public delegate void RFailed();
    public delegate void Reward();
    private Closed closeFunction;
    private Failed failedFunction;
    private RClosed rCloseFunction;
    private RFailed rFailedFunction;
    private Reward reward;
    private GameObject loadingWindow;
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Counts ShowIS calls starting at 1; as a byte it wraps to 0 after 255.
    /// </summary>
    private byte playCount = 1;

    private bool opened;
    private bool rOpened;
    private bool rewardADFailed;

    private void Awake()
    {
        // An instance whose Awake runs at two seconds or later skips all setup, so it has no ads,
        // keeps its own name and is not kept across loads.
        if (Time.time < 2)
        {
            RequestIS();
            RequestBanner();
            gameObject.name = "DDO_GoogleAds";
            DontDestroyOnLoad(this);
            interstitial.OnAdOpening += OnOpened;
            interstitial.OnAdClosed += OnClosed;
            interstitial.OnAdFailedToLoad += OnFailed;
            rewardBasedVideo = RewardBasedVideoAd.Instance;
            rewardBasedVideo.OnAdOpening += OnROpened;
            rewardBasedVideo.OnAdClosed += OnRClosed;
            rewardBasedVideo.OnAdFailedToLoad += OnRFailed;
            rewardBasedVideo.OnAdRewarded += OnRRewared;
        }
    }

    public void Show()
    {
        bannerView.Show();
    }
    public void Hide()
    {
        bannerView.Hide();
    }

    public void ShowIS()
    {
        // Shows on calls 1, 3, 6, 9 and every third call after that; calls such as 2, 4 and 5 go
        // straight to failedFunction.
        if (playCount % 3 == 0 || playCount == 1)
        {
            // loadingWindow must be set through GetLoadingWindow before each call that shows an
            // ad, because OnClosed clears it.
            loadingWindow.SetActive(true);
            opened = false;
            AdRequest request = new AdRequest.Builder().Build();
            // Show is tried right after LoadAd, and ShowINS keeps retrying every three seconds
            // until OnOpened reports that the ad opened.
            interstitial.LoadAd(request);
            ShowINS();
        }
        else
        {
            failedFunction();
        }
        playCount++;
    }
    public void ShowRads()
    {
        string adsId = "YOUR_REWARDED_AD_UNIT_ID";
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adsId);
        // Polls IsLoaded every three seconds; OnROpened or OnRFailed ends the polling with
        // CancelInvoke.
        ShowRewardADs();
    }

    //로딩창을 재생했을때 로드가 실패하는 것을 방지
    //로드 시간 이전이라도 플레이어가 스킵을 했다면 강제로 스킵
    private void ShowINS()
    {
        interstitial.Show();
        if (!opened)
        {
            Invoke("ShowINS", 3);
        }
    }
    private void ShowRewardADs()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            Invoke("ShowRewardADs", 3);
        }
    }
    public void ActivePB(bool active)
    {
        if (active)
        {
            Hide();
            pauseBanner.Show();
        }
        else
        {
            Show();
            pauseBanner.Hide();
        }
    }

    /// <summary>
    /// Each setter replaces the stored delegate. The delegates are called without null checks, so
    /// each must be assigned before its ad event can fire.
    /// </summary>
    public Closed CloseEventAdd
    {
        set
        {
            closeFunction = value;
        }
    }
    public Failed FailedEventAdd
    {
        set
        {
            failedFunction = value;
        }
    }
    public RClosed RewardCloseEventAdd
    {
        set
        {
            rCloseFunction = value;
        }
    }
    public RFailed RewardFailedEventAdd
    {
        set
        {
            rFailedFunction = value;
        }
    }
    public GameObject GetLoadingWindow
    {
        set
        {
            loadingWindow = value;
        }
    }
    public Reward RewardEventAdd
    {
        set
        {
            reward = value;
        }
    }

    #region 전면 광고

    private void OnOpened(object sender, System.EventArgs args)
    {
        opened = true;
        CancelInvoke();
    }
    private void OnClosed(object sender, System.EventArgs args)
    {
        loadingWindow = null;
        interstitial.Destroy();
        // 닫은 전면 광고는 다시 쓸 수 없으므로 다음 ShowIS 를 위해 새로 만든다
        RequestIS();
        interstitial.OnAdOpening += OnOpened;
        interstitial.OnAdClosed += OnClosed;
        interstitial.OnAdFailedToLoad += OnFailed;
        closeFunction();        
    }
    private void OnFailed(object sender, System.EventArgs args)
    {
        failedFunction();
    }

    #endregion

    #region 보상형 광고

    private void OnROpened(object sender, System.EventArgs args)
    {
        rOpened = true;
        // Besides stopping the ShowRewardADs polling, this also cancels any pending banner reload
        // or interstitial retry.
        CancelInvoke();
    }
    private void OnRClosed(object sender, System.EventArgs args)
    {
        rCloseFunction();
    }
    private void OnRFailed(object sender, System.EventArgs args)
    {
        // Polling stops first so that ShowRewardADs does not keep retrying a failed load; the
        // toast follows half a second later.
        CancelInvoke();
        Invoke("ShowToast", 0.5f);
        rFailedFunction();
    }
    private void ShowToast()
    {
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            AndroidNativePluginLibrary.Instance.ShowToast("광고를 불러 올 수 없습니다.", AN_ToastStyle.Short);
        }
        else
        {
            AndroidNativePluginLibrary.Instance.ShowToast("Can't load ad.", AN_ToastStyle.Short);
        }
    }
    private void OnRRewared(object sender, System.EventArgs args)
    {
        reward();
    }

    #endregion

    private void RequestBanner()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
        // The main banner is full width by 45 and the pause banner is 250 by 200; both use the
        // same unit id and sit at the top.
        AdSize adSize = new AdSize(AdSize.FullWidth, 45);
        AdSize adSize2 = new AdSize(250, 200);
        bannerView = new BannerView(adUnitId, adSize, AdPosition.Top);
        pauseBanner = new BannerView(adUnitId, adSize2, AdPosition.Top);

        // A failed load retries after three seconds and keeps repeating for as long as loads fail.
        bannerView.OnAdFailedToLoad += ReLoadBanner;
        pauseBanner.OnAdFailedToLoad += ReLoadPauseBanner;
        LoadBanner();
        LoadPauseBanner();


        pauseBanner.Hide();
    }
    private void ReLoadBanner(object sender, System.EventArgs args)
    {
        Invoke("LoadBanner", 3);
    }
    private void ReLoadPauseBanner(object sender, System.EventArgs args)
    {
        Invoke("LoadPauseBanner", 3);
    }
    private void LoadBanner()
    {
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
    }
    private void LoadPauseBanner()
    {
        AdRequest request = new AdRequest.Builder().Build();
        pauseBanner.LoadAd(request);
    }
    


   private void RequestIS()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        interstitial = new InterstitialAd(adUnitId);
    }
}
