/*
 * Moves the camera rig by the player's per-frame vertical change while the player is alive and
 * marked as driving the camera. It keeps the rig from dropping below zero except during an ascent,
 * and it handles zoom resets and shake. Init must supply the camera and player before LateUpdate
 * runs.
 */
using UnityEngine;
using System.Collections;
using System;

public class CameraMove : MonoBehaviour
{
	public Transform _transform
	{
		get ;
		private set ;
	}

	public Camera _camera
	{
		get ;
		private set ;
	}

	private CPlayer _target;
	private Vector3 _pos;
	private Vector3 _initPos;
	private Vector3 _originalMainCamPos;


	void Awake()
	{
		_transform = transform;
		_initPos = _transform.position;
	}

	public void Init(Camera cam, CPlayer target)
	{
		_camera = cam;
		_target = target;
		_originalMainCamPos = _camera.transform.localPosition;
	}


	public void Reset(bool isLinear = true)
	{
		_transform.position = _initPos;

		if(true == isLinear)
		{
			// Eases the orthographic size from its current value to 10. fs grows by three per
			// second, so this takes about a third of a second.
			StartCoroutine("ResetProc");
		}
		else
		{
			_camera.orthographicSize = 8;
		}
	}

	IEnumerator ResetProc()
	{
		float fs = 0;
		float size = _camera.orthographicSize;

		while(fs < 1f)
		{
			_camera.orthographicSize = Mathf.Lerp(size, 10, fs);
			fs += Time.deltaTime * 3;
			yield return null;
		}
		_camera.orthographicSize = 10;
	}

	public void SetCameraSize(float size)
	{
		if(_target._isDeath)
			return;

		_camera.orthographicSize = size;
	}

    private const float _widthSize = 0.625f;
    public int GetWidthRandom()
	{
		// Half the visible height scaled by 0.625, truncated: at size 8, 8 × 0.625 × 0.5 = 2.5,
		// giving 2.
		return (int)System.Math.Truncate(_camera.orthographicSize * _widthSize * 0.5f);
	}

	void LateUpdate()
	{
		switch(SingletonMonoBehaviour<StageManager>.Instance._gameStatus)
		{
			case GAME_STATUS.PAUSE:
			return;
		}
		 
		if(true == _target._isDeath)
			return;

		if(false == _target._isCameraMove)
			return;

		if(null != _target)
		{
			_transform.position += _target.DeltaPos; 
		}

		if(_transform.position.y < 0 && _target._direction != DIRECTION.UP)
		{
			_pos = _transform.position;
			_pos.y = 0;
			_transform.position = _pos;
		}
	}

    private System.Collections.IEnumerator _camShaking;
    private bool _isDontStop;
    public void MainCameraShaking(float time, float shakeAmount, float decreaseFactor, bool dontStop = false)
    {
        // Once a shake started with dontStop is running, every later request is ignored until that
        // shake ends and clears the flag.
        if(true == _isDontStop)
        {
            return;
        }

        if(dontStop == true)
        {
            _isDontStop = true;
        }


        if(null != _camShaking)
        {
            StopCoroutine(_camShaking);
        }

        _camShaking = CamShake(time, shakeAmount, decreaseFactor);
        StartCoroutine(_camShaking);
    }

    IEnumerator CamShake(float time, float shakeAmount, float decreaseFactor)
    {
        Transform camTr = _camera.transform;
        while (time>0.0f)
        {
            camTr.localPosition = _originalMainCamPos + UnityEngine.Random.insideUnitSphere * shakeAmount;
            // Counts down in unscaled time, so the shake still ends while the time scale is zero.
            // With time 0.4 and factor 1 it lasts about 0.4 seconds.
            time -= Time.unscaledDeltaTime* decreaseFactor;
            yield return null;
        }

        camTr.localPosition = _originalMainCamPos;
        _camShaking = null;
        _isDontStop = false;
    }
}
