// Stand-in for I2 Localization: terms translated from tables a test or host fills, the term itself when untranslated.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    public static class LocalizationManager
    {
        static readonly Dictionary<string, Dictionary<string, string>> sources = new Dictionary<string, Dictionary<string, string>>();
        static string language = "English";

        public static event OnLocalizeCallback OnLocalizeEvent;

        static LocalizationManager() => UnityStandIn.Runner.OnReset += () => { sources.Clear(); language = "English"; OnLocalizeEvent = null; };

        public static string CurrentLanguage
        {
            get => language;
            set { if (language == value) return; language = value; OnLocalizeEvent?.Invoke(); }
        }

        public static void AddTranslation(string term, string text, string lang = "English")
        {
            if (!sources.TryGetValue(lang, out var table)) sources[lang] = table = new Dictionary<string, string>();
            table[term] = text;
        }

        public static string GetTranslation(string term) =>
            term != null && sources.TryGetValue(language, out var table) && table.TryGetValue(term, out string text) ? text : term ?? "";
    }

    public static class ScriptLocalization
    {
        public static string Get(string term) => LocalizationManager.GetTranslation(term);
    }

    // Puts its term's translation into the Text beside it when enabled and on every language change, then raises LocalizeEvent.
    public class Localize : MonoBehaviour
    {
        public string Term;
        public UnityEngine.Events.UnityEvent LocalizeEvent = new UnityEngine.Events.UnityEvent();

        void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();
        }

        void OnDisable() => LocalizationManager.OnLocalizeEvent -= OnLocalize;

        /// <summary>
        /// Only a UI Text on the same object gets the translation, whereas I2's Localize also
        /// drives other targets such as TextMeshPro texts and images.
        /// </summary>
        public void OnLocalize()
        {
            var text = GetComponent<UnityEngine.UI.Text>();
            if (text != null) text.text = ScriptLocalization.Get(Term);
            LocalizeEvent.Invoke();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TermsPopupAttribute : PropertyAttribute { }
}
