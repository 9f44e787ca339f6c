/*
 * Drives the player's bounce. Up launches an ascent whose speed grows for moveTime seconds and
 * then decays; Update turns a negative speed into a descent; and landing either asks TouchManager
 * for an automatic jump or ends the game. Each frame a separate target transform is moved, the
 * Rigidbody2D is dragged onto it, and the target is then kept inside the screen edges. Climbing
 * above 40 units adds to a counter that drives ModuleManager.CheckModule, and the per-frame height
 * change is exposed through DeltaPos for the camera.
 */
using UnityEngine;
using System;

public class CPlayer : MonoBehaviour
{

    private const string COIN = "COIN";
    private const string HURDLE = "HURDLE";
    private const string CLOUD = "CLOUD";
    private const string ITEM = "ITEM";
    /// <summary>
    /// Used only by GetCheckCenter to size the landing zones.
    /// </summary>
    private const float _trampolineWidth = 1.8f;
    public bool _isDeath
    {
        get;
        private set;
    }

    [HideInInspector]
    public float _limitSpeed = 50;
    [HideInInspector]
    public float _increaseFactor = 5;
    /// <summary>
    /// Resting height. The player starts here, and a descent counts as landed once y is at or below
    /// it.
    /// </summary>
    public float _standY
    {
        get;
        private set;
    }

    public Transform _foot;
    private Vector3 _footPos;

    private float _rotSpeed = 3;
    public GameObject _gameobject
    {
        get;
        private set;
    }

    public Transform _transform
    {
        get;
        private set;
    }

    public DIRECTION _direction
    {
        get;
        private set;
    }

    #region Variable for physics calc

    /// <summary>
    /// Target position moved by the physics step. The rigidbody is then moved onto it, so this
    /// object decides where the player should be.
    /// </summary>
    private Transform _moveTransform;
    private Camera _mainCamera;

    private float _speed;
    private float _startSpeed;
    /// <summary>
    /// Rate at which speed falls after the boost. It starts equal to the top speed and then
    /// shrinks; during the descent it is reused as the acceleration.
    /// </summary>
    public float _decreaseFactor;
    private float _moveTime;
    /// <summary>
    /// Speed at the end of the boost phase. The descent is capped at 70% of it.
    /// </summary>
    private float _highSpeed;

    private TrailRenderer _trail;

    private Vector3 _viewPortPos;
    private Vector3 _viewPortPos2;
    private Vector3 _moveVector;
    /// <summary>
    /// Viewport fractions of the screen width beyond which the player is pushed back inside.
    /// </summary>
    private const float _screenLeft = 0.02f;
    private const float _screenRight = 0.98f;
    private const float _cameraDistance = 10;

    private Vector3 _deltaPos;
    public Vector3 DeltaPos
    {
        get
        {
            return _deltaPos;
        }
    }

    /// <summary>
    /// Vertical travel accumulated while at or above _moduleMovePos. Each full 40 units up or down
    /// is consumed by one CheckModule call.
    /// </summary>
    private float _deltaPosY;
    private Vector3 _prePos;

    /// <summary>
    /// Read by CameraMove: the camera follows only while this is true.
    /// </summary>
    public bool _isCameraMove;
    #endregion

    #region Warp Control

    private const float _baseSpeed = 28;
    private const float _baseStopSpeed = 22;
    private const float _baseAddStopSpeed = 0.4f;
    /// <summary>
    /// Speed below which the camera stops following during the decay phase. Example: at speed 38,
    /// 22 + (38 - 28) × 0.4 = 26.
    /// </summary>
    private float _stopSpeed;

    private Rigidbody2D _rigidBody;
    /// <summary>
    /// Seconds since the current ascent or descent began; it is also the lerp factor of the
    /// zoom-out.
    /// </summary>
    private float _fs;
    #endregion

    #region PhysicsCalc
    private float _deltaTime;
    private Vector2 _moveDeltaPos;
    private LEFTRIGHT _leftRight;
    private Vector3 _leftRightDir;
    private LEFTRIGHT _wallCheck;
    private const float _baseSize = 8;
    private const float _descSize = 12;
    private float _currentSize;
    /// <summary>
    /// Elapsed time that drives the decay curve during the ascent and the zoom-in during the
    /// descent. It is reset when either phase begins.
    /// </summary>
    private float _minusFs;
    private float _minusFsSpeed;
    private float _minusValue;

