/*
 * Serializable days, hours, minutes and seconds that Unity can store on a component, converted to
 * a TimeSpan when asked.
 */
using System;
using UnityEngine;

namespace WelbeVel.TimeHelper
{
    [Serializable]
    public class TimeInfo
    {
        public int Days;
        public int Hours;
        public int Minutes;
        public int Seconds;

        public TimeInfo(int days = 0, int hours = 0, int minutes = 0, int seconds = 0)
        {
            this.Days = days;
            this.Hours = hours;
            this.Minutes = minutes;
            this.Seconds = seconds;
        }

        public TimeSpan GetTimeSpan()
        {
            // TimeSpan normalises parts that overflow, so 25 hours becomes 1 day and 1 hour.
            return new TimeSpan(Days, Hours, Minutes, Seconds);
        }
    }
}
