/*
 * Models Black Cat messages as a service name with a request and a result. The request carries
 * parking and merchant IDs, and the result carries a code and an error message.
 */
using System.Runtime.Serialization;

namespace PMS.Model.ThirdService.BlackCat
{
    /// <summary>
    /// 黑猫平台消息基类
    /// </summary>
    public class InfoBase_BlackCat : InfoBase
    {
        public string ServiceName { get; set; }
        public RequestBase_BlackCat request { get; set; }
        public ResultBase_BlackCat result { get; set; }
    }

    public class RequestBase_BlackCat
    {
        public string parkingId { get; set; }
        public string mchId { get; set; }
        /// <summary>
        /// 签名密钥,不发送
        /// </summary>
        [IgnoreDataMember]
        public string mchKey { get; set; }
        /// <summary>
        /// ts is plain text and is left for the caller to fill.
        /// </summary>
        public string ts { get; set; }
    }

    public class ResultBase_BlackCat : ResultBase
    {
        public string code { get; set; }
        public string errMsg { get; set; }
    }
}
