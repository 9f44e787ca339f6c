/*
 * Runs a timed shield. SetActive attaches a pooled effect to the player and starts ActiveProc,
 * which counts time up to the duration, starts a blink in the last second and then releases the
 * effect. Other code reads _isActive. OffActive clears it and places the SHIELDOFF pooled object
 * at the player's position. End cuts the shield short with the same cleanup.
 */
using UnityEngine;
using System.Collections;

public class Shield:MonoBehaviour{
	public bool _isActive{
		get;
		private set;
	}
	private ItemEff _shieldEff = null;
	private float _time = 0f;
	private IEnumerator _activeProc = null;
	private float _fs = 0f;
	private bool _isTwinkle = false;
	private IEnumerator _twinkleProc = null;
	private Renderer _renderer;

	public void SetActive(float time){
		//既にあたり判定が出ている場合は時間を初期化
		if(_isActive){
			_fs = 0f;
			if(_twinkleProc != null){
				StopCoroutine(_twinkleProc);
				_twinkleProc = null;
			}
			_renderer.enabled = true;
			return;
		}

		if(null == _shieldEff){
			_shieldEff = SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.SHIELDEFF).GetComponent<ItemEff>();
			_shieldEff.SetTarget(SingletonMonoBehaviour<StageManager>.Instance._player);
			_renderer = _shieldEff._particle.GetComponent<Renderer>();
		}
		_isActive = true;
		_isTwinkle = false;
		_time = time;
		_activeProc = ActiveProc();
		StartCoroutine(_activeProc);
	}

	private IEnumerator ActiveProc(){
		_fs = 0f;
		// _isActive is checked too, so an outside OffActive call ends the loop on the next frame
		// and the cleanup below still runs.
		while(_isActive && _fs <= _time){
			_fs += Time.deltaTime;
			if(_time-_fs <= 1f && _twinkleProc == null){
				_twinkleProc = TwinkleProc();
				StartCoroutine(_twinkleProc);
			}
			yield return null;
		}
		OffActive();
		if(_twinkleProc != null){
			StopCoroutine(_twinkleProc);
			_twinkleProc = null;
		}
		_renderer.enabled = true;
		_shieldEff.ObjectOff();
		_shieldEff = null;
		_activeProc = null;
	}

	private IEnumerator TwinkleProc(){
		float baseTime = 0.1f;
		float fs = 0f;
		int count = 0;
		while(_isActive){
			fs += Time.deltaTime;
			if(fs >= baseTime){
				fs -= baseTime;
				// Hidden for 8 frames that add nothing to fs, then shown until another 0.1 s
				// accrues.
				_renderer.enabled = false;
				while(count < 8){
					count++;
					yield return null;
				}
				count = 0;
				_renderer.enabled = true;
			}
			yield return null;
		}
		_twinkleProc = null;
	}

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
		if(null != _shieldEff){
			_renderer.enabled = true;
			_shieldEff.ObjectOff();
			_shieldEff = null;
		}
		OffActive();
	}

	public void OffActive(){
		SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.SHIELDOFF).SetPosition(SingletonMonoBehaviour<StageManager>.Instance._player._transform.position);
		_isActive = false;
	}
}
