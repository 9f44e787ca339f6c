using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The message popup and the stack of close functions that the back key pops, newest first.
/// </summary>
public class MessagePopupManager : SingletonMonoBehaviour<MessagePopupManager>
{
    public GameObject _popup;
    public UILabel _label;
    public GameObject _yesButton;
    public GameObject _noButton;
    public GameObject _okButton;
    public GameObject _retryButton;

    private Stack<Action<bool>> _closeFunc = new Stack<Action<bool>>();

    private Action<bool> _yes;
    private Action<bool> _no;
    private Action<bool> _ok;

    protected override void Awake()
    {
        base.Awake();
        _popup.SetActive(false);
    }

    public void PopupMessage(string text, BUTTON_KIND kind, Action<bool> yes = null, Action<bool> no = null, Action<bool> ok = null)
    {
        // A popup that is still open gives way to the new one together with its close function.
        if (_popup.activeSelf)
            DeleteCloseFunc();
        _yes = yes;
        _no = no;
        _ok = ok;
        _label.text = text;
        _yesButton.SetActive((kind & BUTTON_KIND.YES) != 0);
        _noButton.SetActive((kind & BUTTON_KIND.NO) != 0);
        _okButton.SetActive((kind & BUTTON_KIND.OK) != 0);
        _retryButton.SetActive((kind & BUTTON_KIND.RETRY) != 0);
        _popup.SetActive(true);
        // The back key answers the popup as its no button does.
        AddCloseFunc(CloseFunc);
    }

    private void CloseFunc(bool value)
    {
        _popup.SetActive(false);
        if (_no != null)
            _no(false);
    }

    /// <summary>
    /// YES and RETRY call the yes callback, NO the no callback and OK the ok callback, after the
    /// popup has closed, so a callback may open the next popup.
    /// </summary>
    private void ClickButton(string param)
    {
        Action<bool> callback = null;
        bool value = true;
        switch ((BUTTON_KIND)Enum.Parse(typeof(BUTTON_KIND), param))
        {
            case BUTTON_KIND.YES:
            case BUTTON_KIND.RETRY:
                callback = _yes;
                break;
            case BUTTON_KIND.NO:
                callback = _no;
                value = false;
                break;
            case BUTTON_KIND.OK:
                callback = _ok;
                break;
        }
        DeleteCloseFunc();
        _popup.SetActive(false);
        if (callback != null)
            callback(value);
    }

    public void AddCloseFunc(Action<bool> func)
    {
        _closeFunc.Push(func);
    }

    public void DeleteCloseFunc()
    {
        if (_closeFunc.Count > 0)
            _closeFunc.Pop();
    }

    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape) || !SingletonMonoBehaviour<GameManager>.Instance.CAN_ESC)
            return;
        if (_closeFunc.Count > 0)
        {
            _closeFunc.Pop()(true);
        }
        else
        {
            PopupMessage(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(0), BUTTON_KIND.YES_NO, SingletonMonoBehaviour<GameManager>.Instance.GameQuit);
        }
    }
}
