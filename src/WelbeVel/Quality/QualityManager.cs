using UnityEngine;
using System;
using WelbeVel.Serialize;

namespace WelbeVel.Quality
{
    /// <summary>
    /// Keeps the quality choices in PlayerPrefs as XML under the key "QualityData" and pushes them
    /// into QualitySettings.
    /// </summary>
    public class QualityManager : Singleton<QualityManager>
    {
        [Serializable]
        public class QualityData
        {
            public int AntiAliasing;
            public int TextureQuality;
        }

        protected QualityData qualityData;

        public static int AntiAliasing
        {
            get
            {
                // Lazy load lets the static accessors work before Start has run.
                Instance.LoadIfNotLoaded();

                return Instance.qualityData.AntiAliasing;
            }

            set
            {
                Instance.LoadIfNotLoaded();

                Instance.qualityData.AntiAliasing = value;
                // Slider steps map to MSAA sample counts: 0 gives 0, 1 gives 2, 2 gives 4, 3 gives
                // 9, so step 1 is special-cased to avoid a count of 1.
                QualitySettings.antiAliasing = value != 1
                    ? value * value
                    : 2;
            }
        }

        public static int TextureQuality
        {
            get
            {
                Instance.LoadIfNotLoaded();

                return Instance.qualityData.TextureQuality;
            }
            set
            {
                Instance.LoadIfNotLoaded();

                Instance.qualityData.TextureQuality = value;
                QualitySettings.masterTextureLimit = value;
            }
        }

        void Start()
        {
            Load();
        }

        public static void Save()
        {
            if(Instance.qualityData != null)
            {
                PlayerPrefs.SetString("QualityData", Instance.qualityData.XmlSerializeToString());
                PlayerPrefs.Save();
            }
        }

        public static void Load()
        {
            // Missing or unreadable prefs fall back to a fresh QualityData with both fields zero.
            Instance.qualityData = PlayerPrefs.GetString("QualityData").XmlDeserializeFromString<QualityData>() ?? new QualityData();

            // The stored slider step is applied directly here, not through the squaring mapping
            // the setter uses.
            QualitySettings.antiAliasing = Instance.qualityData.AntiAliasing;
            QualitySettings.masterTextureLimit = Instance.qualityData.TextureQuality;
        }

        protected void LoadIfNotLoaded()
        {
            if(qualityData == null)
            {
                Load();
            }
        }
    }
}
