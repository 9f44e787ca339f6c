/*
 * Pooled feedback popup. SetPosition places and parents it, the scale and alpha tweens replay from
 * the start, and the object returns itself to the FEEDBACK pool after 0.2 seconds.
 */
using System.Collections;
using UnityEngine;

public class FeedBackObject : CObject {

    public TweenAlpha _tweenAlpha;
    public TweenScale _tweenScale;
    public override void Awake()
    {
        base.Awake();
    }

    public override void ObjectOn()
    {
        _tweenScale.ResetToBeginning();
        _tweenAlpha.ResetToBeginning();
        _gameobject.SetActive(true);
        _tweenScale.PlayForward();
        _tweenAlpha.PlayForward();
        StartCoroutine("DealyOff");
    }

    IEnumerator DealyOff()
    {
        float fs = 0;
        while (fs < 0.2f)
        {
            // Unscaled time keeps the 0.2 second lifetime even when the time scale is changed or
            // set to zero.
            fs += Time.unscaledDeltaTime;
            yield return null;
        }
        ObjectOff();
    }

    public override void ObjectOff()
    {
        // Unparented before pooling so it no longer follows the object it was attached to.
        _transform.parent = null;
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.FEEDBACK, this);
    }

    public override CObject SetPosition(Vector3 position, Transform parent)
    {
        _transform.position = position;
        _transform.parent = parent;
        ObjectOn();
        return this;
    }
}
