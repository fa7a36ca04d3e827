/*
 * Keeps a running UTC clock that prefers server time over the device clock, together with a total
 * play time that persists across sessions. Ini loads the saved state and starts two real-time
 * coroutines. AddSecond advances _currentTime and _counter once per second. UpdateTime calls
 * LoadServerTime at intervals, and LoadServerTime asks ServerTimeChecker for the time only when
 * more than 60 seconds have been counted or the call is forced. A successful answer resets the
 * clock to server time plus a device offset fixed at the first success. Saving writes the state as
 * XML through SecurePlayerPrefs, and the static accessors go through Instance, loading state on
 * first use.
 */
using System;
using System.Collections;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.Services.Impl;

namespace WelbeVel.TimeTools
{
    public class ProtectedTime : Singleton<ProtectedTime>
    {

        /// <summary>
        /// Persisted state. Time holds the DateTime ticks of the last known clock value, and
        /// TimeOffset holds the device lead in ticks, fixed at the first successful server answer.
        /// </summary>
        [Serializable]
        public class TimeProtectorData
        {
            public long TotalPlayTime;
            public bool HasServerTime;
            public long Time;
            public long TimeOffset;
        }

        public double CheatTime;

        /// <summary>
        /// Wait between server polls in real seconds: 3 minutes while no answer has arrived or the
        /// last one failed, 10 minutes after a success.
        /// </summary>
        protected const float NoServerTimeDelay = 180;
        protected const float ServerTimeDelay = 600;

        protected float UpdateTimeDelaySecs = NoServerTimeDelay;

        protected bool _hasServerTime;
        protected DateTime _serverTime;
        protected DateTime _currentTime;

        protected int _counter;

        protected long _totalPlayTime;
        protected ServerTimeChecker _serverTimeChecker = new ServerTimeChecker();

        protected TimeProtectorData _timeProtectorData;

        /// <summary>
        /// Returns the running clock, not DateTime.UtcNow. The first call loads the saved state,
        /// and that load also forces a server request.
        /// </summary>
        public static DateTime GetUTCTime()
        {
            Instance.Load();
            return Instance._currentTime;
        }

        public static long GetPlayTime()
        {
            // The saved total plus Time.time, which counts only this session and is scaled time,
            // so it stops while timeScale is 0.
            return Instance._totalPlayTime + (long)Time.time;
        }

        /// <summary>
        /// True once any server answer has succeeded, because the flag is saved and no shown code
        /// clears it.
        /// </summary>
        public static bool IsTimeValid()
        {
            Instance.Load();
            return Instance._timeProtectorData.HasServerTime;
        }

        public static void ForceTimeUpdate()
        {
            Instance.LoadServerTime(true);
        }

        /// <summary>
        /// Loads only once: later calls find _timeProtectorData already set and do nothing. When
        /// deserialization gives null, a fresh record seeded with the current device time is
        /// created and stored at once.
        /// </summary>
        protected void Load()
        {
            if (_timeProtectorData == null)
            {
                _timeProtectorData = SerializeToString.XmlDeserializeFromString<TimeProtectorData>(SecurePlayerPrefs.GetString("ProtectorTimeData", string.Empty));

                if (_timeProtectorData == null)
                {
                    _timeProtectorData = new TimeProtectorData();
                    _timeProtectorData.Time = DateTime.UtcNow.Ticks;
                    SecurePlayerPrefs.SetString("ProtectorTimeData", SerializeToString.XmlSerializeToString(_timeProtectorData));
                }


                // The clock resumes from the saved value, so time spent offline between sessions
                // is not counted until a server answer or the device-time fallback replaces it.
                _currentTime = new DateTime(_timeProtectorData.Time);
                _totalPlayTime = _timeProtectorData.TotalPlayTime;

                LoadServerTime(true);
            }
        }

        /// <summary>
        /// _totalPlayTime itself keeps the value loaded at start. Each save therefore stores the
        /// loaded total plus this session's Time.time, and repeated saves never add the session
        /// twice.
        /// </summary>
        protected void Save()
        {
            if (_timeProtectorData != null)
            {
                _timeProtectorData.Time = _currentTime.Ticks;
                _timeProtectorData.TotalPlayTime = _totalPlayTime + (long)Time.time;
            }

            SecurePlayerPrefs.SetString("ProtectorTimeData", SerializeToString.XmlSerializeToString(_timeProtectorData));
        }

        protected override void Ini()
        {
            Load();

            // Coroutines are started by name, so these strings must match the method names
            // exactly.
            StartCoroutine("AddSecond");
            StartCoroutine("UpdateTime");
        }

        IEnumerator UpdateTime()
        {
            while (true)
            {
                // The wait is in real time, so polling goes on while timeScale is 0. The delay is
                // read again on every loop, which picks up changes made by LoadServerTime.
                yield return new WaitForSecondsRealtime(UpdateTimeDelaySecs);

                LoadServerTime();
            }
        }

        IEnumerator AddSecond()
        {
            while (true)
            {
                yield return new WaitForSecondsRealtime(1);

                // Counts real seconds between requests, so that LoadServerTime can skip unforced
                // requests made less than a minute apart.
                _currentTime = _currentTime.AddSeconds(1);
                _counter++;
            }
        }

        protected void LoadServerTime(bool forceUpdate = false)
        {
            // Unforced calls, from the poll loop or from regaining focus, get through only after
            // at least 61 counted seconds.
            if (_counter > 60 || forceUpdate)
            {

                _serverTimeChecker.GetServerTime((result, succeed) =>
                {
                    if (succeed == true)
                    {
                        // Read before it is set, so the offset below is computed on the first
                        // success only and kept for every later answer.
                        bool hadServerTime = _timeProtectorData.HasServerTime;

                        _timeProtectorData.HasServerTime = true;
                        _timeProtectorData.Time = result.Ticks;

                        DateTime serverDay = new DateTime(result.Ticks);
                        if (hadServerTime == false)
                        {
                            // Keeps the device's lead less whole days, within half a day either
                            // way. Example: server 10:00:00 and device 10:05:00 give an offset of
                            // +5 minutes, also across midnight, which is fixed once and applied to
                            // every later server time.
                            TimeSpan lead = DateTime.UtcNow - serverDay;
                            _timeProtectorData.TimeOffset = (lead - TimeSpan.FromDays(Math.Round(lead.TotalDays))).Ticks;
                        }

                        // The clock becomes server time shifted by the fixed offset, and AddSecond
                        // keeps it ticking from there.
                        _currentTime = serverDay.Add(new TimeSpan(_timeProtectorData.TimeOffset));

                        UpdateTimeDelaySecs = ServerTimeDelay;
                    }
                    else
                    {
                        // With no earlier server answer, the device clock is the only source.
                        // After one, the running clock is left alone and only the poll delay drops
                        // back to 3 minutes.
                        if(_timeProtectorData.HasServerTime == false)
                        {
                            _currentTime = DateTime.UtcNow;
                            UpdateTimeDelaySecs = NoServerTimeDelay;
                        }
                        else
                        {
                            UpdateTimeDelaySecs = NoServerTimeDelay;
                        }
                    }
                });

                // These lines run right after the request is issued. Whether the saved record
                // already includes the callback's changes depends on whether GetServerTime has
                // invoked the callback by then.
                _counter = 0;
                Save();
            }
        }

        public void OnDestroy()
        {
            Save();
        }
       
        /// <summary>
        /// Regaining focus polls the server if at least 61 seconds have been counted; losing focus
        /// saves the current state.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            if(hasFocus)
            {
                LoadServerTime();
            }
            else
            {
                Save();
            }
        }
    }
}
