/*
 * Models ZTE messages. Every message sets ServiceName in its constructor and starts with a request
 * carrying parkinglotId and token and a result carrying status and errorcode. apigettoken returns
 * the token that later requests carry. Message types with no extra reply fields keep the plain
 * ResultBase_ZTE.
 */
namespace PMS.Model.ThirdService.ZTE
{
    /// <summary>
    /// 中兴平台消息基类
    /// </summary>
    public class InfoBase_ZTE : InfoBase
    {
        public string ServiceName { get; set; }
        public RequestBase_ZTE request { get; set; }
        public ResultBase_ZTE result { get; set; }
    }

    public class RequestBase_ZTE
    {
        public string parkinglotId { get; set; }
        public string token { get; set; }
    }

    public class ResultBase_ZTE : ResultBase
    {
        public string status { get; set; }
        public string errorcode { get; set; }
    }

    /// <summary>
    /// 获取Token
    /// </summary>
    public class apigettoken : InfoBase_ZTE
    {
        public apigettoken()
        {
            // The constructor fills ServiceName, request and result. A nested initializer such as
            // request = { token = ... } therefore sets fields on existing objects, and replacing
            // request with a new Request still keeps ServiceName.
            ServiceName = "apigettoken";
            request = new Request();
            result = new Result();
        }

        public class Request : RequestBase_ZTE
        {
            public string parkinglotname { get; set; }
            public string password { get; set; }
        }

        public class Result : ResultBase_ZTE
        {
            public string token { get; set; }
        }
    }

    /// <summary>
    /// 异步上传记录
    /// </summary>
    public class asyninfo : InfoBase_ZTE
    {
        public asyninfo()
        {
            ServiceName = "asyninfo";
            request = new Request();
            // There are no reply fields beyond status and errorcode, so the base result type is
            // used.
            result = new ResultBase_ZTE();
        }

        public class Request : RequestBase_ZTE
        {
            /// <summary>
            /// Holds a single element, not a list of them.
            /// </summary>
            public element elements { get; set; }

            public class element
            {
                public string recordId { get; set; }
            }
        }
    }

    /// <summary>
    /// 停车场基础信息
    /// </summary>
    public class baseinfo : InfoBase_ZTE
    {
        public baseinfo()
        {
            ServiceName = "baseinfo";
            request = new Request();
            result = new Result();
        }

        public class Request : RequestBase_ZTE
        {
        }

        /// <summary>
        /// The parking-space counts arrive as strings and are not parsed here.
        /// </summary>
        public class Result : ResultBase_ZTE
        {
            public string parkCode { get; set; }
            public string freeParkingSpace { get; set; }
            public string totalParkingSpace { get; set; }
        }
    }

    /// <summary>
    /// 上传图片
    /// </summary>
    public class handlepictures : InfoBase_ZTE
    {
        public handlepictures()
        {
            // Follows the asyninfo pattern, with a record ID and a picture in the request and the
            // base result type.
            ServiceName = "handlepictures";
            request = new Request();
            result = new ResultBase_ZTE();
        }

        public class Request : RequestBase_ZTE
        {
            public string recordId { get; set; }
            /// <summary>
            /// 图片(Base64)
            /// </summary>
            public string picture { get; set; }
        }
    }
}
