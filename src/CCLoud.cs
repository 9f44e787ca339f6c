/*
 * Pooled cloud. When eaten, it reports its module slot to ModuleManager and spawns the particle
 * matching its pool. With a 10 percent chance it also adds a big coin popup and its burst. Eat
 * only hides the cloud; ObjectOff returns it to the pool named by _poolName.
 */
using UnityEngine;

public class CCLoud : CObject
{
    int _verticalIndex;
    int _id;

    /// <summary>
    /// Set per prefab; it selects both the pool the cloud returns to and which cloud particle Eat
    /// spawns.
    /// </summary>
    public POOL_NAME _poolName;
    public CCLoud()
    {
    }
    public override void Awake()
    {
        base.Awake();
    }
    public override CObject SetLocalPosition(Vector3 localPosition, Transform transform, int verticalIndex, int id)
    {
        _transform.parent = transform;
        _transform.localPosition = localPosition;
        // Kept so Eat can tell ModuleManager which entry was taken.
        _verticalIndex = verticalIndex;
        _id = id;
        ObjectOn();
        return this;
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);
    }

    public override CObject Eat()
    {
        SingletonMonoBehaviour<ModuleManager>.Instance.Eat(_verticalIndex,_id);
        switch (_poolName)
        {
            case POOL_NAME.CLOUD1:
                SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CLOUDPARTICLE).SetPosition(_transform.position);
                break;
            case POOL_NAME.CLOUD2:
                SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CLOUDPARTICLE2).SetPosition(_transform.position);
                break;
        }

        // Integer Random.Range excludes 100, so the values 0 to 9 give a 10 in 100 chance.
        if (Random.Range(0, 100) < 10)
        {
            SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.BIGCOINPARTICLE).SetPosition(_transform.position);
            SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.BIGCOIN).SetPosition(_transform.position);
        }
        _gameobject.SetActive(false);
        return this;
    }
    public override void ObjectOff()
    {
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(_poolName, this);
    }
}
