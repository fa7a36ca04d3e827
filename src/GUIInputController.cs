/*
 * Shows or hides a named descendant of this object and returns it. A static Instance, set in
 * Awake, lets other code reach the component without holding a reference.
 */
using UnityEngine;

public class GUIInputController : MonoBehaviour
{
   
    private static GUIInputController instance;
    public static GUIInputController Instance => instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The lookup is done by FindDeepChild from this transform. When it finds nothing, the method
    /// changes nothing and returns null.
    /// </summary>
    public Transform TurnOffByName(string name)
    {
        Transform findChild = transform.FindDeepChild(name);
        if (findChild != null)
        {
            findChild.gameObject.SetActive(false);
            return findChild;
        }
        return null;
    }

    public Transform TurnOnByName(string name)
    {
        Transform findChild = transform.FindDeepChild(name);
        if (findChild != null)
        {
            findChild.gameObject.SetActive(true);
            return findChild;
        }
        return null;
    }
}
