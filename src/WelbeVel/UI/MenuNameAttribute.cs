using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// Marks a string field that holds a MenuManager menu name; only an editor drawer reads it.
    /// </summary>
    public class MenuNameAttribute : PropertyAttribute
    {
    }
}
