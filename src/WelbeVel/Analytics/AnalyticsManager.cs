/*
 * Static wrappers that forward custom events, purchases, user demographics and screen visits to
 * Unity Analytics.
 */
using UnityEngine;
using UnityEngine.Analytics;

namespace WelbeVel.Analytics
{
    public static class AnalyticsManager
    {

        /// <summary>
        /// Sends a custom event named by Category with a single Name parameter; calls with a null
        /// or empty Name are dropped.
        /// </summary>
        public static void CreateEvent(string Category, string Name)
        {
            if (string.IsNullOrEmpty(Name))
                return;

            UnityEngine.Analytics.Analytics.CustomEvent(Category, new System.Collections.Generic.Dictionary<string, object> { { "Name", Name } });
        }

        public static void Transaction(string productID, decimal amount, string currency)
        {
            UnityEngine.Analytics.Analytics.Transaction(productID, amount, currency);
        }

        public static void SetGender(Gender gender)
        {
            UnityEngine.Analytics.Analytics.SetUserGender(gender);
        }
        public static void SetUserBirthYear(int birthYear)
        {
            UnityEngine.Analytics.Analytics.SetUserBirthYear(birthYear);
        }


        public static void CreateScreen(string Name)
        {
            AnalyticsEvent.ScreenVisit(Name);
        }
    }
}
