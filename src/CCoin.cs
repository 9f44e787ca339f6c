/*
 * Pooled coin. When eaten, it notifies ModuleManager of its slot, hides its sprite, turns off its
 * collider and plays the coin sound, while the GameObject stays active. ObjectOff returns it to
 * the COIN pool and sets _isReturn.
 */
using UnityEngine;
public class CCoin : CObject
{
    int _verticalIndex;
    int _id;
    AudioSource _audioSource;
    SpriteRenderer _renderer;
    CircleCollider2D _collider;
    public CCoin()
    {
    }
    public override void Awake()
    {
        base.Awake();
        _isReturn = false;      
        _renderer = _transform.GetComponent<SpriteRenderer>();
        _audioSource = _transform.GetComponent<AudioSource>();
        _collider = _transform.GetComponent<CircleCollider2D>();
    }
    public override CObject SetLocalPosition(Vector3 localPosition, Transform transform, int verticalIndex, int id)
    {
        base.SetLocalPosition(localPosition, transform, verticalIndex, id);  
        _verticalIndex = verticalIndex;
        _id = id;
      
        ObjectOn();
        return this;
    }

    public override void ObjectOn()
    {
        // Renderer and collider are re-enabled here because Eat turned them off while leaving the
        // object active.
        _isReturn = false;
        _collider.enabled = true;
        _renderer.enabled = true;
        _gameobject.SetActive(true);
    }

    public override CObject Eat()
    {
        base.Eat();
        SingletonMonoBehaviour<ModuleManager>.Instance.Eat(_verticalIndex,_id);
        // Only the renderer and collider are turned off; the GameObject stays active, which keeps
        // its AudioSource able to play the coin sound.
        _renderer.enabled = false;
        _collider.enabled = false;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_FIREWORKS, _audioSource, AUDIOCLIP.COIN);
        return this;
    }
    public override void ObjectOff()
    {
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.COIN, this);
        _isReturn = true;
    }
}
