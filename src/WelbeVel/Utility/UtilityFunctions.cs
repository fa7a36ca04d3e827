using System.Globalization;
using UnityEngine;

namespace WelbeVel.Utility
{
    public static class UtilityFunctions
    {
        public static void SetLayerRecursively(this GameObject go, int layer)
        {
            go.layer = layer;
            foreach (Transform child in go.transform)
            {
                SetLayerRecursively(child.gameObject, layer);
            }
        }

        /// <summary>
        /// Objects already on secondLayer (e.g. the wheels) keep it; everything else gets layer.
        /// </summary>
        public static void SetLayerRecursively(this GameObject go, int layer, int secondLayer)
        {
            if (go.layer != secondLayer)
            {
                go.layer = layer;
            }
            foreach (Transform child in go.transform)
            {
                SetLayerRecursively(child.gameObject, layer, secondLayer);
            }
        }

        /// <summary>
        /// Groups thousands, e.g. 12500 gives "12,500".
        /// </summary>
        public static string ConvertToMoney(int amount)
        {
            return amount.ToString("N0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Loads the asset at a Resources path. A name picks the sub-asset of that name, such as one
        /// sprite of a sheet; without a match the asset at the path itself is returned.
        /// </summary>
        public static T GetAsset<T>(string path, string name) where T : Object
        {
            if (!string.IsNullOrEmpty(name))
            {
                foreach (Object asset in Resources.LoadAll(path, typeof(T)))
                {
                    if (asset.name == name)
                    {
                        return (T)asset;
                    }
                }
            }

            T result = Resources.Load(path, typeof(T)) as T;
            if (result == null)
            {
                Debug.LogWarning("Unable to find asset: " + path);
            }
            return result;
        }

        public static void ResetLocalTransform(RectTransform t)
        {
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }
    }
}
