/*
 * Per-field switches for DefaultProduct; each defaults to true, so store-localized values are used
 * unless unticked.
 */
using System;

namespace WelbeVel.IAP.Products
{
    [Serializable]
    public class LocalizationSettings
    {
        public bool UseLocalizedTitel = true;
        public bool UseLocalizedPrice = true;
        public bool UseLocalizedDescription = true;
    }
}
