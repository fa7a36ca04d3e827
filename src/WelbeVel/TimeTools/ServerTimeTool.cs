/*
 * Tracks UTC time from a singleton MonoBehaviour and decides, by comparing the device clock with a
 * saved last-seen time and with the server, whether whole days have passed or the device clock was
 * altered. Every frame, Update steps an InternalTimer whose second, minute and hour callbacks are
 * forwarded to TimeEvents. Update also publishes the last confirmed time plus the unscaled seconds
 * since then as TimeEvents.CurrentUTCTime. CheckDifference runs at Start, whenever
 * TimeEvents._forceTimeCheck is raised, and whenever the counted minutes reach the recheck frame;
 * it reports results through TimeEvents.UpdateTime. The last accepted device time is persisted
 * under a SecurePlayerPrefs key.
 */
using System;
using UnityEngine;
using WelbeVel.Services;

namespace WelbeVel.TimeTools
{
    public class ServerTimeTool : Singleton<ServerTimeTool>
    {
        /// <summary>
        /// Recheck interval set in the Inspector; Amount counts minutes or whole hours, depending
        /// on FrameType.
        /// </summary>
        [Serializable]
        public class TimeFrame
        {
            public enum Type
            {
                Minutes,
                Hours
            }

            /// <summary>
            /// With the defaults (Minutes, 0) this sets Amount to 10. Awake validates again once
            /// the serialized values are in place.
            /// </summary>
            public TimeFrame()
            {
                Validate();
            }

            //Minimum
            public const int MinutesMinimum = 10;
            public const int HoursMinimum = 1;

            public Type FrameType;
            public int Amount;

            public void Validate()
            {
                // The test uses <=, so a value equal to the minimum is rewritten unchanged and
                // anything lower is raised: Minutes 5 becomes 10, and Hours 0 becomes 1.
                if(FrameType == Type.Minutes && Amount <= MinutesMinimum)
                    Amount = MinutesMinimum;

                if (FrameType == Type.Hours && Amount <= HoursMinimum)
                    Amount = HoursMinimum;
            }

        }

        private const string LocalTimeSaveKey = "Local_Time";

        private const int OneDay = 1;
        private const int MinutesInHour = 60;

        [SerializeField]
        private TimeFrame _timeRecheck;

        //The data
        private DateTime _serverTime;
        /// <summary>
        /// Device UTC time at which the last day transition was accepted. default(DateTime) means
        /// nothing has been saved, and CheckDifference treats that as a first run.
        /// </summary>
        private DateTime _localTime;
        private bool _tamperedWithTime;

        //Checker
        private ServerTimeUtility _timeUtility = new ServerTimeUtility();
        private InternalTimer _timer = new InternalTimer();

        //Timers
        private int _minutesSindsLastRecheck;

        /// <summary>
        /// Unscaled seconds since the last successful UpdateTime. It is added to _serverTime each
        /// frame to give the published current time.
        /// </summary>
        private double timeCounter = 0;
        private DateTime _timeUpdate;

        protected override void Awake()
        {
            base.Awake();

            Load();

            if(_timeRecheck != null)
            {
                _timeRecheck.Validate();
            }

            // These handlers are removed again in OnDestroy. The timer counts only after
            // SetEnabled(true) runs.
            _timer.OnMinutesPassed += MinutesPassed;         //register to listen
            _timer.OnHourPassed += HourPassed;         //register to listen
            _timer.OnSecondsPassed += SecondsPassed;         //register to listen
            _timer.SetEnabled(true);
        }

        private void OnEnable()
        {
            // While this component is enabled, raising TimeEvents._forceTimeCheck runs
            // CheckDifference.
            TimeEvents._forceTimeCheck += CheckDifference;
        }

        private void OnDisable()
        {
            TimeEvents._forceTimeCheck -= CheckDifference;
        }

        private void Start()
        {
            CheckDifference();
        }

        private void OnDestroy()
        {
            _timer.OnMinutesPassed -= MinutesPassed;         //un register to listen
            _timer.OnHourPassed -= HourPassed;         //un register to listen
            _timer.OnSecondsPassed -= SecondsPassed;         //un register to listen
        }

        private void Update()
        {
            // Each frame creates a new enumerator and runs one pass of its loop; the timer's state
            // lives in its fields, so the counting carries over between frames.
            _timer.UpdateTimer(Time.unscaledDeltaTime).MoveNext();

            timeCounter += Time.unscaledDeltaTime;

            _timeUpdate = _serverTime.AddSeconds(timeCounter);
            TimeEvents.CurrentUTCTime = _timeUpdate;
        }

