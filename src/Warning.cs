/*
 * Pooled warning marker in the in-game UI panel that tracks a target. Each frame, WarningProc maps
 * the target's position from the main camera into the UI camera and keeps the marker at its
 * starting height, under the target's x. It fades the sprite in with "warningOn" when the target
 * is within 1.5 units above the marker, and out with "warningOff" when the target is farther. The
 * loop ends once the target is level with or below the marker. ObjectOff stops the tracking and,
 * if the sprite is showing, plays the fade-out before returning to the WARNING pool.
 */
using System.Collections;
using UnityEngine;

public class Warning : CObject {

    CObject _target;
    UISprite _spr;
    Vector3 _pos;
    Vector3 _originalPos;
    Vector3 _targetPos;
    /// <summary>
    /// Height of the target above the marker in UI-world units; tracking continues while it is
    /// positive.
    /// </summary>
    float _distance;
    bool _isEnable = false;


    static string[] _aniName = new string[] { "warningOn", "warningOff"};
    static float _alpha = 0.03921569f;
    Camera _mainCam;
    Camera _uiCam;
    Animation _animation;
    IEnumerator _warningProc;
    // Use this for initialization 
    public override void Awake()
    {
        base.Awake();
        _spr = _transform.GetComponent<UISprite>();
        _spr.enabled = false;
        _isEnable = false;
        _transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._warningPanel;
        _transform.localScale = Vector3.one;
        _transform.localPosition = Vector3.zero;
        // Recorded after parenting to the warning panel at local zero. Each SetTarget resets _pos
        // to it, so the marker always keeps this height.
        _originalPos = _transform.position;
        _mainCam = SingletonMonoBehaviour<StageManager>.Instance._mainCamera;
        _uiCam = SingletonMonoBehaviour<IngameUIController>.Instance._uiCamera;
        _animation = _transform.GetComponent<Animation>();
    }

    public override CObject SetTarget(CObject target)
    {
        base.SetTarget(target);
        _target = target;
        _pos = _originalPos; 
        return this;
    }

    IEnumerator WarningProc()
    {
        
        // Waits one frame before the first read of the target's position.
        yield return null;
        // Both cameras share viewport coordinates, so converting world to viewport with the main
        // camera and back with the UI camera places the target on the UI layer.
        _targetPos = _uiCam.ViewportToWorldPoint(_mainCam.WorldToViewportPoint(_target.transform.position));
        _distance = _targetPos.y - _transform.position.y;
        while (_distance > 0)
        {
            _targetPos = _uiCam.ViewportToWorldPoint(_mainCam.WorldToViewportPoint(_target.transform.position));
            _distance = _targetPos.y - _transform.position.y;
            _pos.x = _targetPos.x;
            _transform.position = _pos;
            if (_distance <= 1.5f)
            {
                if(!_isEnable)
                {
                    _spr.enabled = _isEnable = true;
                    _animation.Play(_aniName[0]);
                }
            }
            else
            {
                if (_isEnable)
                {
                    _isEnable = false;
                    _animation.Play(_aniName[1]);
                    // Tracking pauses while the fade-out plays, so the marker's x is not updated
                    // during it.
                    while (_animation.isPlaying)
                        yield return null;
                    _spr.enabled = _isEnable;
                }
            }
            yield return null;
        }
        if (_isEnable)
        {
            _isEnable = false;
            if(_animation.isPlaying)
            {
                _animation.Stop();
            }
            _animation.Play(_aniName[1]);
            while (_animation.isPlaying)
                yield return null;
        }
        _spr.enabled = _isEnable;
        _warningProc = null;
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);
        _spr.alpha = _alpha;
        _warningProc = WarningProc();
        StartCoroutine(_warningProc);
    }

    public override void ObjectOff()
    {
        if(null!=_warningProc)
        {
            StopCoroutine(_warningProc);
            _warningProc = null;
        }

        // A visible marker fades out in DelayOff before pooling; a hidden one is pooled at once.
        if(_isEnable)
        {
            StartCoroutine("DelayOff");
        }
        else {
            _spr.enabled = false;
            _target = null;
            SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.WARNING, this);
        }
        
    }

    IEnumerator DelayOff()
    {
        if(_animation.isPlaying)
        {
            _animation.Stop();
        }
            _animation.Play(_aniName[1]);
        while (_animation.isPlaying)
            yield return null;
        _spr.enabled = _isEnable = false;
        _target = null;
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.WARNING, this);
    }
}
