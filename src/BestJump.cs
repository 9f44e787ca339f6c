/*
 * A trigger object that SetPosition places and shows; when the player touches it during play, it
 * plays a sound, shows the best display, plays the particle system at Uieffect/colorPaper, and
 * hands itself to the object pool under BESTJUMP.
 */
using UnityEngine;

public class BestJump : CObject {

    ParticleSystem _particle;

    public override void Awake() {
        base.Awake();
    }

    public override CObject SetPosition(Vector3 position) {
        // The particle is looked up only here, so OnTriggerEnter2D relies on SetPosition having
        // run before any hit.
        if (null == _particle) {
            _particle = GameObject.Find("Uieffect/colorPaper").GetComponent<ParticleSystem>();
        }
        
        _transform.localPosition = position;
        ObjectOn();
        return this;
    }

    void OnTriggerEnter2D(Collider2D col) {
        if(SingletonMonoBehaviour<StageManager>.Instance._gameStatus == GAME_STATUS.PLAY) {
            if (col.CompareTag("PLAYER")) {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.WOW);
                SingletonMonoBehaviour<IngameUIController>.Instance.SetBestShow(); //여기서 갱신해줌.
                _particle.Play();
                ObjectOff();
            }
        }
    }

    public override void ObjectOn() {
        _gameobject.SetActive(true);
    }

    public override void ObjectOff() {
        SingletonMonoBehaviour<ObjectPool>.Instance.ReturnObject(POOL_NAME.BESTJUMP, this);
    }
}
