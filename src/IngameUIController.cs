using UnityEngine;

/// <summary>
/// The in-game interface: the lobby widgets, the run's labels, the tutorial, the pause popup and
/// the result screen, with the buttons that move between them.
/// </summary>
public class IngameUIController : SingletonMonoBehaviour<IngameUIController>
{
    public Camera _uiCamera;
    public UIRoot _uiRoots;
    public Transform _warningPanel;

    public GameObject _lobbyObj;
    public GameObject _playObj;
    public GameObject _tutorialObj;
    public GameObject _pausePopup;
    public GameObject _resultPopup;

    public UILabel _bestLabel;
    public UILabel _myCoinLabel;
    public UILabel _distanceLabel;
    public UILabel _coinLabel;

    public UISprite _goodSpr;
    public Animation _goodAni;
    public GameObject _bestShow;

    public UILabel _resultDistanceLabel;
    public UILabel _resultCoinLabel;
    public UILabel _resultMyCoinLabel;
    public GameObject _bestEffect;
    public GameObject _coinParticle;
    public GameObject _capsuleParticle;

    /// <summary>
    /// Results after a retry count of this many open the review prompt instead of the ad offer.
    /// </summary>
    public int _reviewRetryCount = 3;

    public bool _isTutorialOn { get; private set; }
    public bool _isFacebookClick { get; set; }

    private bool _isNewBest;
    private static string[] _goodSprName = new string[] { "perfect", "great", "good" };

    public void Init()
    {
        _isTutorialOn = false;
        _isNewBest = false;
        _lobbyObj.SetActive(true);
        _playObj.SetActive(false);
        _tutorialObj.SetActive(false);
        _pausePopup.SetActive(false);
        _resultPopup.SetActive(false);
        _goodSpr.enabled = false;
        _bestShow.SetActive(false);
        _coinParticle.SetActive(false);
        _capsuleParticle.SetActive(false);
        SetDistance(0);
        SetCoinLabel(0);
        RefreshCoin();
    }

    public void SetDistance(long distance)
    {
        _distanceLabel.text = string.Format("{0}m", distance);
    }

    public void SetCoinLabel(int coin)
    {
        _coinLabel.text = string.Format("{0:#,##0}", coin);
    }

    public void RefreshCoin()
    {
        _bestLabel.text = string.Format("{0}m", SingletonMonoBehaviour<GameManager>.Instance._playData._bestDistance);
        _myCoinLabel.text = string.Format("{0:#,##0}", SingletonMonoBehaviour<GameManager>.Instance._playData._coin);
        _resultMyCoinLabel.text = _myCoinLabel.text;
    }

    /// <summary>
    /// The lobby widgets give way to the run's as the first jump starts.
    /// </summary>
    public void SpaceStart()
    {
        _lobbyObj.SetActive(false);
        _playObj.SetActive(true);
    }

    public void SwitchTutorial(bool value)
    {
        _isTutorialOn = value;
        _tutorialObj.SetActive(value);
    }

    /// <summary>
    /// Shows the grade of the landing zone that TouchManager.AutoJump was given.
    /// </summary>
    public void PopGoodAni(int zone)
    {
        _goodSpr.spriteName = _goodSprName[zone];
        _goodSpr.enabled = true;
        _goodAni.Play();
    }

    public void SetBestShow()
    {
        _bestShow.SetActive(true);
    }

    public void SwitchPausePopup(bool value)
    {
        _pausePopup.SetActive(value);
    }

    public void StopBestEffect()
    {
        _bestEffect.SetActive(false);
    }

    public void RestartBestEffect()
    {
        _bestEffect.SetActive(_isNewBest);
    }

    /// <summary>
    /// Banks the run's coins with the character's bonus, keeps a new best, reports the distance
    /// achievements and saves before the result shows.
    /// </summary>
    public void OnResult()
    {
        StageManager stage = SingletonMonoBehaviour<StageManager>.Instance;
        PlayData playData = SingletonMonoBehaviour<GameManager>.Instance._playData;
        int coin = (int)(stage._coin * stage._player._coinPercent);
        playData.SetCoin(coin);
        _isNewBest = stage._currentBestDistance > playData._bestDistance;
        if (_isNewBest)
            playData.SetBestDistance(stage._currentBestDistance);
        for (int i = 1; i <= 4; i++)
            playData.UpdateAchieve(i, (int)stage._currentBestDistance);
        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();

        _playObj.SetActive(false);
        _bestShow.SetActive(false);
        _resultDistanceLabel.text = string.Format("{0}m", stage._currentBestDistance);
        _resultCoinLabel.text = string.Format("{0:#,##0}", coin);
        RefreshCoin();
        _bestEffect.SetActive(_isNewBest);
        _coinParticle.SetActive(true);
        _capsuleParticle.SetActive(true);
        _resultPopup.SetActive(true);

        SingletonMonoBehaviour<AdmobManager>.Instance.SetFullBanner(false);
        // At most one offer: the review prompt after a few retries, else the rewarded ad.
        if (SingletonMonoBehaviour<GameManager>.Instance._reviewCount >= _reviewRetryCount && !playData._isRating)
        {
            SingletonMonoBehaviour<GameManager>.Instance._reviewCount = 0;
            SingletonMonoBehaviour<UIReview>.Instance.Open();
        }
        else
        {
            SingletonMonoBehaviour<UIAdsPopup>.Instance.Open();
        }
    }

    private void CloseResult()
    {
        _resultPopup.SetActive(false);
        _bestEffect.SetActive(false);
        _coinParticle.SetActive(false);
        _capsuleParticle.SetActive(false);
    }

    void ClickStart(string param)
    {
        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.PLAY);
        if (!SingletonMonoBehaviour<GameManager>.Instance._playData._tutorialShow)
            SwitchTutorial(true);
        else
            SingletonMonoBehaviour<TouchManager>.Instance.AutoStart();
    }

    void ClickRetry(string param)
    {
        CloseResult();
        SingletonMonoBehaviour<StageManager>.Instance.ReSetGame(GAME_STATUS.PLAY);
    }

    void ClickHome(string param)
    {
        CloseResult();
        SwitchTutorial(false);
        _bestShow.SetActive(false);
        _playObj.SetActive(false);
        _lobbyObj.SetActive(true);
        RefreshCoin();
        SingletonMonoBehaviour<StageManager>.Instance.ReSetGame(GAME_STATUS.LOBBY);
    }

    public void ClickHomeToUICapsule()
    {
        ClickHome(string.Empty);
        SingletonMonoBehaviour<UICharacter>.Instance.Open(string.Empty);
    }

    void ClickResume(string param)
    {
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
        SingletonMonoBehaviour<StageManager>.Instance.ClosePause(true);
    }

    /// <summary>
    /// Ends the paused run without a result and goes home; the time scale is restored first since
    /// PauseGameOver leaves it at 0.
    /// </summary>
    void ClickPauseHome(string param)
    {
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
        SwitchPausePopup(false);
        SingletonMonoBehaviour<GameManager>.Instance.SetTimeScale(1);
        SingletonMonoBehaviour<StageManager>.Instance._player.PauseGameOver();
        ClickHome(string.Empty);
    }

    void ClickFacebook(string param)
    {
        _isFacebookClick = true;
        Application.OpenURL(SingletonMonoBehaviour<GameManager>.Instance.STICKYHANDS_FACEBOOK_URL);
    }
}