    private const float _moduleMovePos = 40;
    #endregion

    private Vector3 _rotation;
    private AudioSource _audioSource;

    private CObject _obj;
    private Magnetic _magnetic;
    private Shield _shield;
    private CItem _item;
    private CBird _bird;
    private PLAYER_PROPERTY _property;

    public PLAYER_PROPERTY PROPERTY
    {
        get
        {
            return _property;
        }
    }

    private float _baseMagTime = 5f;
    private float _magTime;

    private float _baseShieldTime = 5f;
    private float _shieldTime;

    public float _coinPercent
    {
        get;
        private set;
    }

    private Transform _trampoline;
    private float _leftLimit;
    private float _rightLimit;

    private bool _isDouble;
    // Use this for initialization
    void Awake()
    {
        _gameobject = gameObject;
        _transform = transform;
        _audioSource = _transform.GetComponent<AudioSource>();
        _wallCheck = LEFTRIGHT.NONE;
        _direction = DIRECTION.PREPARE;
        _rigidBody = _transform.GetComponent<Rigidbody2D>();

        _standY = -0.3f;
        _moveTransform = new GameObject("Position").transform;

        _moveTransform.position = _transform.position = new Vector3(0, _standY, 0);

        _prePos = _transform.position;
        _magnetic = _transform.FindChild("Magnetic").GetComponent<Magnetic>();

        GameObject shieldObj = new GameObject("Shield");
        shieldObj.transform.parent = _transform;
        shieldObj.transform.localPosition = Vector3.zero;

        _shield = shieldObj.AddComponent<Shield>();
        _trail = _transform.GetComponent<TrailRenderer>();

        _trampoline = GameObject.Find("Trampoline").transform;

        _coinPercent = 1f;
    }

    /// <summary>
    /// Applies the character's single effect on top of the base values. Each value is reset first,
    /// so nothing carries over from an earlier Init.
    /// </summary>
    public void Init(PLAYER_PROPERTY property)
    {
        _property = property;

        _transform.position = Vector3.zero;
        _magTime = _baseMagTime;
        _shieldTime = _baseShieldTime;
        _magnetic.SetSize(2);
        _coinPercent = 1f;
        _trampoline.localScale = Vector3.one;

        switch(_property._effectKind)
        {
            case EFFECT_KIND.MAG_TIME:
            _magTime += _property._effectValue;
            break;

            case EFFECT_KIND.MAG_RANGE:
            _magnetic.SetSize(_property._effectValue);
            break;

            case EFFECT_KIND.SHIELD:
            _shieldTime += _property._effectValue;
            break;

            case EFFECT_KIND.COIN:
            // The effect value is a percentage: 20 gives 1 + 20 × 0.01 = 1.2.
            _coinPercent += (_property._effectValue * 0.01f);
            break;

            case EFFECT_KIND.TRAMPOLINE_SIZE:
            _trampoline.localScale = new Vector3(_property._effectValue, _property._effectValue, 1f);
            break;
        }        
        // Read after the scale is applied, so a larger trampoline widens the x range in which a
        // landing counts as safe.
        _leftLimit = _trampoline.FindChild("Left").position.x;
        _rightLimit = _trampoline.FindChild("Right").position.x;
    }

    public void SetMainCamera(Camera cam)
    {
        _mainCamera = cam;
    }

    /// <summary>
    /// Revives the player, stops sideways drift, and puts both transforms back at the resting
    /// height with the camera reset for the given status.
    /// </summary>
    public void Reset(GAME_STATUS status)
    {
        _isDeath = false;
        _rotation = Vector3.zero;
        _transform.localRotation = Quaternion.identity;
		Vector3 position = _transform.localPosition;
		position.y = 0;
        _transform.localPosition = position;
        _leftRightDir.x = 0;

        // In the lobby the camera eases back to size 10. Otherwise it snaps to size 8 and the
        // GameManager counter is incremented.
        if(status == GAME_STATUS.LOBBY)
        {
            SingletonMonoBehaviour<StageManager>.Instance._cameraMove.Reset(true);
        }
        else
        {
            SingletonMonoBehaviour<StageManager>.Instance._cameraMove.Reset(false);
            ++SingletonMonoBehaviour<GameManager>.Instance._reviewCount;
        }

        _direction = DIRECTION.PREPARE;
        _moveTransform.position = new Vector3(0, _standY, 0);
        _transform.position = new Vector3(0, _standY, 0);
        _prePos = _transform.position;

        _decreaseFactor = 20;
        _trail.Clear();
    }

