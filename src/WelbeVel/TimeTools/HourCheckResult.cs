/*
 * Plain data holder that pairs a count of days passed with the time that was checked and whether
 * that check succeeded; its fields stay public and writable.
 */
using System;

namespace WelbeVel.TimeTools
{
    public class HourCheckResult
    {
        public HourCheckResult(int daysPassed, DateTime timeChecked, bool timeSuccesfullChecked)
        {
            DaysPassed = daysPassed;
            TimeChecked = timeChecked;
            TimeSuccesfullChecked = timeSuccesfullChecked;
        }

        public bool TimeSuccesfullChecked;
        public int DaysPassed;
        public DateTime TimeChecked;
    }
}
