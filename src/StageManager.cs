/*
 * Drives one stage of the game through a status value that Update polls each frame. Awake sends
 * the app to the Init scene unless a GameManager object exists; otherwise it sets PREPLAY, so the
 * first Update runs Init, which builds the player, camera and modules and moves to LOBBY. During
 * PLAY, Update copies the player's height into the distance counters, and RESULT is handled once
 * before it becomes END. Pause, focus changes, resets and coin counts all rewrite the same status
 * and run counters. Other singletons such as TouchManager read _gameStatus and _player from here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

public enum GAME_STATUS
{
	PREPLAY = 0,
	LOBBY = 1,
	PLAY = 100,
	PAUSE = 101,
	RESULT = 102,
	END =200,
	RECOVER = 300,
	SHOP = 400,
	CHARACTER = 401
}
public class StageManager : SingletonMonoBehaviour<StageManager>
{
	public Camera _mainCamera { get; private set; }
	public Camera _particleCamera { get; private set; }
	public CameraMove _cameraMove { get; private set; }
	public CPlayer _player { get; private set; }
	public GAME_STATUS _gameStatus { get; private set; }
	public int _coin { get; private set; }
	/// <summary>
	/// _currentDistance is the player's present height cut to whole units, and _currentBestDistance
	/// is the highest it reached this run; ReSetGame zeroes both.
	/// </summary>
	public long _currentDistance { get; private set; }
	public long _currentBestDistance { get; private set; }
	public int _moduleCount;
	private bool _isPause;
	public bool _isAdShow;
	private float _gcTime;
	public UITexture _screenShot;
	/// <summary>
	/// Returning before base.Awake leaves this singleton unregistered when the GameManager object
	/// is missing; the Init scene is loaded instead and nothing else here runs.
	/// </summary>
	protected override void Awake()
	{
		if (null == GameObject.Find("GameManager"))
		{
			SceneManager.LoadScene("Init");
			return;
		}
		base.Awake();
		// PREPLAY makes the first Update call Init.
		SetGameStatus(GAME_STATUS.PREPLAY);
	}
	void Start()
	{
		SingletonMonoBehaviour<GameManager>.Instance.FadeIn(2f);
	}
	/// <summary>
	/// Runs once from Update while the status is PREPLAY, since it ends by switching to LOBBY.
	/// InitPlayer comes after the UI init and before ModuleManager.Init, and it also binds the
	/// camera to the new player.
	/// </summary>
	void Init()
	{
		SingletonMonoBehaviour<PosManager>.Instance.Init();
		_coin = 0;
		SingletonMonoBehaviour<IngameUIController>.Instance.Init();
		InitPlayer();
		SingletonMonoBehaviour<ModuleManager>.Instance.Init();
		SetGameStatus(GAME_STATUS.LOBBY);
		// The best-height marker is placed only when the stored best is above 10, at that height
		// on the y axis.
		if (SingletonMonoBehaviour<GameManager>.Instance._playData._bestDistance > 10)
		{
			SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.BESTJUMP).SetPosition(new Vector3(0, SingletonMonoBehaviour<GameManager>.Instance._playData._bestDistance, 0));
		}
		// The integer overload of Random.Range excludes its upper bound, so BGM clip 0, 1 or 2 is
		// chosen.
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM((BGMCLIP)UnityEngine.Random.Range(0, 3));
		if (!SingletonMonoBehaviour<GameManager>.Instance._isNoticeShow)
		{
			SingletonMonoBehaviour<UINotice>.Instance.OpenPopup();
		}

		// Ads stay disabled until the sign-in callback fires; the callback enables them whatever
		// bool it receives.
		SingletonMonoBehaviour<GameManager>.Instance._canAdmob = false;
		SingletonMonoBehaviour<SocialManager>.Instance.SignIn(delegate (bool value)
		{
			SingletonMonoBehaviour<GameManager>.Instance._canAdmob = true;
		});
	}
	/// <summary>
	/// Looks the camera objects up by name only on the first call, then re-binds the camera rig and
	/// the player to the main camera on every call, so _player must be set first.
	/// </summary>
	void InitCamera()
	{
		if (null == _cameraMove)
		{
			_cameraMove = GameObject.Find("CameraParent").GetComponent<CameraMove>();
			_mainCamera = _cameraMove._transform.FindChild("Main Camera").GetComponent<Camera>();
			_particleCamera = GameObject.Find("Uieffect").GetComponent<Camera>();
		}
		_cameraMove.Init(_mainCamera, _player);
		_player.SetMainCamera(_mainCamera);
	}
	/// <summary>
	/// Replaces any existing player with one built from the character table row for the saved
	/// character id. Single quotes in the id are doubled before it goes into the query string. If
	/// no row matches, it logs and returns before instantiating a prefab or setting up the camera.
	/// </summary>
	public void InitPlayer()
	{
		if (null != _player)
		{
			Destroy(_player._gameobject);
		}
		PLAYER_PROPERTY property = new PLAYER_PROPERTY();
		List<Hashtable> charData = SingletonMonoBehaviour<GameData>.Instance.
			GetGameData(string.Format("select * from character where id = '{0}'", SingletonMonoBehaviour<GameManager>.Instance._playData._characterId.ToString().Replace("'", "''")));
		if (charData.Count <= 0)
		{
			Debug.LogError("character data is null = " + SingletonMonoBehaviour<GameManager>.Instance._playData._characterId);
			return;
		}
		property._id = SingletonMonoBehaviour<GameManager>.Instance._playData._characterId;
		property._name = charData[0]["name"].ToString();
		property._effectKind = (EFFECT_KIND)Convert.ToInt32(charData[0]["efftype"].ToString());
		// The effect value column is read only when the effect kind is not NONE; otherwise
		// _effectValue keeps its default.
		if (property._effectKind != EFFECT_KIND.NONE)
		{
			property._effectValue = Convert.ToSingle(charData[0]["effvalue"].ToString());
		}
		property._grade = (CHARACTER_GRADE)Convert.ToInt32(charData[0]["grade"].ToString());
		// The prefab is looked up by the character's name under Prefab/Player in Resources, so the
		// name column must match a prefab name.
		GameObject player = (GameObject)Resources.Load(string.Format("Prefab/Player/{0}", property._name));
		player = Instantiate(player);
		_player = player.GetComponent<CPlayer>();
		_player.Init(property);

		InitCamera();
	}
	/// <summary>
	/// Writes _gameStatus directly, and unpausing always returns to PLAY whatever the status was
	/// before the pause. A time scale of 0 stops time-based movement while the pause popup is open.
	/// </summary>
	public void SetPause(bool value)
	{
		_isPause = value;
		if (_isPause)
		{
			_gameStatus = GAME_STATUS.PAUSE;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.SPRING);
			SingletonMonoBehaviour<IngameUIController>.Instance.SwitchPausePopup(true);
			SingletonMonoBehaviour<GameManager>.Instance.SetTimeScale(0);
		}
		else
		{
			_gameStatus = GAME_STATUS.PLAY;
			SingletonMonoBehaviour<IngameUIController>.Instance.SwitchPausePopup(false);
			SingletonMonoBehaviour<GameManager>.Instance.SetTimeScale(1);
		}
	}
	void ClickPause(string param)
	{
		SetPause(true);
		// Registers ClosePause with the popup manager as the close function for this pause.
		SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(ClosePause);
	}
	public void ClosePause(bool value)
	{
		SetPause(false);
	}
	void Update()
	{
		switch (_gameStatus)
		{
			case GAME_STATUS.PREPLAY:
				Init();
				break;
			case GAME_STATUS.PLAY:
				// The height is cut toward zero, so a y of 12.7 counts as 12; the best value only
				// rises within a run.
				_currentDistance = (long)_player._transform.position.y;
				if (_currentBestDistance < _currentDistance)
				{
					_currentBestDistance = _currentDistance;
				}
				SingletonMonoBehaviour<IngameUIController>.Instance.SetDistance(_currentDistance);
				break;
			case GAME_STATUS.PAUSE:
				break;
			// RESULT lasts one frame: after stopping the music and showing the result UI it moves
			// to END, which Update ignores, so these calls do not repeat.
			case GAME_STATUS.RESULT:
				SingletonMonoBehaviour<SoundManager>.Instance.StopBgm();
				SingletonMonoBehaviour<IngameUIController>.Instance.OnResult();
				SetGameStatus(GAME_STATUS.END);
				break;
			case GAME_STATUS.END:
				break;
			default:
				break;
		}
	}
	public bool _screenShotComplete { get; private set; }
	/// <summary>
	/// Callers poll _screenShotComplete, which stays false until the coroutine finishes one frame
	/// after writing the texture. The render size comes from the UI root's manual width and height.
	/// </summary>
	public void CaptureScreen()
	{
		_screenShotComplete = false;
		StartCoroutine(RenderToTexture(SingletonMonoBehaviour<IngameUIController>.Instance._uiRoots.manualWidth, SingletonMonoBehaviour<IngameUIController>.Instance._uiRoots.manualHeight,  _screenShot));
	}
	IEnumerator RenderToTexture(int renderSizeX, int renderSizeY, UITexture uitextureForSave)
	{
		// Waiting for the end of the frame lets rendering finish before the cameras are redirected
		// and read back.
		yield return new WaitForEndOfFrame();

		var targetWidth = uitextureForSave.width;
		var targetHeight = uitextureForSave.height;

		RenderTexture rt = new RenderTexture(renderSizeX, renderSizeY, 24);
		Texture2D screenShot = new Texture2D(targetWidth, targetHeight, TextureFormat.ARGB32, false);

		// All three cameras draw into the same render texture, in the order main, UI, particle.
		_cameraMove._camera.targetTexture = rt;
		SingletonMonoBehaviour<IngameUIController>.Instance._uiCamera.targetTexture = rt;
		_particleCamera.targetTexture = rt;

		_cameraMove._camera.Render();
		SingletonMonoBehaviour<IngameUIController>.Instance._uiCamera.Render();
		_particleCamera.Render();

		// ReadPixels reads from whichever render texture is active, so rt must be made active
		// first; Apply uploads the copied pixels.
		RenderTexture.active = rt;
		screenShot.ReadPixels(new Rect(0, 0, renderSizeX, renderSizeY), 0, 0);
		screenShot.Apply();
		uitextureForSave.mainTexture = screenShot;

		// Clearing the targets sends the cameras back to the screen, and rt is destroyed because
		// only the Texture2D copy is kept.
		RenderTexture.active = null;
		_cameraMove._camera.targetTexture = null;
		SingletonMonoBehaviour<IngameUIController>.Instance._uiCamera.targetTexture = null;
		_particleCamera.targetTexture = null;

		Destroy(rt);

		yield return null;

		_screenShotComplete = true;
	}
	/// <summary>
	/// Losing focus during PLAY pauses the game as the pause button does. Regaining focus in any
	/// status except PREPLAY, SHOP or PLAY may show the full banner, but only when this class's
	/// _isAdShow is false and ads are enabled. If AdsManager reports an ad was showing, it only
	/// clears that flag, so the banner is skipped on that return.
	/// </summary>
	void OnApplicationFocus(bool value)
	{
		if (!value)
		{
			switch (_gameStatus)
			{
				case GAME_STATUS.PLAY:
					SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(ClosePause);
					SetPause(true);
					break;
			}
		}
		else
		{
			switch (_gameStatus)
			{
				case GAME_STATUS.PREPLAY:
				case GAME_STATUS.SHOP:
				case GAME_STATUS.PLAY:
					break;
				default:
					if (!_isAdShow)
					{
						if (SingletonMonoBehaviour<GameManager>.Instance._canAdmob)
						{
							if (!SingletonMonoBehaviour<AdsManager>.Instance._isAdShow)
							{
								SingletonMonoBehaviour<AdmobManager>.Instance.SetFullBanner(true);
							}
							else
							{
								SingletonMonoBehaviour<AdsManager>.Instance._isAdShow = false;
							}
						}
					}
					break;
			}
			
			// The like reward is granted only while the saved like flag is false, and it is saved
			// before the popup coroutine starts.
			if (SingletonMonoBehaviour<IngameUIController>.Instance._isFacebookClick)
			{
				SingletonMonoBehaviour<IngameUIController>.Instance._isFacebookClick = false;
				if (!SingletonMonoBehaviour<GameManager>.Instance._playData._isFaceBookLike)
				{
					SingletonMonoBehaviour<GameManager>.Instance._playData.SetFacebookLike(true);
					SingletonMonoBehaviour<GameManager>.Instance._playData.SetCoin(1000);
					SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
					SingletonMonoBehaviour<IngameUIController>.Instance.RefreshCoin();
					StartCoroutine("FacebookLikeReward");
				}
			}
			
		}
	}
	/// <summary>
	/// Shows message 12 formatted with the amount 1000 after waiting one frame.
	/// </summary>
	IEnumerator FacebookLikeReward()
	{
		yield return null;
		SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(string.Format(SingletonMonoBehaviour<MessageManager>.Instance.
			GetMessage(12), 1000), BUTTON_KIND.OK);
	}
	/// <summary>
	/// Adds to the coins collected this run and updates the label; count is not checked, so a
	/// negative value lowers the total.
	/// </summary>
	public void CoinCount(int count)
	{
		_coin += count;
		SingletonMonoBehaviour<IngameUIController>.Instance.SetCoinLabel(_coin);
	}
	/// <summary>
	/// Starts a new run in the given status without reloading the scene. It re-places the best
	/// marker, picks new music and zeroes the run counters. It then resets the modules, the player
	/// and TouchManager's speed and time, and sets the status last.
	/// </summary>
	public void ReSetGame(GAME_STATUS status)
	{
		if (SingletonMonoBehaviour<GameManager>.Instance._playData._bestDistance > 10)
		{
			SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.BESTJUMP).SetPosition(new Vector3(0, SingletonMonoBehaviour<GameManager>.Instance._playData._bestDistance, 0));
		}
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM((BGMCLIP)UnityEngine.Random.Range(0, 3));
		_coin = 0;
		_currentDistance = 0;
		_currentBestDistance = 0;
		SingletonMonoBehaviour<IngameUIController>.Instance.SetCoinLabel(_coin);
		SingletonMonoBehaviour<ModuleManager>.Instance.ResetModules();
		_player.Reset(status);
		SingletonMonoBehaviour<TouchManager>.Instance.Reset();
		SetGameStatus(status);
	}
	void ClickRank(string param)
	{
		SingletonMonoBehaviour<SocialManager>.Instance.ShowLeaderBoard();
	}
	void ClickAchieve(string param)
	{
		SingletonMonoBehaviour<SocialManager>.Instance.ShowAchivement();
	}
	public void SetGameStatus(GAME_STATUS status)
	{
		_gameStatus = status;
	}
	/// <summary>
	/// Any language other than KOR uses the ENG text; the body, market URL and hashtag are shared
	/// on separate lines.
	/// </summary>
	void ClickShare(string param)
	{
		string subjectText = string.Empty;
		string bodyText = string.Empty;
		switch (SingletonMonoBehaviour<MessageManager>.Instance._language)
		{
			case LANGUAGE.KOR:
				bodyText = "넌 어디까지 뛰어봤니?";
				subjectText = "점프위드미";
				break;
			case LANGUAGE.ENG:
				bodyText = "Have you been this high?";
				subjectText = "JumpWithMe";
				break;
			default:
				bodyText = "Have you been this high?";
				subjectText = "JumpWithMe";
				break;
		}
		SingletonMonoBehaviour<GeneralShare>.Instance.shareText(subjectText, string.Format("{0}\n{1}\n{2}", bodyText, SingletonMonoBehaviour<GameManager>.Instance._marketUrl, "#jumpwithme"));
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