    /// <summary>
    /// Skips all movement in non-play statuses. Otherwise it runs the ascent or descent step,
    /// clamps to the screen, then publishes this frame's height change and adds it to the module
    /// distance.
    /// </summary>
    void Update()
    {
        switch(SingletonMonoBehaviour<StageManager>.Instance._gameStatus)
        {
            case GAME_STATUS.PREPLAY:
            case GAME_STATUS.LOBBY:
            case GAME_STATUS.SHOP:
            case GAME_STATUS.PAUSE:
            case GAME_STATUS.CHARACTER:
            return;
        }

        _deltaTime = Time.deltaTime;
        Vector3 vector;

        switch(_direction)
        {
            case DIRECTION.UP:
            {
                // Spin decays by one per second down to 0.1. ChangeLeftRight sets it back to 1
                // when a side is chosen.
                _rotSpeed -= _deltaTime;

                _rotSpeed = Mathf.Max(_rotSpeed, 0.1f);

                // Mathf.Lerp clamps _fs, so the zoom-out from size 8 reaches _currentSize after
                // one second of ascent.
                SingletonMonoBehaviour<StageManager>.Instance._cameraMove.SetCameraSize(Mathf.Lerp(_baseSize, _currentSize, _fs));

                
                // The boost phase lasts moveTime seconds. Speed climbs linearly, and the decay
                // rate and camera stop speed track it.
                if(_fs < _moveTime)
                {
                    _speed += _increaseFactor * _deltaTime;
                    _highSpeed = _speed;
                    _decreaseFactor = _speed;

                    _stopSpeed = _baseStopSpeed + (_speed - _baseSpeed) * _baseAddStopSpeed;
                }
                else
                {
                    _minusFs += _deltaTime;
                    // The decay rate itself shrinks faster over time, by a factor rising from 1
                    // toward 9. It is floored at 0.1 so that speed keeps falling.
                    _minusValue = NGUIMath.SpringLerp(1f, 9f, 8f, _minusFs);
                    _speed -= _decreaseFactor * _deltaTime;
                    _decreaseFactor -= (_deltaTime * _minusValue);
                    _decreaseFactor = Mathf.Max(_decreaseFactor, 0.1f);

                    // Once speed drops below _stopSpeed the camera stops following; the descent
                    // turns it back on.
                    if(true == _isCameraMove && _speed < _stopSpeed)
                    {
                        _isCameraMove = false;
                    }
                }

                // Each 40 units of climb requests a new module while the camera follows. Without
                // camera movement the counter is left full and only _isDouble is cleared.
                if(_transform.position.y >= _cameraDistance && _deltaPosY >= _moduleMovePos  && false == _isDeath)
                {
                    if(_isCameraMove)
                    {                        
                        _deltaPosY -= _moduleMovePos;
                        SingletonMonoBehaviour<ModuleManager>.Instance.CheckModule(_direction);
                    }
                    else
                    {                    
                        _isDouble = false;
                    }
                }

                // Vertical travel and sideways drift (±7 units per second) go into the target, and
                // MovePosition then brings the rigidbody onto it.
                _moveTransform.Translate(Vector3.up * _deltaTime * _speed);
                _moveTransform.position += _leftRightDir * _deltaTime;

                _moveDeltaPos.x = _moveTransform.position.x - _rigidBody.position.x;
                _moveDeltaPos.y = _moveTransform.position.y - _rigidBody.position.y;

                _transform.Rotate(_rotation * _deltaTime * _rotSpeed);
                _rigidBody.MovePosition(_rigidBody.position + _moveDeltaPos);

                // Apex: speed is zeroed and every counter is reset so the descent starts fresh,
                // and ModuleManager is told the direction changed.
                if(_speed < 0 && false == _isDeath)
                {
                    _minusFs = 0;
                    _fs = 0;
                    _deltaPosY = 0;
                    _direction = DIRECTION.DOWN;
                    _speed = 0;
                    _isCameraMove = true;
                    _prePos = _transform.position;
                    SingletonMonoBehaviour<ModuleManager>.Instance.CheckModule(DIRECTION.DOWN);
                }
                else
                {
                    CheckWall();
                }

                _fs += _deltaTime;
            }
            break;

            case DIRECTION.DOWN:
            {
                _fs += _deltaTime;
                _rotSpeed -= _deltaTime;
                _rotSpeed = Mathf.Max(_rotSpeed, 0.1f);

                if(_transform.position.y >= _cameraDistance && _deltaPosY <= -_moduleMovePos  && false == _isDeath)
                {
                    _deltaPosY += _moduleMovePos;
                    SingletonMonoBehaviour<ModuleManager>.Instance.CheckModule(_direction);
                }

                _moveTransform.Translate(Vector3.down * _deltaTime * _speed);
                _moveTransform.position += _leftRightDir * _deltaTime;


                _moveDeltaPos.x = _moveTransform.position.x - _rigidBody.position.x;
                _moveDeltaPos.y = _moveTransform.position.y - _rigidBody.position.y;
                _rigidBody.MovePosition(_rigidBody.position + _moveDeltaPos);
                _transform.Rotate(_rotation * _deltaTime * _rotSpeed);


                // The descent accelerates by _decreaseFactor per second, and that factor creeps up
                // by 2 per second, until 70% of the ascent's top speed is reached. With a top
                // speed of 40 the fall is capped at 28.
                if(_speed < _highSpeed * 0.7f)
                {
                    if(_highSpeed > _decreaseFactor)
                    {
                        _decreaseFactor += _deltaTime * 2;
                    }

                    _speed += _decreaseFactor * _deltaTime;
                    _speed = Mathf.Min(_speed, _highSpeed * 0.7f);

                }

                // Zooms back in once the remaining height is less than one second of fall: y 20 at
                // speed 25 gives 0.8. At the apex speed is 0, so a positive y divides to infinity
                // and the zoom does not start.
                if((_transform.position.y / _speed) <= 1)
                {
                    _minusFs += Time.deltaTime;
                    SingletonMonoBehaviour<StageManager>.Instance._cameraMove.SetCameraSize(Mathf.Lerp(_currentSize, _baseSize, _minusFs));
                }

                // Within 1.5 units above the resting height, sideways drift is cut before
                // touchdown.
                if(_transform.position.y <= _standY + 1.5f &&  _transform.position.y > _standY)
                {
                    _leftRight = LEFTRIGHT.NONE;
                    _leftRightDir.x = 0;
                }
                else if(_transform.position.y <= _standY)
                {
                    if(true == _isDeath)
                    {
                        _direction = DIRECTION.STOP;
                    }

                    // Landing beyond either end of the trampoline is fatal. The break skips the
                    // snap and the automatic jump.
                    if(_transform.position.x < _leftLimit
                        || _transform.position.x > _rightLimit )
                    {
                        GameOver(false);
                        break;
                    }

                    vector = _transform.position;
                    // Snaps the player, its target and the previous position to y 0 together, so
                    // no height change is reported for the snap.
                    _transform.position = _moveTransform.position = _prePos = vector = new Vector3(vector.x, 0, vector.z);
                    
                    Vector2 pos = _rigidBody.position;
                    pos.y = 0;
                    _rigidBody.position = pos;
                    // Passes the landing zone from GetCheckCenter; 0 is nearest the centre.
                    SingletonMonoBehaviour<TouchManager>.Instance.AutoJump(GetCheckCenter());
                }
                else
                {
                    CheckWall();
                }
            }    

            break;
         }

         Move(CheckViewPort());

         vector = _transform.position;

         // Only y is ever written, so a camera following DeltaPos moves vertically only.
         _deltaPos.y = vector.y - _prePos.y;

        if(_transform.position.y >= _moduleMovePos)
        {
            _deltaPosY += _transform.position.y - _prePos.y;
        }

        _prePos = _transform.position;
    }

