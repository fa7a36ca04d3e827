/*
 * Tracks a countdown to a saved UTC end time in ticks: UpdateTime recomputes the remaining ticks,
 * floored at zero, and their fraction of MaxHours for UI bars.
 */
using System;
using WelbeVel.TimeTools;

namespace WelbeVel.Hub
{
    public class TimeInfo
    {
        public long RemainingTime { get; protected set; }    // Actual remaining time

        public double CheatMinutes = 0;

        public double NormalizedTime { get; protected set; } // Normalized Time for UI

        public double NormalizedTimeInvert // Normalized Time inverted , for UI
        {
            get
            {
                return -NormalizedTime + 1;
            }
        }

        public TimeSpan TimeSpan
        {
            get
            {
                return new TimeSpan(RemainingTime);
            }
        }

        public double MaxHours;
        public long SavedTime { get; protected set; }

        public TimeInfo(long savedTime, double maxHours)
        {
            MaxHours = maxHours;
            SavedTime = savedTime;
        }

        public void UpdateTime()
        {
            long savedTimeBuffer = SavedTime;

            // CheatMinutes shifts the current time used for the countdown.
            long CurrentTime = ProtectedTime.GetUTCTime().AddMinutes(CheatMinutes).Ticks;

            RemainingTime = Math.Max((savedTimeBuffer - CurrentTime), 0);

            // With MaxHours 24 and 6 hours left this is 0.25, and NormalizedTimeInvert is 0.75.
            NormalizedTime = RemainingTime / (double)TimeSpan.FromHours(MaxHours).Ticks;
        }
    }
}
