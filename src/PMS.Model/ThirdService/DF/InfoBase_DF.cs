/*
 * Models DF messages. Each message type builds a request and a result whose Type holds the message
 * name and whose Msg defaults to Req or Cfm.
 */
namespace PMS.Model.ThirdService.DF
{
    /// <summary>
    /// 地磅消息基类
    /// </summary>
    public class InfoBase_DF : InfoBase
    {
        public RequestBase_DF request { get; set; }
        public ResultBase_DF result { get; set; }
    }

    public class RequestBase_DF
    {
        public string Msg { get; set; } = "Req";
        /// <summary>
        /// Set by each nested Request constructor, for example "HeartBeat". The example's Answer
        /// copies it into the confirmation it sends back.
        /// </summary>
        public string Type { get; set; }
    }

    public class ResultBase_DF : ResultBase
    {
        public string Msg { get; set; } = "Cfm";
        public string Type { get; set; }
        public string Verdict { get; set; }
    }

    /// <summary>
    /// 心跳
    /// </summary>
    public class HeartBeat : InfoBase_DF
    {
        public HeartBeat()
        {
            // Both parts are created here, so callers can fill request fields through a nested
            // initializer without hitting a null reference.
            request = new Request();
            result = new Result();
        }

        public class Request : RequestBase_DF
        {
            public Request() { Type = "HeartBeat"; }
            public string Serialnumber { get; set; }
            public string ID { get; set; }
        }

        public class Result : ResultBase_DF
        {
            public Result() { Type = "HeartBeat"; }
        }
    }

    /// <summary>
    /// 开闸
    /// </summary>
    public class OpenDoor : InfoBase_DF
    {
        public OpenDoor()
        {
            // Follows the HeartBeat pattern, with Type "OpenDoor" on both the request and the
            // result.
            request = new Request();
            result = new Result();
        }

        public class Request : RequestBase_DF
        {
            public Request() { Type = "OpenDoor"; }
            public string Serialnumber { get; set; }
            public string ID { get; set; }
        }

        public class Result : ResultBase_DF
        {
            public Result() { Type = "OpenDoor"; }
        }
    }
}
