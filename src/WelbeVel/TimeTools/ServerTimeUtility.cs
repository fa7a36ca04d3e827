/*
 * Compares a server's time with the local UTC clock, caches the server time, and flags a gap of
 * more than _dayLimit whole days as tampering. GetServerTime asks the server only once the gap
 * since the last check exceeds _hourLimit whole hours; before that it returns the last
 * ServerTimeResult.
 */
using System;
using WelbeVel.Services.Impl;

namespace WelbeVel.TimeTools
{
    public class ServerTimeUtility
    {
        private const int DefaultDayLimit = 0;
        private const int DefaultHourLimit = 0;

        private DateTime _cachedServerTime;
        private DateTime _utcTime;

        private bool _tamperedWithTime;

        private ServerTimeResult _lastServerTimeResult;
        private DateTime _lastTimeChecked;

        private int _dayLimit;
        private int _hourLimit;

        public DateTime CachedServerTime
        {
            get { return _cachedServerTime; }
        }

        public bool IsTamperedWithTime
        {
            get { return _tamperedWithTime; }
        }

        public ServerTimeResult LastServerTimeResult
        {
            get { return _lastServerTimeResult; }
        }

        public void GetServerTime(Action<ServerTimeResult> callback)
        {
            if (IsAllowedToCheck())
            {
                CheckServerTime(callback);
            }
            else
            {
                SendCallback(callback, _lastServerTimeResult);
            }
        }

        private void CheckServerTime(Action<ServerTimeResult> callback)
        {
            var succesState = false;

            using (ServerTimeChecker timeChecker = new ServerTimeChecker())
                timeChecker.GetServerTime((time, succes) =>
                {
                    succesState = succes;
                    // On failure the previously cached server time is kept.
                    if (succes)
                        _cachedServerTime = time;
                    
                    _utcTime = DateTime.UtcNow;
                    
                    bool hasForDays = Math.Abs(GetDays(time, _utcTime)) > _dayLimit;
                    
                    // Only a successful reply can flag tampering. With _dayLimit at 0, a 23-hour
                    // gap gives 0 days and passes, while a 30-hour gap gives 1 day and is flagged.
                    _tamperedWithTime = hasForDays && succes;
                    _lastTimeChecked = _utcTime;
                });

            // The result is built from the fields after GetServerTime returns, so it reflects this
            // check only if the checker ran the lambda before returning.
            _lastServerTimeResult = new ServerTimeResult(_cachedServerTime, succesState, _utcTime, _tamperedWithTime);
            SendCallback(callback, _lastServerTimeResult);
        }

        private void SendCallback(Action<ServerTimeResult> callback, ServerTimeResult result)
        {
            if (callback != null)
                callback(result);
        }

        private TimeSpan GetDifference(DateTime first, DateTime second)
        {
            return first - second;
        }

        private int GetDays(DateTime first, DateTime second)
        {
            return GetDifference(first, second).Days;
        }

        private int GetHours(DateTime first, DateTime second)
        {
            return (int)GetDifference(first, second).TotalHours;
        }

        private bool IsAllowedToCheck()
        {
            // MinValue means no check has completed yet, so the first call always asks the server.
            if (_lastTimeChecked == DateTime.MinValue) return true;
            // GetHours uses the total whole hours of the gap, so a gap of 25 hours gives 25 and
            // an exact 24 hours gives 24.
            var hours = GetHours(_lastTimeChecked, DateTime.UtcNow);
            // With _hourLimit at 0, a 59-minute gap gives 0 and reuses the last result, while a
            // full hour allows a new check.
            return Math.Abs(hours) > _hourLimit;
        }
    }
}
