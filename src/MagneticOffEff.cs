/*
 * Pooled one-shot effect attached to a CPlayer. SetTarget starts the particles and LateUpdate
 * keeps the effect on the player. Once the particles stop, it clears the target and returns to the
 * MAGNETICOFF pool.
 */
using System.Collections;
using UnityEngine;

public class MagneticOffEff : CObject
{
    ParticleSystem _particle;
    CPlayer _target;
    public override void Awake()
    {
        base.Awake();
        _particle = _transform.GetComponent<ParticleSystem>();
    }

    public override void SetTarget(CPlayer target)
    {
        _target = target;
        ObjectOn();
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);
        StartCoroutine("DelayOff");
    }

    /// <summary>
    /// LateUpdate runs after all Update calls of the frame, so the position it reads is the one set
    /// during this frame's updates.
    /// </summary>
    void LateUpdate()
    {
       if(null!=_target)
        {
            _transform.position = _target.transform.position;
        }      
    }

    IEnumerator DelayOff()
    {
        _particle.Play();
        while(_particle.isPlaying)
        {
            yield return null;
        }
        ObjectOff();
    }
    public override void ObjectOff()
    {
        _target = null;
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.MAGNETICOFF, this);
    }

}
