/*
 * Immutable result of a server time request: the server time, a UTC time, a success flag and a
 * tamper flag, all set once in the constructor and never changed afterwards.
 */
using System;

namespace WelbeVel.TimeTools
{
    public class ServerTimeResult
    {
        public readonly DateTime ServerTime;

        public readonly DateTime UTCTime;

        //All went well
        public readonly bool ServerTimeSuccesState;

        //Time phone has been tampered with
        public readonly bool TamperedWithTime;

        public ServerTimeResult(DateTime serverTime, bool serverTimeSuccesState, DateTime utcTime, bool tamperedWith)
        {
            ServerTime = serverTime;
            ServerTimeSuccesState = serverTimeSuccesState;
            UTCTime = utcTime;
            TamperedWithTime = tamperedWith;
        }
    }
}
