/*
 * Shows a sequence of notice images in a popup, each tied to a link. OpenPopup decides from
 * GameManager's notice index list whether anything is to be shown, then starts GetInfomation. For
 * each selected notice, that coroutine loads the image from a local PNG cache or downloads and
 * caches it, then waits until the popup is closed before moving on. Closing comes either through
 * MessagePopupManager calling CloseFunc or through ClosePopup, which is also used on download
 * failure; both set _isClose.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class UINotice : SingletonMonoBehaviour<UINotice>
{
    public GameObject _popup;
    public UITexture _texture;
    public UIButtonClick _click;
    public GameObject _closeButton;
    bool _isClose;
    bool _isLoadComplete;
    int[] _popupIndex;
    protected override void Awake()
    {
        base.Awake();
        // The close button stays hidden until an image has loaded.
        _closeButton.SetActive(false);
    }

    public bool OpenPopup()
    {
        if (SingletonMonoBehaviour<GameManager>.Instance._isNoticeShow)
        {
            return false;
        }
        SingletonMonoBehaviour<GameManager>.Instance.SetNoticeView(true);
        _popupIndex = SingletonMonoBehaviour<GameManager>.Instance._noticeIndex;
        // A single 0 means there are no notices: the notice is marked as shown and the method
        // returns true without opening the popup.
        if(_popupIndex.Length == 1 && _popupIndex[0] == 0)
        {
            SingletonMonoBehaviour<GameManager>.Instance._isNoticeShow = true;
            return true;
        }
        // An empty list is also marked as shown, but the method returns false.
        if(_popupIndex.Length == 0)
        {
            SingletonMonoBehaviour<GameManager>.Instance._isNoticeShow = true;
            return false;
        }
        _popup.SetActive(true);
        _closeButton.SetActive(false);
        // OpenPopup returns before any image loads; the coroutine drives the rest.
        StartCoroutine("GetInfomation");

        return true;
    }
    IEnumerator GetInfomation()
    {
        int destindex = SingletonMonoBehaviour<GameManager>.Instance._noticeUrl.Length;
        int curIndex = 0;
        bool isActive = false;
        // A first entry of -1 selects random mode: one notice is picked at random from all URLs.
        bool isRandom = _popupIndex[0] == -1;
        while(curIndex < destindex)
        {
            if(isRandom)
            {
                curIndex = UnityEngine.Random.Range(0, destindex);
            }
            else
            {
                isActive = false;
                // Entries are 1-based. For example, with _popupIndex {2, 3} and three URLs, index
                // 0 is skipped and indexes 1 and 2 are shown in order.
                for(int a = 0; a < _popupIndex.Length; ++a)
                {
                    if(_popupIndex[a] == curIndex + 1)
                    {
                        isActive = true;
                        break;
                    }
                }
                if(!isActive)
                {
                    ++curIndex;
                    continue;
                }
            }
            
            SingletonMonoBehaviour<GameManager>.Instance.OnLoading();
            // Waits for GameManager's static flag to confirm the loading display is up, then for
            // the asset cache to be ready.
            while (!GameManager._isOnLoading)
            {
                yield return null;
            }
            while (!Caching.ready)
            {
                yield return null;
            }
            // Registers CloseFunc so closing through the popup manager ends the wait below, and
            // _isClose is reset for this notice.
            SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(CloseFunc);
            _isClose = false;
            bool isLocalLoad = false;
            string url = SingletonMonoBehaviour<GameManager>.Instance._noticeUrl[curIndex];
            // The cache file name is the URL's last ten characters plus .png, in the temporary
            // cache folder. Two URLs ending alike share a file, and a URL shorter than ten
            // characters makes Substring throw.
            string localUrl = string.Format("{0}/{1}.png", Application.temporaryCachePath, url.Substring(url.Length - 10, 10));
            using (WWW asset = new WWW("file://" + localUrl))
            {
                yield return asset;
                // A cached copy exists, so it is shown, close is enabled, and the button's _param
                // points at this notice's link.
                if (asset.error == null)
                {
                    _texture.mainTexture = asset.texture;
                    _closeButton.SetActive(true);
                    isLocalLoad = true;
                    _click._param = SingletonMonoBehaviour<GameManager>.Instance._noticeLink[curIndex];
                }
                else
                {
                    isLocalLoad = false;
                }
            }

            if (!isLocalLoad)
            {
                WWW www = new WWW(url);
                yield return www;
                // The link is assigned before the download result is checked.
                _click._param = SingletonMonoBehaviour<GameManager>.Instance._noticeLink[curIndex];
                if (www.error == null)
                {
                    // Pixels are copied into a new uncompressed ARGB32 texture, which is displayed
                    // and encoded to PNG for the cache used on the next load.
                    Texture2D tex = new Texture2D(www.texture.width, www.texture.height, TextureFormat.ARGB32, false);
                    tex.SetPixels(0, 0, www.texture.width, www.texture.height, www.texture.GetPixels());
                    tex.Apply ();
                    _texture.mainTexture = tex;
                    _closeButton.SetActive(true);
                    byte[] pngFile = tex.EncodeToPNG();
                    File.WriteAllBytes(localUrl, pngFile);
                }
                else
                {
                    // A failed download closes at once, so the loop moves on without waiting for
                    // the user.
                    ClosePopup(string.Empty);
                }
                www.Dispose();
            }
            // One frame passes before the loading display is turned off.
            yield return null;
            SingletonMonoBehaviour<GameManager>.Instance.OffLoading();
            while(!_isClose)
            {
                yield return null;
            }
            if(isRandom)
            {
                // In random mode, pushing curIndex past the end stops the loop after a single
                // notice.
                curIndex = destindex;
            }
            ++curIndex;
        }
        _popup.SetActive(false);
    }
    void CloseFunc(bool value)
    {
        _isClose = true;
    }
    void ClosePopup(string param)
    {
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
        _isClose = true;
    }

    void ClickLink(string param)
    {
        // Null or empty links are ignored; any other link is opened with Application.OpenURL.
        if(string.IsNullOrEmpty(param))
        {
            return;
        }
        Application.OpenURL(param);
    }

    protected override void OnDestroy()
    {
        // The base call clears the singleton registration.
        base.OnDestroy();
    }
}
