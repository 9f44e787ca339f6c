/*
 * Runs the coin and no-ads shop popup. RefreshPrice builds the three offers and copies store
 * prices from InappManager's product list into the labels. Open remembers the current game status,
 * switches to SHOP and pauses in-game effects. ClickPurchase asks for confirmation, and
 * OnClickPurchase starts the purchase for the remembered kind. Closing restores the remembered
 * status and, depending on it, brings back the end-of-game effects or reopens the character popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIShop : SingletonMonoBehaviour<UIShop> {

    public List<PRODUCT_INFO> _info { get; private set; }

    public GameObject _popup;

    public UILabel _myCoin;

    /// <summary>
    /// Offers keyed by PURCHASE_KIND; RefreshPrice creates it, so GetPresentCount and ClickPurchase
    /// need RefreshPrice to have run first.
    /// </summary>
    Dictionary<PURCHASE_KIND, PRESENT_INFO> _presentInfo;

    public UIButtonClick _noadsBtn;
    public UILabel _noadsPriceLabel;
    public UILabel _coin1Label;
    public UILabel _coin1PriceLabel;
    public UILabel _coin2Label;
    public UILabel _coin2PriceLabel;
    public GameObject _resotre;

    /// <summary>
    /// Kind chosen in ClickPurchase and read back by OnClickPurchase after the confirmation popup;
    /// reset to NONE once the purchase is started.
    /// </summary>
    PURCHASE_KIND _currentPurchaseKind;

    public GameObject _capsuleEffect;

    protected override void Awake() {
        base.Awake();
        SingletonMonoBehaviour<InappManager>.Instance.Init();
        _resotre.SetActive(false);
    }

    public void RefreshPrice() {
        if (_presentInfo == null) {
            _presentInfo = new Dictionary<PURCHASE_KIND, PRESENT_INFO>();
        }
        else {
            _presentInfo.Clear();
        }

        // Offer i is stored under (PURCHASE_KIND)i and fills priceLabels[i], so the COIN1 and
        // COIN2 lookups and the label order coin1, coin2, noads depend on the enum values matching
        // these indexes.
        for (int i = 0; i < 3; i++) {
            PRESENT_INFO info = new PRESENT_INFO();
            info._index = i;

            if (i == 0) {
                info._count = SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._coin1Count;
                info._price = 1000.0f;
                info._storeId = "coin1";
            }
            else if (i == 1) {
                info._count = SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._coin2Count;
                info._price = 5000.0f;
                info._storeId = "coin2";
            }
            else if (i == 2) {
                info._count = 1;
                info._price = 2000.0f;
                info._storeId = "noads";
            }

            _presentInfo.Add((PURCHASE_KIND)info._index, info);
        }

        _info = SingletonMonoBehaviour<InappManager>.Instance.LogMetaData();
        _coin1Label.text = string.Format("{0:#,##0}", _presentInfo[PURCHASE_KIND.COIN1]._count);
        _coin2Label.text = string.Format("{0:#,##0}", _presentInfo[PURCHASE_KIND.COIN2]._count);
        UILabel[] priceLabels = { _coin1PriceLabel, _coin2PriceLabel, _noadsPriceLabel };

        // For each store product, the enumerator advances through the offers until one has the
        // same store id; that product is tagged with the offer's kind, written back, and its price
        // string goes to the matching label.
        IEnumerator enume = _presentInfo.Values.GetEnumerator();
        for (int listIndex = 0; listIndex < _info.Count; listIndex++) {
            while (enume.MoveNext()) {
                PRESENT_INFO presentInfo = (PRESENT_INFO)enume.Current;

                if (_info[listIndex]._id.Equals(presentInfo._storeId)) {
                    PRODUCT_INFO info = _info[listIndex];
                    info._purchaseKind = (PURCHASE_KIND)presentInfo._index;
                    _info[listIndex] = info;
                    priceLabels[presentInfo._index].text = info._priceString;
                    break;
                }
            }
        }
    }

    public void Open(string param) {
        // The current status is kept so CloseFunc and Close can return to it; coming from END, the
        // in-game coin and capsule particles are hidden until then.
        _preStatus = SingletonMonoBehaviour<StageManager>.Instance._gameStatus;
        switch (_preStatus) {
            case GAME_STATUS.END:
                SingletonMonoBehaviour<IngameUIController>.Instance._coinParticle.SetActive(false);
                SingletonMonoBehaviour<IngameUIController>.Instance._capsuleParticle.SetActive(false);
                break;
        }
        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.SHOP);
        SingletonMonoBehaviour<IngameUIController>.Instance.StopBestEffect();
        // Once no-ads is owned, its button is hidden and the price label shows message 10 instead;
        // RefreshNoAds repeats this check.
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._isNoBanner) {            
            _noadsBtn.SetActive(false);
            _noadsPriceLabel.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(10);
        }
        else {
            _noadsBtn.SetActive(true);
        }
        _popup.SetActive(true);
        SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(CloseFunc);
        RefreshCoin();
    }

    void ClickPurchase(string param) {
        // param is parsed as an integer and cast to PURCHASE_KIND; kinds other than the three
        // offers show nothing.
        _currentPurchaseKind = (PURCHASE_KIND)Convert.ToInt32(param);

        switch (_currentPurchaseKind) {
            case PURCHASE_KIND.COIN1:
            case PURCHASE_KIND.COIN2:
                // Message 5 is a format string filled with the offer's coin count.
                SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(
                    string.Format(SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(5), _presentInfo[_currentPurchaseKind]._count), 
                    BUTTON_KIND.YES_NO , 
                    OnClickPurchase, null, null);
                break;
            case PURCHASE_KIND.NOADS:
                SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(
                    SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(7), 
                    BUTTON_KIND.YES_NO, 
                    OnClickPurchase, null, null);
                break;
        }
       
    }

    void ClickRestore(string param) {
    }

    /// <summary>
    /// Starts the purchase for the kind remembered by ClickPurchase, then clears it.
    /// </summary>
    void OnClickPurchase(bool value) {
        SingletonMonoBehaviour<InappManager>.Instance.InappPurchase(_currentPurchaseKind);
        _currentPurchaseKind = PURCHASE_KIND.NONE;
    }

    /// <summary>
    /// Returns 0 for kinds with no offer.
    /// </summary>
    public int GetPresentCount(PURCHASE_KIND kind) {
        if (_presentInfo.ContainsKey(kind)) {
            return _presentInfo[kind]._count;
        }
        else {
            return 0;
        }
    }

    public void RefreshNoAds() {
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._isNoBanner) {
            _noadsBtn.SetActive(false);
            _noadsPriceLabel.text = SingletonMonoBehaviour<MessageManager>.Instance.GetMessage(10);
        }
        else {
            _noadsBtn.SetActive(true);
        }
    }

    public void RefreshCoin() {
        _myCoin.text = string.Format("{0:#,##0}", SingletonMonoBehaviour<GameManager>.Instance._playData._coin);
    }

    GAME_STATUS _preStatus;

    /// <summary>
    /// Same restore steps as Close, but without DeleteCloseFunc, since MessagePopupManager invokes
    /// this callback.
    /// </summary>
    void CloseFunc(bool value) {
        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(_preStatus);
        switch (_preStatus) {
            case GAME_STATUS.END:
                SingletonMonoBehaviour<IngameUIController>.Instance._coinParticle.SetActive(true);
                SingletonMonoBehaviour<IngameUIController>.Instance._capsuleParticle.SetActive(true);
                SingletonMonoBehaviour<IngameUIController>.Instance.RestartBestEffect();
                SingletonMonoBehaviour<IngameUIController>.Instance.RefreshCoin();
                break;
            case GAME_STATUS.CHARACTER:
                SingletonMonoBehaviour<UICharacter>.Instance.Open(string.Empty);
                break;
        }
        _popup.SetActive(false);
    }

    void Close(string param) {
        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(_preStatus);
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
        // Leaving from END turns back on the particles hidden in Open; leaving from CHARACTER
        // reopens the character popup, which sets its own status.
        switch (_preStatus) {
            case GAME_STATUS.END:
                SingletonMonoBehaviour<IngameUIController>.Instance._coinParticle.SetActive(true);
                SingletonMonoBehaviour<IngameUIController>.Instance._capsuleParticle.SetActive(true);
                SingletonMonoBehaviour<IngameUIController>.Instance.RestartBestEffect();
                SingletonMonoBehaviour<IngameUIController>.Instance.RefreshCoin();
                break;
            case GAME_STATUS.CHARACTER:
                SingletonMonoBehaviour<UICharacter>.Instance.Open(string.Empty);
                break;
        }
        _popup.SetActive(false);
    }

    /// <summary>
    /// Skips restoring _preStatus, because UICharacter.Open sets CHARACTER status itself.
    /// </summary>
    public void CloseToUICapsule() {
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
        SingletonMonoBehaviour<UICharacter>.Instance.Open(string.Empty);
        _popup.SetActive(false);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
    }
}
