/*
 * Abstracts the transport that delivers a message. PushStyleModel carries the address, method,
 * payload and timeout. PushStyleBase defines connect and send plus an event for incoming bytes,
 * and the factory maps PushStyleTypes to a transport.
 */
using System;

namespace CommunicationThirdService.PushStyle
{
    /// <summary>
    /// 推送方式
    /// </summary>
    public enum PushStyleTypes
    {
        Http,
        WebService,
        TCP
    }

    /// <summary>
    /// 推送参数
    /// </summary>
    public class PushStyleModel
    {
        public string url { get; set; }
        public string HttpType { get; set; }
        /// <summary>
        /// The payload type depends on the transport: Http and WebService send its string form, and
        /// TCP casts it to byte[].
        /// </summary>
        public object Data { get; set; }
        /// <summary>
        /// 超时时间(ms)
        /// </summary>
        public int TimeOut { get; set; }
    }

    /// <summary>
    /// 推送方式基类
    /// </summary>
    public abstract class PushStyleBase
    {
        /// <summary>
        /// 收到消息,sender为收到的byte[]
        /// </summary>
        public event EventHandler ReceiveMessage;

        protected void OnReceiveMessage(byte[] data)
        {
            // The handler is copied first, so an unsubscribe between the null check and the call
            // cannot cause a NullReferenceException.
            EventHandler handler = ReceiveMessage;
            if (handler != null)
            {
                // Received bytes travel as the sender argument, not inside EventArgs.
                handler(data, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 连接,无连接的推送方式直接返回true
        /// </summary>
        public virtual bool Connect(PushStyleModel model)
        {
            return true;
        }

        public abstract string PushInfo(PushStyleModel model);
    }

    /// <summary>
    /// 推送方式工厂
    /// </summary>
    public class PushStyleModelFactory
    {
        public static PushStyleBase CreatePushStyle(PushStyleTypes type)
        {
            // Null for values outside the three members.
            PushStyleBase style = null;

            switch (type)
            {
                case PushStyleTypes.Http:
                    style = new PushStyle_Http();
                    break;
                case PushStyleTypes.WebService:
                    style = new PushStyle_WebService();
                    break;
                case PushStyleTypes.TCP:
                    style = new PushStyle_TCP();
                    break;
            }

            return style;
        }
    }
}
