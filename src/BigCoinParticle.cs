/*
 * Pooled particle burst. SetPosition places and activates it, then a coroutine plays the
 * ParticleSystem, waits until it stops and returns the object to the BIGCOINPARTICLE pool.
 */
using System.Collections;
using UnityEngine;

public class BigCoinParticle : CObject
{
    ParticleSystem _particle;
    public override void Awake()
    {
        base.Awake();
        _particle = _transform.GetComponent<ParticleSystem>();
    }

    public override CObject SetPosition(Vector3 position)
    {
        base.SetPosition(position);
        ObjectOn();
        return this;
    }

    IEnumerator DelayOff()
    {
        _particle.Play();
        // The object stays out of the pool until the system reports it has stopped.
        while(_particle.isPlaying)
        {
            yield return null;
        }

        ObjectOff();
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);
        StartCoroutine("DelayOff");
    }
    public override void ObjectOff()
    {
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.BIGCOINPARTICLE, this);
    }

}
