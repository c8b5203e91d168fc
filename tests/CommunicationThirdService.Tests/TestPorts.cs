/*
 * Helpers for the tests: a free loopback port, a server-info model for a port, and polling with a
 * five-second limit.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CommunicationThirdService.Tests
{
    internal static class TestPorts
    {
        /// <summary>A port that nothing on 127.0.0.1 listens on.</summary>
        internal static int Free()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal static PMS.Model.PushInfo.PushServerInfo Server(int port)
        {
            // Port is stored as a string in the model.
            return new PMS.Model.PushInfo.PushServerInfo { IPAddress = "127.0.0.1", Port = port.ToString() };
        }

        /// <summary>Waits up to five seconds for the condition.</summary>
        internal static bool Until(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 20 ms until the condition holds or 5000 ms pass.
            while (!condition() && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
            }
            // Checks once more so the result reflects the final state, even when the condition
            // became true just as the wait ran out.
            return condition();
        }
    }
}
