using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the background music and the effect clips that the scene sets, following the BGM and
/// effect switches.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    /// <summary>
    /// Indexed by BGMCLIP and AUDIOCLIP.
    /// </summary>
    public AudioClip[] _bgmClips;
    public AudioClip[] _effectClips;
    public AudioSource _bgmSource;
    public AudioSource _effectSource;

    private bool _isBgm = true;
    private bool _isEffect = true;
    private float[] _volume = new float[(int)AUDIOMIXER.SIZE] { 1f, 1f };
    private IEnumerator[] _volumeLerp = new IEnumerator[(int)AUDIOMIXER.SIZE];

    public void PlayBGM(BGMCLIP clip)
    {
        _bgmSource.clip = _bgmClips[(int)clip];
        if (!_isBgm)
            return;
        _bgmSource.loop = true;
        _bgmSource.volume = _volume[(int)AUDIOMIXER.BGM];
        _bgmSource.Play();
    }

    public void StopBgm()
    {
        _bgmSource.Stop();
    }

    public void SwitchBgm(bool value)
    {
        _isBgm = value;
        if (!_isBgm)
            _bgmSource.Stop();
    }

    public void SwitchEffect(bool value)
    {
        _isEffect = value;
    }

    /// <summary>
    /// Returns the clip's length, or 0 when effects are off and nothing plays.
    /// </summary>
    public float PlayOneshot(AUDIOMIXERGROUP group, AudioSource source, AUDIOCLIP clip)
    {
        if (!_isEffect)
            return 0f;
        source.volume = _volume[(int)AUDIOMIXER.EFFECT];
        source.PlayOneShot(_effectClips[(int)clip]);
        return _effectClips[(int)clip].length;
    }

    public float PlayOneShotDefaultSource(AUDIOMIXERGROUP group, AUDIOCLIP clip)
    {
        return PlayOneshot(group, _effectSource, clip);
    }

    /// <summary>
    /// Lowers the mixer's volume to half, or raises it back to full, over time seconds of real
    /// time.
    /// </summary>
    public void VolumeControlLerp(AUDIOMIXER mixer, float time, bool isUp)
    {
        if (_volumeLerp[(int)mixer] != null)
            StopCoroutine(_volumeLerp[(int)mixer]);
        _volumeLerp[(int)mixer] = VolumeLerpProc(mixer, time, isUp ? 1f : 0.5f);
        StartCoroutine(_volumeLerp[(int)mixer]);
    }

    private IEnumerator VolumeLerpProc(AUDIOMIXER mixer, float time, float target)
    {
        float from = _volume[(int)mixer];
        float fs = 0f;
        while (fs < 1f)
        {
            fs += Time.unscaledDeltaTime / time;
            _volume[(int)mixer] = Mathf.Lerp(from, target, fs);
            if (mixer == AUDIOMIXER.BGM)
                _bgmSource.volume = _volume[(int)mixer];
            yield return null;
        }
        _volumeLerp[(int)mixer] = null;
    }
}