        internal void CheckDifference()
        {
            // dayDifference counts whole days only: a saved reference of day 1 12:00 and a current
            // time of day 3 11:00 give 1.
            DateTime old = _localTime;
            DateTime timeNow = GetLocalTime();
            int dayDifference = (timeNow - old).Days;

            // First run with nothing saved: the current device time is reported as a successful
            // check with 0 days and becomes the saved reference.
            if (old == default(DateTime))
            {
                UpdateTime(default(int), timeNow, true);

                _minutesSindsLastRecheck = 0;
                _localTime = timeNow;
                Save();

                return;
            }

            // Less than a day since the reference: success is reported with the device time, but
            // _localTime is left unchanged, so days keep adding up from the saved reference.
            if (dayDifference < OneDay)
            {
                UpdateTime(0, timeNow, true);
                _minutesSindsLastRecheck = 0;
            }

            if (dayDifference >= OneDay)
            {
                // A day or more on the device clock needs the server to confirm it.
                DateTime serverTime = GetServerTime();
                TimeSpan timespan = serverTime - old;
                int serverDayDifference = timespan.Days;

                //internet is on
                //Server says under a day passed: the device clock was moved forward
                if (serverTime != default(DateTime) && serverDayDifference < OneDay)
                {
                    // Example: reference day 1 12:00, device day 3 12:00 and server day 1 20:00
                    // give serverDayDifference 0. The server time is reported and the saved
                    // reference stays untouched.
                    UpdateTime(timespan.Days, serverTime, true);
                    _tamperedWithTime = true;
                    _minutesSindsLastRecheck = 0;
                    return;
                }

                //No response from server
                if (serverTime == default(DateTime))
                {
                    // Falls back to the device day count but marks the check as failed, so
                    // UpdateTime leaves _serverTime and timeCounter alone.
                    UpdateTime(dayDifference, timeNow, false);
                    _minutesSindsLastRecheck = 0;
                    return;
                }

                //Only if there where more than a days difference
                if (serverDayDifference >= OneDay)
                {
                    //day transition
                    if (dayDifference == serverDayDifference)
                    {
                        // Both clocks agree on the day count, for example both 2 days after the
                        // reference. The days are reported with the device time, and the device
                        // time becomes the new reference.
                        UpdateTime(timespan.Days, timeNow, true);
                        _tamperedWithTime = false;
                        _localTime = timeNow;
                        Save();
                    }

                    //Tampered with Time
                    if (dayDifference != serverDayDifference)
                    {
                        // Both report at least a day but disagree, for example device 3 and server
                        // 2. Only the flag is set: nothing is reported and the reference stays.
                        _tamperedWithTime = true;
                    }
                }
            }

            _minutesSindsLastRecheck = 0;
        }

        private DateTime GetServerTime()
        {
            // Returns whatever timeToReturn holds when GetServerTime returns. That is the server
            // time if the callback has already run, and otherwise default(DateTime), which
            // CheckDifference reads as no response.
            DateTime timeToReturn = default(DateTime);

            _timeUtility.GetServerTime((result) =>
            {
                timeToReturn = result.ServerTime;
                _tamperedWithTime = result.TamperedWithTime;
            });

            return timeToReturn;
        }

        private void UpdateTime(int days, DateTime timeChecked, bool succesFullChecked)
        {
            // Only a successful check moves the published clock: it restarts from timeChecked, and
            // timeCounter counts forward from there.
            if(succesFullChecked)
            {
                timeCounter = 0;
                _serverTime = timeChecked;
                TimeEvents.CurrentUTCTime = _serverTime;
            }

            TimeEvents.UpdateTime( days, timeChecked, succesFullChecked);
        }

        private DateTime GetLocalTime()
        {
            return DateTime.UtcNow;
        }

        private void Load()
        {
            // A missing or unparsable string leaves _localTime at default(DateTime), as TryParse
            // sets on failure. Save and TryParse both use the current culture's date format.
            DateTime.TryParse(SecurePlayerPrefs.GetString(LocalTimeSaveKey, string.Empty), out _localTime);
        }

        private void Save()
        {
            SecurePlayerPrefs.SetString(LocalTimeSaveKey, _localTime.ToString());
        }

        private void MinutesPassed(int minutes)
        {
            TimeEvents.MinutePassed(minutes);
            _minutesSindsLastRecheck++;

            CheckForRecheck();
        }

        private void HourPassed(int hour)
        {
            TimeEvents.HourPassed(hour);
        }

        private void SecondsPassed(int seconds)
        {
            TimeEvents.SecondPassed(seconds);
        }

        private void CheckForRecheck()
        {
            // Minutes frame: a recheck runs when the count reaches Amount. The Hours frame uses
            // integer division, so Amount 2 needs 120 counted minutes.
            if (_timeRecheck.FrameType == TimeFrame.Type.Minutes && _minutesSindsLastRecheck >= _timeRecheck.Amount)
            {
                CheckDifference();
            }

            if (_timeRecheck.FrameType == TimeFrame.Type.Hours && (_minutesSindsLastRecheck / MinutesInHour) >= _timeRecheck.Amount)
            {
                CheckDifference();
            }
        }
    }
}
