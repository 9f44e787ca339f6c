/*
 * Turns screen taps into jump starts and left/right changes while the stage is in PLAY, and holds
 * the speed and time that each jump is launched with. AutoJump and GetGrade change _speed and
 * _time, and the player's next Up call uses them. Reset restores the starting values of 25 and 0.1
 * for a new run.
 */
using UnityEngine;

public class TouchManager : SingletonMonoBehaviour<TouchManager>
{
	public float _speed { get; private set; }
	private float _currentDistance;

	public float _time;
	protected override void Awake()
	{
		base.Awake();
		_speed = 25;
		_time = 0.1f;
		_screenHalf = Screen.width * 0.5f;
	}

	public void Init()
	{
		_currentDistance = 0f;
	}

	public void Reset()
	{
		_time = 0.1f;
		_speed = 25f;
	}

	public void AutoStart()
	{
		SingletonMonoBehaviour<StageManager>.Instance._cameraMove.Reset(false);
		SingletonMonoBehaviour<IngameUIController>.Instance.SpaceStart();
		SingletonMonoBehaviour<StageManager>.Instance._player.Up(_speed, _time);
	}

	private Ray _ray;
	private RaycastHit _hit;
	/// <summary>
	/// Speed bonuses added by AutoJump, indexed 0 to 2; any other index throws.
	/// </summary>
	private float[] _distances = { 1f, 0.8f, 0.5f };

	private float _screenHalf;
	private Vector3 _mousePosition;
	private Vector2 _touchPosition;
	private Touch _touch;
	private int _preTouchId = -1;
	void Update()
	{
		if (SingletonMonoBehaviour<StageManager>.Instance._gameStatus != GAME_STATUS.PLAY)
		{
			return;
		}
		if (Input.touchCount > 0)
		{
			Touch currentTouch;
			// Each touch that began this frame is handled, but the tutorial path and a UI hit both
			// return from Update, so later touches in that frame are dropped.
			for(int i = 0; i < Input.touchCount; i ++)
			{
				currentTouch = Input.GetTouch(i);

				switch(currentTouch.phase)
				{
					case TouchPhase.Began:
						_touchPosition = currentTouch.position;
						SingletonMonoBehaviour<FeedBackUI>.Instance.SetFeedBackUI(_touchPosition, SingletonMonoBehaviour<IngameUIController>.Instance._uiCamera);
						// The first tap while the tutorial is on marks it as seen, saves, and
						// starts the jump at once, steering by which half of the screen was
						// tapped.
						if (SingletonMonoBehaviour<IngameUIController>.Instance._isTutorialOn && !SingletonMonoBehaviour<GameManager>.Instance._playData._tutorialShow)
						{
							SingletonMonoBehaviour<GameManager>.Instance._playData.SetTutorialShow(true);
							SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();

							SingletonMonoBehaviour<IngameUIController>.Instance.SwitchTutorial(false);
							SingletonMonoBehaviour<StageManager>.Instance._cameraMove.Reset(false);
							SingletonMonoBehaviour<IngameUIController>.Instance.SpaceStart();
							SingletonMonoBehaviour<StageManager>.Instance._player.Up(_speed, _time);

							if (_touchPosition.x < _screenHalf)
							{
								SingletonMonoBehaviour<StageManager>.Instance._player.ChangeLeftRight(LEFTRIGHT.LEFT);
							}
							else
							{
								SingletonMonoBehaviour<StageManager>.Instance._player.ChangeLeftRight(LEFTRIGHT.RIGHT);
							}

							return;
						}
						_ray = SingletonMonoBehaviour<IngameUIController>.Instance._uiCamera.ScreenPointToRay(_touchPosition);
						// A touch that hits the UI layer is left to the UI and does not steer the
						// player.
						if (Physics.Raycast(_ray, out _hit, float.PositiveInfinity, 1 << SingletonMonoBehaviour<LayerManager>.Instance._uiLayer))
						{
							return;
						}
						// While moving up or down, a tap on the left half turns left and anywhere
						// else turns right; in PREPARE a tap starts the jump instead, and other
						// directions ignore it.
						switch(SingletonMonoBehaviour<StageManager>.Instance._player._direction)
						{
							case DIRECTION.UP:
								if (_touchPosition.x < _screenHalf)
								{
									SingletonMonoBehaviour<StageManager>.Instance._player.ChangeLeftRight(LEFTRIGHT.LEFT);
								}
								else
								{
									SingletonMonoBehaviour<StageManager>.Instance._player.ChangeLeftRight(LEFTRIGHT.RIGHT);
								}
								break;
							case DIRECTION.DOWN:
								if (_touchPosition.x < _screenHalf)
								{
									SingletonMonoBehaviour<StageManager>.Instance._player.ChangeLeftRight(LEFTRIGHT.LEFT);
								}
								else
								{
									SingletonMonoBehaviour<StageManager>.Instance._player.ChangeLeftRight(LEFTRIGHT.RIGHT);
								}
								break;
							case DIRECTION.PREPARE:
								SingletonMonoBehaviour<StageManager>.Instance._cameraMove.Reset(false);
								SingletonMonoBehaviour<IngameUIController>.Instance.SpaceStart();
								SingletonMonoBehaviour<StageManager>.Instance._player.Up(_speed, _time);
								break;
						}
						break;
					case TouchPhase.Moved:
						break;
					case TouchPhase.Stationary:
						break;
					case TouchPhase.Ended:
						break;
					case TouchPhase.Canceled:
						break;
				}
			}
		}
	}

	/// <summary>
	/// Launches the next jump with more speed and a longer time. For example, speed 25 and time 0.1
	/// with index 1 become 25.8 and 0.2, and speed never falls below 25.
	/// </summary>
	public void AutoJump(int index)
	{
		SingletonMonoBehaviour<ModuleManager>.Instance.Init();
		SingletonMonoBehaviour<StageManager>.Instance._player.SetDirection(DIRECTION.STOP);
		_speed += _distances[index];
		_time += 0.1f;
		_speed = Mathf.Max(_speed, 25);
		SingletonMonoBehaviour<StageManager>.Instance._player.Up(_speed, _time);
		SingletonMonoBehaviour<IngameUIController>.Instance.PopGoodAni(index);
	}

	/// <summary>
	/// Grades by the offset d of the player's height from its standing height. If d is above 1.9 or
	/// at most -1, the grade is F. If -1 &lt; d &lt;= 1, it is SS and 0.1 is added to _time. If 1
	/// &lt; d &lt;= 1.9, it is D and 0.1 is taken from _time, floored at 0.1. For a stand height of
	/// 5 and a y of 6.5, d is 1.5, so the grade is D.
	/// </summary>
	public JUMP_GRADE GetGrade()
	{
		float currentY = SingletonMonoBehaviour<StageManager>.Instance._player._transform.position.y;
		float standY = SingletonMonoBehaviour<StageManager>.Instance._player._standY;
		if (currentY > 1.9f + standY || currentY <= -1f + standY)
		{
			return JUMP_GRADE.F;
		}
		else
		{
			if (currentY <= 1f+ standY && currentY > -1f + standY)
			{
				_time += 0.1f;
				return JUMP_GRADE.SS;
			}
			else
			{
				_time -= 0.1f;
				_time = Mathf.Max(_time, 0.1f);
				return JUMP_GRADE.D;
			}
		}
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
