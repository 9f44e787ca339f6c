/*
 * Pooled floating "+5" coin popup. Placing it starts a coroutine that plays a sound, adds 5 to the
 * stage coin count, raises the sprite and label, fades them out and returns the object to the
 * BIGCOIN pool.
 */
using System.Collections;
using UnityEngine;

public class BigCoin : CObject
{
    public UISprite _coin;
    public UILabel _label;
    Vector3 _pos;
    Camera _cam;
    private int _coinCount;
    private AudioSource _audioSource;
    public override void Awake()
    {
        base.Awake();
        _cam = SingletonMonoBehaviour<IngameUIController>.Instance._uiCamera;
        // Each popup awards and displays this fixed amount.
        _coinCount = 5;
        _audioSource = _transform.GetComponent<AudioSource>();
    }

    public override CObject SetPosition(Vector3 position)
    {
        // Scale is set again on each placement because the object is reused from the pool.
        _transform.localScale = new Vector3(0.03f, 0.03f, 1);
        _transform.position = position;
        ObjectOn();
        return this;
    }
    public override void ObjectOn()
    {
        _gameobject.SetActive(true);
        StartCoroutine("BigCoinEffectProc");
    }

    IEnumerator BigCoinEffectProc()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.BIGCOIN);
        SingletonMonoBehaviour<StageManager>.Instance.CoinCount(_coinCount);

        _pos = _transform.localPosition;  
        _label.text = string.Format("+{0:#,##0}", _coinCount);
        float fs = 0;
        float alpha = 1;
        _coin.alpha = alpha;
        _label.alpha = alpha;
        float deltaTime = 0;
        // Phase one rises 2 local units per second for half a second at full alpha.
        while (fs < 0.5f)
        {
            deltaTime = Time.deltaTime;
            fs += deltaTime;
            _pos.y += deltaTime * 2;
            _transform.localPosition = _pos;
            yield return null;
        }
        fs = 0;
        // In phase two, fs advances at half speed, so the fade from alpha 1 to 0 takes about two
        // seconds while the rise continues.
        while (fs <= 1)
        {
            deltaTime = Time.deltaTime;
            fs += deltaTime * 0.5f;
            _pos.y += deltaTime * 2;
            _transform.localPosition = _pos;
            alpha = Mathf.Lerp(1, 0, fs);
            _coin.alpha = alpha;
            _label.alpha = alpha;
            yield return null;
        }
        ObjectOff();
    }
    public override void ObjectOff()
    {
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.BIGCOIN, this);
    }
}
