/*
 * Pooled cloud-burst effect. SetPosition places it and starts DelayOff, which plays the particles
 * and the cloud sound chosen by _poolName, then returns the object to that pool.
 */
using System.Collections;
using UnityEngine;

public class CloudParticle : CObject
{

    ParticleSystem _particle;
    AudioSource _audioSource;
    public POOL_NAME _poolName;
    public override void Awake()
    {
        base.Awake();
        _particle = _transform.GetComponent<ParticleSystem>();
        _audioSource = _transform.GetComponent<AudioSource>();
    }

    public override CObject SetPosition(Vector3 position)
    {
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
        // Any _poolName other than CLOUD1 plays CLOUD2. The returned clip length sets the effect's
        // minimum lifetime.
        float length = SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, (_poolName == POOL_NAME.CLOUD1 ? AUDIOCLIP.CLOUD1 : AUDIOCLIP.CLOUD2));
        // fs counts time across both loops, so the object waits for the longer of the particle run
        // and the sound. For example, particles lasting 0.8 s and a sound of 1.2 s keep it out of
        // the pool for about 1.2 s.
        float fs = 0;
        while (_particle.isPlaying)
        {
            fs += Time.deltaTime;
            yield return null;
        }
        while (fs < length)
        {
            fs += Time.deltaTime;
            yield return null;
        }
     
        ObjectOff();
    }
    public override void ObjectOff()
    {
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(_poolName, this);
    }
}
