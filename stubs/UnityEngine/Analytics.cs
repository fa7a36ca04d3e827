// Stand-in for UnityEngine.Analytics: each call is recorded in Analytics.Events and logged; nothing is sent.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics
{
    public enum Gender { Male, Female, Unknown }

    public static class Analytics
    {
        public static readonly List<string> Events = new List<string>();

        static Analytics() { UnityStandIn.Runner.OnReset += Events.Clear; }

        static void Record(string call)
        {
            Events.Add(call);
            Debug.Log("Analytics: " + call);
        }

        /// <summary>
        /// Unity's Analytics calls return an AnalyticsResult; these return nothing.
        /// </summary>
        public static void Transaction(string productId, decimal amount, string currency) =>
            Record("Transaction " + productId + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency);
        public static void SetUserGender(Gender gender) => Record("SetUserGender " + gender);
        public static void SetUserBirthYear(int birthYear) => Record("SetUserBirthYear " + birthYear);
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Record("CustomEvent " + customEventName + string.Concat(System.Linq.Enumerable.Select(eventData, p => " " + p.Key + "=" + p.Value)));
        internal static void ScreenVisit(string screenName) => Record("ScreenVisit " + screenName);
    }

    public static class AnalyticsEvent
    {
        public static void ScreenVisit(string screenName) => Analytics.ScreenVisit(screenName);
    }
}
