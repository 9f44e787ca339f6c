/*
 * Places the pooled objects for one stretch of the level at a given position, after first
 * returning to the pool every object it placed on the previous call. Init walks the item table and
 * skips entries already marked eaten. It draws an object from the pool that matches each kind and
 * positions it relative to this module's cached transform; hurdles can also get a warning object
 * tied to them. Awake must run before Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class CModule : MonoBehaviour
{
	public Transform _transform
	{
		get ;
		private set ;
	}

	private Vector3 _position;
	private CObject _obj;
	private CObject _warning;
	private List<CObject> _objList = new List<CObject>();
	private List<CObject> _warningObj = new List<CObject>();
	void Awake()
	{
		_transform = transform;
	}

	public void Init(Vector3 localPosition, MODULE_ITEM item, bool _isWarning)
	{
		for(int i = 0; i < _objList.Count; i++)
		{
			_objList[i].ObjectOff();
		}	
		for(int j = 0; j < _warningObj.Count; j++)
		{
			_warningObj[j].ObjectOff();
		}	

		_objList.Clear();
		_warningObj.Clear();

		_transform.position = localPosition;

		foreach(ITEM_INFO info in item._info.Values)
		{
			if(info._isEat == true)
				continue;

			_position.x = info._x;
			_position.y = info._y;

			switch(info._kind)
			{
				case ITEM_KIND.COIN:
					_obj = ObjectPool.Instance.GetObject(POOL_NAME.COIN);
					break;

				case ITEM_KIND.HUDLE:
					_obj = ObjectPool.Instance.GetObject(POOL_NAME.BIRD);
					if(_isWarning == true)
					{
						// The warning is only fetched here. It is switched on after its hurdle has
						// been positioned below, then cleared so the next entry does not reuse it.
						_warning = ObjectPool.Instance.GetObject(POOL_NAME.WARNING).SetTarget(_obj);
						_warningObj.Add(_warning);
					}
					break;

				case ITEM_KIND.CLOUD:
					_obj = ObjectPool.Instance.GetObject(POOL_NAME.CLOUD1);
					break;

				case ITEM_KIND.CLOUD2:
					_obj = ObjectPool.Instance.GetObject(POOL_NAME.CLOUD2);
					break;

				case ITEM_KIND.MAGNETIC :
					_obj = ObjectPool.Instance.GetObject(POOL_NAME.MAGNETIC);
					break;


				case ITEM_KIND.SHIELD:
					_obj = ObjectPool.Instance.GetObject(POOL_NAME.SHIELD);
				break;
			}

			_obj.SetLocalPosition(_position,_transform, info._verticalIndex, info._id);

			if(null != _warning)
			{
				_warning.ObjectOn();
				_warning = null;
			}
			_objList.Add(_obj);
		}
	}

	public void ClearWarningObjs()
	{
		for(int a = 0; a < _warningObj.Count; a++)
		{
			_warningObj[a].ObjectOff();
		}	

		_warningObj.Clear();
	}
}
