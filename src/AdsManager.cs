/*
 * Keeps a single persistent manager that loads and shows AdMob banners, interstitials and rewarded
 * videos, logs Firebase analytics, handles in-app purchases through OpenIAB, and opens dialog
 * pop-ups on a stored canvas. Start runs the setup in order: ad loading and SKU mapping, then
 * Firebase, then a coroutine that looks up the player's country and may open the age pop-up that
 * begins the consent flow. Ads are requested one after another with short waits. Each placement
 * method checks the RemoveAds preference before it shows its interstitial. Several flags are kept
 * in PlayerPrefs as "true"/"false" strings, and results go out through the rewarded-video and
 * purchase events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAdsMediationTestSuite.Api;
using System;
using Firebase.Analytics;
using OnePF;
using Map = System.Collections.Generic.Dictionary<string, string>;


/// <summary>
/// Other scripts reach the surviving instance through the static Instance field set in Awake, and
/// pop-ups need CanvasObj to be set before any of them is opened.
/// </summary>
public class AdsManager : MonoBehaviour,AdsPlacement {
    /// <summary>
    /// Set by the first AdsManager to run Awake; it stays null until then, and later copies never
    /// replace it.
    /// </summary>
    public static AdsManager Instance;

    /// <summary>
    /// When true, every banner, interstitial and rewarded request uses the fixed unit ids written
    /// in the code instead of the ids configured below.
    /// </summary>
    public bool TestMode = false;

    [Space(20)]
    public GameObject CanvasObj;

    /// <summary>
    /// Prefab instantiated by every pop-up method; the copy is parented under CanvasObj after its
    /// details are set.
    /// </summary>
    public DialogBox DialogBox;

    public GameObject Loading;

    /// <summary>
    /// These three hold what ShowRewardedVideo was asked for, so the reward handler can report it
    /// later when the ad's reward event arrives.
    /// </summary>
    private RewardVideoResults _rewardVideoResults;
    private RewardType _rewardType;
    private int _rewardValue;
    /// <summary>
    /// Null until CheckConsent parses a response, and it stays null when the response is empty,
    /// which means StartConsent matches no country and asks nothing.
    /// </summary>
    private string countryCode;
    /// <summary>
    /// Read only by CustomEvent, where it is printed as two digits.
    /// </summary>
    private int level;

    protected bool firebaseInitialized = false;

    [Header("Google Mobile Ads Ids")]
    [Space(10)]
    [Tooltip("Please enter the Google Mobile Ads Ids here and include your appIds in meta data of AndroidManifest.xml")]
    public string admobAppId;

    public string admobBannerBottomId;
    public string admobBannerTopId;
    public string admobBannerRectId;

    [Space(10)]
    public string onLoadingInterstitialId;

    public string onHomeInterstitialId;
    public string onNextInterstitialId;
    public string onReplayInterstitialId;
    public string onPauseInterstitialId;
    public string onGameFailInterstitialId;
    public string onGameCompleteInterstitialId;
    public string onMoreGamesInterstitialId;
    public string onExitInterstitialId;
    public string onSettingsInterstitialId;

    [Space(10)]
    public string admobRewardBasedVideoAdId;

    BannerView bannerViewBottom;
    AdRequest bannerRequestBottom;
    internal bool IsBannerBottom;

    BannerView bannerViewTop;
    AdRequest bannerRequestTop;
    internal bool IsBannerTop;

    BannerView bannerViewRect;
    AdRequest bannerRequestRect;
    internal bool IsBannerRect;

    private InterstitialAd onLoadingInterstitial;
    private InterstitialAd onHomeInterstitial;
    private InterstitialAd onNextInterstitial;
    private InterstitialAd onReplayInterstitial;
    private InterstitialAd onPauseInterstitial;
    private InterstitialAd onGameFailInterstitial;
    private InterstitialAd onGameCompleteInterstitial;
    private InterstitialAd onMoreGamesInterstitial;
    private InterstitialAd onExitInterstitial;
    private InterstitialAd onSettingsInterstitial;

    /// <summary>
    /// One request object shared by all interstitials: each RequestInterstitial call replaces it,
    /// so after startup it holds the last one built, and that one is reused for every reload.
    /// </summary>
    private AdRequest interstitialRequest;
    /// <summary>
    /// The interstitial last passed to ShowAdmobInterstetials; the shared close handler reloads
    /// this one, whichever ad raised the event.
    /// </summary>
    private InterstitialAd adServed;


    RewardBasedVideoAd rewardBasedVideo;
    AdRequest rewardedRequest;

    /// <summary>
    /// Becomes true only in billingSupportedEvent; until then PurchaseProduct does not contact the
    /// store.
    /// </summary>
    private bool _isInitialized;
    private Inventory _inventory;

    [Space(10)]
    public string base64Key;
    /// <summary>
    /// Each entry is mapped to itself for the Google store in InitializeAds, before OpenIAB is
    /// initialised.
    /// </summary>
    public string[] skus;

    internal string mediatedBanner;
    internal string mediatedInterstitial;
    internal string mediatedrewardedVideo;

    private string currentPurchasingSku;

    public int Cash
    {
        // Stored in PlayerPrefs under "GameCash"; a player with no saved value reads as 200.
        get { return PlayerPrefs.GetInt("GameCash", 200); }
        set { PlayerPrefs.SetInt("GameCash", Cash + value); }
    }

    public void SetCanvas(GameObject _parent)
    {
        CanvasObj = _parent;
    }
    public GameObject GetCanvas()
    {
        return CanvasObj;
    }
    /// <summary>
    /// Creates a Loading prefab, starts the load through it, then parents it with
    /// worldPositionStays false so it takes the canvas layout; GetCanvas must not be null here.
    /// </summary>
    public void LoadScene(string sceneName)
    {
        var x = Instantiate(Loading);
        x.GetComponent<Loading>().LoadScene(sceneName);
        x.transform.SetParent(GetCanvas().transform, false);
    }
    public void LoadScene(int sceneIndex)
    {
        var x = Instantiate(Loading);
        x.GetComponent<Loading>().LoadScene(sceneIndex);
        x.transform.SetParent(GetCanvas().transform, false);
    }

    /// <summary>
    /// Raised only from the reward handler, so a video closed before its reward never raises it;
    /// the result is always Completed.
    /// </summary>
    public delegate void OnRewardedVideo(RewardVideoResults _result, RewardType _rewardType, int _valueOfReward);
    public event OnRewardedVideo OnRewardedVideoCallBack;

    /// <summary>
    /// Raised with true and the purchased SKU when the store reports a successful purchase;
    /// failures only log.
    /// </summary>
    public delegate void OnInappItemPurchase(bool _result, string _productID);
    public event OnInappItemPurchase OnItemPurchased;

    /// <summary>
    /// Keeps the first instance across scene loads and destroys any later copy's whole GameObject,
    /// so scenes may each carry one without making duplicates.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Ads and Firebase start before the consent check, so ad requests go out while the country
    /// lookup is still pending.
    /// </summary>
    private void Start()
    {
        InitializeAds();
        InitializeFirebase();
        MediationTestSuite.OnMediationTestSuiteDismissed += HandleMediationTestSuiteDismissed;
        StartCoroutine(CheckConsent());
    }

    /// <summary>
    /// Subscribes to every OpenIAB billing event; OnDisable removes the same eight handlers, so a
    /// disabled manager receives none of them.
    /// </summary>
    private void OnEnable()
    {
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    private void OnDisable()
    {
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    /// <summary>
    /// SKUs must be mapped before InitializeOpenIab calls OpenIAB.init, which is why the loop sits
    /// between the two.
    /// </summary>
    void InitializeAds()
    {
        InitializeAdmob();
        for (int i = 0; i < skus.Length; i++)
        {
            OpenIAB.mapSku(skus[i], OpenIAB_Android.STORE_GOOGLE, skus[i]);
        }

        InitializeOpenIab();
    }

    public void ShowMediationTestSuite()
    {
        MediationTestSuite.Show(admobAppId);
    }

    public void HandleMediationTestSuiteDismissed(object sender,EventArgs args)
    {
        print("HandleMediationTestSuiteDismissed event received " + args);
    }

    public static string consentValue = "false";

    [Tooltip("Answers the player's country as JSON with a countryCode field.")]
    public string consentUrl = "http://ip-api.com/json/";

    /// <summary>
    /// Fetches the country as JSON and pulls the code by plain string splitting: for
    /// {"countryCode":"DE",...} the split on "countryCode" gives {" and ":"DE",..., and
    /// Substring(3, 2) of the second piece skips the quote, colon and quote to yield DE. It relies
    /// on the field being present in the response text.
    /// </summary>
    IEnumerator CheckConsent()
    {
        WWW request = new WWW(consentUrl);
        yield return request;

        // Parsing is attempted only when the response text is non-empty; StartConsent runs either
        // way.
        if (!(string.IsNullOrEmpty(request.text) || request.text.Length == 0))
        {
            string[] results = request.text.Split(new string[] { "countryCode" }, StringSplitOptions.RemoveEmptyEntries);
            countryCode = results.GetValue(1).ToString().Substring(3, 2);
        }
        StartConsent();
    }

    /// <summary>
    /// Saves the answer as "true" or "false" under IPPermission and marks PermissionGranted as
    /// "true" in both cases.
    /// </summary>
    internal void IPPermissionResult(bool permission)
    {
        if (permission)
        {
            PlayerPrefs.SetString("IPPermission", "true");
        }
        else
        {
            PlayerPrefs.SetString("IPPermission", "false");
        } 
        PlayerPrefs.SetString("PermissionGranted", "true");
    }

    /// <summary>
    /// Asks for consent only for the listed country codes, and only while ConsentReceived is still
    /// "false", which is its default when unset; SetConsent writes "true", so the prompt appears
    /// once per device.
    /// </summary>
    void StartConsent()
    {
        if (countryCode == "BE" || countryCode == "GR" || countryCode == "LT" || countryCode == "PT" || countryCode == "BG" || countryCode == "ES" || countryCode == "LU"
            || countryCode == "RO" || countryCode == "CZ" || countryCode == "FR" || countryCode == "HU" || countryCode == "SI" || countryCode == "DK" || countryCode == "HR" ||
            countryCode == "MT" || countryCode == "SK" || countryCode == "DE" || countryCode == "IT" || countryCode == "NL" || countryCode == "FI" || countryCode == "EE" || countryCode == "CY" ||
            countryCode == "AT" || countryCode == "SE" || countryCode == "IE" || countryCode == "LV" || countryCode == "PL" || countryCode == "GB" || countryCode == "CH" || countryCode == "NO" || 
            countryCode == "IS" || countryCode == "LI" )
        {
            if (PlayerPrefs.GetString("ConsentReceived", "false") == "false")
            {
                AskConsent();
                Debug.Log("asking consent");
            }
        }
    }

    #region Admob
    /// <summary>
    /// Ad loading starts right after MobileAds.Initialize, as a coroutine so the requests can be
    /// spaced out.
    /// </summary>
    void InitializeAdmob()
    {
        MobileAds.Initialize(admobAppId);
        StartCoroutine(StartRequesting());
    }

    /// <summary>
    /// Each banner is requested and hidden again 0.2 s later, so banners begin hidden until a Show
    /// method is called; the rewarded video and the ten interstitials follow, each 0.2 s after the
    /// previous request.
    /// </summary>
    IEnumerator StartRequesting()
    {
        RequestBannerBottom();
        yield return new WaitForSeconds(0.2f);
        HideBannerBottom();

        RequestBannerTop();
        yield return new WaitForSeconds(0.2f);
        HideBannerTop();

        RequestBannerRectangle();
        yield return new WaitForSeconds(0.2f);
        HideBannerRectangle();

        RequestRewardedVideo();
        yield return new WaitForSeconds(0.2f);
        RequestInterstitial(ref onLoadingInterstitial, onLoadingInterstitialId);
        yield return new WaitForSeconds(0.2f);
        RequestInterstitial(ref onHomeInterstitial, onHomeInterstitialId);
        yield return new WaitForSeconds(0.2f);
        RequestInterstitial(ref onNextInterstitial, onNextInterstitialId);
        yield return new WaitForSeconds(0.2f);
        RequestInterstitial(ref onReplayInterstitial, onReplayInterstitialId);
        yield return new WaitForSeconds(0.2f);
        RequestInterstitial(ref onPauseInterstitial, onPauseInterstitialId);
        yield return new WaitForSeconds(0.2f);
        RequestInterstitial(ref onGameFailInterstitial, onGameFailInterstitialId);
        yield return new WaitForSeconds(0.2f);
        RequestInterstitial(ref onGameCompleteInterstitial, onGameCompleteInterstitialId);
        yield return new WaitForSeconds(0.2f);
        RequestInterstitial(ref onMoreGamesInterstitial, onMoreGamesInterstitialId);
        yield return new WaitForSeconds(0.2f);
        RequestInterstitial(ref onExitInterstitial, onExitInterstitialId);
        yield return new WaitForSeconds(0.2f);
        RequestInterstitial(ref onSettingsInterstitial, onSettingsInterstitialId);
    }

    /// <summary>
    /// Handlers are attached before LoadAd so the loaded flag is set even if loading finishes
    /// quickly.
    /// </summary>
    void RequestBannerBottom()
    {
        if (!TestMode)
        {
            bannerViewBottom = new BannerView(admobBannerBottomId, AdSize.SmartBanner, AdPosition.Bottom);
        }
        else
        {
            bannerViewBottom = new BannerView("ca-app-pub-3940256099942544/6300978111", AdSize.SmartBanner, AdPosition.Bottom);
        }

        bannerRequestBottom = new AdRequest.Builder().Build();
        bannerViewBottom.OnAdClosed += BannerView_OnAdClosedBottom;
        bannerViewBottom.OnAdLoaded += BannerView_OnAdLoadedBottom;
        bannerViewBottom.OnAdFailedToLoad += BannerView_OnAdFailedToLoadBottom;
        bannerViewBottom.LoadAd(bannerRequestBottom);

    }

    void BannerView_OnAdFailedToLoadBottom(object sender, AdFailedToLoadEventArgs e)
    {

    }
    /// <summary>
    /// The IsBanner flags turn true on load and false on close; a failed load leaves them
    /// unchanged.
    /// </summary>
    void BannerView_OnAdLoadedBottom(object sender, EventArgs e)
    {
        IsBannerBottom = true;
    }

    void BannerView_OnAdClosedBottom(object sender, EventArgs e)
    {
        IsBannerBottom = false;
    }

    /// <summary>
    /// Returns without effect when no bottom banner has been created yet, as happens before
    /// StartRequesting reaches it.
    /// </summary>
    void HideBannerBottom()
    {
        if (bannerViewBottom == null)
        {
            return;
        }
        bannerViewBottom.Hide();
    }
    /// <summary>
    /// Hiding the top banner first means only one of the top and bottom banners is shown at a time;
    /// the rectangle is not affected.
    /// </summary>
    public void ShowBannerBottom()
    {
        HideBannerTop();
        if (bannerViewBottom == null)
        {
            return;
        }
        bannerViewBottom.Show();
    }

    void RequestBannerTop()
    {
        if (!TestMode)
        {
            bannerViewTop = new BannerView(admobBannerTopId, AdSize.SmartBanner, AdPosition.Top);
        }
        else
        {
            bannerViewTop = new BannerView("ca-app-pub-3940256099942544/6300978111", AdSize.SmartBanner, AdPosition.Top);
        }

        bannerRequestTop = new AdRequest.Builder().Build();
        bannerViewTop.OnAdClosed += BannerView_OnAdClosedTop;
        bannerViewTop.OnAdLoaded += BannerView_OnAdLoadedTop;
        bannerViewTop.OnAdFailedToLoad += BannerView_OnAdFailedToLoadTop;
        bannerViewTop.LoadAd(bannerRequestTop);
    }

    void BannerView_OnAdLoadedTop(object sender, EventArgs e)
    {
        IsBannerTop = true;
    }

    void BannerView_OnAdClosedTop(object sender, EventArgs e)
    {
        IsBannerTop = false;
    }

    void BannerView_OnAdFailedToLoadTop(object sender, AdFailedToLoadEventArgs e)
    {

    }
    void HideBannerTop()
    {
        if (bannerViewTop == null)
        {
            return;
        }
        bannerViewTop.Hide();
    }

    /// <summary>
    /// Mirrors ShowBannerBottom: the bottom banner is hidden first.
    /// </summary>
    public void ShowBannerTop()
    {
        HideBannerBottom();

        if (bannerViewTop == null)
        {
            return;
        }
        bannerViewTop.Show();
    }

    /// <summary>
    /// The rectangle is placed at pixel offsets 0 and 200, converted to dp for the BannerView
    /// position.
    /// </summary>
    void RequestBannerRectangle()
    {
        if (!TestMode)
        {
            bannerViewRect = new BannerView(admobBannerRectId, AdSize.MediumRectangle, ConvertPixelsToDP(0), ConvertPixelsToDP(200));
        }
        else
        {
            bannerViewRect = new BannerView("ca-app-pub-3940256099942544/6300978111", AdSize.MediumRectangle, ConvertPixelsToDP(0), ConvertPixelsToDP(200));
        }

        bannerRequestRect = new AdRequest.Builder().Build();
        bannerViewRect.OnAdClosed += BannerView_OnAdClosedRect;
        bannerViewRect.OnAdLoaded += BannerView_OnAdLoadedRect;
        bannerViewRect.OnAdFailedToLoad += BannerView_OnAdFailedToLoadRect;
        bannerViewRect.LoadAd(bannerRequestRect);
    }

    /// <summary>
    /// Uses 160 dpi as the base: at 320 dpi, 200 pixels gives 200 / (320 / 160) = 100 dp, and the
    /// result is truncated to an int.
    /// </summary>
    int ConvertPixelsToDP(float pixels)
    {
        return (int)(pixels / (Screen.dpi / 160));
    }

    void BannerView_OnAdLoadedRect(object sender, EventArgs e)
    {
        IsBannerRect = true;
    }

    void BannerView_OnAdClosedRect(object sender, EventArgs e)
    {
        IsBannerRect = false;
    }

    void BannerView_OnAdFailedToLoadRect(object sender, AdFailedToLoadEventArgs e)
    {

    }

    /// <summary>
    /// Show and hide of the rectangle work independently of the top and bottom banners.
    /// </summary>
    public void HideBannerRectangle()
    {
        if (bannerViewRect == null)
        {
            return;
        }
        bannerViewRect.Hide();
    }
    public void ShowBannerRectangle()
    {
        if (bannerViewRect == null)
        {
            return;
        }
        bannerViewRect.Show();
    }

    /// <summary>
    /// Takes the field by ref so the new InterstitialAd is stored in the caller's field; every
    /// interstitial gets the same loaded and closed handlers and the shared request.
    /// </summary>
    void RequestInterstitial(ref InterstitialAd interstitialAd, string interstialAdId)
    {
        if (!TestMode)
        {
            interstitialAd = new InterstitialAd(interstialAdId);
        }
        else
        {
            interstitialAd = new InterstitialAd("ca-app-pub-3940256099942544/1033173712");
        }

        interstitialAd.OnAdClosed += Interstitial_OnAdClosed;
        interstitialAd.OnAdLoaded += Interstitial_OnAdLoaded;
        interstitialRequest = new AdRequest.Builder().Build();
        interstitialAd.LoadAd(interstitialRequest);
    }

    void Interstitial_OnAdLoaded(object sender, EventArgs e)
    {
        Debug.Log("___Interstitial___OnAdLoaded");
    }

    /// <summary>
    /// The sender is ignored; adServed is already set at this point because ShowAdmobInterstetials
    /// records it right after Show, before the ad can close.
    /// </summary>
    void Interstitial_OnAdClosed(object sender, EventArgs e)
    {
        Debug.Log("___Interstitial___OnAdClosed");
        if (interstitialRequest != null)
        {
            adServed.LoadAd(interstitialRequest);
        }
    }

    void SetCurrentInterstitial(ref InterstitialAd interstitial)
    {
        adServed = interstitial;
    }

    /// <summary>
    /// Requests a reload with the shared request when the ad is not ready, but returns only the
    /// present state, so a reload started here counts on a later call.
    /// </summary>
    bool HasInterstitial(ref InterstitialAd interstitial)
    {
        if (interstitial == null)
        {
            return false;
        }
        Debug.Log("___Interstitial___HasInterstitial");
        if (!interstitial.IsLoaded())
        {
            Debug.Log("___Interstitial___NotLoaded_Requesting");
            if (interstitialRequest != null)
            {
                interstitial.LoadAd(interstitialRequest);
            }

        }
        return interstitial.IsLoaded();
    }

    /// <summary>
    /// Records the ad as adServed even when it was not loaded and nothing was shown.
    /// </summary>
    public void ShowAdmobInterstetials(ref InterstitialAd interstitial)
    {
        if (interstitial == null)
        {
            return;
        }

        Debug.Log("___Interstitial___ShowAdmobInterstetials");
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        SetCurrentInterstitial(ref interstitial);
    }

    /// <summary>
    /// RewardBasedVideoAd.Instance is a shared object, so each call loads into the same object
    /// rather than creating a new ad.
    /// </summary>
    void RequestRewardedVideo()
    {
        rewardedRequest = new AdRequest.Builder().Build();
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        if (!TestMode)
        {
            rewardBasedVideo.LoadAd(rewardedRequest, admobRewardBasedVideoAdId);
        }
        else
        {
            rewardBasedVideo.LoadAd(rewardedRequest, "ca-app-pub-3940256099942544/5224354917");
        }
    }

    /// <summary>
    /// Returns false until StartRequesting has run RequestRewardedVideo, since rewardBasedVideo is
    /// only assigned there.
    /// </summary>
    public bool HasRewardedVideo()
    {
        if (rewardBasedVideo == null)
        {
            return false;
        }

        if (!rewardBasedVideo.IsLoaded())
        {
            // Triggers a reload, of the test unit in test mode, whenever no video is ready. The
            // return value reflects only what is loaded at this moment.
            RequestRewardedVideo();
        }
        return rewardBasedVideo.IsLoaded();
    }
    /// <summary>
    /// Does nothing when no video is loaded, so callers get no callback; checking HasRewardedVideo
    /// first also starts a reload in that case.
    /// </summary>
    public void ShowRewardedVideo(RewardType rewardType,int rewardAmount)
    {
        if (rewardBasedVideo == null)
        {
            return;
        }

        if (rewardBasedVideo.IsLoaded())
        {
            _rewardType = rewardType;
            _rewardValue = rewardAmount;
            // The handler is added once per show and removed when a reward arrives; one left by a
            // video closed early is removed first.
            rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
            rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
            rewardBasedVideo.Show();
        }
    }

    /// <summary>
    /// Removes itself before reporting, so one show yields at most one callback, carrying the type
    /// and amount saved when the video was shown.
    /// </summary>
    private void RewardBasedVideo_OnAdRewarded(object sender, Reward e)
    {
        rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        _rewardVideoResults = RewardVideoResults.Completed;
        OnRewardedVideoCallBack?.Invoke(_rewardVideoResults, _rewardType, _rewardValue);
    }

    #endregion

    #region FireBase
    /// <summary>
    /// A session must last 10 seconds to count, and 30 minutes of inactivity end it; the login
    /// event is logged after the flag is set.
    /// </summary>
    void InitializeFirebase()
    {
        Debug.Log("Enabling data collection.");
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

        // Set default session duration values.
        FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google");
        FirebaseAnalytics.SetMinimumSessionDuration(new TimeSpan(0, 0, 10));
        FirebaseAnalytics.SetSessionTimeoutDuration(new TimeSpan(0, 30, 0));

        firebaseInitialized = true;
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
    }

    public void SetEvent(string EventName)
    {
        FirebaseAnalytics.LogEvent(EventName);
    }
    public void SetEventWithParam(string ScreenName, string EventName, int value)
    {

    }

    /// <summary>
    /// Every screen name is logged with the same screen class, "Active".
    /// </summary>
    public void SetScreenName(string _name)
    {
        FirebaseAnalytics.SetCurrentScreen(_name, "Active");
    }

    /// <summary>
    /// Builds the event name from the level and title, so level 7 with "Failed" ends in
    /// "_07_Failed".
    /// </summary>
    public void CustomEvent(string title)
    {
        // Log the event.

        FirebaseAnalytics.LogEvent("CriticalSquadFFLevel_" + level.ToString("00") + "_" + title);
    }
    #endregion

    /// <summary>
    /// Inventory is not checked at start; the timeouts are 20000 ms for inventory and 10000 ms for
    /// store discovery, and only the Google store is preferred or available.
    /// </summary>
    void InitializeOpenIab()
    {
        Options o = new Options
        {
            checkInventoryTimeoutMs = 20000,
            discoveryTimeoutMs = 10000,
            checkInventory = false,
            verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING,
            prefferedStoreNames = new[] { OpenIAB_Android.STORE_GOOGLE },
            availableStoreNames = new[] { OpenIAB_Android.STORE_GOOGLE },
            storeKeys = new Map
            {
                { OpenIAB_Android.STORE_GOOGLE, base64Key },
                { OpenIAB_Android.STORE_YANDEX, base64Key },
                { OpenIAB_Android.STORE_SLIDEME, base64Key }
            },
            storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT
        };

        OpenIAB.init(o);

    }

    /// <summary>
    /// The SKU is recorded as the current purchase even when billing is not yet supported and no
    /// purchase was started.
    /// </summary>
    public void  PurchaseProduct(string sku)
    {
        if (_isInitialized)
        {
            OpenIAB.purchaseProduct(sku, "");
        }
        currentPurchasingSku = sku;
    }

    public string GetLocalizedPrice(string sku)
    {
        return "-- --";
    }

    /// <summary>
    /// The only place that enables purchasing; an unsupported result just logs.
    /// </summary>
    private void billingSupportedEvent()
    {
        _isInitialized = true;
        Debug.Log("billingSupportedEvent");
    }

    private void billingNotSupportedEvent(string error)
    {
        Debug.Log("billingNotSupportedEvent: " + error);
    }

    /// <summary>
    /// A null inventory leaves the previous _inventory in place.
    /// </summary>
    private void queryInventorySucceededEvent(Inventory inventory)
    {
        Debug.Log("queryInventorySucceededEvent: " + inventory);
        if (inventory != null)
        {
            _inventory = inventory;
        }
        else
        {
            Debug.Log("Query not Succeeded");
        }
    }

    private void queryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
    }

    /// <summary>
    /// Forwards success with the purchase's SKU to OnItemPurchased subscribers; consuming the
    /// purchase is not started here.
    /// </summary>
    private void purchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase);
        OnItemPurchased(true, purchase.Sku);
    }

    private void purchaseFailedEvent(int errorCode, string errorMessage)
    {
        Debug.Log("purchaseFailedEvent: " + errorMessage);
    }

    private void consumePurchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
    }

    private void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }

    /// <summary>
    /// GetString returns an empty string for a missing key, so the check reads safely before the
    /// first rating click and the pop-up shows until RateUsClicked is "true".
    /// </summary>
    public void ShowRateUsPopUp()
    {
        if (PlayerPrefs.GetString("RateUsClicked").Equals("true"))
        {
            Debug.Log("User has rated this app, No need to show this pop up any more");
            return;
        }

        var x = Instantiate(DialogBox, Vector3.zero, Quaternion.identity);
        x.GetComponent<DialogBox>().SetPopUpDetails("RateUsPopUp", "Will you Rate Us?", "Yes","No","You might have liked our game, tap on YES and give us a review.",null,null);
        x.transform.SetParent(CanvasObj.transform, false);
    }

    /// <summary>
    /// The pop-up is offered until the RemoveAds preference is "true", the same flag that stops
    /// every interstitial below.
    /// </summary>
    public void ShowRemoveAdsPopUp()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            Debug.Log("Remove Ads has been purchased, No need to show this pop up any more");
            return;
        }

        var x = Instantiate(DialogBox, Vector3.zero, Quaternion.identity);
        x.GetComponent<DialogBox>().SetPopUpDetails("RemoveAdsPopUp", "Want to remove ads?", "Yes", "No", "Tap on YES and purchase REMOVE_ADS bundle to make your game free from ads.", null, null);
        x.transform.SetParent(CanvasObj.transform, false);
    }

    /// <summary>
    /// Chooses a DialogBox overload from the text given: for example, ("Info", "Done", "OK", "",
    /// "Well played") takes the five-argument form with no negative button; an empty instruction
    /// takes the four-argument form whatever the negative text is; otherwise the full form is used.
    /// </summary>
    public void ShowPopUp(string popUpName,string heading,string positiveButtonText, string negativeButtonText = "", string instruction = "", Sprite image = null)
    {
        var x = Instantiate(DialogBox, Vector3.zero, Quaternion.identity);
        if (negativeButtonText == "" && instruction != "")
        {
            x.GetComponent<DialogBox>().SetPopUpDetails(popUpName, heading, positiveButtonText,instruction, image);
        }
        else if (instruction == "")
        {
            x.GetComponent<DialogBox>().SetPopUpDetails(popUpName, heading, positiveButtonText, image);
        }
        else
        {
            x.GetComponent<DialogBox>().SetPopUpDetails(popUpName, heading, positiveButtonText, negativeButtonText, instruction, image, null);
        }
        
        x.transform.SetParent(CanvasObj.transform, false);
    }

    /// <summary>
    /// Shown until IPPermission is "true"; a stored "false" answer lets it appear again.
    /// </summary>
    public void ShowIPPermissionPopUp()
    {
        if (PlayerPrefs.GetString("IPPermission").Equals("true"))
        {
            Debug.Log("IPPermission has been set, No need to show this pop up any more");
            return;
        }

        var x = Instantiate(DialogBox, Vector3.zero, Quaternion.identity);
        x.GetComponent<DialogBox>().SetPopUpDetails("IPPermission", "User Permissions..!", "Yes", "No", "We are collecting your ip address for analytics purpose, Do you want us to allow this?", null, null);
        x.transform.SetParent(CanvasObj.transform, false);
    }

    /// <summary>
    /// The consent flow starts with the age question rather than the consent pop-up itself.
    /// </summary>
    public void AskConsent()
    {
        ShowAgePopUp();
    }
    public void ShowConsentPopup()
    {
        var x = Instantiate(DialogBox, Vector3.zero, Quaternion.identity);
        x.GetComponent<DialogBox>().SetPopUpDetails("Consent", "Personalised Ads", "Yes", "No", "Do you allow us to use your data to show you ads personalised for you?", null, null);
        x.transform.SetParent(CanvasObj.transform, false);
    }

    void ShowAgePopUp()
    {
        var x = Instantiate(DialogBox, Vector3.zero, Quaternion.identity);
        x.GetComponent<DialogBox>().SetPopUpDetails("AgePopUp", "Age Verification", "Yes", "No", "Are you under 16?", null, null);
        x.transform.SetParent(CanvasObj.transform, false);
    }

    /// <summary>
    /// Stores the bool's own text, "True" or "False" with capitals, and sets ConsentReceived so
    /// StartConsent stops asking.
    /// </summary>
    public void SetConsent(bool _consent)
    {
        PlayerPrefs.SetString("UserConsent", _consent.ToString());
        PlayerPrefs.SetString("ConsentReceived", "true");
        Debug.Log("Consent Received");
    }

    /// <summary>
    /// Each placement method follows the same steps: return if RemoveAds is "true", otherwise show
    /// its own interstitial only if HasInterstitial reports it loaded, which also starts a reload
    /// when it is not.
    /// </summary>
    public void OnLoading()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
            return;

        if (HasInterstitial(ref onLoadingInterstitial))
        {
            ShowAdmobInterstetials(ref onLoadingInterstitial);
        }
    }

    public void OnHomeButton()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
            return;

        if (HasInterstitial(ref onHomeInterstitial))
        {
            ShowAdmobInterstetials(ref onHomeInterstitial);
        }
    }

    public void OnNextButton()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
            return;

        if (HasInterstitial(ref onNextInterstitial))
        {
            ShowAdmobInterstetials(ref onNextInterstitial);
        }
    }

    public void OnReplayButton()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
            return;

        if (HasInterstitial(ref onReplayInterstitial))
        {
            ShowAdmobInterstetials(ref onReplayInterstitial);
        }
    }

    public void OnGamePause()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
            return;

        if (HasInterstitial(ref onPauseInterstitial))
        {
            ShowAdmobInterstetials(ref onPauseInterstitial);
        }
    }
    /// <summary>
    /// The "Failed" analytics event is logged after the ad attempt, and it is skipped too when
    /// RemoveAds is "true", because the early return comes first.
    /// </summary>
    public void OnGameFail()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
            return;

        if (HasInterstitial(ref onGameFailInterstitial))
        {
            ShowAdmobInterstetials(ref onGameFailInterstitial);
        }

        CustomEvent("Failed");
    }
    /// <summary>
    /// Like OnGameFail, the "Completed" event is logged only when ads have not been removed.
    /// </summary>
    public void OnGameComplete()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
            return;

        if (HasInterstitial(ref onGameCompleteInterstitial))
        {
            ShowAdmobInterstetials(ref onGameCompleteInterstitial);
        }

        CustomEvent("Completed");
    }

    public void OnMoreGames()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
            return;

        if (HasInterstitial(ref onMoreGamesInterstitial))
        {
            ShowAdmobInterstetials(ref onMoreGamesInterstitial);
        }
    }

    public void OnExitScreen()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
            return;

        if (HasInterstitial(ref onExitInterstitial))
        {
            ShowAdmobInterstetials(ref onExitInterstitial);
        }
    }

    public void OnSettingsScreen()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
            return;

        if (HasInterstitial(ref onSettingsInterstitial))
        {
            ShowAdmobInterstetials(ref onSettingsInterstitial);
        }
    }
}
