/*
 * Pooled coin particle burst. SetPosition places and activates it, then DelayOff plays the
 * ParticleSystem, checks each frame until it stops and returns the object to the COINPARTICLE
 * pool.
 */
using System.Collections;
using UnityEngine;

public class CoinParticle : CObject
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
        // Returning to the pool only after playback ends keeps the burst from being cut off.
        while (_particle.isPlaying)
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
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.COINPARTICLE, this);
    }
}
