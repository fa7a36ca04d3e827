using System;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    /// <summary>
    /// A caption and its expression, e.g. "{CurrentName} {Current}/{Total}".
    /// </summary>
    [Serializable]
    public class PageExpressionInfo
    {
        public Text PageText;
        public string PageExpression;
    }
}
