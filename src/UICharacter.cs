/*
 * Runs the character-select popup. Characters from the character table sit in a horizontal row,
 * 180 units apart under _objectParent, and the row slides so that the chosen slot is centred.
 * Dragging moves the row directly. Releasing starts ContinueMove, a decaying glide, and
 * FixedPosition then springs the row onto the nearest slot. CalcScale and SmoothScale keep
 * _currentIndex, the info panel and the big/small scaling in step with the row's x position.
 * Closing hides the characters and either returns the game to the lobby or hands off to the shop,
 * which reopens this popup when it closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class UICharacter : SingletonMonoBehaviour<UICharacter> {

    public GameObject _popup;
    public BoxCollider _collider;

    /// <summary>
    /// Character rows sorted by _index, filled only on the first Init; entry i matches
    /// _objectsTrs[i] and slot i in the row.
    /// </summary>
    List<PLAYER_PROPERTY> _currentSelectData = new List<PLAYER_PROPERTY>();

    public Transform _objectParent;
    public GameObject _selectBtnSpr;

    public UISprite _newSpr;

    /// <summary>
    /// Spawned lobby characters, one per entry of _currentSelectData, created on the first Init and
    /// reused on later opens.
    /// </summary>
    LobbyCharacter[] _objectsTrs;

    /// <summary>
    /// Slot last shown in the info panel; CalcScale compares against it so SetCharacterInfo runs
    /// only when the centred slot changes.
    /// </summary>
    int _preListIndex;

    /// <summary>
    /// _currentIndex is the slot nearest the centre, which drives the info panel and select button;
    /// _smoothIndex is the slot SmoothScale blends from, taken from the row's x position.
    /// </summary>
    int _currentIndex;
    int _smoothIndex;

    /// <summary>
    /// Init resets this to the number of characters; it is a count, not a last index.
    /// </summary>
    int _maxIndex = 3;

    /// <summary>
    /// _decreaseSpeed is how fast the release glide's speed decays per second, _fixedSpeed is
    /// roughly the snap duration in seconds, and _threshHold is how far past either end the glide
    /// may run before it stops.
    /// </summary>
    public float _decreaseSpeed = 20.0f;
    public float _fixedSpeed = 0.5f;
    public float _threshHold = 3.0f;

    Vector3 _smallScale = Vector3.one;
    Vector3 _bigScale = Vector3.one;

    Vector3 _big = new Vector3(200, 200, 1);
    Vector3 _small = new Vector3(100, 100, 1);

    protected override void Awake() {
        base.Awake();
        // The collider is enabled only between Open and one of the close paths.
        _collider.enabled = false;
    }

    /// <summary>
    /// Slot i sits at x = 180 * i inside _objectParent, so placing the parent at x = -180 * i
    /// centres slot i.
    /// </summary>
    const float _baseWidth = 180.0f;
    float _baseLeftPosX;
    float _baseRightPosX;

    public float _dragSpeed = 60.0f;

    float _lastX;

    IEnumerator _continueMove;
    IEnumerator _fixedPos;

    bool _isPress;

    Vector3 _continuePos;
    Vector3 _pos;
    Vector3 _descPos;
    Vector3 _currPos;

    bool _isPurchaseProc;

    DRAG_DIRECTION _dragDirection;

    // Use this for initialization
    void Start() {
        // Matches the collider's width to the UISprite on _objectParent, with a fixed height of
        // 400 raised by 30.
        _collider.size = new Vector3(_objectParent.GetComponent<UISprite>().width, 400.0f, 0.0f);
        _collider.center = new Vector3(0.0f, 30.0f, 0.0f);
    }

    public void Open(string param) {
        // CloseFunc is registered so MessagePopupManager can close this popup; Close and
        // CloseNShopOpen later remove it with DeleteCloseFunc.
        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.CHARACTER);
        SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(CloseFunc);
        Init();
        _collider.enabled = true;
        _popup.SetActive(true);
    }

    public void RefreshCoinLabel() {
        _coinLabel.text = string.Format("{0:#,##0}", SingletonMonoBehaviour<GameManager>.Instance._playData._coin);
    }

    void Init() {
        Vector3 pos = Vector3.zero;
        int selectId = SingletonMonoBehaviour<GameManager>.Instance._playData._characterId;

        // Data and characters are built only once; later opens take the else branch and only reset
        // positions to their slots and scales to small.
        if (_currentSelectData.Count <= 0) {
            List<Hashtable> info = SingletonMonoBehaviour<GameData>.Instance.GetGameData("select * from character");
            for (int i = 0; i < info.Count; i++) {
                PLAYER_PROPERTY data = new PLAYER_PROPERTY();
                data._id = Convert.ToInt32(info[i]["id"].ToString());

                data._name = info[i]["name"].ToString();

                data._effectKind = (EFFECT_KIND)Convert.ToInt32(info[i]["efftype"].ToString());

                // effvalue is parsed only for characters with an effect, so rows without one keep
                // the default effect value.
                if (data._effectKind != EFFECT_KIND.NONE) {
                    data._effectValue = Convert.ToSingle(info[i]["effvalue"].ToString());
                }

                data._grade = (CHARACTER_GRADE)(Convert.ToInt32(info[i]["grade"].ToString()));
                data._index = Convert.ToInt32(info[i]["index"].ToString());
                _currentSelectData.Add(data);
            }

            // Sorting before instantiating makes list order, slot order and _objectsTrs order
            // agree.
            _currentSelectData.Sort(new CompareCharacterIndex());

            _objectsTrs = new LobbyCharacter[_currentSelectData.Count];
            for (int i = 0; i < _currentSelectData.Count; i++) {
                // Resources.Load returns null for a name with no prefab under
                // Prefab/LobbyCharacter, and Instantiate then throws.
                GameObject obj = Resources.Load<GameObject>(string.Format("Prefab/LobbyCharacter/{0}", _currentSelectData[i]._name));
                obj = GameObject.Instantiate(obj);
                _objectsTrs[i] = obj.GetComponent<LobbyCharacter>();
                pos.x = _baseWidth * i;
                _objectsTrs[i].Init(_currentSelectData[i]._id, _objectParent, pos, _small);

                // Starts on the player's saved character; if no id matches, both indexes keep
                // their previous values (0 on the first open).
                if (selectId == _currentSelectData[i]._id) {
                    _smoothIndex = _currentIndex = i;
                }
            }
        }
        else {
            for (int i = 0; i < _objectsTrs.Length; i++) {
                pos.x = _baseWidth * i;
                _objectsTrs[i].LocalScaleNLocalPosition(_small, pos);
                if (_objectsTrs[i]._id == selectId) {
                    _smoothIndex = _currentIndex = i;
                }
            }
        }

        for (int i = 0; i < _objectsTrs.Length; i++) {
            _objectsTrs[i].SetActive(true);
            _objectsTrs[i].CheckGrayScale();
        }

        // With 5 characters, _maxIndex is 5 and _baseRightPosX is -720, the parent x that centres
        // slot 4.
        _maxIndex = _currentSelectData.Count;

        // Centring the selected slot: with _smoothIndex 2, _baseXpos is 360 and the parent moves
        // to x -360.
        _baseXpos = _smoothIndex * _baseWidth;
        _baseRightPosX = -(_baseWidth * (_maxIndex - 1));

        // Only the centred character starts big; all others were just set to _small.
        _objectsTrs[_currentIndex].SetLocalScale(_big);

        SetCharacterInfo(_currentIndex);
        _objectParent.localPosition = new Vector3(-_baseXpos, 0.0f, 0.0f);

        RefreshCoinLabel();
        RefreshCharacterCount();
    }

    void VisibleCheck() {
        // Keeps only characters within three slots of the centre active: with _currentIndex 5,
        // slots 2 to 8 stay on and the rest turn off.
        int minIndex = Mathf.Max(_currentIndex - 3, 0);
        int maxIndex = Mathf.Min(_currentIndex + 3, _maxIndex);
        for (int i = 0; i < _objectsTrs.Length; i++) {
            if (i >= minIndex && i <= maxIndex) {
                _objectsTrs[i].SetActive(true);
            }
            else {
                _objectsTrs[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Flags a character so the NEW sprite appears the next time SetCharacterInfo shows it; the
    /// modified copy is written back into the list.
    /// </summary>
    public void NewCheck(int id) {
        for (int i = 0; i < _currentSelectData.Count; i++) {
            PLAYER_PROPERTY info = _currentSelectData[i];
            if (info._id == id) {
                info._isNew = true;
                _currentSelectData[i] = info;
                break;
            }
        }
    }

    void SetNew(bool value) {
        _newSpr.enabled = value;
    }

    /// <summary>
    /// Moves the selection to the given id: shrinks the old centre, enlarges the new one and jumps
    /// the row there without animation, then refreshes gray scale, the info panel and the owned
    /// count.
    /// </summary>
    public void RefreshCharacter(int id) {
        RefreshCoinLabel();
        for (int i = 0; i < _currentSelectData.Count; i++) {
            if (id == _currentSelectData[i]._id) {
                if (_currentIndex >= 0) {
                    _objectsTrs[_currentIndex].SetLocalScale(_small);
                }
                _smoothIndex = _currentIndex = i;
                _objectsTrs[_currentIndex].SetLocalScale(_big);
                _baseXpos = _smoothIndex * _baseWidth;
                _objectParent.localPosition = new Vector3(-_baseXpos, 0.0f, 0.0f);
            }
        }

        for (int i = 0; i < _objectsTrs.Length; i++) {
            _objectsTrs[i].CheckGrayScale();
        }

        SetCharacterInfo(_currentIndex);
        RefreshCharacterCount();
    }

    void RefreshCharacterCount() {
        // NGUI colour markup renders owned/total in two colours, so 3 owned of 10 shows as 3/10.
        _characterCountLabel.text = string.Format("[A1D4FF]{0}[-][3D7FB6]/{1}[-]", SingletonMonoBehaviour<GameManager>.Instance._playData._ownCharacterId.Count, _currentSelectData.Count);
    }

    /// <summary>
    /// Saves the centred character as the player's choice and reinitialises the player, then closes
    /// through Close so the close callback is removed as well.
    /// </summary>
    void ClickSelect(string param) {
        PLAYER_PROPERTY info = _currentSelectData[_currentIndex];

        SingletonMonoBehaviour<GameManager>.Instance._playData.SetCharacterId(info._id);
        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);
        SingletonMonoBehaviour<StageManager>.Instance.InitPlayer();
        Close(string.Empty);
    }

    /// <summary>
    /// Ignored while the popup is hidden or _isPurchaseProc is set. The row moves by the full
    /// delta, but _lastX, the glide's starting speed, is clamped to ±25: delta -40 gives _lastX -25
    /// and, at dt 0.016 and _dragSpeed 60, a move of -38.4.
    /// </summary>
    void OnDrag(Vector2 delta) {
        if (!_popup.activeSelf) {
            return;
        }

        if (_isPurchaseProc) {
            return;
        }

        _lastX = delta.x;

        if (_lastX < 0.0f) {
            _dragDirection = DRAG_DIRECTION.LEFT;
            _lastX = Mathf.Max(delta.x, -25.0f);
        }
        else if (_lastX > 0.0f) {
            _dragDirection = DRAG_DIRECTION.RIGHT;
            _lastX = Mathf.Min(delta.x, 25.0f);
        }
        else {
            _dragDirection = DRAG_DIRECTION.NONE;
        }

        _pos = _objectParent.localPosition;
        _pos.x += (delta.x * Time.deltaTime * _dragSpeed);
        _objectParent.localPosition = _pos;

        // Any glide or snap in progress is stopped so that it does not keep moving the row under
        // the finger.
        CalcScale();
        StopMoveCorutine();
    }

    /// <summary>
    /// Release starts the glide, which ends by snapping; a new press stops a running glide, while a
    /// running snap is stopped only by the next OnDrag.
    /// </summary>
    void OnPress(bool press) {
        _isPress = press;

        //마우스 땟을때
        if (_isPress == false) {
            _continueMove = ContinueMove();
            StartCoroutine(_continueMove);
        }
        //마우스 누르고 있을때
        else { 
            if (_continueMove != null) {
                StopCoroutine(_continueMove);
                _continueMove = null;
            }
        }
    }

    [SerializeField]
    public UILabel _grade;
    [SerializeField]
    public UISprite _effecticon;
    [SerializeField]
    public UILabel _effectValue;
    [SerializeField]
    public GameObject _epicEffect;
    [SerializeField]
    public GameObject _capsuleEffect;
    [SerializeField]
    public UILabel _coinLabel;

    [SerializeField]
    public UILabel _characterCountLabel;

    /// <summary>
    /// Sprite names used by SetCharacterInfo: 0 for both magnetic kinds, 1 shield, 2 coin, 3
    /// trampoline.
    /// </summary>
    string[] _effIconName = 
        new string[] { "Magnetic", "Shield", "shopcoin1", "trampolineicon" };

    /// <summary>
    /// The epic effect shows only for owned EPIC characters, and only EPIC characters get the
    /// effect icon and text.
    /// </summary>
    void SetCharacterInfo(int index) {
        PLAYER_PROPERTY property = _currentSelectData[index];
        _preListIndex = index;

        bool hasCharacter = SingletonMonoBehaviour<GameManager>.Instance._playData.IsOwnCharacter(property._id);

        switch (property._grade) {
            case CHARACTER_GRADE.NORMAL:
                _epicEffect.SetActive(false);
                _grade.text = string.Format("[A1D4FF]{0}[-]", "NORMAL");
                _effecticon.enabled = false;
                _effectValue.enabled = false;
                break;
            case CHARACTER_GRADE.EPIC:
                _epicEffect.SetActive(hasCharacter);
                _grade.text = string.Format("[F2FF63]{0}[-]", "EPIC");
                _effecticon.enabled = true;
                _effectValue.enabled = true;

                switch (property._effectKind) {
                    case EFFECT_KIND.MAG_TIME:            
                        _effectValue.text = string.Format("Magnetic\n+{0} sec", property._effectValue);
                        _effecticon.spriteName = _effIconName[0];
                        break;
                    case EFFECT_KIND.MAG_RANGE:
                        _effectValue.text = string.Format("Magnetic\n+{0} range", property._effectValue);
                        _effecticon.spriteName = _effIconName[0];
                        break;
                    case EFFECT_KIND.SHIELD:
                        _effectValue.text = string.Format("Shield\n+{0} sec", property._effectValue);
                        _effecticon.spriteName = _effIconName[1];
                        break;
                    case EFFECT_KIND.COIN:
                        _effectValue.text = string.Format("Coin\n+{0}%", property._effectValue);
                        _effecticon.spriteName = _effIconName[2];
                        break;
                    case EFFECT_KIND.TRAMPOLINE_SIZE:
                        _effectValue.text = string.Format("TRAMPOLINE\n+{0} size", property._effectValue);
                        _effecticon.spriteName = _effIconName[3];
                        break;
                }
                break;
        }

        // The NEW marker is shown once, then cleared in the stored copy so later visits to this
        // slot hide it.
        SetNew(property._isNew);
        property._isNew = false;
        _currentSelectData[index] = property;

        // Selecting is offered only for owned characters.
        if (hasCharacter) {
            _selectBtnSpr.SetActive(true);
        }
        else {
            _selectBtnSpr.SetActive(false);
        }

        VisibleCheck();
    }

    void CalcScale() {
        // Rounds the row's offset to the nearest slot: with _baseLeftPosX 0, parent x -250 gives
        // 250/180 + 0.5 = 1.89, slot 1, and x -280 gives 2.06, slot 2; the result is then clamped
        // to 0.._maxIndex-1.
        _currentIndex = (int)Math.Truncate(((_baseLeftPosX - _objectParent.localPosition.x) / _baseWidth + 0.5f));
        _currentIndex = Mathf.Max(_currentIndex, 0);
        _currentIndex = Mathf.Min(_currentIndex, _maxIndex - 1);

        if (_preListIndex != _currentIndex) {
            SetCharacterInfo(_currentIndex);
            _preListIndex = _currentIndex;
        }

        SmoothScale();
    }

    /// <summary>
    /// Blends the pair of slots around the row position by how far it lies between them. Dragging
    /// left at x -250: _smoothIndex = trunc(1.39) = 1 and _scaleFs = |180 - 250| / 180 = 0.39, so
    /// slot 1 shrinks to about 161 and slot 2 grows to about 139.
    /// </summary>
    void SmoothScale() {
        switch (_dragDirection) {
            case DRAG_DIRECTION.LEFT:
                _smoothIndex = (int)Math.Truncate(-_objectParent.localPosition.x / _baseWidth);

                _baseXpos = _smoothIndex * _baseWidth;
                // The bounds check skips scaling when the pair would run off either end of the
                // row.
                if (_smoothIndex >= 0 && _smoothIndex + 1 < _maxIndex) {
                    _scaleFs = ((_baseXpos + _objectParent.localPosition.x) / _baseWidth);
                    if (_scaleFs < 0.0f) {
                        _scaleFs *= -1.0f;
                    }
                    _objectsTrs[_smoothIndex].SetLocalScale(Vector3.Lerp(_big, _small, _scaleFs));
                    _objectsTrs[_smoothIndex + 1].SetLocalScale(Vector3.Lerp(_small, _big, _scaleFs));
                }
                break;
            case DRAG_DIRECTION.RIGHT:
                // Right drags round up instead: x -250 gives _smoothIndex 2 and _scaleFs (360 -
                // 250) / 180 = 0.61, so slot 2 is about 139 and slot 1 about 161, the same sizes
                // as dragging left.
                _smoothIndex = (int)Math.Ceiling(-_objectParent.localPosition.x / _baseWidth);

                _baseXpos = _smoothIndex * _baseWidth;
                if (_smoothIndex - 1 >= 0 && _smoothIndex < _maxIndex) {
                    _scaleFs = ((_baseXpos + _objectParent.localPosition.x) / _baseWidth);
                    _objectsTrs[_smoothIndex].SetLocalScale(Vector3.Lerp(_big, _small, _scaleFs));
                    _objectsTrs[_smoothIndex - 1].SetLocalScale(Vector3.Lerp(_small, _big, _scaleFs));
                }
                break;
        }
    }
    float _scaleFs;
    float _baseXpos;

    void StopMoveCorutine() {
        if (_continueMove != null) {
            StopCoroutine(_continueMove);
        }

        if (_fixedPos != null) {
            StopCoroutine(_fixedPos);
        }
    }

    /// <summary>
    /// Springs the row onto _currentIndex's slot over about _fixedSpeed seconds, since fs grows by
    /// dt / _fixedSpeed up to 1; _dragDirection is set from which side the row is on so SmoothScale
    /// blends the right pair.
    /// </summary>
    IEnumerator FixedPosition() {
        float fs = 0.0f;
        float bias = 1.0f / _fixedSpeed;

        _descPos = _objectParent.localPosition;
        _descPos.x = _baseLeftPosX - (_currentIndex * _baseWidth);
        _currPos = _objectParent.localPosition;
        if (_currPos.x > _descPos.x) {
            _dragDirection = DRAG_DIRECTION.LEFT;
        }
        else if (_currPos.x < _descPos.x) {
            _dragDirection = DRAG_DIRECTION.RIGHT;
        }
        else {
            _dragDirection = DRAG_DIRECTION.NONE;
        }

        while (fs < 1.0f) {
            fs += Time.deltaTime * bias;
            _objectParent.localPosition = NGUIMath.SpringLerp(_currPos, _descPos, 8, fs);
            SmoothScale();
            yield return null;
        }
        // The final assignment lands exactly on the target and removes any leftover offset from
        // the spring step.
        _objectParent.localPosition = _descPos;
        SmoothScale();
        _dragDirection = DRAG_DIRECTION.NONE;
    }

    /// <summary>
    /// Skips one frame, then starts the speed from _lastX and decays it by _decreaseSpeed per
    /// second; -25 with 20 at dt 0.016 rises 0.32 per frame and stops near -1 after about 75
    /// frames. Speeds between -1 and 1 go straight to the snap.
    /// </summary>
    IEnumerator ContinueMove() {
        yield return null;

        float fs = _lastX;
        _continuePos = _objectParent.localPosition;
        switch (_dragDirection) {
            case DRAG_DIRECTION.LEFT:
                while (fs < -1.0f) {
                    fs += _decreaseSpeed * Time.deltaTime;
                    _continuePos = _objectParent.localPosition;
                    _continuePos.x += (fs * Time.deltaTime * _dragSpeed);
                    _objectParent.localPosition = _continuePos;
                    CalcScale();

                    // Stops early once the row runs more than _threshHold past the last slot,
                    // leaving the snap to pull it back.
                    if (_continuePos.x < _baseRightPosX - _threshHold) {
                        break;
                    }

                    yield return null;
                }
                break;

            case DRAG_DIRECTION.RIGHT:
                while (fs > 1.0f) {
                    fs -= _decreaseSpeed * Time.deltaTime;
                    _continuePos = _objectParent.localPosition;
                    _continuePos.x += (fs * Time.deltaTime * _dragSpeed);
                    _objectParent.localPosition = _continuePos;
                    CalcScale();

                    if (_continuePos.x > _baseLeftPosX + _threshHold) {
                        break;
                    }

                    yield return null;
                }
                break;
        }

        SmoothScale();

        // Clears the glide handle, then restarts the snap from the row's current position.
        _continueMove = null;

        if (_fixedPos != null) {
            StopCoroutine(_fixedPos);
        }
        _fixedPos = FixedPosition();
        StartCoroutine(_fixedPos);
    }

    public void SwitchObjects(bool value) {
        _objectParent.gameObject.SetActive(value);
    }

    /// <summary>
    /// Hides this popup without restoring lobby status, so UIShop.Open records CHARACTER as the
    /// status to return to and reopens this popup when the shop closes.
    /// </summary>
    public void OpenShop(string param) {
        CloseNShopOpen();
        SingletonMonoBehaviour<UIShop>.Instance.Open(param);
    }

    /// <summary>
    /// Invoked through MessagePopupManager; unlike Close, it does not call DeleteCloseFunc.
    /// </summary>
    void CloseFunc(bool value) {
        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.LOBBY);
        _epicEffect.SetActive(false);
        _collider.enabled = false;
        for (int i = 0; i < _objectsTrs.Length; i++) {
            _objectsTrs[i].SetActive(false);
        }
        _popup.SetActive(false);
    }

    void Close(string param) {
        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.LOBBY);
        _epicEffect.SetActive(false);
        _collider.enabled = false;
        for (int i = 0; i < _objectsTrs.Length; i++) {
            _objectsTrs[i].SetActive(false);
        }
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
        _popup.SetActive(false);
    }

    void CloseNShopOpen() {
        _epicEffect.SetActive(false);
        _collider.enabled = false;
        for (int i = 0; i < _objectsTrs.Length; i++) {
            _objectsTrs[i].SetActive(false);
        }
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
        _popup.SetActive(false);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
    }
}

/// <summary>
/// Orders characters ascending by _index; equal indexes compare as 0.
/// </summary>
public class CompareCharacterIndex : IComparer<PLAYER_PROPERTY> {
    public int Compare(PLAYER_PROPERTY a, PLAYER_PROPERTY b) {
        if (a._index > b._index) {
            return 1;
        }
        else if (a._index < b._index) {
            return -1;
        }
        else {
            return 0;
        }
    }
}
