/*
 * Awake caches the transform, the game object and every child UISprite, and Init then places the
 * character under a parent. CheckGrayScale asks the saved play data whether character _id is owned
 * and greys all cached sprites when it is not.
 */
using UnityEngine;

/// <summary>
/// A character shown in the interface: the character screen's strip and the capsule draw.
/// Characters not owned are shown grey.
/// </summary>
public class LobbyCharacter : MonoBehaviour
{
    public int _id { get; private set; }

    private Transform _transform;
    private GameObject _gameobject;
    private UISprite[] _sprites;

    void Awake()
    {
        _transform = transform;
        _gameobject = gameObject;
        // The true argument also collects sprites on inactive children, so greying reaches parts
        // that are switched on later.
        _sprites = GetComponentsInChildren<UISprite>(true);
    }

    public void Init(int id, Transform parent, Vector3 position, Vector3 scale)
    {
        _id = id;
        _transform.parent = parent;
        // Scale and position are set after reparenting, so both are local to the new parent.
        LocalScaleNLocalPosition(scale, position);
    }

    public void LocalScaleNLocalPosition(Vector3 scale, Vector3 position)
    {
        _transform.localScale = scale;
        _transform.localPosition = position;
    }

    public void SetLocalScale(Vector3 scale)
    {
        _transform.localScale = scale;
    }

    public void SetActive(bool value)
    {
        _gameobject.SetActive(value);
    }

    public void SetGrayScale(bool value)
    {
        for (int i = 0; i < _sprites.Length; i++)
        {
            _sprites[i].color = value ? Color.gray : Color.white;
        }
    }

    public void CheckGrayScale()
    {
        SetGrayScale(!SingletonMonoBehaviour<GameManager>.Instance._playData.IsOwnCharacter(_id));
    }
}
