/*
 * Pooled bird obstacle that records whether it has been hit from above or from below. Placing it
 * clears both flags and activates it, and ObjectOff marks it inactive and returns it to the BIRD
 * pool.
 */
using UnityEngine;

public class CBird : CObject
{
    public CBird()
    {
    }    
    public bool _upCollision { get; private set; }
    public bool _downCollision { get; private set; }
    public override void Awake()
    {
        base.Awake();
    }
    public override CObject SetLocalPosition(Vector3 localPosition, Transform transform, int verticalIndex, int id)
    {
        // Flags are cleared before reuse so a recycled bird starts with no recorded hits.
        _upCollision = false;
        _downCollision = false;
        base.SetLocalPosition(localPosition, transform, verticalIndex, id);
        ObjectOn();
        return this;
    }
    public void UpCollision()
    {
        _upCollision = true;
    }
    public void DownCollision()
    {
        _downCollision = true;
    }
    public override void ObjectOn()
    {
        _isActive = true;
        _gameobject.SetActive(true);
    }
    public override void ObjectOff()
    {
        _isActive = false;
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.BIRD, this);
    }
}
