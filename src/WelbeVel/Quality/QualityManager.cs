/*
 * Singleton that keeps the player's anti-aliasing step and texture limit, applies them to Unity's
 * QualitySettings and stores them in PlayerPrefs as XML. Every static accessor loads the data on
 * first use, so values can be read or set before Start runs. The setters don't persist anything,
 * so Save must be called to keep changes across sessions.
 */
using UnityEngine;
using System;
using WelbeVel.Serialize;

namespace WelbeVel.Quality
{
    public class QualityManager : Singleton<QualityManager>
    {
        [Serializable]
        public class QualityData
        {
            /// <summary>
            /// Stores the slider step, not a sample count; the setter converts it.
            /// </summary>
            public int AntiAliasing;
            public int TextureQuality;
        }

        /// <summary>
        /// Null until the first Load.
        /// </summary>
        protected QualityData qualityData;

        public static int AntiAliasing
        {
            get
            {
                Instance.LoadIfNotLoaded();

                return Instance.qualityData.AntiAliasing;
            }

            set
            {
                Instance.LoadIfNotLoaded();

                Instance.qualityData.AntiAliasing = value;
                // Slider steps map to MSAA sample counts: 0 gives 0, 1 gives 2, 2 gives 4, 3 gives
                // 8.
                QualitySettings.antiAliasing = value != 0
                    ? 1 << value
                    : 0;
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
                // Unity's texture limit: 0 uses full-size textures, and each step above that
                // halves their resolution.
                QualitySettings.masterTextureLimit = value;
            }
        }

        /// <summary>
        /// Reloads from PlayerPrefs, replacing any values that were set through the accessors
        /// earlier and not saved.
        /// </summary>
        void Start()
        {
            Load();
        }

        public static void Save()
        {
            if(Instance.qualityData != null)
            {
                // If serialization fails, an empty string is stored, and Load later reads that as
                // no data.
                PlayerPrefs.SetString("QualityData", Instance.qualityData.XmlSerializeToString());
                PlayerPrefs.Save();
            }
        }

        public static void Load()
        {
            // A missing or unreadable entry makes deserialization return null, so the defaults of
            // 0 and 0 are used.
            Instance.qualityData = PlayerPrefs.GetString("QualityData").XmlDeserializeFromString<QualityData>() ?? new QualityData();

            // The stored slider step is applied through the setter's mapping.
            AntiAliasing = Instance.qualityData.AntiAliasing;
            QualitySettings.masterTextureLimit = Instance.qualityData.TextureQuality;
        }

        protected void LoadIfNotLoaded()
        {
            // Load assigns qualityData before it calls the AntiAliasing setter, and that setter
            // calls this method again, so this check stops the recursion.
            if(qualityData == null)
            {
                Load();
            }
        }
    }
}
