/*
 * Pulls coins toward the player while a timed magnet runs. The trigger circle on this object
 * queues each coin-tagged collider it meets, and ActiveProc moves the queued coins a step each
 * frame until they reach the player. SetActive starts or restarts the countdown. A pooled effect
 * follows the player and blinks during the last second. Coins still in flight when time runs out
 * are handed to RemainProc so they still arrive, while End stops at once without that hand-off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pull state for one coin. Being a struct, the loops copy an entry out, change it and store it
/// back, or the change is lost.
/// </summary>
public struct MAGNETIC_COIN_INFO{
	public float _time;
	public float _accel;
	public CObject _coin;
	public MAGNETIC_COIN_INFO(CObject coin){
		_time = 0f;
		_accel = 0.2f;
		_coin = coin;
	}
}

public class Magnetic:MonoBehaviour{
	private bool _isActive = false;
	private float _time = 0f;
	private IEnumerator _activeProc = null;
	private ItemEff _effect = null;
	/// <summary>
	/// _getList holds coins pulled by the running magnet. _remainList holds coins still flying
	/// after one ended; the next ActiveProc takes them over, or RemainProc finishes them.
	/// </summary>
	private List<MAGNETIC_COIN_INFO> _getList = new List<MAGNETIC_COIN_INFO>();
	private List<MAGNETIC_COIN_INFO> _remainList = new List<MAGNETIC_COIN_INFO>();
	private float _fs = 0f;
	private bool _isTwinkle = false;
	private IEnumerator _twinkleProc = null;
	private Renderer[] _renderer;
	private CircleCollider2D _collider = null;
	const string coinTag = "COIN";

	private void Awake(){
		_collider = transform.GetComponent<CircleCollider2D>();
		_collider.radius = 2f;
	}

	public void SetSize(float size = 2f){
		_collider.radius = size;
	}

	public void SetActive(float time){
		//既にあたり判定が出ている場合は時間を初期化
		if(_isActive){
			_fs = 0f;
			if(_twinkleProc != null){
				StopCoroutine(_twinkleProc);
				_twinkleProc = null;
			}
			for(int i=0;i<_renderer.Length;i++){
				_renderer[i].enabled = true;
			}
			return;
		}
		if(null == _effect){
			_effect = SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.MAGNETICEFF).GetComponent<ItemEff>();
			_effect.SetTarget(SingletonMonoBehaviour<StageManager>.Instance._player);
			_renderer = _effect._particle.GetComponentsInChildren<Renderer>();
		}
		_isActive = true;
		_time = time;
		_getList.Clear();
		_activeProc = ActiveProc();
		StartCoroutine(_activeProc);
	}

	private IEnumerator ActiveProc(){
		_fs = 0f;
		Vector3 Pos = SingletonMonoBehaviour<StageManager>.Instance._player._transform.position;
		// Coins still flying from the last magnet are pulled on by this one.
		_getList.AddRange(_remainList);
		_remainList.Clear();
		while(_fs < _time){
			_fs += Time.deltaTime;
			Pos = SingletonMonoBehaviour<StageManager>.Instance._player._transform.position;
			for(int i=_getList.Count-1;i>=0;i--){
				MAGNETIC_COIN_INFO info = _getList[i];
				// Lerp starts from the coin's current position, so each frame the coin covers
				// fraction _time of the remaining gap. At 60 fps the first step adds 0.2/60, about
				// 0.0033, and accel grows 1% per frame. At _time 1 the coin lands on the player
				// and its entry is dropped; the loop runs backward so RemoveAt skips nothing.
				info._accel *= 1.01f;
				info._time += Time.deltaTime*info._accel;
				info._coin._transform.position = Vector3.Lerp(info._coin._transform.position,Pos,info._time);
				if(info._time >= 1f){
					_getList.RemoveAt(i);
				}else{
					_getList[i] = info;
				}
			}

			if(_time-_fs <= 1f && _twinkleProc == null){
				_twinkleProc = TwinkleProc();
				StartCoroutine(_twinkleProc);
			}

			yield return null;
		}
		if(_twinkleProc != null){
			StopCoroutine(_twinkleProc);
			_twinkleProc = null;
		}
		for(int i=0;i<_renderer.Length;i++){
			_renderer[i].enabled = true;
		}

		// Coins that have not arrived move to _remainList so RemainProc keeps pulling them after
		// the effect is returned.
		for(int i=0;i<_getList.Count;i++){
			_remainList.Add(_getList[i]);
		}
		SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.MAGNETICOFF).SetTarget(SingletonMonoBehaviour<StageManager>.Instance._player);
		StartCoroutine("RemainProc");
		_isActive = false;
		_getList.Clear();
		_effect.ObjectOff();
		_effect = null;
		_activeProc = null;
	}

	private IEnumerator RemainProc(){
		Vector3 Pos = SingletonMonoBehaviour<StageManager>.Instance._player._transform.position;
		while(_remainList.Count > 0){
			Pos = SingletonMonoBehaviour<StageManager>.Instance._player._transform.position;
			for(int i=_remainList.Count-1;i>=0;i--){
				MAGNETIC_COIN_INFO info = _remainList[i];
				info._accel *= 1.01f;
				info._time += Time.deltaTime*info._accel;
				info._coin._transform.position = Vector3.Lerp(info._coin._transform.position,Pos,info._time);
				if(info._time >= 1f){
					_remainList.RemoveAt(i);
				}else{
					_remainList[i] = info;
				}
			}
			yield return null;
		}
	}

	private IEnumerator TwinkleProc(){
		float baseTime = 0.1f;
		float fs = 0f;
		int count = 0;
		while(_isActive){
			// Once per 0.1 s of counted time the renderers are hidden for 8 frames. Those frames
			// add nothing to fs, so the renderers then stay visible until another 0.1 s accrues.
			fs += Time.deltaTime;
			if(fs >= baseTime){
				fs -= baseTime;
				for(int i=0;i<_renderer.Length;i++){
					_renderer[i].enabled = false;
				}
				while(count < 8){
					count++;
					yield return null;
				}
				count = 0;
				for(int i=0;i<_renderer.Length;i++){
					_renderer[i].enabled = true;
				}
			}
			yield return null;
		}
		_twinkleProc = null;
	}

	public void Reset(){
		if(!_isActive){
			return;
		}
		_getList.Clear();
	}

	/// <summary>
	/// Unlike the timed end, coins in _getList are dropped here instead of moving to _remainList,
	/// so nothing pulls them further.
	/// </summary>
	public void End(){
		if(!_isActive){
			return;
		}
		if(null != _activeProc){
			StopCoroutine(_activeProc);
		}
		if(null != _twinkleProc){
			StopCoroutine(_twinkleProc);
			_twinkleProc = null;
		}
		if(null != _effect){
			for(int i=0;i<_renderer.Length;i++){
				_renderer[i].enabled = true;
			}
			_effect.ObjectOff();
			_effect = null;
		}
		SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.MAGNETICOFF).SetTarget(SingletonMonoBehaviour<StageManager>.Instance._player);
		_isActive = false;
		_getList.Clear();
	}

	private void OnTriggerEnter2D(Collider2D col){
		if(!_isActive){
			return;
		}
		if(col.CompareTag(coinTag)){
			_getList.Add(new MAGNETIC_COIN_INFO(col.GetComponent<CObject>()));
		}
	}
}
