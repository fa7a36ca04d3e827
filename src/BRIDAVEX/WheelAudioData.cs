namespace BRIDAVEX
{
    /// <summary>
    /// Additional information that may alter per wheel sounds
    /// </summary>
    public class WheelAudioData
    {
        /// <summary>
        /// Per-wheel state kept between frames. Both fields start at zero.
        /// </summary>
        public float lastDownforce;
        public float lastWheelBumpTime = 0.0f;
    }
}
