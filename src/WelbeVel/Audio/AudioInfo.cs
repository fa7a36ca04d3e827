/*
 * ScriptableObject asset that groups sound clip settings by SoundType and returns the entries
 * matching an id. SoundTypeList is the serialized pairing of one type with its entries.
 */
using System;
using System.Collections.Generic;

namespace WelbeVel.Audio
{
    public class AudioInfo : UnityEngine.ScriptableObject
    {
        public SoundTypeList[] soundTypeList;
        /// <summary>
        /// When no list array was serialized, builds one empty entry per SoundType name, giving the
        /// i-th entry the enum value i.
        /// </summary>
        AudioInfo()
        {
            if (soundTypeList == null)
            {
                string[] names = Enum.GetNames(typeof(SoundType));
                Array.Resize(ref soundTypeList, names.Length);

                for (int i = 0; i < names.Length; i++)
                {

                
                    SoundTypeList s = new SoundTypeList
                    {
                        SoundType = (SoundType)i,
                    };

                    soundTypeList[i] = s;
                }
            }
        }

        /// <summary>
        /// Returns every entry whose id equals id from the first list for soundType, in stored
        /// order. The result is a new list, empty rather than null when nothing matches.
        /// </summary>
        public List<SoundIdSettings> GetAudioSettings(string id, SoundType soundType)
        {


            List<SoundIdSettings> t = new List<SoundIdSettings>();

            SoundTypeList list = Array.Find(soundTypeList, (s) => s.SoundType == soundType);
            if (list == null)
                return t;

            if (list.AudioSettings == null)
                return t;

            foreach (SoundIdSettings item in list.AudioSettings)
            {
                if (item.id == id)
                    t.Add(item);
                
            }
            
            return t;
        }
    }

     [Serializable]
    public class SoundTypeList
    {
        public SoundType SoundType;
        public SoundIdSettings[] AudioSettings;

    }
}
