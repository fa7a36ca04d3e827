using System;

namespace WelbeVel.TimeTools
{
    /// <summary>
    /// For storing time events
    /// </summary>
    public static class TimeEvents
    {
        /// <summary>
        /// Invokes when an hour passed
        /// </summary>
        public static Action<int> OnHourPassed;

        /// <summary>
        /// Invokes when a minute passed
        /// </summary>
        public static Action<int> OnMinutePassed;

        /// <summary>
        /// Invokes when a second passed
        /// </summary>
        public static Action<int> OnSecondPassed;

        /// <summary>
        /// Invoked when time check has detected cheating
        /// </summary>
        public static Action OnCheatDetected;

        /// <summary>
        /// Gets the result of the last hour check
        /// </summary>
        private static HourCheckResult _lastHourCheck;

        /// <summary>
        /// Gets the time in utc
        /// </summary>
        public static DateTime CurrentUTCTime;

        /// <summary>
        /// Invoked when a new UTC-Timecheck has succeeded
        /// </summary>
        public static Action<HourCheckResult> OnCheckResult;

        /// <summary>
        /// Gets an Hour Check result
        /// </summary>
        public static HourCheckResult GetLastTimeCheck()
        {
            // Until the first UpdateTime, callers get a zero-day, unsuccessful result with a
            // default time instead of null.
            if (_lastHourCheck != null) return _lastHourCheck;
            return new HourCheckResult(0, default(DateTime), false);
        }

        /// <summary>
        /// Assigned by the internal time checker. Until it is set, ForceTimeCheck does nothing.
        /// </summary>
        internal static Action _forceTimeCheck;

        /// <summary>
        /// Forces Time Check
        /// </summary>
        public static void ForceTimeCheck()
        {
            if (_forceTimeCheck != null)
                _forceTimeCheck();
        }

        #region INTERNAL INVOKES

        internal static void MinutePassed(int minutes)
        {
            if (OnMinutePassed != null)
                OnMinutePassed(minutes);
        }

        internal static void HourPassed(int hours)
        {
            if (OnHourPassed != null)
                OnHourPassed(hours);
        }

        internal static void SecondPassed(int seconds)
        {
            if (OnSecondPassed != null)
                OnSecondPassed(seconds);
        }

        internal static void UpdateTime(int days, DateTime timeChecked, bool succesFullChecked)
        {
            _lastHourCheck = new HourCheckResult(days, timeChecked, succesFullChecked);

            if (OnCheckResult != null)
                OnCheckResult(_lastHourCheck);
        }

        internal static void CheatedDetected()
        {
            if (OnCheatDetected != null)
                OnCheatDetected();
        }

        #endregion
    }
}
