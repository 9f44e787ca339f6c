// The Unity player's part: the scenes Init, Title, loading and InGame and the prefabs the game loads, built
// as the editor's scene and prefab files would hold them. Art and sound are blank placeholders.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builders create objects from nothing and set component fields directly. That is how the managers
/// get their labels, buttons and popups.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The layer given to UI roots, cameras and buttons. Obj passes a parent's layer on to its
    /// children.
    /// </summary>
    const int UILayer = 5;

    public static void Register()
    {
        // These names must match the names LoadScene is called with. Commands.Start loads Init
        // first.
        SceneManager.Register("Init", BuildInit);
        SceneManager.Register("Title", BuildTitle);
        SceneManager.Register("loading", BuildLoading);
        SceneManager.Register("InGame", BuildInGame);
        // One pool prefab per POOL_NAME value, at Prefab/Pool/ plus the value's name. The value is
        // copied into a local so each closure keeps its own.
        foreach (POOL_NAME poolName in System.Enum.GetValues(typeof(POOL_NAME)))
        {
            POOL_NAME name = poolName;
            Resources.Register("Prefab/Pool/" + name, () => BuildPool(name));
        }
        // Each character in the table gets two prefabs under its name: the in-game player and the
        // lobby figure. The table file is read here, during registration.
        foreach (string name in CharacterNames())
        {
            string characterName = name;
            Resources.Register("Prefab/Player/" + characterName, () => BuildPlayer(characterName));
            Resources.Register("Prefab/LobbyCharacter/" + characterName, () => BuildLobbyCharacter(characterName));
        }
    }

    /// <summary>
    /// The names of the character table, which the prefab paths are made of.
    /// </summary>
    static IEnumerable<string> CharacterNames()
    {
        // The text is split on carriage returns only. With CRLF endings each later line starts
        // with a line feed, which Trim removes.
        string[] lines = System.IO.File.ReadAllText(System.IO.Path.Combine(Resources.folder, "GameDataText/character.txt")).Split('\r');
        // Index 0 is the header row and is skipped. Empty lines, such as the one after a final
        // line break, are skipped as well.
        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length > 0)
                yield return line.Split(',')[1];
        }
    }

    static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f)
    {
        GameObject obj = new GameObject(name);
        // A child takes its parent's layer, so everything built under a UI-layer parent stays on
        // that layer. With no parent the object sits at the scene root.
        if (parent != null)
        {
            obj.transform.parent = parent;
            obj.layer = parent.gameObject.layer;
        }
        // x and y are local to the parent, and z is always 0.
        obj.transform.localPosition = new Vector3(x, y, 0f);
        return obj;
    }

    static UILabel Label(string name, Transform parent, float x, float y, int messageIndex = -1)
    {
        GameObject obj = Obj(name, parent, x, y);
        UILabel label = obj.AddComponent<UILabel>();
        // A non-negative index adds ReplaceWordForLanguage with that index. The default -1 leaves
        // the text to the caller or to code.
        if (messageIndex >= 0)
            obj.AddComponent<ReplaceWordForLanguage>()._index = messageIndex;
        return label;
    }

    static UISprite Sprite(string name, Transform parent, float x, float y, string spriteName)
    {
        UISprite sprite = Obj(name, parent, x, y).AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>
    /// An NGUI button: a sprite with a collider on the UI layer whose click sends function(param)
    /// to target.
    /// </summary>
    static UIButtonClick Button(string name, Transform parent, float x, float y, GameObject target, string function, string param = "", int messageIndex = -1)
    {
        GameObject obj = Obj(name, parent, x, y);
        // Set directly, not inherited, so a button is on the UI layer even under a parent that
        // isn't.
        obj.layer = UILayer;
        obj.AddComponent<UISprite>().spriteName = name;
        UIButtonClick button = obj.AddComponent<UIButtonClick>();
        // The collider is fetched, not added, so it must come with UIButtonClick or GetComponent
        // returns null here. Its 160 by 80 size and its enabled state are what Commands.Press
        // checks before sending a click.
        obj.GetComponent<BoxCollider>().size = new Vector3(160f, 80f, 1f);
        button._target = target;
        button._functionName = function;
        button._param = param;
        button._isScaleAni = true;
        button._clip = AUDIOCLIP.CLICK;
        if (messageIndex >= 0)
            Label(name + "Label", obj.transform, 0f, 0f, messageIndex);
        return button;
    }

    static AudioClip Clip(string name, float length)
    {
        // Samples at 1000 a second on one channel, so length is in seconds: 60 gives 60000 samples
        // and 0.5 gives 500.
        return AudioClip.Create(name, (int)(length * 1000), 1, 1000, false);
    }

    static Animation Anim(GameObject obj, params object[] clips)
    {
        Animation animation = obj.AddComponent<Animation>();
        // clips alternates names and lengths, so (obj, "setItem", 0.5f, "getItem", 0.5f) adds two
        // clips. Lengths must be boxed floats, because a double such as 0.5 fails the unboxing
        // cast.
        for (int i = 0; i < clips.Length; i += 2)
        {
            animation.AddClip(new AnimationClip { name = (string)clips[i], length = (float)clips[i + 1] }, (string)clips[i]);
        }
        return animation;
    }

    static ParticleSystem Particle(GameObject obj, float duration)
    {
        ParticleSystem particle = obj.AddComponent<ParticleSystem>();
        particle.duration = duration;
        obj.AddComponent<Renderer>();
        return particle;
    }

    static Camera UICamera(Transform parent)
    {
        GameObject obj = Obj("UICamera", parent);
        obj.layer = UILayer;
        Camera camera = obj.AddComponent<Camera>();
        // Orthographic size is half the view height, so 640 frames the 1280-high screen that the
        // fade collider in Init covers.
        camera.orthographicSize = 640f;
        return camera;
    }

    static void BuildInit()
    {
        // Everything in Init hangs under this single GameManager object.
        GameObject root = new GameObject("GameManager");
        Transform system = Obj("SystemUIRoot", root.transform).transform;
        system.gameObject.layer = UILayer;
        system.gameObject.AddComponent<UIRoot>();
        UICamera(system);
        UISprite fade = Sprite("FadeSpr", Obj("FadePanel", system).transform, 0f, 0f, "white");
        // The collider matches the full 720 by 1280 screen, so while the fade panel is active it
        // is a target Commands.Press can hit.
        fade.gameObject.AddComponent<BoxCollider>().size = new Vector3(720f, 1280f, 1f);
        Label("LoadingLabel", Obj("LoadingPanel", system).transform, 0f, 0f).text = "Loading...";
        GameObject circlePanel = Obj("LoadFadePanel", system);
        circlePanel.AddComponent<UIPanel>();
        Obj("LoadCircle", circlePanel.transform).AddComponent<UITexture>();

        Obj("GameData", root.transform).AddComponent<GameData>();
        Obj("MessageManager", root.transform).AddComponent<MessageManager>();
        GameObject popupManager = Obj("MessagePopupManager", system);
        MessagePopupManager popup = popupManager.AddComponent<MessagePopupManager>();
        popup._popup = Obj("MessagePopup", popupManager.transform);
        popup._label = Label("PopupLabel", popup._popup.transform, 0f, 100f);
        // Each popup button sends ClickButton to the MessagePopupManager object with its own
        // answer word. Their captions come from message indices 14 to 17.
        popup._yesButton = Button("PopupYesButton", popup._popup.transform, -120f, -100f, popupManager, "ClickButton", "YES", 14).gameObject;
        popup._noButton = Button("PopupNoButton", popup._popup.transform, 120f, -100f, popupManager, "ClickButton", "NO", 15).gameObject;
        popup._okButton = Button("PopupOkButton", popup._popup.transform, 0f, -100f, popupManager, "ClickButton", "OK", 16).gameObject;
        popup._retryButton = Button("PopupRetryButton", popup._popup.transform, 0f, -200f, popupManager, "ClickButton", "RETRY", 17).gameObject;

        GameObject soundObj = Obj("SoundManager", root.transform);
        SoundManager sound = soundObj.AddComponent<SoundManager>();
        sound._bgmSource = Obj("BgmSource", soundObj.transform).AddComponent<AudioSource>();
        sound._effectSource = Obj("EffectSource", soundObj.transform).AddComponent<AudioSource>();
        // Three music clips named by casting 0, 1 and 2 to BGMCLIP, each 60 seconds long.
        sound._bgmClips = new AudioClip[3];
        for (int i = 0; i < sound._bgmClips.Length; i++)
            sound._bgmClips[i] = Clip(((BGMCLIP)i).ToString(), 60f);
        // One effect clip per AUDIOCLIP value. Slot i is named by casting i, so the array lines up
        // with the enum only while its values run 0 to n-1.
        System.Array clips = System.Enum.GetValues(typeof(AUDIOCLIP));
        sound._effectClips = new AudioClip[clips.Length];
        for (int i = 0; i < clips.Length; i++)
            sound._effectClips[i] = Clip(((AUDIOCLIP)i).ToString(), 0.5f);

        Obj("ObjectPool", root.transform).AddComponent<ObjectPool>();
        Obj("LayerManager", root.transform).AddComponent<LayerManager>();
        Obj("SocialManager", root.transform).AddComponent<SocialManager>();
        Obj("AdsManager", root.transform).AddComponent<AdsManager>();
        Obj("InappManager", root.transform).AddComponent<InappManager>();
        Obj("AdmobManager", root.transform).AddComponent<AdmobManager>();
        Obj("FireBaseAnalyticsManager", root.transform).AddComponent<FireBaseAnalyticsManager>();
        Obj("FireBaseDatabaseManager", root.transform).AddComponent<FireBaseDatabaseManager>();
        Obj("FacebookManager", root.transform).AddComponent<FacebookManager>();
        Obj("CoroutineMgr", root.transform).AddComponent<CoroutineMgr>();

        // GameManager goes on the root itself, after every child manager above exists. The fields
        // set below are fixed strings.
        GameManager gameManager = root.AddComponent<GameManager>();
        gameManager.FILENAME = "PlayData";
        gameManager.MARKET_URL_ANDROID = "market://details?id=com.example.arcade";
        gameManager.MARKET_URL_IOS = "itms-apps://itunes.apple.com/app/id0000000000";
        gameManager.IOS_VERSION = "1.0.0";
        gameManager.STICKYHANDS_FACEBOOK_URL = "https://www.facebook.com/example.arcade";
    }

    static void BuildTitle()
    {
        GameObject title = new GameObject("TitleManager");
        title.AddComponent<TitleManager>();
        Label("TitleLabel", title.transform, 0f, 200f).text = "TITLE";
    }

    static void BuildLoading()
    {
        // The loading scene holds only its manager.
        new GameObject("LoadingManager").AddComponent<LoadingManager>();
    }

    static void BuildInGame()
    {
        GameObject stageObj = new GameObject("StageManager");
        StageManager stage = stageObj.AddComponent<StageManager>();
        // StageManager and ModuleManager are each given a module count of 4, the same value.
        stage._moduleCount = 4;
        new GameObject("ModuleManager").AddComponent<ModuleManager>()._moduleCount = 4;
        new GameObject("TouchManager").AddComponent<TouchManager>();
        new GameObject("GeneralShare").AddComponent<GeneralShare>();

        GameObject cameraParent = new GameObject("CameraParent");
        // The parent sits at z -10 and the main camera 4 units above it. With orthographic size 8
        // the view spans 16 units, from y -4 to 12.
        cameraParent.transform.position = new Vector3(0f, 0f, -10f);
        cameraParent.AddComponent<CameraMove>();
        Obj("Main Camera", cameraParent.transform, 0f, 4f).AddComponent<Camera>().orthographicSize = 8f;
        GameObject effectCamera = new GameObject("Uieffect");
        effectCamera.AddComponent<Camera>().orthographicSize = 8f;
        Particle(Obj("colorPaper", effectCamera.transform), 2f);
        GameObject trampoline = new GameObject("Trampoline");
        // The trampoline sits at y -0.8, with Left and Right 1.8 units to either side, 3.6 apart.
        trampoline.transform.position = new Vector3(0f, -0.8f, 0f);
        trampoline.AddComponent<SpriteRenderer>();
        Obj("Left", trampoline.transform, -1.8f, 0f);
        Obj("Right", trampoline.transform, 1.8f, 0f);

        GameObject uiRoot = new GameObject("UI Root");
        uiRoot.layer = UILayer;
        Transform ui = uiRoot.transform;
        GameObject controllerObj = Obj("IngameUIController", ui);
        IngameUIController controller = controllerObj.AddComponent<IngameUIController>();
        // The UIRoot goes on the root object. The controller holds it along with the UI camera
        // built next.
        controller._uiRoots = uiRoot.AddComponent<UIRoot>();
        controller._uiCamera = UICamera(ui);
        controller._warningPanel = Obj("WarningPanel", ui).transform;
        // The screenshot texture is 360 by 640, half the 720 by 1280 screen in each direction.
        stage._screenShot = Obj("ScreenShot", ui).AddComponent<UITexture>();
        stage._screenShot.width = 360;
        stage._screenShot.height = 640;
        Obj("FeedBackUI", ui).AddComponent<FeedBackUI>();

        // PosManager gets the same warning panel, labels and buttons as the controller, so both
        // point at one set of widgets.
        GameObject posObj = Obj("PosManager", ui);
        PosManager pos = posObj.AddComponent<PosManager>();
        pos._warningPanel = controller._warningPanel;

        Transform lobby = Obj("Lobby", ui).transform;
        controller._lobbyObj = lobby.gameObject;
        // BestTitle takes message index 6. The best and coin labels next to it have no index and
        // get their text from code.
        Label("BestTitle", lobby, -250f, 560f, 6);
        controller._bestLabel = Label("BestLabel", lobby, -250f, 520f);
        pos._bestDistance = controller._bestLabel;
        controller._myCoinLabel = Label("MyCoinLabel", lobby, 250f, 560f);
        pos._gold = controller._myCoinLabel;
        Button("StartButton", lobby, 0f, -350f, controllerObj, "ClickStart", "", 13);
        // Lobby buttons send to different receivers. Rank, achievement, share and pause go to
        // StageManager, start and like go to the controller, and rate goes to the review object.
        pos._ranking = Button("RankButton", lobby, -280f, 420f, stageObj, "ClickRank").GetComponent<UISprite>();
        pos._achive = Button("AchieveButton", lobby, -280f, 320f, stageObj, "ClickAchieve").GetComponent<UISprite>();
        pos._fbLike = Button("LikeButton", lobby, 280f, 420f, controllerObj, "ClickFacebook").GetComponent<UISprite>();
        // The review, character, capsule and shop objects are made empty first so buttons can
        // target them. Their components are added further down, which works because the message is
        // sent by name only at click time.
        GameObject reviewObj = Obj("UIReview", ui);
        pos._rate = Button("RateButton", lobby, 280f, 320f, reviewObj, "Open").GetComponent<UISprite>();
        Button("ShareButton", lobby, 250f, -550f, stageObj, "ClickShare");
        GameObject characterObj = Obj("UICharacter", ui);
        Button("CharacterButton", lobby, -250f, -550f, characterObj, "Open", "", 9);

        Transform play = Obj("Play", ui).transform;
        controller._playObj = play.gameObject;
        controller._distanceLabel = Label("DistanceLabel", play, 0f, 500f);
        pos._distance = controller._distanceLabel;
        controller._coinLabel = Label("RunCoinLabel", play, 0f, 440f);
        pos._pause = Button("PauseButton", play, 300f, 560f, stageObj, "ClickPause").GetComponent<UISprite>();
        controller._bestShow = Obj("BestShow", play);
        // Fixed text, with no message index.
        Label("BestShowLabel", controller._bestShow.transform, 0f, 300f).text = "NEW BEST!";
        controller._goodSpr = Sprite("GoodSprite", play, 0f, 200f, "good");
        // The good sprite has one 0.5-second clip named good.
        controller._goodAni = Anim(controller._goodSpr.gameObject, "good", 0.5f);

        controller._tutorialObj = Obj("Tutorial", ui);
        // Message index 2 fills the tutorial text, and index 11 the pause title below.
        Label("TutorialLabel", controller._tutorialObj.transform, 0f, 0f, 2);

        controller._pausePopup = Obj("PausePopup", ui);
        Label("PauseLabel", controller._pausePopup.transform, 0f, 200f, 11);
        Button("ResumeButton", controller._pausePopup.transform, 0f, 0f, controllerObj, "ClickResume");
        Button("PauseHomeButton", controller._pausePopup.transform, 0f, -150f, controllerObj, "ClickPauseHome");

        Transform result = Obj("ResultPopup", ui).transform;
        controller._resultPopup = result.gameObject;
        controller._resultDistanceLabel = Label("ResultDistanceLabel", result, 0f, 300f);
        controller._resultCoinLabel = Label("ResultCoinLabel", result, 0f, 200f);
        controller._resultMyCoinLabel = Label("ResultMyCoinLabel", result, 0f, 100f);
        controller._bestEffect = Obj("BestEffect", result);
        Particle(controller._bestEffect, 2f);
        controller._coinParticle = Obj("CoinParticle", result);
        Particle(controller._coinParticle, 2f);
        controller._capsuleParticle = Obj("CapsuleParticle", result);
        Particle(controller._capsuleParticle, 2f);
        Button("RetryButton", result, 0f, -200f, controllerObj, "ClickRetry");
        Button("HomeButton", result, -200f, -400f, controllerObj, "ClickHome");
        GameObject capsuleObj = Obj("UICapsule", ui);
        Button("ResultCapsuleButton", result, 200f, -400f, capsuleObj, "Open");
        GameObject shopObj = Obj("UIShop", ui);
        // The result shop button shares caption index 8 with the character popup's shop button.
        Button("ResultShopButton", result, 0f, -520f, shopObj, "Open", "", 8);

        // Both the character and shop popups hold buttons aimed at capsuleObj, so it is passed to
        // both. BuildCharacter also fills PosManager's character fields.
        BuildCharacter(characterObj, capsuleObj, pos);
        BuildCapsule(capsuleObj);
        BuildShop(shopObj, capsuleObj);

        GameObject noticeObj = Obj("UINotice", ui);
        UINotice notice = noticeObj.AddComponent<UINotice>();
        notice._popup = Obj("NoticePopup", noticeObj.transform);
        notice._texture = Obj("NoticeTexture", notice._popup.transform).AddComponent<UITexture>();
        notice._click = Button("NoticeLinkButton", notice._popup.transform, 0f, 0f, noticeObj, "ClickLink");
        notice._closeButton = Button("NoticeCloseButton", notice._popup.transform, 0f, -500f, noticeObj, "ClosePopup").gameObject;
        // The notice, ads and review popups start inactive, so GameObject.Find skips them. Their
        // buttons can't be clicked until the owning component opens them.
        notice._popup.SetActive(false);

        GameObject adsObj = Obj("UIAdsPopup", ui);
        UIAdsPopup ads = adsObj.AddComponent<UIAdsPopup>();
        ads._popup = Obj("AdsPopup", adsObj.transform);
        ads._label = Label("AdsLabel", ads._popup.transform, 0f, 100f);
        Button("ShowAdButton", ads._popup.transform, 0f, -100f, adsObj, "ClickShowAd");
        Button("AdsCloseButton", ads._popup.transform, 250f, 250f, adsObj, "Close");
        ads._popup.SetActive(false);

        UIReview review = reviewObj.AddComponent<UIReview>();
        review._popup = Obj("ReviewPopup", reviewObj.transform);
        review._reviewAni = Anim(review._popup, "review", 0.5f);
        // The three review buttons send ClickButton with 0, 1 and 2 as the choice.
        Button("ReviewRateButton", review._popup.transform, 0f, 0f, reviewObj, "ClickButton", "0");
        Button("ReviewLaterButton", review._popup.transform, 0f, -120f, reviewObj, "ClickButton", "1");
        Button("ReviewNeverButton", review._popup.transform, 0f, -240f, reviewObj, "ClickButton", "2");
        review._popup.SetActive(false);
    }

    static void BuildCharacter(GameObject characterObj, GameObject capsuleObj, PosManager pos)
    {
        // The character object is on the UI layer and has its own BoxCollider, apart from the
        // buttons inside its popup.
        characterObj.layer = UILayer;
        UICharacter character = characterObj.AddComponent<UICharacter>();
        character._collider = characterObj.AddComponent<BoxCollider>();
        Transform popup = Obj("CharacterPopup", characterObj.transform).transform;
        character._popup = popup.gameObject;
        UISprite strip = Sprite("CharacterStrip", popup, 0f, 0f, "strip");
        // The 720-wide strip is the parent the character figures go under.
        strip.width = 720;
        character._objectParent = strip.transform;
        character._selectBtnSpr = Button("SelectButton", popup, 0f, -300f, characterObj, "ClickSelect").gameObject;
        // The close button, ribbon, grade and effect holders are shared with PosManager.
        pos._characterClose = Button("CharacterCloseButton", popup, 300f, 560f, characterObj, "Close").GetComponent<UISprite>();
        Button("CharacterShopButton", popup, -250f, -500f, characterObj, "OpenShop", "", 8);
        Button("CharacterCapsuleButton", popup, 250f, -500f, capsuleObj, "Open");
        pos._characterRibbon = Sprite("CharacterRibbon", popup, 0f, 450f, "ribbon");
        pos._characterGrade = Obj("CharacterGrade", popup).transform;
        character._grade = Label("GradeLabel", pos._characterGrade, 0f, 0f);
        pos._characterEffect = Obj("CharacterEffect", popup).transform;
        character._effecticon = Sprite("EffectIcon", pos._characterEffect, 0f, 0f, "Magnetic");
        character._effectValue = Label("EffectLabel", pos._characterEffect, 60f, 0f);
        character._newSpr = Sprite("NewSprite", popup, 100f, 150f, "new");
        character._epicEffect = Obj("EpicEffect", popup);
        character._capsuleEffect = Obj("CapsuleEffect", popup);
        character._coinLabel = Label("CharacterCoinLabel", popup, 250f, 560f);
        character._characterCountLabel = Label("CharacterCountLabel", popup, 0f, 250f);
        // Like the other popups, this one starts inactive.
        character._popup.SetActive(false);
    }

    static void BuildCapsule(GameObject capsuleObj)
    {
        UICapsule capsule = capsuleObj.AddComponent<UICapsule>();
        Transform popup = Obj("CapsulePopup", capsuleObj.transform).transform;
        capsule._popup = popup.gameObject;
        // The capsule clip lasts 4.5 seconds and the character reveal lasts 1 second.
        capsule._capsuleAni = Anim(Obj("Capsule", popup), "capsule", 4.5f);
        capsule._shadow = Sprite("CapsuleShadow", popup, 0f, -100f, "shadow");
        capsule._characterPos = Obj("CharacterPos", popup).transform;
        capsule._characterAni = Anim(Obj("CharacterReveal", popup), "reveal", 1f);
        capsule._gradeLabel = Label("CapsuleGradeLabel", popup, 0f, 300f);
        capsule._effIcon = Sprite("CapsuleEffectIcon", popup, -60f, 220f, "Magnetic");
        capsule._effValue = Label("CapsuleEffectLabel", popup, 60f, 220f);
        capsule._paperParticle = Particle(Obj("PaperParticle", popup), 2f);
        capsule._audioSource = capsuleObj.AddComponent<AudioSource>();
        capsule._newSpr = Sprite("CapsuleNewSprite", popup, 100f, 150f, "new");
        // The new badge starts disabled, yet it carries its own 0.5-second clip.
        capsule._newSpr.enabled = false;
        Anim(capsule._newSpr.gameObject, "new", 0.5f);
        Button("CapsuleGetButton", popup, 0f, -400f, capsuleObj, "ClickGet");
        capsule._popup.SetActive(false);
    }

    static void BuildShop(GameObject shopObj, GameObject capsuleObj)
    {
        UIShop shop = shopObj.AddComponent<UIShop>();
        Transform popup = Obj("ShopPopup", shopObj.transform).transform;
        shop._popup = popup.gameObject;
        shop._myCoin = Label("ShopCoinLabel", popup, 250f, 560f);
        // Each coin pack's name and price labels are children of its button, 20 units above and
        // below its centre. The price label reaches that button through the name label's parent.
        shop._coin1Label = Label("Coin1Label", Button("Coin1Button", popup, 0f, 300f, shopObj, "ClickPurchase", "0").transform, 0f, 20f);
        shop._coin1PriceLabel = Label("Coin1PriceLabel", shop._coin1Label.transform.parent, 0f, -20f);
        shop._coin2Label = Label("Coin2Label", Button("Coin2Button", popup, 0f, 150f, shopObj, "ClickPurchase", "1").transform, 0f, 20f);
        shop._coin2PriceLabel = Label("Coin2PriceLabel", shop._coin2Label.transform.parent, 0f, -20f);
        // ClickPurchase takes the product as a string index: 0 and 1 for the coin packs, 2 for no
        // ads.
        shop._noadsBtn = Button("NoAdsButton", popup, 0f, 0f, shopObj, "ClickPurchase", "2");
        shop._noadsPriceLabel = Label("NoAdsPriceLabel", popup, 0f, -60f);
        shop._resotre = Button("RestoreButton", popup, 0f, -150f, shopObj, "ClickRestore").gameObject;
        Button("ShopCapsuleButton", popup, 0f, -300f, capsuleObj, "Open");
        Button("ShopCloseButton", popup, 300f, 500f, shopObj, "Close");
        shop._capsuleEffect = Obj("ShopCapsuleEffect", popup);
        shop._popup.SetActive(false);
    }

    static GameObject BuildPlayer(string name)
    {
        GameObject player = new GameObject(name);
        // Tagged PLAYER, with a kinematic body so that its 0.5-radius circle collider is moved
        // only by code.
        player.tag = "PLAYER";
        player.AddComponent<Rigidbody2D>().isKinematic = true;
        player.AddComponent<CircleCollider2D>().radius = 0.5f;
        player.AddComponent<AudioSource>();
        player.AddComponent<TrailRenderer>();
        player.AddComponent<SpriteRenderer>();
        // The Magnetic child has its own kinematic body and a circle collider left at its default
        // radius.
        GameObject magnetic = Obj("Magnetic", player.transform);
        magnetic.AddComponent<Rigidbody2D>().isKinematic = true;
        magnetic.AddComponent<CircleCollider2D>();
        magnetic.AddComponent<Magnetic>();
        // Foot sits 0.5 below the centre, at the bottom of the 0.5-radius collider.
        player.AddComponent<CPlayer>()._foot = Obj("Foot", player.transform, 0f, -0.5f).transform;
        return player;
    }

    static GameObject BuildLobbyCharacter(string name)
    {
        GameObject character = new GameObject(name);
        // The lobby figure is a sprite named after the character.
        character.AddComponent<UISprite>().spriteName = name;
        character.AddComponent<LobbyCharacter>();
        return character;
    }

    static GameObject BuildPool(POOL_NAME poolName)
    {
        // The object is named after the pool value, the same name its registration path ends with.
        // A value with no case below comes back as a bare object.
        GameObject obj = new GameObject(poolName.ToString());
        switch (poolName)
        {
            case POOL_NAME.FEEDBACK:
                obj.AddComponent<UISprite>().spriteName = "feedback";
                FeedBackObject feedback = obj.AddComponent<FeedBackObject>();
                feedback._tweenAlpha = obj.AddComponent<TweenAlpha>();
                feedback._tweenScale = obj.AddComponent<TweenScale>();
                break;
            case POOL_NAME.COIN:
                // Tags COIN, HURDLE, CLOUD and ITEM mark the pooled kinds. The coin, bird and item
                // colliders are circles of radius 0.4 to 0.5.
                obj.tag = "COIN";
                obj.AddComponent<SpriteRenderer>();
                obj.AddComponent<AudioSource>();
                obj.AddComponent<CircleCollider2D>().radius = 0.4f;
                obj.AddComponent<CCoin>();
                break;
            case POOL_NAME.BIRD:
                obj.tag = "HURDLE";
                obj.AddComponent<SpriteRenderer>();
                obj.AddComponent<CircleCollider2D>().radius = 0.5f;
                obj.AddComponent<CBird>();
                break;
            case POOL_NAME.CLOUD1:
            // Paired values share one build. The value is stored in _poolName so the component
            // knows which pool it came from.
            case POOL_NAME.CLOUD2:
                obj.tag = "CLOUD";
                obj.AddComponent<SpriteRenderer>();
                obj.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 0.6f);
                obj.AddComponent<CCLoud>()._poolName = poolName;
                break;
            case POOL_NAME.MAGNETIC:
            case POOL_NAME.SHIELD:
                obj.tag = "ITEM";
                obj.AddComponent<SpriteRenderer>();
                obj.AddComponent<AudioSource>();
                obj.AddComponent<CircleCollider2D>().radius = 0.5f;
                // Items carry two 0.5-second clips, setItem and getItem.
                Anim(obj, "setItem", 0.5f, "getItem", 0.5f);
                obj.AddComponent<CItem>()._poolName = poolName;
                break;
            case POOL_NAME.BESTJUMP:
                obj.AddComponent<SpriteRenderer>();
                // A strip 20 units wide and 0.5 high.
                obj.AddComponent<BoxCollider2D>().size = new Vector2(20f, 0.5f);
                obj.AddComponent<BestJump>();
                break;
            case POOL_NAME.WARNING:
                obj.AddComponent<UISprite>().spriteName = "warning";
                Anim(obj, "warningOn", 0.3f, "warningOff", 0.3f);
                obj.AddComponent<Warning>();
                break;
            case POOL_NAME.HIT:
                Particle(obj, 1f);
                // Two particle systems: one on the object itself and one on its Feather child.
                Particle(Obj("Feather", obj.transform), 1f);
                obj.AddComponent<Hit>();
                break;
            case POOL_NAME.BIGCOIN:
                obj.AddComponent<AudioSource>();
                BigCoin bigCoin = obj.AddComponent<BigCoin>();
                bigCoin._coin = Sprite("BigCoinSprite", obj.transform, 0f, 0f, "bigcoin");
                bigCoin._label = Label("BigCoinLabel", obj.transform, 0f, 30f);
                break;
            case POOL_NAME.MAGNETICEFF:
            // Objects with ItemEff, together with the SHIELDOFF and MAGNETICOFF objects below, are
            // what Commands.Show lists as power-ups, under these enum names.
            case POOL_NAME.SHIELDEFF:
                Particle(obj, 1f);
                obj.AddComponent<ItemEff>()._poolName = poolName;
                break;
            case POOL_NAME.CLOUDPARTICLE:
            case POOL_NAME.CLOUDPARTICLE2:
                Particle(obj, 1f);
                obj.AddComponent<AudioSource>();
                obj.AddComponent<CloudParticle>()._poolName = poolName;
                break;
            case POOL_NAME.COINPARTICLE:
                Particle(obj, 0.5f);
                obj.AddComponent<CoinParticle>();
                break;
            case POOL_NAME.BIGCOINPARTICLE:
                Particle(obj, 1f);
                obj.AddComponent<BigCoinParticle>();
                break;
            case POOL_NAME.SHIELDOFF:
                Particle(obj, 1f);
                obj.AddComponent<ShieldOffEff>();
                break;
            case POOL_NAME.MAGNETICOFF:
                Particle(obj, 1f);
                obj.AddComponent<MagneticOffEff>();
                break;
        }
        return obj;
    }
}
