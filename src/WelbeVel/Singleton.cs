using UnityEngine;

namespace WelbeVel
{
    /// <summary>
    /// A MonoBehaviour that exists once. Awake sets Instance and calls Ini; a second copy destroys
    /// its GameObject instead. Reading Instance before Awake, or after the instance was destroyed,
    /// looks the component up in the loaded scenes.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                // A destroyed instance compares equal to null, so it is never returned.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
                return;
            }

            _instance = this as T;
            Ini();
        }

        protected virtual void Ini()
        {
        }
    }
}
