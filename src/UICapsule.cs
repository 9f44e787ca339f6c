/*
 * Runs a paid random character draw shown in a popup. Awake reads the character rows from the game
 * database into a weighted list. Open checks the coin price, deducts and saves it, hides the
 * effects of the current screen and starts the CapsuleProc coroutine. CapsuleProc picks a
 * character by cumulative weight, spawns its lobby prefab, plays the capsule animation with timed
 * sounds, reveals the character and records ownership and achievements. ClickGet then closes the
 * popup, destroys the spawned character and restores the calling screen, so it relies on
 * CapsuleProc having created _character and set _id.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UICapsule : SingletonMonoBehaviour<UICapsule> {
  public GameObject  _popup;
  public Animation   _capsuleAni;
  public UISprite    _shadow;
  public Transform   _characterPos;
  public Animation   _characterAni;
  public UILabel     _gradeLabel;
  public UISprite    _effIcon;
  public UILabel     _effValue;
  public ParticleSystem _paperParticle;
  public AudioSource _audioSource;
  public UISprite    _newSpr;
  private Animation  _newAni;

  /// <summary>
  /// Sum of the integer weights of all loaded rows, used as the exclusive upper bound of the draw.
  /// It only accumulates in Awake and is never reset.
  /// </summary>
  private int _wholeRate;

  private int _id;
  private GameObject _character;

  private List<PLAYER_PROPERTY> _capsuleData = new List<PLAYER_PROPERTY>();
  /// <summary>
  /// Indexed by effect group: 0 for both magnet effects, 1 shield, 2 coin, 3 trampoline, matching
  /// the switch in CapsuleProc.
  /// </summary>
  private string[] _effIconName = new string[] { "Magnetic", "Shield", "shopcoin1", "trampolineicon" };

  protected override void Awake() {
    base.Awake();

    List<Hashtable> result = SingletonMonoBehaviour<GameData>.Instance.GetGameData("select * from character");

    _paperParticle.gameObject.SetActive(false);

    for (int i = 0; i < result.Count; i++) {
      PLAYER_PROPERTY prop = new PLAYER_PROPERTY();

      prop._id = System.Convert.ToInt32(result[i]["id"].ToString());
      // Rows with id 0 are skipped, so they add no weight and can never be drawn.
      if (prop._id == 0) { continue; }

      prop._name = result[i]["name"].ToString();

      prop._effectKind = (EFFECT_KIND)System.Convert.ToInt32(result[i]["efftype"].ToString());
      // effvalue is only parsed for rows with an effect; otherwise _effectValue keeps its default.
      if (prop._effectKind != EFFECT_KIND.NONE) {
        prop._effectValue = System.Convert.ToSingle(result[i]["effvalue"].ToString());
      }

      prop._grade = (CHARACTER_GRADE)System.Convert.ToInt32(result[i]["grade"].ToString());
      // The rate is scaled by 10 and truncated when summed, keeping one decimal place: a rate of
      // 2.55 becomes 25.5 and adds 25 to _wholeRate. CapsuleProc truncates the same way, so both
      // sums agree.
      prop._rate = System.Convert.ToSingle(result[i]["rate"].ToString()) * 10;

      _wholeRate += (int)prop._rate;
      _capsuleData.Add(prop);
    }

    _newAni = _newSpr.GetComponent<Animation>();
  }

  public void Open(string param) {
    // A count below zero is treated as not enough coins.
    long count = SingletonMonoBehaviour<GameManager>.Instance.CalcPriceCoin(SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._gambleMoneyCount);
    if (count < 0) {
      // The message text takes the shortfall as argument {0}. Nothing is deducted on this path;
      // OpenShop runs as the popup callback.
      SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(string.Format(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(1), -count), BUTTON_KIND.YES_NO, OpenShop);

      return;
    }

    _paperParticle.gameObject.SetActive(false);
    // Escape stays disabled until ClickGet enables it again.
    SingletonMonoBehaviour<GameManager>.Instance.SetCanEsc(false);
    // The price is deducted and saved before the draw starts.
    SingletonMonoBehaviour<GameManager>.Instance._playData.SetCoin(-SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._gambleMoneyCount);
    SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
    SingletonMonoBehaviour<IngameUIController>.Instance.RefreshCoin();
    SingletonMonoBehaviour<UICharacter>.Instance._epicEffect.SetActive(false);

    _popup.SetActive(true);
    _capsuleAni.gameObject.SetActive(true);
    _shadow.enabled = true;
    _characterAni.gameObject.SetActive(false);

    // Effects of the calling screen are hidden here; ClickGet switches the UICharacter ones back
    // on.
    switch (SingletonMonoBehaviour<StageManager>.Instance._gameStatus) {
    case GAME_STATUS.CHARACTER:
      SingletonMonoBehaviour<UICharacter>.Instance.SwitchObjects(false);
      SingletonMonoBehaviour<UICharacter>.Instance._capsuleEffect.SetActive(false);
      break;
    case GAME_STATUS.END:
      SingletonMonoBehaviour<IngameUIController>.Instance._coinParticle.SetActive(false);
      SingletonMonoBehaviour<IngameUIController>.Instance._capsuleParticle.SetActive(false);
      break;
    case GAME_STATUS.SHOP:
      SingletonMonoBehaviour<UIShop>.Instance._capsuleEffect.SetActive(false);
      break;
    }

    // Started by string name, so the coroutine method must keep the name CapsuleProc.
    StartCoroutine("CapsuleProc");
  }

  /// <summary>
  /// Sends the player to the shop from the screen they are on; in other states nothing happens.
  /// </summary>
  private void OpenShop(bool value) {
    switch (SingletonMonoBehaviour<StageManager>.Instance._gameStatus) {
    case GAME_STATUS.CHARACTER:
      SingletonMonoBehaviour<UICharacter>.Instance.OpenShop(string.Empty);
      break;
    case GAME_STATUS.END:
      SingletonMonoBehaviour<UIShop>.Instance.Open(string.Empty);
      break;
    }
  }

  private IEnumerator CapsuleProc() {
    // Background music is lowered for the draw; ClickGet raises it again with the opposite flag.
    if (SingletonMonoBehaviour<GameManager>.Instance.isBgm) {
      SingletonMonoBehaviour<SoundManager>.Instance.VolumeControlLerp(AUDIOMIXER.BGM, 0.5f, false);
    }

    // Cumulative weight walk: with weights 25, 5 and 70 (total 100), a roll of 0 to 24 picks the
    // first row, 25 to 29 the second and 30 to 99 the third. If no row matches, prop stays the
    // fresh default instance.
    int random = Random.Range(0, _wholeRate);
    int rate = 0;
    PLAYER_PROPERTY prop = new PLAYER_PROPERTY();
    for (int i = 0; i < _capsuleData.Count; i++) {
      rate += (int)_capsuleData[i]._rate;
      if (random < rate) {
        prop = _capsuleData[i];
        break;
      }
    }

    _id = prop._id;
    // The prefab path is built from the character's name column.
    GameObject character = Resources.Load<GameObject>(string.Format("Prefab/LobbyCharacter/{0}", prop._name));
    _character = Object.Instantiate(character);
    _character.transform.parent = _characterPos;
    _character.transform.localPosition = Vector3.zero;
    _character.transform.localScale = new Vector3(200f, 200f, 1f);
    _character.GetComponent<LobbyCharacter>().SetGrayScale(false);
    // The character stays hidden until the capsule animation has finished.
    _character.SetActive(false);

    // Only NORMAL and EPIC are handled; any other grade leaves the label, icon and value as they
    // were last set.
    switch (prop._grade) {
    case CHARACTER_GRADE.NORMAL:
      _gradeLabel.text = string.Format("[A1D4FF]{0}[-]", "NORMAL");
      _effIcon.enabled = false;
      _effValue.enabled = false;
      break;
    case CHARACTER_GRADE.EPIC:
      _gradeLabel.text = string.Format("[F2FF63]{0}[-]", "EPIC");
      _effIcon.enabled = true;
      _effValue.enabled = true;
      switch (prop._effectKind) {
      case EFFECT_KIND.MAG_TIME:
        _effValue.text = string.Format("Magnetic\n+{0} sec", prop._effectValue);
        _effIcon.spriteName = _effIconName[0];
        break;
      case EFFECT_KIND.MAG_RANGE:
        _effValue.text = string.Format("Magnetic\n+{0} range", prop._effectValue);
        _effIcon.spriteName = _effIconName[0];
        break;
      case EFFECT_KIND.SHIELD:
        _effValue.text = string.Format("Shield\n+{0} sec", prop._effectValue);
        _effIcon.spriteName = _effIconName[1];
        break;
      case EFFECT_KIND.COIN:
        _effValue.text = string.Format("Coin\n+{0}%", prop._effectValue);
        _effIcon.spriteName = _effIconName[2];
        break;
      case EFFECT_KIND.TRAMPOLINE_SIZE:
        _effValue.text = string.Format("TRAMPOLINE\n+{0} size", prop._effectValue);
        _effIcon.spriteName = _effIconName[3];
        break;
      }

      break;
    }

    _capsuleAni.Play();

    float fs = 0;
    int isSound = 0;
    // Sounds are keyed to elapsed time: start at 0.6 s, shake at 1.9 s and 3.1 s, open at 4.2 s.
    // The isSound counter makes each play once and in order; if the animation ends sooner, the
    // later sounds are skipped.
    while (_capsuleAni.isPlaying) {
      fs += Time.deltaTime;
      if (fs >= 0.6f && isSound == 0) { isSound++; SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.GACHA_START); }
      if (fs >= 1.9f && isSound == 1 || fs >= 3.1f && isSound == 2) { isSound++; SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.GACHA_SHAKE); }
      if (fs >= 4.2f && isSound == 3) { isSound++; SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.GACHA_OPEN); }
      yield return null;
    }

    _capsuleAni.gameObject.SetActive(false);
    _shadow.enabled = false;
    _characterAni.gameObject.SetActive(true);

    switch (prop._grade) {
    case CHARACTER_GRADE.NORMAL:
      SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, AUDIOCLIP.GACHA_NORMAL);
      break;
    case CHARACTER_GRADE.EPIC:
      SingletonMonoBehaviour<UICharacter>.Instance._epicEffect.SetActive(true);
      // The integer overload of Random.Range excludes the maximum, so the clip value is 5 or 6.
      SingletonMonoBehaviour<SoundManager>.Instance.PlayOneshot(AUDIOMIXERGROUP.EFFECT_MASTER, _audioSource, (AUDIOCLIP)Random.Range(5, 7));
      break;
    }
    _character.SetActive(true);
    _paperParticle.gameObject.SetActive(true);
    _paperParticle.Play();
    _characterAni.Play();

    while (_characterAni.isPlaying) {
      yield return null;
    }

    // When SetOwnCharacter returns true, UICharacter is told through NewCheck and the new badge
    // animates; the play data is saved in either case.
    if (SingletonMonoBehaviour<GameManager>.Instance._playData.SetOwnCharacter(_id)) {
      SingletonMonoBehaviour<UICharacter>.Instance.NewCheck(_id);
      _newSpr.enabled = true;
      _newAni.Play();
    }
    SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();

    SingletonMonoBehaviour<GameManager>.Instance._playData.UpdateAchieve(ACHIEVE.GAMBLE);
    SingletonMonoBehaviour<GameManager>.Instance._playData.UpdateAchieve(ACHIEVE.GAMBLE_EVERY);
    SingletonMonoBehaviour<GameManager>.Instance._playData.UpdateAchieve(ACHIEVE.GAMBLE_SHOP_GET);
    SingletonMonoBehaviour<GameManager>.Instance._playData.UpdateAchieve(ACHIEVE.GAMBLE_SHOP_SEE);
  }

  /// <summary>
  /// Undoes what Open and CapsuleProc set up: it re-enables escape, restores the music, removes the
  /// spawned character and badge, and hands control back to the calling screen.
  /// </summary>
  private void ClickGet(string param) {
    SingletonMonoBehaviour<GameManager>.Instance.SetCanEsc(true);
    if (SingletonMonoBehaviour<GameManager>.Instance.isBgm) {
      SingletonMonoBehaviour<SoundManager>.Instance.VolumeControlLerp(AUDIOMIXER.BGM, 0.5f, true);
    }

    _paperParticle.gameObject.SetActive(false);
    Destroy(_character);
    _newSpr.enabled = false;
    _popup.SetActive(false);

    switch (SingletonMonoBehaviour<StageManager>.Instance._gameStatus) {
    case GAME_STATUS.END:
      SingletonMonoBehaviour<IngameUIController>.Instance.ClickHomeToUICapsule();
      break;
    case GAME_STATUS.SHOP:
      SingletonMonoBehaviour<UIShop>.Instance.CloseToUICapsule();
      break;
    }

    // The UICharacter effects are switched back on in every state, then the character view is
    // refreshed with the drawn id.
    SingletonMonoBehaviour<UICharacter>.Instance._capsuleEffect.SetActive(true);
    SingletonMonoBehaviour<UICharacter>.Instance.SwitchObjects(true);
    SingletonMonoBehaviour<UICharacter>.Instance.RefreshCharacter(_id);
  }

  protected override void OnDestroy() {
    base.OnDestroy();
  }
}
