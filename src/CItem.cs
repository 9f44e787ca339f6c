/*
 * Pooled pickup item that plays a "setItem" animation when placed. Eat notifies ModuleManager of
 * its slot, plays the item sound and starts DelayEat, which disables the collider, plays "getItem"
 * and hides the object once the animation ends. ObjectOff stops that coroutine if it is still
 * running and returns the item to the pool in _poolName.
 */
using System.Collections;
using UnityEngine;

public class CItem : CObject
{
    int _verticalIndex;
    int _id;
    public POOL_NAME _poolName;
    CircleCollider2D _collider;
    Animation _animation;
    /// <summary>
    /// Holds the running DelayEat so ObjectOff can stop it; it is cleared when the coroutine
    /// finishes.
    /// </summary>
    IEnumerator _delayEat;
    AudioSource _audioSource;
    public CItem()
    {
    }
    public override void Awake()
    {
        base.Awake();        
        _collider = _transform.GetComponent<CircleCollider2D>();
        _animation = _transform.GetComponent<Animation>();
        _audioSource = _transform.GetComponent<AudioSource>();
    }

    public override CObject SetLocalPosition(Vector3 localPosition, Transform transform, int verticalIndex, int id)
    {
        _transform.parent = transform;
        _transform.localPosition = localPosition;
        _verticalIndex = verticalIndex;
        _id = id;         
        ObjectOn();
        return this;
    }

    public override void ObjectOn()
    {
        _collider.enabled = true;
        _gameobject.SetActive(true);
        _animation.Play("setItem");       
    }

    public override CObject Eat()
    {
        base.Eat();

        SingletonMonoBehaviour<ModuleManager>.Instance.Eat(_verticalIndex, _id);
        _delayEat = DelayEat();
        StartCoroutine(_delayEat);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_CONVICECHILD, _audioSource, AUDIOCLIP.ITEM);
        return this;
    }

    IEnumerator DelayEat()
    {
        // The collider is turned off first so the item cannot be collected a second time while the
        // animation plays.
        _collider.enabled = false;
        _animation.Play("getItem");
        while (_animation.isPlaying)
            yield return null;
        _delayEat = null;
        _gameobject.SetActive(false);
    }

    public override void ObjectOff()
    {
        if (null != _delayEat)
            StopCoroutine(_delayEat);      
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(_poolName, this);
    }
}
