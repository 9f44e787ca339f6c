/*
 * Offers coins for watching a rewarded ad. The popup opens only when an ad is ready and
 * GameManager's ad popup count is below the limit held by FireBaseDatabaseManager.
 */
using UnityEngine;

public class UIAdsPopup : SingletonMonoBehaviour<UIAdsPopup>
{
	public GameObject _popup;
	public UILabel _label;

	protected override void Awake()
	{
		base.Awake();
	}

	public void Open()
	{
		if (!SingletonMonoBehaviour<AdsManager>.Instance.GetAdReady())
		{
			return;
		}

		if (SingletonMonoBehaviour<GameManager>.Instance._adsPopupCount >= SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._adsPopupCount)
		{
			return;
		}
		SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(CloseFunc);
		// The amount uses thousands separators, so 1500 shows as 1,500.
		_label.text = string.Format("GET\n{0:#,##0} COINS", SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._adsCoinCount);
		_popup.SetActive(true);
	}

	/// <summary>
	/// Closes the popup first; the reward callback ignores its bool, so coins are granted and the
	/// count rises whenever AdsManager invokes it.
	/// </summary>
	void ClickShowAd(string param)
	{
		Close(string.Empty);
		SingletonMonoBehaviour<AdsManager>.Instance.ShowAds(delegate (bool value)
		{
			SingletonMonoBehaviour<GameManager>.Instance._adsPopupCount++;
			SingletonMonoBehaviour<GameManager>.Instance._playData.SetCoin(SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._adsCoinCount);
			SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo();
			SingletonMonoBehaviour<IngameUIController>.Instance.RefreshCoin();
			SingletonMonoBehaviour<MessagePopupManager>.Instance.PopupMessage(string.Format(SingletonMonoBehaviour<MessageManager>.
			Instance.GetMessage(12), SingletonMonoBehaviour<FireBaseDatabaseManager>.Instance._adsCoinCount), BUTTON_KIND.OK);
		});
	}

	/// <summary>
	/// Only hides the popup, while Close also removes the registered close function.
	/// </summary>
	void CloseFunc(bool value)
	{
		_popup.SetActive(false);
	}

	void Close(string param)
	{
		SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
		_popup.SetActive(false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
