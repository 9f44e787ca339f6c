/*
 * Fills the attached UILabel with the MessageManager message at _index, on enable and again at
 * Start; other code can call Refresh to re-read it.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class ReplaceWordForLanguage : MonoBehaviour {

    UILabel _label;
    public int _index;

    void Awake()
    {
        _label = transform.GetComponent<UILabel>();
    }

    void OnEnable()
    {
        Refresh();
    }

    void Start()
    {
        _label.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(_index);
    }

    public void Refresh()
    {
        _label.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(_index);
    }
}
