/*
 * Pooled item effect that plays its particles and follows a CPlayer's position each Update.
 * ObjectOff clears the target, stops the particles and returns the effect to the pool in
 * _poolName.
 */
using UnityEngine;

public class ItemEff : CObject
{
    public POOL_NAME _poolName;
    public ParticleSystem _particle { get; private set; }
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
        _particle.Play();
    }
    void Update()
    {
        // Without a target, the effect stays where it is.
        if(null!=_target)
        {
            _transform.position = _target._transform.position;
        }
    }
    public override void ObjectOff()
    {
        _target = null;
        _particle.Stop();
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(_poolName, this);
    }
}
