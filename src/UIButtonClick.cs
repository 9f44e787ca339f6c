/*
 * Button behaviour on a trigger collider. When clicks are allowed both globally and on this
 * button, it plays a sound and sends _functionName with the string _param to a target object, on
 * click, release or press depending on _kind. A target left empty in the inspector is found by
 * name in Start, and again at each dispatch while still null. Optional scale feedback chains two
 * coroutines: a press starts AniDown, which holds the pressed scale until release and then starts
 * AniUp to spring back to unit scale. _scaleAni tracks the running coroutine so that a new press
 * can stop it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof (BoxCollider))]
public class UIButtonClick : MonoBehaviour
{
    public enum CLICK_KIND
    {
        CLICK,
        REALSE,
        PRESS,
    }
    bool _isActive = true;
    public bool _isScaleAni;
    public bool _isInverter;
    bool _isPress;
    float _speed = 7.0f;
    Transform _transform;
    Vector3 _originalScale;
    Vector3 _startScale;
    /// <summary>
    /// These are shared targets: rest at unit scale, shrink to 0.8 in x and y on press, or grow to
    /// 1.2 when _isInverter is set.
    /// </summary>
    static Vector3 _upScale = Vector3.one;
    static Vector3 _downScale = new Vector3(0.8f, 0.8f, 1.0f);
    static Vector3 _bigScale = new Vector3(1.2f, 1.2f, 1.2f);
    IEnumerator _scaleAni;
    public AUDIOCLIP _clip;
    public GameObject _target;
    public string _functionName;
    public string _targetName;
    public string _param;
    public CLICK_KIND _kind;

    void Awake()
    {
        // Forcing a trigger keeps the collider out of physical collisions.
        this.gameObject.GetComponent<BoxCollider>().isTrigger = true;
        this._transform = this.transform;
        // The original scale is captured once. OnEnable restores it, while the press animation
        // returns to unit scale instead.
        _originalScale = _transform.localScale;
    }

    void Start()
    {
        if(_target == null)
        {
            _target = GameObject.Find (_targetName);
        }
    }

    void OnEnable()
    {
        // Deactivation stops running coroutines, so this resets a scale left mid-animation.
        _transform.localScale = this._originalScale;
    }

    IEnumerator AniDown()
    {
        float fs = 0.0f;

        _startScale = _transform.localScale;
        // Runs at least until fs reaches 1, about 1/7 s at _speed 7, and keeps holding after that
        // for as long as the button stays pressed.
        while (fs < 1.0f || _isPress)
        {
            // Unscaled time keeps the animation moving even when Time.timeScale is zero.
            fs += Time.unscaledDeltaTime * _speed;
            _transform.localScale = NGUIMath.SpringLerp(_startScale, _isInverter ? _bigScale : _downScale, 5.0f, fs);
            yield return null;
        }
        // Chains to the release animation and stores it so OnPress can stop it on a new press.
        _scaleAni = AniUp();
        StartCoroutine(_scaleAni);
    }

    IEnumerator AniUp()
    {
        float fs = 0.0f;

        _startScale = _transform.localScale;
        while (fs < 1.0f)
        {
            fs += Time.unscaledDeltaTime * _speed;
            _transform.localScale = NGUIMath.SpringLerp(_startScale, _upScale, 5.0f, fs);
            yield return null;
        }
        // Snaps exactly to rest scale and clears the handle to mark that no animation is running.
        _transform.localScale     = _upScale;
        _scaleAni                 = null;
    }

    void OnApplicationFocus(bool value)
    {
        // Regaining focus snaps any scale left mid-animation back to rest.
        if(value && _transform.localScale != _upScale)
        {
            _transform.localScale = _upScale;
        }
    }

    public void SetActive(bool value)
    {
        this._isActive = value;
    }

    void OnClick()
    {
        // The global gate comes first, then this button's own flag set through SetActive.
        if (!SingletonMonoBehaviour<GameManager>.Instance.CAN_CLICK)
        {
            return;
        }
        if(!_isActive)
        {
            return;
        }
        switch (_kind)
        {
            case CLICK_KIND.CLICK:
                if (_target == null)
                {
                    _target = GameObject.Find(_targetName);
                }
                if (_target != null)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, _clip);
                    // With DontRequireReceiver, a target lacking the method ignores the message;
                    // _param is passed as its single argument.
                    _target.SendMessage(_functionName, _param, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                }
                break;
        }
    }

    void OnPress(bool value)
    {
        // Recorded before the gates so that AniDown's loop still sees the release even while
        // clicks are blocked.
        _isPress = value;
        if (!SingletonMonoBehaviour<GameManager>.Instance.CAN_CLICK)
        {
            return;
        }
        if(!_isActive)
        {
            return;
        }
        // Only a press starts the animation; release just lets AniDown's loop end and chain to
        // AniUp.
        if(_isPress && _isScaleAni)
        {
            if (_scaleAni != null)
            {
                StopCoroutine(_scaleAni);
            }
            _scaleAni = AniDown();
            StartCoroutine(_scaleAni);
        }
        switch (_kind)
        {
            // REALSE fires on release and PRESS on press down, while CLICK is handled by OnClick.
            case CLICK_KIND.REALSE:
                if (_isPress == false)
                {
                    if (_target == null)
                    {
                        _target = GameObject.Find(_targetName);
                    }
                    if (null != _target)
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, _clip);
                        _target.SendMessage(_functionName, _param, SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                    }
                }
                break;
            case CLICK_KIND.PRESS:
                if (_isPress == true)
                {
                    if (_target == null)
                    {
                        _target = GameObject.Find(_targetName);
                    }
                    if (null != _target)
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, _clip);
                        _target.SendMessage(_functionName, _param, SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {

                    }
                }
                break;
        }
    }
}
