/*
 * Pairs a store-specific product ID with its platform, for building per-store IDs.
 */
using System;
using UI;

namespace WelbeVel.IAP
{
    [Serializable]
    public class PlatformId 
    {
        public string Id;
        public Platform Platform;
    }
}
