/*
 * Caches its own transform and game object in Awake so subclasses and callers can use the cached
 * fields. ObjectOn and ObjectOff keep _isActive in step with the game object's active state. Eat
 * clears only the flag.
 */
using UnityEngine;

/// <summary>
/// Base of every pooled object. ObjectPool hands these out and takes them back; each subclass
/// overrides the forms its callers use.
/// </summary>
public class CObject : MonoBehaviour
{
    public Transform _transform { get; protected set; }
    public GameObject _gameobject { get; protected set; }
    public bool _isActive { get; protected set; }
    public bool _isReturn { get; protected set; }

    /// <summary>
    /// Must run before any other member is used, because every setter below reads _transform, which
    /// stays null until this caches it.
    /// </summary>
    public virtual void Awake()
    {
        _transform = transform;
        _gameobject = gameObject;
    }

    /// <summary>
    /// The parent is set before localPosition, so the position is measured in the new parent's
    /// space.
    /// </summary>
    public virtual CObject SetLocalPosition(Vector3 localPosition, Transform transform, int verticalIndex, int id)
    {
        _transform.parent = transform;
        _transform.localPosition = localPosition;
        return this;
    }

    public virtual CObject SetPosition(Vector3 position)
    {
        _transform.position = position;
        return this;
    }

    /// <summary>
    /// Position is set first, then the parent. Assigning Transform.parent keeps the world position,
    /// so the object stays at position under the new parent.
    /// </summary>
    public virtual CObject SetPosition(Vector3 position, Transform parent)
    {
        _transform.position = position;
        _transform.parent = parent;
        return this;
    }

    public virtual void SetPosition(Vector3 position, bool isFeather)
    {
        _transform.position = position;
    }

    public virtual CObject SetTarget(CObject target)
    {
        return this;
    }

    public virtual void SetTarget(CPlayer target)
    {
        _transform.position = target._transform.position;
    }

    public virtual void ObjectOn()
    {
        _isActive = true;
        _gameobject.SetActive(true);
    }

    public virtual void ObjectOff()
    {
        _isActive = false;
        _gameobject.SetActive(false);
    }

    /// <summary>
    /// Unlike ObjectOff, this leaves the game object active and visible.
    /// </summary>
    public virtual CObject Eat()
    {
        _isActive = false;
        return this;
    }
}
