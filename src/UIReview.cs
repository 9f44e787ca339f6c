/*
 * Shows a rating popup unless the player has already rated, then acts on the clicked button: "0"
 * and "2" both record the rating and save, "0" also opens the market URL, and "1" only closes.
 */
using UnityEngine;

public class UIReview : SingletonMonoBehaviour<UIReview> {

    public GameObject _popup;
    public Animation _reviewAni;

    protected override void Awake() {
        base.Awake();
    }

    public void Open() {
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._isRating) {
            return;
        }
        SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(CloseFunc);
        _popup.SetActive(true);           
        _reviewAni.Play();
    }

    /// <summary>
    /// The popup is closed and its close callback removed before acting on any choice, including
    /// unmatched params.
    /// </summary>
    void ClickButton(string param) {
        ClosePopup();
        switch (param) {
            case "0":
                SingletonMonoBehaviour<GameManager>.Instance._playData.SetRating(true);
                SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);  
                Application.OpenURL(SingletonMonoBehaviour<GameManager>.Instance._marketUrl);
                break;
            case "1":
                break;
            case "2":
                SingletonMonoBehaviour<GameManager>.Instance._playData.SetRating(true);
                SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);    
                break;
        }
    }

    /// <summary>
    /// Registered in Open and invoked through MessagePopupManager, so it only hides the popup.
    /// </summary>
    void CloseFunc(bool value) {
        _popup.SetActive(false);
    }

    void ClosePopup() {
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
        _popup.SetActive(false);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
    }
}
