namespace WelbeVel.Tools
{
    using UnityEngine;

    /// <summary>
    /// Shows the position handler graph with this field 
    /// </summary>
    public class Vector3PositionAttribute : PropertyAttribute { }
}
