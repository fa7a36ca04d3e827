/*
 * Integer range with float interpolation across it. With Min 2 and Max 6, Lerp(0.25) gives 3 and
 * LerpInvert(0.25) gives 5.
 */
using System;
using UnityEngine;

namespace WelbeVel.Tools
{
    [Serializable]
    public class MinMaxInt
    {
        public int Min;
        public int Max;

        public float Lerp(float t)
        {
            return Mathf.Lerp(Min, Max, t);
        }

        public float LerpInvert(float t)
        {
            return Mathf.Lerp(Max, Min, t);
        }

        /// <summary>
        /// Runs from Max to Min, not from Min to Max, taking the shorter way around 360 degrees.
        /// </summary>
        public float LerpAngle(float t)
        {
            return Mathf.LerpAngle(Max, Min, t);
        }
    }
}
