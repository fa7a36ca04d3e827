// Stand-in for the house-ads server the "vg_" kit asks: on 127.0.0.1 it answers the loadbanner*.php requests with one banner's XML and serves its image.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityStandIn
{
    public class HouseAdsServer : IDisposable
    {
        readonly TcpListener web = new TcpListener(IPAddress.Loopback, 0);

        /// <summary>The request lines' paths with their queries, in the order they came.</summary>
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        /// <summary>The banner's store link, as the feed lists it.</summary>
        public string Link = "market://details?id=com.example.othergame";

        public string Url => "http://127.0.0.1:" + ((IPEndPoint)web.LocalEndpoint).Port;

        public HouseAdsServer()
        {
            web.Start();
            new Thread(() => TimeServer.Serve(web, Answer)) { IsBackground = true }.Start();
        }

        string Feed() => "<banner><packed>com.example.othergame</packed><image>" + Url + "/banner.png</image><spotid>7</spotid>"
            + "<adid>42</adid><link>" + Link + "</link><showtimeout>30</showtimeout></banner>";

        // A PNG's signature and IHDR header, enough to give the image's size (320x100).
        static byte[] Png() => new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R',
            0, 0, 1, 64, 0, 0, 0, 100, 8, 2, 0, 0, 0, 0, 0, 0, 0 };

        byte[] Answer(NetworkStream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            string path = request.Length > 1 ? request[1] : "";
            Requests.Enqueue(path);
            byte[] body = path.StartsWith("/banner.png") ? Png() : Encoding.UTF8.GetBytes(path.Contains("loadbanner") ? Feed() : "");
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            byte[] all = new byte[head.Length + body.Length];
            head.CopyTo(all, 0);
            body.CopyTo(all, head.Length);
            return all;
        }

        public void Dispose() => web.Stop();
    }
}