    /// <summary>
    /// Returns 0, 1 or 2 by distance from x 0. With a width of 1.8, zone 0 is x between -0.018 and
    /// 0.18, and zone 1 is x between -0.54 and 0.54. So x 0.1 gives 0, x -0.1 gives 1, and x 0.6
    /// gives 2.
    /// </summary>
    private int GetCheckCenter()
    {
        float x = _transform.position.x;
        float tramWidth = (_trampolineWidth * 0.1f);
        float tramWidth2 = (_trampolineWidth * 0.3f);

        if(x > -tramWidth * 0.1f && x < tramWidth)
        {
                    
            return 0;
        }
        else if(x > -tramWidth2 && x < tramWidth2)
        {
            return 1;
        }
        else
        {
            return 2;
        }
        
    }

    /// <summary>
    /// Pins the target to the clamped x and drags the rigidbody there. Zero means CheckViewPort
    /// found the player on screen.
    /// </summary>
    private void Move(float x)
    {
        if(x == 0)
        {
            return;
        }


        _moveVector = _moveTransform.position;

        _moveVector.x = x;

        _moveTransform.position = _moveVector;

        _moveDeltaPos.x = _moveTransform.position.x - _rigidBody.position.x;
        _moveDeltaPos.y = _moveTransform.position.y - _rigidBody.position.y;
        _rigidBody.MovePosition(_rigidBody.position + _moveDeltaPos);
    }

