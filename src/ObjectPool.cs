using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps returned objects per POOL_NAME and hands them out again before making new ones from
/// Prefab/Pool/&lt;POOL_NAME&gt;.
/// </summary>
public class ObjectPool : SingletonMonoBehaviour<ObjectPool>
{
    private Dictionary<POOL_NAME, Stack<CObject>> _pool = new Dictionary<POOL_NAME, Stack<CObject>>();

    /// <summary>
    /// Called before each scene change: the kept objects belong to the old scene, so all are
    /// dropped.
    /// </summary>
    public void Init()
    {
        foreach (Stack<CObject> objects in _pool.Values)
        {
            foreach (CObject obj in objects)
            {
                if (obj != null)
                {
                    Destroy(obj.gameObject);
                }
            }
        }
        _pool.Clear();
    }

    public CObject GetObject(POOL_NAME poolName)
    {
        Stack<CObject> objects;
        if (_pool.TryGetValue(poolName, out objects))
        {
            while (objects.Count > 0)
            {
                CObject obj = objects.Pop();
                if (obj != null)
                {
                    return obj;
                }
            }
        }

        GameObject prefab = Resources.Load<GameObject>(string.Format("Prefab/Pool/{0}", poolName));
        if (prefab == null)
        {
            Debug.LogError("pool prefab is null = " + poolName);
            return null;
        }
        return Instantiate(prefab).GetComponent<CObject>();
    }

    public void ReturnObject(POOL_NAME poolName, CObject obj)
    {
        Stack<CObject> objects;
        if (!_pool.TryGetValue(poolName, out objects))
        {
            objects = new Stack<CObject>();
            _pool.Add(poolName, objects);
        }
        obj.gameObject.SetActive(false);
        if (!objects.Contains(obj))
        {
            objects.Push(obj);
        }
    }
}
