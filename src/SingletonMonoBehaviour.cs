/*
 * A generic per-type singleton base for Unity components, plus shared enums and plain data structs
 * used across the game. A subclass registers itself in Awake, and Instance falls back to a scene
 * search when nothing is registered. OnDestroy clears the registration only for the instance that
 * holds it. Subclasses that override Awake or OnDestroy must call the base methods, as UINotice
 * does, or registration is skipped or left pointing at a destroyed object.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Instance is the one registered in Awake, else the one found in the scene.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Static fields are separate per closed generic type, so each T has its own slot.
    /// </summary>
    private static T _instance;

    public static T Instance
    {
        get
        {
            // Unity's overloaded == treats a destroyed object as null, so a stale reference also
            // triggers the search. FindObjectOfType returns null when no active T exists, so the
            // search repeats on every access until one is found.
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        // Each Awake overwrites the slot, so with two instances of T the last to wake wins. The as
        // cast gives null if this is not a T.
        _instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        // The identity check keeps a newer instance registered when an older one is destroyed.
        if (_instance == this as T)
        {
            _instance = null;
        }
    }
}

public enum ACHIEVE
{
    GAMBLE = 0,
    GAMBLE_EVERY = 7,
    GAMBLE_SHOP_GET = 8,
    GAMBLE_SHOP_SEE = 9,
}

public enum AUDIOCLIP
{
    CLICK,
    CHOICE_FAIL,
    COIN,
    DEATH,
    SPRING,
    GACHA_EPIC,
    GACHA_EPIC2,
    GACHA_NORMAL,
    GACHA_OPEN,
    GACHA_SHAKE,
    GACHA_START,
    FIREWORKS1,
    FIREWORKS2,
    WOW,
    ITEM,
    CLOUD1,
    CLOUD2,
    BIGCOIN,
}

/// <summary>
/// SIZE follows the real members and equals their count, here 2; the same pattern gives 4 in
/// AUDIOMIXERGROUP and 6 in COIN_PATTERN.
/// </summary>
public enum AUDIOMIXER
{
    BGM,
    EFFECT,
    SIZE,
}

public enum AUDIOMIXERGROUP
{
    BGM_MASTER,
    EFFECT_MASTER,
    EFFECT_CONVICECHILD,
    EFFECT_FIREWORKS,
    SIZE,
}

public enum BGMCLIP
{
    INGAME,
    INGAME2,
    INGAME3,
}

internal enum ADS_KIND
{
    ADCOLONY,
    APPLOVIN,
}

/// <summary>
/// Values are distinct bits so kinds combine: YES_NO is YES | NO = 3.
/// </summary>
public enum BUTTON_KIND
{
    YES = 1,
    NO = 2,
    OK = 4,
    RETRY = 8,
    YES_NO = YES | NO,
}

public enum CHARACTER_GRADE
{
    NORMAL,
    EPIC,
}

public enum COIN_PATTERN
{
    RIGHT_LEFT,
    LEFT_RIGHT,
    LEFT_RIGHT_ZIGZAG,
    RIGHT_LEFT_ZIGZAG,
    ZIGZAG,
    X,
    SIZE,
}

public struct CoroutineInfo
{
    public IEnumerator coroutine;
    public int Index;
    public CoroutineMgr.RUN_KIND runKind;
    public CoroutineMgr.KIND keyKind;
}

public enum DIRECTION
{
    STOP,
    PREPARE,
    UP,
    DOWN,
}

public enum DRAG_DIRECTION
{
    NONE,
    LEFT,
    RIGHT,
}

public enum EFFECT_KIND
{
    NONE,
    MAG_TIME,
    MAG_RANGE,
    SHIELD,
    COIN,
    TRAMPOLINE_SIZE,
}

public enum GAME_RESULT_STATUS
{
    NONE,
    CLEAR,
    FAIL,
    USER_QUIT,
}

public struct HURDLE_INFO
{
    public float _distance;
    public int _count;
}

public struct ITEM_INFO
{
    public float _x;
    public float _y;
    public ITEM_KIND _kind;
    public bool _isEat;
    public int _verticalIndex;
    public int _id;
}

public enum ITEM_KIND
{
    NONE,
    COIN,
    HUDLE,
    CLOUD,
    CLOUD2,
    MAGNETIC,
    SHIELD,
}

public enum JUMP_GRADE
{
    SS,
    D,
    F,
    NA,
}

public enum LANGUAGE
{
    KOR,
    ENG,
}

public enum LEFTRIGHT
{
    NONE,
    LEFT,
    RIGHT,
}

public enum LOGIN_TYPE
{
    NONE,
    GUEST,
    FACEBOOK,
    FACEBOOK_FIREBASE,
}

public struct PLAYER_PROPERTY
{
    public int _id;
    public string _name;
    public EFFECT_KIND _effectKind;
    public float _effectValue;
    public CHARACTER_GRADE _grade;
    public float _rate;
    public int _index;
    public bool _isNew;
}

public enum POOL_NAME
{
    FEEDBACK,
    COIN,
    COINPARTICLE,
    CLOUDPARTICLE,
    BIRD,
    CLOUD1,
    BESTJUMP,
    MAGNETIC,
    SHIELD,
    MAGNETICEFF,
    SHIELDEFF,
    SHIELDOFF,
    WARNING,
    MAGNETICOFF,
    HIT,
    CLOUD2,
    CLOUDPARTICLE2,
    BIGCOIN,
    BIGCOINPARTICLE,
}

public struct PRESENT_INFO
{
    public int _index;
    public int _count;
    public float _price;
    public string _storeId;
}

public enum PURCHASE_KIND
{
    /// <summary>
    /// NONE is -1, so the purchasable kinds keep the values 0 to 2 in declaration order.
    /// </summary>
    NONE = -1,
    COIN1 = 0,
    COIN2 = 1,
    NOADS = 2,
}
