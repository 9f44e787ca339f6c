/*
 * Pooled shield-off effect. SetPosition places and activates it, and DelayOff plays the particles
 * and waits for them to stop before returning the object to the SHIELDOFF pool.
 */
using System.Collections;
using UnityEngine;
public class ShieldOffEff : CObject
{
    ParticleSystem _particle;
    public override void Awake()
    {
        base.Awake();
        _particle = _transform.GetComponent<ParticleSystem>();
    }

    public override CObject SetPosition(Vector3 position)
    {       
        // Only the position is set; the effect follows nothing after placement.
        _transform.position = position;
        ObjectOn();
        return this;
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);
        StartCoroutine("DelayOff");
    }

    IEnumerator DelayOff()
    {
        _particle.Play();
        while (_particle.isPlaying)
        {
            yield return null;
        }
        ObjectOff();
    }
    public override void ObjectOff()
    {
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.SHIELDOFF, this);
    }
}
