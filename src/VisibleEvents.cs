/*
 * Passes a renderer's visibility changes to listeners set in the inspector: OnVisible gets true
 * when some camera starts seeing it and false when none does.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class VisibleEvent : UnityEvent<bool> { };


public class VisibleEvents : MonoBehaviour
{

    public  VisibleEvent    OnVisible;

    void OnBecameInvisible()
    {
        if (OnVisible != null)
            OnVisible.Invoke(false);
    }

    void OnBecameVisible()
    {
        if (OnVisible != null)
            OnVisible.Invoke(true);
    }

}
