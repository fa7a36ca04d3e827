using System;
using WelbeVel.Services.Impl;

namespace WelbeVel.TimeTools
{
    /// <summary>
    /// Asks a NIST daytime server for the UTC time. Each call builds a new ServerTimeService chain,
    /// connects and answers before it returns, so one checker can be used again.
    /// </summary>
    public class ServerTimeChecker : IDisposable
    {
        // ServerTimeService reports this state when the time was read.
        private const string Succes = "Succes";

        public static string ConnectivityUrl = "http://google.com";
        public static string HostName = "time.nist.gov";
        public static int Port = 13;
        public static int TimeOut = 2000;

        /// <summary>
        /// The callback gets the server time and whether it was read; a reply that does not parse
        /// gives the empty DateTime and counts as failed.
        /// </summary>
        public void GetServerTime(Action<DateTime, bool> callback)
        {
            using (var service = new ServerTimeService(new InternetConnectivity(new HTMLFromUrl(), ConnectivityUrl), new ParseDateFromServerResponse(), new TcpConnection(HostName, Port, TimeOut), new StreamResponse()))
            {
                service.GetServerTime((time, state) => callback(time, state == Succes && time != default(DateTime)));
            }
        }

        public void Dispose()
        {
            // Each call disposes its own service chain, so nothing is held between calls.
        }
    }
}
