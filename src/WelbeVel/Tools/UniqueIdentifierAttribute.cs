namespace WelbeVel.Tools
{
    using UnityEngine;

    /// <summary>
    /// Property attribute for a unique identifier
    /// </summary>
    public class UniqueIdentifierAttribute : PropertyAttribute { }
}
