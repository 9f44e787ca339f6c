/*
 * Holds a scene's references to HUD and menu widgets and lays them out for the current banner
 * setting. Init reads _isNoBanner from GameManager's play data, so it must run after that data is
 * loaded, and again after the setting changes. It moves each widget, then shows or hides the AdMob
 * banner to match. When the banner shows, most items sit 100 units lower. The character ribbon,
 * grade and effect sit 40 lower, and the close button 60 lower.
 */
using UnityEngine;

public class PosManager : SingletonMonoBehaviour<PosManager> {

    public UIWidget _bestDistance;
    public UIWidget _gold;
    public UIWidget _distance;
    public UIWidget _ranking;
    public UIWidget _achive;
    public UIWidget _fbLike;
    public UIWidget _rate;
    public UIWidget _pause;
    public UIWidget _characterRibbon;
    public Transform	_characterGrade;
    public Transform _characterEffect;
    public UIWidget _characterClose;
    public Transform _warningPanel;

    override protected void Awake()
    {
        base.Awake();
    }

    public void Init()
    {
        // Banner layout: leaves room at the top for the ad.
        if (!SingletonMonoBehaviour<GameManager>.Instance._playData._isNoBanner)
        {
            // Each widget's ResetAnchors call follows its offset change so the new top and bottom
            // offsets take effect.
            _bestDistance.topAnchor.absolute = -144;
            _bestDistance.bottomAnchor.absolute = -184;
            _bestDistance.ResetAnchors();

            _distance.topAnchor.absolute = -113;
            _distance.bottomAnchor.absolute = -213;
            _distance.ResetAnchors();

            _gold.topAnchor.absolute = -189;
            _gold.bottomAnchor.absolute = -236;
            _gold.ResetAnchors();

            _ranking.topAnchor.absolute = -140;
            _ranking.bottomAnchor.absolute = -214;
            _ranking.ResetAnchors();

            _achive.topAnchor.absolute = -227;
            _achive.bottomAnchor.absolute = -299;
            _achive.ResetAnchors();

            _pause.topAnchor.absolute = -146;
            _pause.bottomAnchor.absolute = -206;
            _pause.ResetAnchors();

            _fbLike.topAnchor.absolute = -126;
            _fbLike.bottomAnchor.absolute = -206;
            _fbLike.ResetAnchors();

            _rate.topAnchor.absolute = -223;
            _rate.bottomAnchor.absolute = -303;
            _rate.ResetAnchors();

            _characterRibbon.topAnchor.absolute = -119;
            _characterRibbon.bottomAnchor.absolute = -228;
            _characterRibbon.ResetAnchors();

            // The grade and effect are plain Transforms, not anchored widgets, so they are moved
            // by local position instead, 40 units below their no-banner positions.
            _characterGrade.transform.localPosition = new Vector3(0, 352, 0);
            _characterEffect.transform.localPosition = new Vector3(-44, 280, 0);

            _characterClose.topAnchor.absolute = -106;
            _characterClose.bottomAnchor.absolute = -179;
            _characterClose.ResetAnchors();

            // The warning panel drops 100 units, from 580 to 480.
            _warningPanel.transform.localPosition = new Vector3(0, 480, 0);

            SingletonMonoBehaviour<AdmobManager>.Instance.SetBanner(true);
        }
        else
        {
            // No-banner layout: most offsets are 100 higher, so _bestDistance goes from -144/-184
            // to -44/-84.
            _bestDistance.topAnchor.absolute = -44;
            _bestDistance.bottomAnchor.absolute = -84;
            _bestDistance.ResetAnchors();

            _distance.topAnchor.absolute = -13;
            _distance.bottomAnchor.absolute = -113;
            _distance.ResetAnchors();

            _gold.topAnchor.absolute = -89;
            _gold.bottomAnchor.absolute = -136;
            _gold.ResetAnchors();

            _ranking.topAnchor.absolute = -40;
            _ranking.bottomAnchor.absolute = -114;
            _ranking.ResetAnchors();

            _achive.topAnchor.absolute = -127;
            _achive.bottomAnchor.absolute = -199;
            _achive.ResetAnchors();

            _pause.topAnchor.absolute = -46;
            _pause.bottomAnchor.absolute = -106;
            _pause.ResetAnchors();

            _fbLike.topAnchor.absolute = -26;
            _fbLike.bottomAnchor.absolute = -106;
            _fbLike.ResetAnchors();

            _rate.topAnchor.absolute = -123;
            _rate.bottomAnchor.absolute = -203;
            _rate.ResetAnchors();

            _characterRibbon.topAnchor.absolute = -79;
            _characterRibbon.bottomAnchor.absolute = -188;
            _characterRibbon.ResetAnchors();

            _characterGrade.transform.localPosition = new Vector3(0, 392, 0);
            _characterEffect.transform.localPosition = new Vector3(-44, 320, 0);

            // The close button is 60 higher than in the banner layout, not 100.
            _characterClose.topAnchor.absolute = -46;
            _characterClose.bottomAnchor.absolute = -119;
            _characterClose.ResetAnchors();

            _warningPanel.transform.localPosition = new Vector3(0, 580, 0);

            SingletonMonoBehaviour<AdmobManager>.Instance.SetBanner(false);
        }
    }

    override protected void OnDestroy()
    {
        base.OnDestroy();
    }
}
