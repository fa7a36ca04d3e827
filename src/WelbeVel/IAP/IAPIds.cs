/*
 * Serializable pairing of one global product id with its per-platform ids; the parameterless
 * constructor leaves both fields null for serializers.
 */
using System;

namespace WelbeVel.IAP
{
    [Serializable]
    public class IAPIds
    {
        public string GlobalId;

        public PlatformId[] PlatformIds;

        public IAPIds(string globalId, PlatformId[] platformIds)
        {
            GlobalId = globalId;
            PlatformIds = platformIds;
        }

        public IAPIds()
        {

        }

        /// <summary>
        /// Returns Platform.Android in every case.
        /// </summary>
        public static Platform GetPlatform()
        {

            return Platform.Android;
        }
    }
}
