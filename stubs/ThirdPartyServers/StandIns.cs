// Stand-in plumbing: the HTTP and TCP hosts that the platform stand-ins in this folder run on,
// on 127.0.0.1 only. Not a platform of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ThirdPartyServers
{
    /// <summary>An HTTP stand-in: each request's path and body go to Answer, its text is the reply.</summary>
    public abstract class HttpStandIn
    {
        private HttpListener listener;

        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch { return; }

                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string reply;
                lock (this) { reply = Answer(context.Request.Url, body); }
                Console.WriteLine(GetType().Name + " " + context.Request.Url.PathAndQuery + " " + body + " -> " + reply);

                byte[] data = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        protected abstract string Answer(Uri url, string body);
    }

    /// <summary>A TCP stand-in for one client at a time: what it reads is kept until OnData takes whole messages.</summary>
    public abstract class TcpStandIn
    {
        private TcpListener listener;
        private TcpClient client;
        private Thread reader;
        private readonly ManualResetEventSlim accepted = new ManualResetEventSlim();
        protected readonly List<byte> buffer = new List<byte>();

        /// <summary>The client's replies to the stand-in's own requests, as they came.</summary>
        public readonly List<string> Replies = new List<string>();

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            CloseClient();
        }

        /// <summary>Drops the connected client, as a platform that goes away, and waits until the client has closed its end too.</summary>
        public void CloseClient()
        {
            if (accepted.Wait(5000))
            {
                client.Client.Shutdown(SocketShutdown.Send);
                reader.Join(5000);
                client.Close();
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient next;
                try { next = listener.AcceptTcpClient(); }
                catch { return; }

                client = next;
                reader = new Thread(() => Read(next)) { IsBackground = true };
                reader.Start();
                accepted.Set();
            }
        }

        private void Read(TcpClient tcp)
        {
            byte[] chunk = new byte[65536];
            try
            {
                NetworkStream stream = tcp.GetStream();
                int count;
                while ((count = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    lock (buffer)
                    {
                        buffer.AddRange(chunk.Take(count));
                        OnData();
                    }
                }
            }
            catch (Exception) { }
            tcp.Close();
        }

        /// <summary>Sends to the connected client, waiting for one to be accepted first.</summary>
        protected void Send(byte[] data)
        {
            accepted.Wait(5000);
            client.GetStream().Write(data, 0, data.Length);
        }

        protected void AddReply(string reply)
        {
            Console.WriteLine(GetType().Name + " reply from the client: " + reply);
            lock (Replies) { Replies.Add(reply); }
        }

        /// <summary>Takes the whole messages out of the buffer and answers them.</summary>
        protected abstract void OnData();

        /// <summary>Takes one frame whose first 4 bytes give the body's length (little-endian) from the buffer, or null.</summary>
        protected byte[] TakeFrame(int headLength)
        {
            if (buffer.Count < headLength)
            {
                return null;
            }
            int length = buffer[0] | buffer[1] << 8 | buffer[2] << 16 | buffer[3] << 24;
            if (buffer.Count < headLength + length)
            {
                return null;
            }
            byte[] frame = buffer.Take(headLength + length).ToArray();
            buffer.RemoveRange(0, frame.Length);
            return frame;
        }
    }

    /// <summary>What the stand-ins compute alike.</summary>
    public static class StandIn
    {
        /// <summary>Lower-case hex MD5 of a UTF-8 string.</summary>
        public static string Md5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        /// <summary>A body is empty when it holds no JSON value that is not empty.</summary>
        public static bool IsEmpty(string body)
        {
            try
            {
                return string.IsNullOrWhiteSpace(body) || !JToken.Parse(body).Children<JProperty>().Any(p => !string.IsNullOrEmpty(p.Value.ToString()));
            }
            catch (Exception)
            {
                return true;
            }
        }
    }
}
