/*
 * Keeps the player's progress in memory and converts it to and from a form Unity's JsonUtility can
 * store. PlayData holds coins, owned characters, achievement flags and settings. UpdateAchieve
 * tests unlock conditions, marks the flag, then asks SocialManager to unlock the achievement and
 * save through GameManager. CPlayerData is the flat saved copy: its constructor reads a PlayData,
 * and MoveToData writes one back through the setters. JsonUtility cannot serialize a Dictionary
 * field, so both dictionaries travel as JSON strings through the Serialization wrapper. Init or
 * MoveToData must fill _achieveData before UpdateAchieve runs, because it indexes the flags by id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

public class PlayData
{
    StringBuilder _sb = new StringBuilder();

    public long _coin
    {
        get;
        private set;
    }

    /// <summary>
    /// Running total of positive coin changes only, never lowered by spending; achievements 5 and 6
    /// test it.
    /// </summary>
    public long _addCoin
    {
        get;
        private set;
    }

    public int _characterId
    {
        get;
        private set;
    }

    /// <summary>
    /// Keys are owned character ids; SetOwnCharacter and Init store 0 as the value.
    /// </summary>
    public Dictionary<int, int>	_ownCharacterId
    {
        get;
        private set; 
    }

    /// <summary>
    /// Maps an achievement index to its unlocked flag; UpdateAchieve indexes it directly, so an id
    /// with no entry throws KeyNotFoundException.
    /// </summary>
    public Dictionary<int, bool> _achieveData
    {
        get; 
        private set;
    }

    public long _saveTime
    {
        get;
        private set;
    }

    public long _bestDistance
    {
        get;
        private set;
    }

    public bool _tutorialShow
    {
        get;
        private set;
    }

    public bool _isNoBanner
    {
        get;
        private set;
    }

    public bool	_isRating
    {
        get;
        private set;
    }

    public bool _isFaceBookLike
    {
        get;
        private set;
    }

    /// <summary>
    /// Builds a new profile: character 0 owned and selected, 3000 coins, and one false flag for
    /// each id in SocialManager._googleAchieveIds. Existing dictionaries are kept rather than
    /// recreated, so a second call on the same instance throws from Add on the duplicate key 0.
    /// _addCoin is not reset here.
    /// </summary>
    public void Init()
    {
        _saveTime = 0;
        _bestDistance = 0;
        _characterId = 0;

        if (_ownCharacterId == null)
            _ownCharacterId = new Dictionary<int, int>();

        _ownCharacterId.Add(0, 0);

        if (_achieveData == null)
            _achieveData = new Dictionary<int, bool>();

        for (int i = 0; i < SingletonMonoBehaviour<SocialManager>.Instance._googleAchieveIds.Length; i++)
            _achieveData.Add(i, false);
        _coin = 3000;
        _tutorialShow = false;
        _isNoBanner = false;
        _isRating = false;
        _isFaceBookLike = false;

        InitQuest();
    }

    void InitQuest()
    {
    }

    public bool IsOwnCharacter(int id)
    {
        return _ownCharacterId.ContainsKey(id);
    }

    /// <summary>
    /// Returns false and logs on a duplicate id, leaving the dictionary unchanged; returns true
    /// after adding a new one.
    /// </summary>
    public bool SetOwnCharacter(int id)
    {
        if(_ownCharacterId.ContainsKey(id))
        {
            Debug.LogError("Already exsit Character!! id = " + id);
            return false;
        }

        _ownCharacterId.Add(id, 0);
        return true;
    }

    /// <summary>
    /// Stores the given dictionary itself, so later changes by the caller show up here too.
    /// </summary>
    public void SetAchieveData(Dictionary<int, bool> achive)
    {
        _achieveData = achive;
    }

    public void SetNoBanner(bool value)
    {
        _isNoBanner = value;
    }

    public void SetRating(bool value)
    {
        _isRating = value;
    }

    public void SetFacebookLike(bool value)
    {
        _isFaceBookLike = value;
    }

    public void SetOwnCharacterIds(Dictionary<int, int> ids)
    {
        _ownCharacterId = ids;
    }

    /// <summary>
    /// Takes a change, not a new balance: a negative value spends, and zero does nothing. A
    /// positive value also adds to _addCoin and rechecks achievements 5 and 6. For example, with
    /// _addCoin at 9500, SetCoin(600) makes it 10100 and unlocks 5 but not 6.
    /// </summary>
    public void SetCoin(long coin)
    {
        _coin += coin;

        if(coin > 0)
        {
            _addCoin += coin;
            UpdateAchieve(5, 1);
            UpdateAchieve(6, 1);
        }
    }

    public void SetAddCoin(long coin)
    {
        _addCoin = coin;
    }

    public void SetBestDistance(long best)
    {
        _bestDistance = best;
    }

    public void SetCharacterId(int id)
    {
        _characterId = id;
    }

    public void SetTutorialShow(bool value)
    {
        _tutorialShow = value;
    }

    /// <summary>
    /// Returns at once for an achievement that is already unlocked. Id 0 unlocks on any call. Ids 1
    /// to 4 compare count with 50, 100, 150 and 200. Ids 5 and 6 use _addCoin, and ids 7 to 9 use
    /// the number of owned characters. Ids outside 0 to 9 that are present in the table do nothing.
    /// The flag is set before UnlockAchievement is called, and SavePlayInfo is passed as its
    /// callback.
    /// </summary>
    public void UpdateAchieve(int id, int count)
    {
        if (_achieveData[id])	return;

        switch (id)
        {
            case 0:
                {
                    _achieveData[id] = true;
                    SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(id, SavePlayInfo);
                }
                break;

            case 1:
                if (count >= 50)
                {
                    _achieveData[id] = true;
                    SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(id, SavePlayInfo);
                }
                break;

            case 2:
                if (count >= 100)
                {
                    _achieveData[id] = true;
                    SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(id, SavePlayInfo);
                }
                break;

            case 3:
                if (count >= 150)
                {
                    _achieveData[id] = true;
                    SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(id, SavePlayInfo);
                }
                break;

            case 4:
                if (count >= 200)
                {
                    _achieveData[id] = true;
                    SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(id, SavePlayInfo);
                }
                break;

            case 5:
                if (_addCoin >= 10000)
                {
                    _achieveData[id] = true;
                    SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(id, SavePlayInfo);
                }
                break;

            case 6:
                if (_addCoin >= 20000)
                {
                    _achieveData[id] = true;
                    SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(id, SavePlayInfo);
                }
                break;

            case 7:
                // The count includes the starting character 0, so four bought characters reach 5.
                if (_ownCharacterId.Count >= 5)
                {
                    _achieveData[id] = true;
                    SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(id, SavePlayInfo);
                }
                break;

            case 8:
                if (_ownCharacterId.Count >= 11)
                {
                    _achieveData[id] = true;
                    SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(id, SavePlayInfo);
                }
                break;

            case 9:
                if (_ownCharacterId.Count >= 30)
                {
                    _achieveData[id] = true;
                    SingletonMonoBehaviour<SocialManager>.Instance.UnlockAchievement(id, SavePlayInfo);
                }
                break;
        }
    }

    /// <summary>
    /// Passes a count of 1, which is below the thresholds for ids 1 to 4, so only ids 0 and 5 to 9
    /// can unlock through this overload.
    /// </summary>
    public void UpdateAchieve(ACHIEVE achieve)
    {
        UpdateAchieve((int)achieve, 1);
    }

    /// <summary>
    /// Ignores the bool it receives and passes null to GameManager.SavePlayInfo.
    /// </summary>
    void SavePlayInfo(bool value)
    {
        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);
    }
}

public class CPlayerData
{
    public int _characterId;
    public long _saveTime;
    public long _bestDistance;
    public long _coin;
    public long _addCoin;
    public string _ownCharacterId;

    public bool _tutorialShow;
    public bool _isNoBanner;
    public bool _isRating;
    public bool _isFaceBookLike;
    public string _achieveData;

    public CPlayerData()
    {

    }

    public CPlayerData(PlayData data)
    {
        // A null table leaves the string null, and MoveToData then rebuilds an all-false table.
        if(data._achieveData != null)
            _achieveData = JsonUtility.ToJson(new Serialization<int, bool>(data._achieveData));

        _saveTime = data._saveTime;
        _bestDistance = data._bestDistance;
        _coin = data._coin;
        _addCoin = data._addCoin;
        _characterId = data._characterId;
        _ownCharacterId = JsonUtility.ToJson(new Serialization<int, int>(data._ownCharacterId));
        _tutorialShow = data._tutorialShow;
        _isNoBanner = data._isNoBanner;
        _isRating = data._isRating;
        _isFaceBookLike = data._isFaceBookLike;
    }

    public void MoveToData(PlayData data)
    {
        // With no saved flags, a new all-false table is built, sized by the current SocialManager
        // id list.
        if (!string.IsNullOrEmpty(_achieveData))
            data.SetAchieveData(JsonUtility.FromJson<Serialization<int, bool>>(_achieveData).ToDictionary());
        else
        {
            Dictionary<int, bool> achive = new Dictionary<int, bool>();

            for (int i = 0; i < SingletonMonoBehaviour<SocialManager>.Instance._googleAchieveIds.Length; i++)
                achive.Add(i, false);

            data.SetAchieveData(achive);
        }

        data.SetBestDistance(_bestDistance);
        // SetCoin adds the saved amount to _addCoin as well and checks achievements 5 and 6 against
        // it, so the lifetime total is first set short by that amount; a load then unlocks nothing
        // that was not earned. SetAddCoin runs after it so the saved lifetime total stands.
        data.SetAddCoin(_addCoin - _coin);
        data.SetCoin(_coin);
        data.SetAddCoin(_addCoin);
        data.SetCharacterId(_characterId);
        data.SetOwnCharacterIds(JsonUtility.FromJson<Serialization<int, int>>(_ownCharacterId).ToDictionary());
        data.SetTutorialShow(_tutorialShow);
        data.SetNoBanner(_isNoBanner);
        data.SetRating(_isRating);
        data.SetFacebookLike(_isFaceBookLike);
    }
}

/// <summary>
/// Lets JsonUtility store a dictionary as two parallel lists. OnBeforeSerialize copies keys and
/// values from the same dictionary, so their positions match. OnAfterDeserialize rebuilds the
/// dictionary that ToDictionary returns.
/// </summary>
[System.Serializable]
public class Serialization<TKey, TValue> : ISerializationCallbackReceiver
{

    [SerializeField]
    List<TKey> _keys;
    [SerializeField]
    List<TValue> _values;

    Dictionary<TKey, TValue> _target;

    public Serialization(Dictionary<TKey, TValue> target)
    {
        this._target = target;
    }

    /// <summary>
    /// After the constructor this is the dictionary that was passed in; after FromJson it is the
    /// rebuilt one.
    /// </summary>
    public Dictionary<TKey, TValue> ToDictionary()
    {
        return _target;
    }

    public void OnBeforeSerialize()
    {
        _keys = new List<TKey>(_target.Keys);
        _values = new List<TValue>(_target.Values);
    }

    public void OnAfterDeserialize()
    {
        // If the lists differ in length, the extra items are dropped; a duplicate key throws from
        // Add.
        var count = Mathf.Min(_keys.Count, _values.Count);
        _target = new Dictionary<TKey, TValue>(count);
        for (var i = 0; i < count; ++i)
        {
            _target.Add(_keys[i], _values[i]);
        }
    }
}
