/*
 * Wraps Firebase Analytics for the game, holding the event and parameter names that callers pass
 * back in. Init turns collection on, records a fixed sign-up method as a user property and logs
 * the standard login event. The send methods forward straight to FirebaseAnalytics.LogEvent,
 * either with one name and value pair or with a prepared parameter array. SetPurchaseLog builds
 * its own array from the purchase details.
 */
using UnityEngine;
using Firebase.Analytics;

public class FireBaseAnalyticsManager : SingletonMonoBehaviour<FireBaseAnalyticsManager>
{
    /// <summary>
    /// Parameter names are public so callers can build Parameter arrays for SendLog with the same
    /// keys.
    /// </summary>
    public readonly string _parameterInappItem = "inapp_item";
    public readonly string _parameterLoginKind = "login_kind";
    public readonly string _parameterScreenKind = "screen_kind";
    public readonly string _parameterButtonKind = "button_kind";
    public readonly string _parameterTierUp = "tier_up";
    public readonly string _parameterWave = "wave";

    /// <summary>
    /// Custom event names; only _eventScreen is used inside this class, by SendScreenLog.
    /// </summary>
    public readonly string _eventScreen = "screen";
    public readonly string _eventButton = "button_click";
    public readonly string _eventAdCoin = "ad_coin";
    public readonly string _eventAdMeat = "ad_meat";
    public readonly string _eventFreeCoin = "free_coin";
    public readonly string _eventWaveClear = "wave_clear";
    public readonly string _eventContinueGameAd = "game_continueAd";
    public readonly string _eventContinueGameMeat = "game_continueMeat";
    public readonly string _eventInstantItem = "instant_item";

    protected override void Awake()
    {
        base.Awake();
    }

    public void Init()
    {
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google");
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
    }

    public void SendSignUpLog(string item, string value)
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSignUp, item, value);
    }

    public void SendScreenLog(string item, string value)
    {
        FirebaseAnalytics.LogEvent(_eventScreen, item, value);
    }

    public void SendLog(string eventName, Parameter[] param)
    {
        FirebaseAnalytics.LogEvent(eventName, param);
    }

    public void SetPurchaseLog(string itemId, double value, string currency, string transactionId)
    {
        // The four parameters go out in one add-payment-info event; value is a double, so it is
        // sent as a number, not text.
        Parameter[] data = new Parameter[]
        {
            new Parameter(_parameterInappItem, itemId),
            new Parameter(FirebaseAnalytics.ParameterTransactionId, transactionId),
            new Parameter(FirebaseAnalytics.ParameterCurrency, currency),
            new Parameter(FirebaseAnalytics.ParameterValue, value),
        };

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAddPaymentInfo, data);
    }

    public void SetUserId(string id)
    {
        FirebaseAnalytics.SetUserId(id);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