    /// <summary>
    /// Ends the run once; a second call is ignored. It clears warnings, plays a hit effect and an
    /// uninterruptible camera shake, ends the pickups, and moves the status to RESULT.
    /// </summary>
    public void GameOver(bool isFeather)
    {
        if(_isDeath == true)
            return;

        SingletonMonoBehaviour<ModuleManager>.Instance.ClearWarningObjs();



        ObjectPool.Instance.GetObject(POOL_NAME.HIT).SetPosition(_transform.position, isFeather);
        SingletonMonoBehaviour<StageManager>.Instance._cameraMove.MainCameraShaking(0.4f, 0.5f, 1, true);

        _magnetic.End();
        _shield.End();
        _isDeath = true;
        _footPos = _foot.position;
        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.RESULT);

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER,_audioSource, AUDIOCLIP.DEATH);
    }

    /// <summary>
    /// Marks the player dead without effects and returns to the lobby. SetCameraSize and camera
    /// following then stand down.
    /// </summary>
    public void PauseGameOver()
    {
        if(true == _isDeath)
             return;


        _magnetic.End();
        _shield.End();
        _isDeath = true;
        _footPos = _foot.position;

        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.LOBBY);

    }

    /// <summary>
    /// Converts the target position to viewport space. Past the 2% or 98% edge it returns the world
    /// x of that edge; otherwise it returns 0. It also leaves _viewPortPos for CheckWall to read in
    /// the next frame's physics step.
    /// </summary>
    private float CheckViewPort()
    {
        _viewPortPos = _viewPortPos2 = _mainCamera.WorldToViewportPoint(_moveTransform.position);



        if(_viewPortPos.x <= _screenLeft)
        {
            _viewPortPos2.x = _screenLeft;

            return _mainCamera.ViewportToWorldPoint(_viewPortPos2).x;
        }
        else if(_viewPortPos.x >= _screenRight) 
        { 
            _viewPortPos2.x = _screenRight;

            return _mainCamera.ViewportToWorldPoint(_viewPortPos2).x;
        }

        return 0; 
    }

    /// <summary>
    /// When drift reaches the side it was heading for, drift stops and that side is stored in
    /// _wallCheck for the next ChangeLeftRight.
    /// </summary>
    private void CheckWall()
    {
        switch(_leftRight)
        {
            case LEFTRIGHT.LEFT:
            if(_viewPortPos.x <= _screenLeft)
            {
                _wallCheck = LEFTRIGHT.LEFT;
                _leftRight = LEFTRIGHT.NONE;
                _leftRightDir.x = 0;
            }
            break;

            case LEFTRIGHT.RIGHT:
            if(_viewPortPos.x >= _screenRight)
            {
                _wallCheck = LEFTRIGHT.RIGHT;
                _leftRight = LEFTRIGHT.NONE;
                _leftRightDir.x = 0;
            }
            break;
        }
    }

    /// <summary>
    /// Sets drift and spin from input. NONE only slows the spin and leaves any drift running.
    /// </summary>
    public void ChangeLeftRight(LEFTRIGHT dir)
    {
        if(true == _isDeath)
            return;

        switch(dir)
        {
            case LEFTRIGHT.NONE:
            _rotSpeed = 0.1f;
            break;
            case LEFTRIGHT.LEFT:
                _wallCheck = LEFTRIGHT.NONE;
                _leftRight = LEFTRIGHT.LEFT;
                _leftRightDir.x = -7;
                _rotation.z = 360;
                _rotSpeed = 1;
            break;

            case LEFTRIGHT.RIGHT:
                _wallCheck = LEFTRIGHT.NONE;
                _leftRight = LEFTRIGHT.RIGHT;
                _leftRightDir.x = 7;
                _rotation.z = -360;
                 _rotSpeed = 1;
            break;
        }
    }

    /// <summary>
    /// Reverses drift. From rest it first picks a side, then recurses once into the matching case,
    /// which flips it. With a wall stored, the player moves away from that wall; otherwise the side
    /// is random. This overload ignores _isDeath and leaves the spin unchanged.
    /// </summary>
    public void ChangeLeftRight()
    {
        switch(_leftRight)
        {
            case LEFTRIGHT.NONE:
                switch(_wallCheck)
                {
                    case LEFTRIGHT.NONE:
                        _leftRight = (UnityEngine.Random.Range(0,2) ==0 ? LEFTRIGHT.LEFT : LEFTRIGHT.RIGHT);
                    break;

                    case LEFTRIGHT.LEFT:
                        _leftRight = LEFTRIGHT.LEFT;
                    break;

                    case LEFTRIGHT.RIGHT:
                        _leftRight = LEFTRIGHT.RIGHT;
                    break;
                }

                ChangeLeftRight(); 
            break;

            case LEFTRIGHT.RIGHT:
            _wallCheck = LEFTRIGHT.NONE;
            _leftRight = LEFTRIGHT.LEFT;
            _leftRightDir.x = -7;
            break;

            case LEFTRIGHT.LEFT:
            _wallCheck = LEFTRIGHT.NONE;
            _leftRight = LEFTRIGHT.RIGHT;
            _leftRightDir.x = 7;
            break;
        }
    }

    public void SetDirection(DIRECTION dir)
    {
        _direction = dir;
    }

    /// <summary>
    /// Starts an ascent with initial speed accelator and a boost of moveTime seconds. It clears
    /// drift and every counter the ascent branch uses, and is ignored once the player is dead.
    /// </summary>
    public void Up(float accelator, float moveTime)
    {
        if(true == _isDeath)
            return;

       _isDouble = true;
        _magnetic.Reset();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER,_audioSource, AUDIOCLIP.SPRING);


        _minusFs = 0;
        // The zoom-out grows with boost time: moveTime 0.4 gives 8 + 1 + 2 = 11.
        _currentSize = _baseSize + (1f + moveTime * 5f);
        _footPos = _foot.position;
        _leftRight = LEFTRIGHT.NONE;
        _wallCheck = LEFTRIGHT.NONE;
        _leftRightDir.x = 0;

        _fs = 0;
        _direction = DIRECTION.UP;
        _startSpeed = _speed = accelator;
        _moveTime = moveTime;
        _isCameraMove = true;
        _deltaPosY = 0;
    }


    void OnTriggerEnter2D(Collider2D col)
    {
        if(true == _isDeath)
            return;
        
        switch(col.tag)
        {            
            case COIN :
                ObjectPool.Instance.GetObject(POOL_NAME.COINPARTICLE).SetPosition(_transform.position);
                col.GetComponent<CCoin>().Eat();
                SingletonMonoBehaviour<StageManager>.Instance.CoinCount(1);            
            break;

            case HURDLE:
                _bird = col.GetComponent<CBird>();
                // Each bird hits at most once on the way up and once on the way down. In any other
                // direction the hit counts unconditionally.
                switch(_direction)
                {
                    case DIRECTION.UP:
                    if(_bird._upCollision == true)
                    return;

                    _bird.UpCollision();
                    break;

                    case DIRECTION.DOWN:
                    if(_bird._downCollision == true)
                    return;
                    _bird.DownCollision();
                    break;
                }


                // An active shield absorbs the hit and is switched off. Otherwise the bird ends
                // the run with the feather effect.
                if(_shield._isActive == true)
                {
                    _shield.OffActive();  
                }
                else
                {
                    GameOver(true);  
                }


            break;

            case CLOUD:
                _obj = col.GetComponent<CObject>().Eat();                
            break;

            case ITEM:
                _item = col.GetComponent<CItem>();
                _item.Eat();

                // The pickup's pool name picks which timer starts, using durations set in Init.
                switch(_item._poolName)
                {
                    case POOL_NAME.MAGNETIC:
                    _magnetic.SetActive(_magTime);
                    break;

                    case POOL_NAME.SHIELD:
                    _shield.SetActive(_shieldTime);
                    break;
                }                
            break;
        }
    }
}
