/*
 * Keeps one manager alive across scenes. It sets up the subsystems, loads saved play data and
 * opens the Title scene. A network check from the title screen starts GetGameBaseInfo, which
 * anchors a realtime-based UTC clock and waits for the database's game info. GameRun then starts
 * ads and sound and either prompts for an update or enters the lobby. The fade methods share the
 * _isFade flag and the _callBack and _color fields: while a fade runs, new fades are refused, and
 * a requested fade-in is kept and started when a fade-out finishes. Sound and notification
 * settings and the play data are kept in EncryptedPlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : SingletonMonoBehaviour<GameManager>
{
    private readonly StringBuilder _stringBuilder = new StringBuilder();
    /// <summary>
    /// True from the start of LoadLevelProc until after its delegate returns; LoadLevel ignores
    /// every request while it is set.
    /// </summary>
    public bool _isLoading { get; private set; }

    /// <summary>
    /// Completion callback shared by FadeOut and both circle fades: stored when the fade starts,
    /// invoked once at its end and then cleared.
    /// </summary>
    private EventDelegate.Callback _callBack;
    /// <summary>
    /// Tint for FadeOutProc, which falls back to white when this is null; it is reset to null after
    /// each fade-out.
    /// </summary>
    private Color? _color;
    private bool _isBgmOn;

    private bool _isEffectOn;
    public bool _isDailyPopupOn { get; set; }
    private bool _isNotification;

    /// <summary>
    /// Scratch value for GetUtcTime, which reads the realtime clock here before advancing
    /// _utcDateTime.
    /// </summary>
    private float _realtimeSinceStartup;
    private Action<bool> _refreshTimeAction;

    /// <summary>
    /// Set by every fade coroutine while it animates; the Fade methods check it to refuse or defer
    /// overlapping fades.
    /// </summary>
    public bool _isFade { get; private set; }

    private GameObject _loadingObj;
    private UISprite _fadeSpr;
    private BoxCollider _fadeCollider;

    /// <summary>
    /// Fade-in held back because another fade was running; FadeOutProc starts it at its end and
    /// FadeInProc clears it when done.
    /// </summary>
    private IEnumerator _fadeInAction;

    private UIPanel _loadingCirclePanel;
    private UITexture _loadingCircleTexture;
    private Material _loadingCircleMaterial;
    /// <summary>
    /// Shader property id for "_Distance", looked up once in Awake and reused by the circle fades
    /// on every frame.
    /// </summary>
    private int _circleDistance;

    public bool CAN_CLICK { get; private set; }

    /// <summary>
    /// Counts offline checks: the first four show a retry popup, and the fifth and later ones quit
    /// the app (values 0 to 3 pass the &lt; 4 test).
    /// </summary>
    private int _networkConnectCount;

    public bool CAN_ESC { get; private set; }

    public int _adsPopupCount { get; set; }

    public bool TUTORIAL_COMPLETE { get; set; }

    public long _admobDelay { get; set; }

    /// <summary>
    /// Last computed UTC time; GetGameBaseInfo anchors it and GetUtcTime advances it.
    /// </summary>
    private DateTime _utcDateTime;
    /// <summary>
    /// Static so other code can test whether the loading overlay is shown without going through the
    /// instance.
    /// </summary>
    public static bool _isOnLoading { get; private set; }

    public PlayData _playData { get; private set; }

    /// <summary>
    /// Realtime-since-startup value at the moment _utcDateTime was last advanced.
    /// </summary>
    private float _preTime;

    public LOGIN_TYPE _loginType { get; private set; }

    public bool _isUpdate { get; set; }

    public string[] _noticeUrl { get; set; }

    public string[] _noticeLink { get; set; }

    public int[] _noticeIndex { get; set; }

    public bool _isNoticeShow { get; set; }

    public string IOS_VERSION;
    public string FILENAME;
    public string MARKET_URL_ANDROID;
    public string MARKET_URL_IOS;
    public string STICKYHANDS_FACEBOOK_URL;

    public bool _isGetTime { get; private set; }

    public string _gameVersion { get; private set; }
    public string _marketUrl { get; private set; }

    public bool _canAdmob { get; set; }

    public int _reviewCount { get; set; }

    /// <summary>
    /// Delegate kept, together with _loadingSceneName, when LoadLevel goes through the "loading"
    /// scene.
    /// </summary>
    public EventDelegate.Callback _loadingDelegate;

    /// <summary>
    /// The EncryptedPlayerPrefs keys are assigned in Awake so they are in place before Start reads
    /// the saved settings and play data.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
        EncryptedPlayerPrefs.keys = new string[5];
        EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_0";
        EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_1";
        EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_2";
        EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_3";
        EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_4";
        // Keeps the screen from dimming or sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Init();
        _circleDistance = Shader.PropertyToID("_Distance");
        // Android store URL by default; SetMarketUrl replaces it, and GoUpdate opens whichever
        // value is current.
        _marketUrl = MARKET_URL_ANDROID;
        _gameVersion = Application.version;

        SetCanEsc(true);
    }

    public void SetMarketUrl(string url)
    {
        _marketUrl = url;
    }

    /// <summary>
    /// Order matters: the language is set before SetCurrentCulture reads it, and messages and play
    /// data are loaded before the Title scene opens.
    /// </summary>
    private void Start()
    {
        SingletonMonoBehaviour<MessageManager>.Instance.SetLanguage();
        SetCurrentCulture();
        SingletonMonoBehaviour<GameData>.Instance.InitGamedata();
        SingletonMonoBehaviour<MessageManager>.Instance.LoadMessage();
        LoadPlayInfo();
        LoadLevel("Title");
    }

    public void SetCanClick(bool value)
    {
        CAN_CLICK = value;
    }

    public void SetCanEsc(bool value)
    {
        CAN_ESC = value;
    }

    /// <summary>
    /// KOR maps to the "ko" culture; ENG and every other language map to "en".
    /// </summary>
    public void SetCurrentCulture()
    {
        switch (SingletonMonoBehaviour<MessageManager>.Instance._language)
        {
            case LANGUAGE.KOR:
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("ko");
                break;
            case LANGUAGE.ENG:
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en");
                break;
            default:
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en");
                break;
        }
    }

    /// <summary>
    /// Retry handler for the offline popup; it runs the check again, which may show another popup,
    /// quit, or start fetching the base info.
    /// </summary>
    private void CheckNetwork(bool value)
    {
        if (CheckNetworkProc() == false)
            return;
    }

    public void CheckNetworkForTitle()
    {
        CheckNetworkProc();
    }

    /// <summary>
    /// Returns false only when the device is offline. Each reachable result starts a new
    /// GetGameBaseInfo coroutine, started by name.
    /// </summary>
    public bool CheckNetworkProc()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                if (_networkConnectCount++ < 4)
                    SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(3), BUTTON_KIND.RETRY, CheckNetwork, NetworkCheckNo, null);
                else
                    NetworkCheckNo(true);
                return false;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            case NetworkReachability.ReachableViaLocalAreaNetwork:
            {
                StartCoroutine("GetGameBaseInfo");
                return true;
            }
        }

        return true;
    }

    /// <summary>
    /// Handler for the popup's negative button and for the fifth failed check; it quits whatever
    /// the argument is.
    /// </summary>
    private void NetworkCheckNo(bool value)
    {
        Application.Quit();
    }

    /// <summary>
    /// Waits one frame, then starts ads and applies the saved BGM and effect settings before
    /// choosing between the update prompt and the lobby.
    /// </summary>
    private IEnumerator GameRun()
    {
        yield return null;
        SingletonMonoBehaviour<AdsManager>.Instance.Init();
        SingletonMonoBehaviour<SoundManager>.Instance.SwitchBgm(isBgm);
        SingletonMonoBehaviour<SoundManager>.Instance.SwitchEffect(isEffect);
        if (_isUpdate)
            SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(4), BUTTON_KIND.OK, null, null, GoUpdate);
        else
            SingletonMonoBehaviour<TitleManager>.Instance.LoadLobby();
    }

    /// <summary>
    /// OK handler of the update popup; it opens the store page set by Awake or SetMarketUrl.
    /// </summary>
    private void GoUpdate(bool value)
    {
        Application.OpenURL(_marketUrl);
    }

    /// <summary>
    /// Takes the device UTC time and the realtime stamp together, so GetUtcTime advances from this
    /// moment. _admobDelay starts as the ticks of that time. The coroutine then polls the database
    /// flag once per frame before starting GameRun.
    /// </summary>
    private IEnumerator GetGameBaseInfo()
    {
        _isGetTime = true;
        _utcDateTime = DateTime.UtcNow;
        _preTime = Time.realtimeSinceStartup;
        _admobDelay = GetUtcTime().Ticks;

        SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance.GetGameInfo();
        while (SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._getGameInfo == false)
            yield return null;
        StartCoroutine("GameRun");
    }

    /// <summary>
    /// Adds the realtime seconds elapsed since the last call to the stored UTC time. Example:
    /// anchored at 12:00:00 with _preTime 10.0, a call at realtime 25.5 returns 12:00:15.5 and
    /// stores 25.5. Realtime is not affected by Time.timeScale.
    /// </summary>
    public DateTime GetUtcTime()
    {
        _realtimeSinceStartup = Time.realtimeSinceStartup;
        _utcDateTime = _utcDateTime.AddSeconds(_realtimeSinceStartup - _preTime);
        _preTime = _realtimeSinceStartup;
        return _utcDateTime;
    }

    /// <summary>
    /// Local-time view of the same clock, so both values stay tied to the anchor taken in
    /// GetGameBaseInfo.
    /// </summary>
    public DateTime GetLocalTime()
    {
        return GetUtcTime().ToLocalTime();
    }

    /// <summary>
    /// The SystemUIRoot child paths must exist under this object for these lookups. The fade
    /// sprite, its input-blocking collider and the loading panel all start hidden.
    /// </summary>
    private void Init()
    {
        _canAdmob = true;
        SetCanClick(true);
        _fadeSpr =
            transform.FindChild("SystemUIRoot/FadePanel/FadeSpr").GetComponent<UISprite>();
        _fadeCollider = _fadeSpr.GetComponent<BoxCollider>();
        _fadeSpr.enabled = false;
        _fadeCollider.enabled = false;
        _loadingObj = transform.FindChild("SystemUIRoot/LoadingPanel").gameObject;
        _loadingObj.SetActive(false);
        _loadingCirclePanel = transform.FindChild("SystemUIRoot/LoadFadePanel").GetComponent<UIPanel>();
        _loadingCircleTexture = _loadingCirclePanel.transform.FindChild("LoadCircle").GetComponent<UITexture>();
        _loadingCircleMaterial = _loadingCircleTexture.material;
        SingletonMonoBehaviour<FireBaseAnalyticsManager>.Instance.Init();
        SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance.Init();
        SingletonMonoBehaviour<AdmobManager>.Instance.Init();
    }

    public void SetLoginType(LOGIN_TYPE type)
    {
        _loginType = type;
    }

    public void SetNoticeView(bool value)
    {
        _isNoticeShow = value;
    }

    public string _loadingSceneName { get; private set; }

    /// <summary>
    /// Ignored while a load is running. The object pool is reset before every load. With
    /// isLoadingScene, the "loading" scene opens and the target name and delegate are kept for it.
    /// </summary>
    public void LoadLevel(string sceneName, EventDelegate.Callback _delegate = null, bool isLoadingScene = false)
    {
        if (_isLoading == true)
            return;
        SingletonMonoBehaviour<ObjectPool>.Instance.Init();
        if (isLoadingScene == false)
        {
            StartCoroutine(LoadLevelProc(sceneName, _delegate));
        }
        else
        {
            _loadingSceneName = sceneName;
            _loadingDelegate = _delegate;
            StartCoroutine(LoadLevelProc("loading", _delegate));
        }
    }

    /// <summary>
    /// The delegate runs after the scene has loaded, and _isLoading is cleared only after it
    /// returns, so a LoadLevel call made inside the delegate is ignored.
    /// </summary>
    private IEnumerator LoadLevelProc(string sceneName, EventDelegate.Callback _delegate)
    {
        _isLoading = true;
        var op = SceneManager.LoadSceneAsync(sceneName);
        while (op.isDone == false)
            yield return null;
        if (_delegate != null)
            _delegate();
        _isLoading = false;
    }
    
    /// <summary>
    /// Stored as 1 or 0; a missing key reads as true, so notifications default to on.
    /// </summary>
    public bool isNotification
    {
        get
        {
            if (EncryptedPlayerPrefs.HasKey("NOTIFICATION"))
            {
                return EncryptedPlayerPrefs.GetInt("NOTIFICATION").Equals(1);
            }
            return true;
        }
        set
        {
            _isNotification = value;
            EncryptedPlayerPrefs.SetInt("NOTIFICATION", _isNotification == true ? 1 : 0);
        }
    }

    /// <summary>
    /// Same 1/0 storage as isNotification; GameRun passes it to SoundManager, and a missing key
    /// means music on.
    /// </summary>
    public bool isBgm
    {
        get
        {
            if (EncryptedPlayerPrefs.HasKey("BGM"))
            {
                return EncryptedPlayerPrefs.GetInt("BGM").Equals(1);
            }
            return true;
        }
        set
        {
            _isBgmOn = value;
            EncryptedPlayerPrefs.SetInt("BGM", _isBgmOn == true ? 1 : 0);
        }
    }

    /// <summary>
    /// Effect sound setting, stored like isBgm and defaulting to on when the key is missing.
    /// </summary>
    public bool isEffect
    {
        get
        {
            if (EncryptedPlayerPrefs.HasKey("Effect"))
            {
                return EncryptedPlayerPrefs.GetInt("Effect").Equals(1);
            }
            return true;
        }
        set
        {
            _isEffectOn = value;
            EncryptedPlayerPrefs.SetInt("Effect", _isEffectOn == true ? 1 : 0);
        }
    }

    /// <summary>
    /// Two-second fade in from black, using the same rules as FadeIn.
    /// </summary>
    public void BlackFadeIn()
    {
        FadeIn(2, Color.black);
    }

    public void WhiteFadeIn()
    {
        FadeIn(2, Color.white);
    }

    /// <summary>
    /// Shows the loading panel and sets the static flag; OffLoading reverses both.
    /// </summary>
    public void OnLoading()
    {
        _isOnLoading = true;
        _loadingObj.SetActive(true);
    }

    public void OffLoading()
    {
        _isOnLoading = false;
        _loadingObj.SetActive(false);
    }

    /// <summary>
    /// Returns true when the fade starts at once. While another fade runs, it stores this fade-in,
    /// replacing any earlier stored one, and returns false; the stored fade starts when FadeOutProc
    /// ends.
    /// </summary>
    public bool FadeIn(float inTime, Color? color = null, EventDelegate.Callback callBack = null, bool isLinear = false)
    {
        if (_isFade == true)
        {
            _fadeInAction = FadeInProc(inTime, color, callBack, isLinear);
            return false;
        }

        StartCoroutine(FadeInProc(inTime, color, callBack, isLinear));
        return true;
    }

    /// <summary>
    /// Refused with false while any fade runs; the callback and color go through the shared fields
    /// that FadeOutProc reads.
    /// </summary>
    public bool FadeOut(float outTime, Color? color = null, EventDelegate.Callback callBack = null, bool isLinear = false)
    {
        if (_isFade == true)
        {
            return false;
        }

        _callBack = callBack;
        _color = color;
        StartCoroutine(FadeOutProc(outTime, isLinear));
        return true;
    }

    /// <summary>
    /// Circle reveal animation; refused with false while another fade runs.
    /// </summary>
    public bool FadeInCircle(float outTime, EventDelegate.Callback callBack = null)
    {
        if (_isFade == true)
        {
            return false;
        }

        _callBack = callBack;
        StartCoroutine(FadeInCircleProc(outTime));
        return true;
    }

    /// <summary>
    /// Circle close animation; isEndOff chooses whether the circle texture stays visible
    /// afterwards.
    /// </summary>
    public bool FadeOutCircle(float outTime, bool isEndOff = true, EventDelegate.Callback callBack = null)
    {
        if (_isFade == true)
        {
            return false;
        }

        _callBack = callBack;
        StartCoroutine(FadeOutCircleProc(outTime, isEndOff));
        return true;
    }

    /// <summary>
    /// Alpha falls from 1 to 0 over the fade sprite, which is visible only if it is already
    /// enabled, as FadeOutProc leaves it.
    /// </summary>
    private IEnumerator FadeInProc(float inTime, Color? col, EventDelegate.Callback callBack, bool isLinear)
    {
        _fadeSpr.color = col != null ? new Color(col.Value.r, col.Value.g, col.Value.b, 0f) : new Color(1f, 1f, 1f, 0f);
        _isFade = true;
        var fs = 0f;
        while (fs < 1f)
        {
            // Progress grows by unscaled frame time over the duration, so pausing with timeScale
            // does not stall it. For example, inTime 2 at 60 fps takes about 120 frames.
            fs += Time.unscaledDeltaTime / inTime;
            if (isLinear)
                _fadeSpr.alpha = NGUIMath.Lerp(1f, 0f, fs);
            else
                _fadeSpr.alpha = NGUIMath.SpringLerp(1f, 0f, 10f, fs);
            yield return null;
        }
        // Forces the exact end state, because fs can overshoot 1 and the spring curve may stop
        // short of 0.
        _fadeSpr.alpha = 0f;
        _fadeCollider.enabled = false;
        _fadeSpr.enabled = false;
        if (callBack != null)
            callBack();
        // Cleared after the callback, so a fade requested inside the callback is refused or
        // deferred.
        _isFade = false;
        _fadeInAction = null;
    }

    /// <summary>
    /// The collider is enabled first so clicks are blocked. The sprite stays enabled at full alpha
    /// afterwards and covers the screen until a fade-in clears it.
    /// </summary>
    private IEnumerator FadeOutProc(float outTime, bool isLinear)
    {
        _fadeCollider.enabled = true;
        _fadeSpr.enabled = true;
        _fadeSpr.color = _color != null ? new Color(_color.Value.r, _color.Value.g, _color.Value.b, 0f) : new Color(1f, 1f, 1f, 0f);
        _isFade = true;
        var fs = 0f;
        while (fs < 1f)
        {
            fs += Time.unscaledDeltaTime / outTime;
            if (isLinear)
                _fadeSpr.alpha = NGUIMath.Lerp(0f, 1f, fs);
            else
                _fadeSpr.alpha = NGUIMath.SpringLerp(0f, 1f, 10f, fs);
            yield return null;
        }
        _fadeSpr.alpha = 1f;
        if (_callBack != null)
        {
            _callBack();
            _callBack = null;
        }
        _color = null;
        _isFade = false;

        // Starts the fade-in that FadeIn deferred during this or an earlier fade.
        if (_fadeInAction != null)
            StartCoroutine(_fadeInAction);
    }

    /// <summary>
    /// Animates _Distance from 0 to 0.8. Refresh is called after each change so the panel redraws
    /// with the new material value. The texture is disabled at the end.
    /// </summary>
    private IEnumerator FadeInCircleProc(float outTime)
    {
        _isFade = true;
        _loadingCircleTexture.enabled = true;
        _loadingCircleMaterial.SetFloat(_circleDistance, 0f);
        _loadingCirclePanel.Refresh();
        var fs = 0f;
        while (fs < 1f)
        {
            fs += Time.unscaledDeltaTime / outTime;
            _loadingCircleMaterial.SetFloat(_circleDistance, Mathf.Lerp(0f, 0.8f, fs));
            _loadingCirclePanel.Refresh();
            yield return null;
        }
        _loadingCircleMaterial.SetFloat(_circleDistance, 0.8f);
        _loadingCirclePanel.Refresh();
        _loadingCircleTexture.enabled = false;
        if (_callBack != null)
        {
            _callBack();
            _callBack = null;
        }
        _isFade = false;
    }

    /// <summary>
    /// Animates _Distance from 0.8 back to 0; with isEndOff false the texture remains shown at
    /// distance 0.
    /// </summary>
    private IEnumerator FadeOutCircleProc(float outTime, bool isEndOff)
    {
        _isFade = true;
        _loadingCircleTexture.enabled = true;
        _loadingCircleMaterial.SetFloat(_circleDistance, 0.8f);
        _loadingCirclePanel.Refresh();
        var fs = 0f;
        while (fs < 1f)
        {
            fs += Time.unscaledDeltaTime / outTime;
            _loadingCircleMaterial.SetFloat(_circleDistance, Mathf.Lerp(0.8f, 0f, fs));
            _loadingCirclePanel.Refresh();
            yield return null;
        }
        _loadingCircleMaterial.SetFloat(_circleDistance, 0f);
        _loadingCirclePanel.Refresh();
        _loadingCircleTexture.enabled = !isEndOff;
        if (_callBack != null)
        {
            _callBack();
            _callBack = null;
        }
        _isFade = false;
    }

    /// <summary>
    /// Lets the loading scene show or hide the circle texture directly.
    /// </summary>
    public void LoadingSceneOnFadeCircle(bool value)
    {
        _loadingCircleTexture.enabled = value;
    }

    /// <summary>
    /// With no argument, this restores normal speed.
    /// </summary>
    public void SetTimeScale(float value = 1f)
    {
        Time.timeScale = value;
    }

    /// <summary>
    /// Returns the coins left after paying price without changing them; a negative result means too
    /// few coins (100 coins, price 150 gives -50).
    /// </summary>
    public long CalcPriceCoin(long price)
    {
        return _playData._coin - price;
    }

    /// <summary>
    /// Always replaces _playData. A saved entry under FILENAME is decoded by ConvertData, parsed as
    /// CPlayerData JSON and copied in; otherwise defaults come from PlayData.Init.
    /// </summary>
    public void LoadPlayInfo(Action<bool> action = null)
    {
        _playData = new PlayData();
        if (EncryptedPlayerPrefs.HasKey(FILENAME))
        {
            CPlayerData p;
            p = JsonUtility.FromJson<CPlayerData>((string) ConvertData.LoadData(EncryptedPlayerPrefs.GetString(FILENAME)));
            p.MoveToData(_playData);
        }
        else
        {
            _playData.Init();
        }
    }



    /// <summary>
    /// Converts pixels to inches with the reported dpi: 1080x1920 at 480 dpi gives 2.25 by 4
    /// inches, a diagonal of about 4.59.
    /// </summary>
    public float DeviceDiagonalSizeInInches()
    {
        var screenWidth = Screen.width / Screen.dpi;
        var screenHeight = Screen.height / Screen.dpi;
        var diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
        Debug.LogError("Getting Device Inches : " + diagonalInches);
        return diagonalInches;

    }

    private void OnApplicationFocus(bool value)
    {
    }

    /// <summary>
    /// Resets only the in-memory data; SavePlayInfo must run to overwrite the saved copy.
    /// </summary>
    public void ResetData()
    {
        _playData.Init();
    }

    /// <summary>
    /// Reverses LoadPlayInfo: snapshot to CPlayerData, JSON, ConvertData encoding, and storage
    /// under FILENAME; the action receives true after the write.
    /// </summary>
    public void SavePlayInfo(Action<bool> action= null)
    {
        CPlayerData p = new CPlayerData(_playData);
        string s = ConvertData.SaveData(JsonUtility.ToJson(p));
        EncryptedPlayerPrefs.SetString(FILENAME, s);
        if (action != null)
            action(true);
    }
    

    /// <summary>
    /// Parses with the invariant format, so a value like "1.5" reads the same whatever culture
    /// SetCurrentCulture set on the thread.
    /// </summary>
    public static float CultureNumeric(string value)
    {
        return Convert.ToSingle(value, CultureInfo.InvariantCulture.NumberFormat);
    }

    public static double CultureNumericDouble(string value)
    {
        return Convert.ToDouble(value, CultureInfo.InvariantCulture.NumberFormat);
    }

    /// <summary>
    /// The bool parameter fits the popup callback signature; the value is ignored.
    /// </summary>
    public void GameQuit(bool value)
    {
        Application.Quit();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

}
/// <summary>
/// Boxes the enum and unboxes it as int, which throws InvalidCastException for enums whose
/// underlying type is not int.
/// </summary>
public static class EnumExtention
{
    public static int ToInt(this Enum value)
    {
        return (int)(object)value;
    }
}

public struct PRODUCT_INFO
{
    public decimal _price;
    public string _priceString;
    public string _id;
    public bool _hasReceipt;
    public int _presentCount;
    public PURCHASE_KIND _purchaseKind;

    /// <summary>
    /// Extra fields start neutral: no present count and PURCHASE_KIND.NONE.
    /// </summary>
    public PRODUCT_INFO(decimal price, string priceString, string id, bool hasReceipt)
    {
        _price = price;
        _priceString = priceString;
        _id = id;
        _hasReceipt = hasReceipt;
        _presentCount = 0;
        _purchaseKind = PURCHASE_KIND.NONE;
    }
}
