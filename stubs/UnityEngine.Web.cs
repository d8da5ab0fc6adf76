// Stand-in for the Unity engine's web request (WWW) and social platform (Social), and a small
// HTTP responder on 127.0.0.1 that stands in for the internet in runs and tests.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    /// <summary>A GET through the standard proxy setting, finished when the constructor returns.</summary>
    public class WWW : IDisposable
    {
        public string error;
        public bool isDone;

        public WWW(string url)
        {
            using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
            try
            {
                client.GetAsync(url).Result.EnsureSuccessStatusCode();
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
            isDone = true;
        }

        /// <summary>The request is over once built, so nothing is left to release.</summary>
        public void Dispose() { }
    }

    public static class Social
    {
        internal static bool platformActive;
        public static LocalUser localUser { get; } = new LocalUser();
        public static void ShowAchievementsUI() => Debug.Log("Achievements UI shown");
    }

    public class LocalUser
    {
        public bool authenticated { get; internal set; }

        /// <summary>Succeeds once a platform has been activated.</summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = Social.platformActive;
            callback(authenticated);
        }
    }

    /// <summary>Answers any request with 200; point HttpClient.DefaultProxy at Address.</summary>
    public static class LoopbackInternet
    {
        static readonly Lazy<Uri> address = new Lazy<Uri>(Listen);
        public static Uri Address => address.Value;

        static Uri Listen()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
            new Thread(() =>
            {
                while (true)
                {
                    using var client = listener.AcceptTcpClient();
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream);
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    stream.Write(reply);
                }
            }) { IsBackground = true }.Start();
            return new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        }
    }
}
