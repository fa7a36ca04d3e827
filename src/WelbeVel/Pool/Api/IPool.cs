/*
 * Concrete, serializable UnityEvent types for pool notifications. Instantiation and cleaning carry
 * no data, pop and push pass the affected item, and a debug state change passes the new flag.
 */
using UnityEngine;
using UnityEngine.Events;

namespace WelbeVel.Pool.Api
{
    [System.Serializable]
    public class OnInstantiatedEvent : UnityEvent { }

    [System.Serializable]
    public class OnCleanedEvent : UnityEvent { }

    [System.Serializable]
    public class OnPoppedEvent : UnityEvent<IPoolableItem> { }

    [System.Serializable]
    public class OnPushedEvent : UnityEvent<IPoolableItem> { }

    [System.Serializable]
    public class OnDebugStateChangedEvent : UnityEvent<bool> { }
}
