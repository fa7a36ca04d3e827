/*
 * Counts elapsed time from the deltas it is given and raises second, minute and hour callbacks as
 * the counters roll over. Each pass of UpdateTimer's loop adds one delta. A caller that creates
 * the enumerator and calls MoveNext once per frame therefore advances the timer by one step per
 * frame, because all counting lives in the fields and not in the enumerator. The loop runs only
 * while SetEnabled(true) is in force. AutoCorrectTime stops the tick counters from falling behind
 * the summed delta.
 */
using System;
using System.Collections;

namespace WelbeVel.TimeTools
{

    [Serializable]
    public class InternalTimer
    {
        private const int SecondsInMinute = 60;
        private const int MinutesInHour = 60;
        private const float TimeCorrectionThreshold = 1.5f;

        /// <summary>
        /// Sum of every delta since creation; AutoCorrectTime compares the counters below against
        /// it.
        /// </summary>
        private float _timeElapsed;
        public float TimeElapsedInSeconds { get { return _timeElapsed; } }

        private bool _isEnabled;

        private TimeSpan _timeSpan;

        public TimeSpan TimeElapsed { get { return _timeSpan; } }

        /// <summary>
        /// Fraction toward the next whole second. It is reset to 0, not reduced by 1, when a second
        /// is counted, so any overshoot past 1 is dropped here and picked up later by
        /// AutoCorrectTime.
        /// </summary>
        private float _elapsed;
        private int _seconds;

        private int _minutes;
        private int _hours;

        public Action<int> OnSecondsPassed;
        public Action<int> OnMinutesPassed;
        public Action<int> OnHourPassed;

        public void SetEnabled(bool isEnabled)
        {
            _isEnabled = isEnabled;
        }

        public IEnumerator UpdateTimer(float delta)
        {
            while (_isEnabled)
            {
                _timeElapsed += delta;

                _elapsed += delta;

                // Only whole seconds are kept: 61.9 elapsed gives 00:01:01.
                _timeSpan = new TimeSpan(0, 0, (int)_timeElapsed);

                AutoCorrectTime();

                if (_elapsed >= 1)
                {

                    _elapsed = 0;
                    _seconds++;

                    if (OnSecondsPassed != null)
                        OnSecondsPassed.Invoke(_seconds);
                }

                // Rollovers are checked in the order seconds, minutes, hours within one pass, so a
                // single pass can fire all three callbacks.
                if (_seconds >= SecondsInMinute)
                {
                    _seconds = 0;
                    _minutes++;

                    if (OnMinutesPassed != null)
                        OnMinutesPassed.Invoke(_minutes);
                }

                if (_minutes >= MinutesInHour)
                {
                    _minutes = 0;
                    _hours++;

                    if (OnHourPassed != null)
                        OnHourPassed.Invoke(_hours);
                }

                yield return _timeElapsed;
            }
        }

        /// <summary>
        /// Will auto correct the time difference if there is any
        /// </summary>
        private void AutoCorrectTime()
        {
            // Converts the counters back to seconds. Example: 0 h, 1 min, 3 s gives 63; with
            // _timeElapsed at 65.8 the difference 2.8 exceeds 1.5, so 2 seconds are added and the
            // 0.8 remainder waits for a later pass. Differences of 1.5 or less are left to the
            // normal per-second count.
            float seconds = (_hours * MinutesInHour + _minutes) * SecondsInMinute + _seconds;

            float difference = _timeElapsed- seconds ;

            if (difference > TimeCorrectionThreshold)
                _seconds += (int)difference;
        }
    }
}
