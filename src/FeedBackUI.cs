/*
 * Places a pooled feedback object at a touched screen point, converted into world space by the
 * given camera and parented under this singleton's transform; a null camera does nothing.
 */
using UnityEngine;

public class FeedBackUI : SingletonMonoBehaviour<FeedBackUI>
{
    private Transform _transform;

    private Ray _ray;
    private RaycastHit _hit;
    private Vector3 _touchPos;
    private CObject _feedObj;

    protected override void Awake()
    {
        base.Awake();
        _transform = transform;
    }

    public void SetFeedBackUI(Vector2 pos, Camera cam)
    {
        if (null == cam)
        {
            return;
        }

        _touchPos.x = pos.x;
        _touchPos.y = pos.y;
        _touchPos.z = 0f;

        // The z value is cleared after conversion, so the object always sits on the z = 0 plane.
        _touchPos = cam.ScreenToWorldPoint(_touchPos);
        _touchPos.z = 0f;

        _feedObj = SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.FEEDBACK);
        if (null != _feedObj)
        {
            _feedObj.SetPosition(_touchPos, _transform);
            // The pooled object is handed off, so this singleton keeps no reference to it.
            _feedObj = null;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
