// Stand-in for the Firebase Analytics SDK: every call logs the event or property it would send.
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public sealed class Parameter
    {
        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        internal string Name { get; private set; }

        internal object Value { get; private set; }

        public override string ToString()
        {
            return Name + "=" + System.Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public const string EventSignUp = "sign_up";
        public const string EventAddPaymentInfo = "add_payment_info";
        public const string ParameterCurrency = "currency";
        public const string ParameterTransactionId = "transaction_id";
        public const string ParameterValue = "value";
        public const string UserPropertySignUpMethod = "sign_up_method";

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            // The flag is not kept, so events are still logged after a false here. The real SDK
            // stops collecting once this is set to false.
            Debug.Log("Firebase.Analytics SetAnalyticsCollectionEnabled " + (enabled ? "true" : "false"));
        }

        public static void SetUserProperty(string name, string property)
        {
            Send("SetUserProperty " + name + "=" + property);
        }

        public static void SetUserId(string userId)
        {
            Send("SetUserId " + userId);
        }

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var parts = (parameters ?? new Parameter[0]).Where(p => p != null).Select(p => " " + p);
            Send("LogEvent " + name + string.Concat(parts));
        }

        private static void Send(string what)
        {
            Debug.Log("Firebase.Analytics " + what);
        }
    }
}
