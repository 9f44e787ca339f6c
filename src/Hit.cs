/*
 * Pooled hit effect. SetPosition places it and records whether the "Feather" child particle should
 * appear. DelayOff then toggles that child, plays the main particles and returns the object to the
 * HIT pool once they stop.
 */
using System.Collections;
using UnityEngine;
public class Hit : CObject
{
    ParticleSystem _particle;
    GameObject _featherParticle;
    bool _isFeather;
    public Hit()
    {
    }

    public override void Awake()
    {
        base.Awake();
        _particle = _transform.GetComponent<ParticleSystem>();
        _featherParticle = _transform.FindChild("Feather").gameObject;
    }
    
    public override void SetPosition(Vector3 position, bool isFeather)
    {
        _transform.position = position;
        _isFeather = isFeather;
        ObjectOn();
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);
        StartCoroutine("DelayOff");
    }

    IEnumerator DelayOff()
    {
        // The child is set both ways on every play, because a pooled instance may still have it on
        // from an earlier feather hit.
        if (_isFeather)
        {
            _featherParticle.SetActive(true);
        }
        else
        {
            _featherParticle.SetActive(false);
        }
        _particle.Play();
        while(_particle.isPlaying)
        {
            yield return null;
        }
        ObjectOff();
    }

    public override void ObjectOff()
    {
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.HIT, this);
    }
}
