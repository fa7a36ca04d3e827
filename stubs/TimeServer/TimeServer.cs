// Stand-in for the internet hosts the time code asks: a NIST daytime server and a web page carrying the schema.org marker, both on 127.0.0.1, answering with the real current time.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityStandIn
{
    public class TimeServer : IDisposable
    {
        readonly TcpListener daytime = new TcpListener(IPAddress.Loopback, 0);
        readonly TcpListener web = new TcpListener(IPAddress.Loopback, 0);

        /// <summary>Added to the real time in the daytime answer, to play a server whose clock differs from the device's.</summary>
        public TimeSpan Offset;

        public int DaytimePort => ((IPEndPoint)daytime.LocalEndpoint).Port;
        public string PageUrl => "http://127.0.0.1:" + ((IPEndPoint)web.LocalEndpoint).Port + "/";

        public TimeServer()
        {
            daytime.Start();
            web.Start();
            new Thread(() => Serve(daytime, _ => Encoding.ASCII.GetBytes(DaytimeLine(DateTime.UtcNow + Offset)))) { IsBackground = true }.Start();
            new Thread(() => Serve(web, ReadRequest)) { IsBackground = true }.Start();
        }

        /// <summary>The daytime protocol's line: "\nMJD YY-MM-DD HH:MM:SS TT L H msADV UTC(NIST) * \n".</summary>
        public static string DaytimeLine(DateTime utc)
        {
            int mjd = (int)(utc.Date - new DateTime(1858, 11, 17)).TotalDays;
            return "\n" + mjd.ToString("D5") + " " + utc.ToString("yy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " 00 0 0 100.0 UTC(NIST) * \n";
        }

        static byte[] ReadRequest(NetworkStream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            const string page = "<!doctype html><html itemscope=\"\" itemtype=\"http://schema.org/WebPage\"></html>";
            return Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + page.Length + "\r\nConnection: close\r\n\r\n" + page);
        }

        /// <summary>Answers each connection on the listener with the bytes the answer gives, until the listener stops.</summary>
        internal static void Serve(TcpListener listener, Func<NetworkStream, byte[]> answer)
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        byte[] bytes = answer(stream);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        public void Dispose()
        {
            daytime.Stop();
            web.Stop();
        }
    }
}
