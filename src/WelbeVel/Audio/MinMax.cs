/*
 * Serializable range with an on/off flag; it starts disabled, with Min 0 and Max 1.
 */
using System;

namespace WelbeVel.Audio
{
    [Serializable]
    public class MinMax
    {
        public bool Enable;
        public float Min;
        public float Max = 1;
        public MinMax()
        {
            Enable = false;
        }
    }
}
