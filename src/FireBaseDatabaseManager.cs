/*
 * Reads remote game settings from a Firebase Realtime Database and pushes them into GameManager
 * and into the counts exposed here. Init first sets default counts, then makes sure Firebase
 * dependencies are available before InitializeFirebase fetches the root reference and subscribes
 * to child changes. GetGameInfo must only run after that, because it reads through _reference; it
 * starts an asynchronous read of the GameInfo node, and OnGameInfo compares app and server
 * versions, fills the notice arrays, reads the counts and market URL, and finally raises
 * _getGameInfo. A failed read takes a fallback path that still raises the flag, so callers can
 * wait on it in either case.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using SimpleJSON;

public class FireBaseDatabaseManager : SingletonMonoBehaviour<FireBaseDatabaseManager>
{
    /// <summary>
    /// Null until InitializeFirebase runs; GetGameInfo and OnDestroy depend on it being set.
    /// </summary>
    private DatabaseReference _reference;

    /// <summary>
    /// Set false when a read starts and true when OnGameInfo finishes on either path, so callers
    /// can poll it to know the settings are ready.
    /// </summary>
    public bool _getGameInfo { get; private set; }
    public int _dataVersionCode { get; private set; }
    public int _gambleMoneyCount { get; private set; }
    public int _coin1Count { get; private set; }
    public int _coin2Count { get; private set; }
    public int _admobDelayCount { get; private set; }
    public int _adsCoinCount { get; private set; }
    public int _adsPopupCount { get; private set; }

    private const string _gameInfo = "GameInfo";
    private const string _dataVersion = "DataVersion";

    private const string _ios = "Ios";
    private const string _aos = "Aos";

    private const string _notice = "Notice";
    private const string _notiCount = "Count";

    private const string _admobDelay = "AdmobDelay";
    private const string _coin1 = "Coin1";
    private const string _coin2 = "Coin2";
    private const string _gambleMoney = "GambleMoney";
    private const string _version = "Version";
    private const string _adsPopup = "AdsPopup";
    private const string _adsCoin = "AdsCoin";
    private const string _marketUrlName = "MarketUrl";

    private string _os;

    private Action<object, bool> _action;

    /// <summary>
    /// Records whether ChildChanged was subscribed, so OnDestroy only unsubscribes what was added.
    /// </summary>
    private bool _isEventAdded = false;

    /// <summary>
    /// Pending changes for UpdateChildrenAsync; emptied whenever a child of the root changes.
    /// </summary>
    private Dictionary<string, object> _updateData = new Dictionary<string, object>();
    private Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    protected override void Awake()
    {
        base.Awake();

        // The platform subtree is fixed here, so version and notice reads always come from the Aos
        // node.
        _os = _aos;
    }

    public void Init()
    {
        // Defaults that stay in effect until a successful read replaces them, and also after a
        // failed one.
        _gambleMoneyCount = 3000;
        _coin1Count = 3300;
        _coin2Count = 16000;
        _admobDelayCount = 3;
        _adsCoinCount = 500;
        _adsPopupCount = 5;

        // Sets the database URL used when running inside the Unity editor.
        FirebaseApp.DefaultInstance.SetEditorDatabaseUrl("https://sample-project.firebaseio.example/");

        // When dependencies are missing they are fixed asynchronously and Firebase is initialized
        // only if the recheck reports them available; otherwise _reference stays null.
        dependencyStatus = FirebaseApp.CheckDependencies();
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    this.InitializeFirebase();
                }
            });
        }
        else
        {
            this.InitializeFirebase();
        }
    }

    private void InitializeFirebase()
    {
        if(_reference == null)
        {
            _reference = FirebaseDatabase.DefaultInstance.RootReference;
        }

        // Subscribing here is what makes ChildChanged clear the pending update data.
        _reference.ChildChanged += ChildChanged;
        _isEventAdded = true;
    }

    private void ChildChanged(object sender, ChildChangedEventArgs e)
    {
        _updateData.Clear();
    }

    public void GetGameInfo()
    {
        _getGameInfo = false;

        // Data missing a value makes OnGameInfo throw; that read is then taken as a failed one.
        _reference.Child(_gameInfo).GetValueAsync().ContinueWith(OnGameInfo)
            .ContinueWith(task => OnGameInfo(System.Threading.Tasks.Task.FromException<DataSnapshot>(task.Exception)), System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>
    /// Runs once for a normal read, and again with a faulted task if that first call throws.
    /// </summary>
    private void OnGameInfo(System.Threading.Tasks.Task<DataSnapshot> task)
    {
        if (task.IsFaulted)
        {
            // A failed read means no update prompt, no notices and data version 1. The reward
            // counts keep their defaults.
            SingletonMonoBehaviour<GameManager>.Instance._isUpdate = false;
            SingletonMonoBehaviour<GameManager>.Instance._noticeIndex = new int[0];
            _dataVersionCode = 1;
        }
        else
        {
            //GameData
            string[] gameVersion = SingletonMonoBehaviour<GameManager>.Instance._gameVersion.Split('.');

            //Version
            string[] serverVersion = task.Result.Child(string.Format("{0}/{1}", _os, _version)).Value.ToString().Split('.');

            // Each version string becomes a digit string that is parsed as an integer, so the two
            // can be compared numerically.
            string gv = string.Empty;
            string sv = string.Empty;

            // Three-part versions become one integer, each part after the first padded to two
            // digits: "1.2.3" becomes 10203 and "1.2.13" becomes 10213, so 1.2.3 < 1.2.13.
            if(gameVersion[gameVersion.Length - 1].Length == 1)
            {
                gv = string.Format("{0}{1}0{2}", gameVersion[0], gameVersion[1].PadLeft(2, '0'), gameVersion[2]);
            }
            else
            {
                // With a last part of two digits every part is padded: "1.2.13" gives "01" + "02"
                // + "13" = "010213", parsed as 10213.
                for (int i = 0; i < gameVersion.Length; i++)
                {
                    gv = string.Format("{0}{1}", gv, gameVersion[i].PadLeft(2, '0'));
                }
            }

            if (serverVersion[serverVersion.Length - 1].Length == 1)
            {
                sv = string.Format("{0}{1}0{2}", serverVersion[0], serverVersion[1].PadLeft(2, '0'), serverVersion[2]);
            }
            else
            {
                for (int i = 0; i < serverVersion.Length; i++)
                {
                    sv = string.Format("{0}{1}", sv, serverVersion[i].PadLeft(2, '0'));
                }
            }

            int gvInt = int.Parse(gv);
            int svInt = int.Parse(sv);

            // On a successful read _isUpdate is only ever set, never cleared; when the app is as
            // new as the server it keeps its earlier value. Example: app 1.2.3 gives 10203 and
            // server 1.3.0 gives 10300, so an update is flagged.
            if(gvInt < svInt)
            {
                SingletonMonoBehaviour<GameManager>.Instance._isUpdate = true;
            }

            //Notice
            // The notice node holds Count plus Url_n and Link_n keys numbered from 1. The arrays
            // get Count slots, so Count 0 gives empty arrays.
            JSONNode node = JSON.Parse(task.Result.Child(string.Format("{0}/{1}", _os, _notice)).GetRawJsonValue());

            int count = node[_notiCount].AsInt;

            SingletonMonoBehaviour<GameManager>.Instance._noticeUrl = new string[count];
            SingletonMonoBehaviour<GameManager>.Instance._noticeLink = new string[count];
            SingletonMonoBehaviour<GameManager>.Instance._noticeIndex = new int[count];

            // Index i + 1 matches the key suffix, so slot 0 is filled from Url_1 and Link_1.
            for (int i = 0; i < count; i++)
            {
                SingletonMonoBehaviour<GameManager>.Instance._noticeUrl[i] = node[string.Format("Url_{0}", i + 1)].Value;
                SingletonMonoBehaviour<GameManager>.Instance._noticeLink[i] = node[string.Format("Link_{0}", i + 1)].Value;
                SingletonMonoBehaviour<GameManager>.Instance._noticeIndex[i] = i + 1;
            }

            //DataVersion
            _dataVersionCode = System.Convert.ToInt32(task.Result.Child(_dataVersion).Value.ToString());
            // If one of these reads throws, counts already read keep their new values, while the
            // faulted retry then resets _isUpdate, clears the notices and sets _dataVersionCode to
            // 1.
            _gambleMoneyCount = System.Convert.ToInt32(task.Result.Child(_gambleMoney).Value.ToString());
            _coin1Count = System.Convert.ToInt32(task.Result.Child(_coin1).Value.ToString());
            _coin2Count = System.Convert.ToInt32(task.Result.Child(_coin2).Value.ToString());
            _admobDelayCount = System.Convert.ToInt32(task.Result.Child(_admobDelay).Value.ToString());
            _adsPopupCount = System.Convert.ToInt32(task.Result.Child(_adsPopup).Value.ToString());
            _adsCoinCount = System.Convert.ToInt32(task.Result.Child(_adsCoin).Value.ToString());

            SingletonMonoBehaviour<GameManager>.Instance.SetMarketUrl(task.Result.Child(_marketUrlName).Value.ToString());
        }

        // A throw above skips this line; the faulted retry of OnGameInfo then sets it instead.
        _getGameInfo = true;
    }

    private void UpdateData()
    {
        _reference.UpdateChildrenAsync(_updateData);
    }

    protected override void OnDestroy()
    {
        // _reference is null when InitializeFirebase never ran, so the flag guards the
        // unsubscribe.
        if (_isEventAdded)
        {
            _reference.ChildChanged -= ChildChanged;
        }

        base.OnDestroy();
    }
}
