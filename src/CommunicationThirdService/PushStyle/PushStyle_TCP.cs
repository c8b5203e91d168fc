/*
 * Keeps one long-lived TCP connection. Connect opens it and starts a background thread that raises
 * ReceiveMessage for every chunk read, while PushInfo writes byte arrays to the current client.
 * The client field is shared by these paths, and PushInfo returns "false" until a Connect has
 * succeeded.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using CommunicationThirdService.Common;

namespace CommunicationThirdService.PushStyle
{
    /// <summary>
    /// TCP推送:长连接,后台读取收到的数据并触发ReceiveMessage
    /// </summary>
    public class PushStyle_TCP : PushStyleBase
    {
        private TcpClient client;
        private readonly object locker = new object();

        /// <summary>
        /// 连接,url为ip:port;已连接返回true
        /// </summary>
        public override bool Connect(PushStyleModel model)
        {
            lock (locker)
            {
                try
                {
                    // A live connection is reused, so repeated Connect calls do not open a second
                    // socket.
                    if (client != null && client.Connected)
                    {
                        return true;
                    }

                    // The url must be host:port; a missing port throws, and Connect returns false.
                    string[] address = model.url.Split(':');
                    TcpClient tcp = new TcpClient();
                    tcp.Connect(address[0], Convert.ToInt32(address[1]));
                    // The field is set only after the connect succeeds, so a failed attempt leaves
                    // the previous client in place.
                    client = tcp;

                    // Each reader gets its own TcpClient, so it keeps reading that socket even if
                    // client is replaced later. As a background thread, it does not keep the
                    // process alive.
                    new Thread(ReadWork) { IsBackground = true }.Start(tcp);
                    return true;
                }
                catch (Exception ex)
                {
                    MyLog.Instance.ExceptionLog("【TCP】【连接失败】" + model.url + " " + ex.Message);
                    return false;
                }
            }
        }

        private void ReadWork(object state)
        {
            TcpClient tcp = (TcpClient)state;
            byte[] buffer = new byte[65536];

            try
            {
                NetworkStream stream = tcp.GetStream();
                int count;
                // Read returns 0 when the peer closes, which ends the loop. Chunks follow read
                // boundaries, not message boundaries, so one message can arrive split or several
                // can arrive joined.
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // The copy is needed because the next Read reuses buffer.
                    byte[] data = new byte[count];
                    Array.Copy(buffer, data, count);
                    OnReceiveMessage(data);
                }
            }
            catch (Exception ex)
            {
                MyLog.Instance.CommunicationLog("【TCP】【连接断开】" + ex.Message);
            }

            tcp.Close();
        }

        /// <summary>
        /// 发送byte[],成功返回"true",未连接或发送失败返回"false"
        /// </summary>
        public override string PushInfo(PushStyleModel model)
        {
            try
            {
                // The field is read once, so the check and the write use the same client.
                TcpClient tcp = client;
                if (tcp != null && tcp.Connected)
                {
                    // Data must be a byte[]; anything else throws, and the result is "false".
                    byte[] data = (byte[])model.Data;
                    tcp.GetStream().Write(data, 0, data.Length);
                    return "true";
                }
            }
            catch (Exception ex)
            {
                MyLog.Instance.ExceptionLog("【TCP】【发送失败】" + ex.Message);
            }

            return "false";
        }
    }
}
