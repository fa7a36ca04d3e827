using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemChecker : MonoBehaviour {
    /// <summary>
    /// UI only receives input when an EventSystem is present; one is created only when none exists,
    /// so an existing one is never duplicated.
    /// </summary>
    private void Awake() {
        if (!FindObjectOfType<EventSystem>())
        {
            GameObject eventSystemGameObject = new GameObject("EventSystem");
            eventSystemGameObject.AddComponent<EventSystem>();

            StandaloneInputModule inputModule = eventSystemGameObject.AddComponent<StandaloneInputModule>();

            //For some reason input module sometimes gets disabled even when assigned manually
            inputModule.forceModuleActive = true;
        }
    }
}
