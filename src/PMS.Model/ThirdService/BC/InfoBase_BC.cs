/*
 * Models Blue Card messages. InfoBase_BC pairs a request and a result with the business codes for
 * the request and its confirmation. RecInfoBase_BC sets these codes for messages the platform
 * sends in.
 */
namespace PMS.Model.ThirdService.BC
{
    /// <summary>
    /// 蓝卡平台消息基类
    /// </summary>
    public class InfoBase_BC : InfoBase
    {
        public RequestBase_BC request { get; set; }
        public ResultBase_BC result { get; set; }
        public string uuID { get; set; }
        /// <summary>
        /// 请求业务编码
        /// </summary>
        public int ReqCode { get; set; }
        /// <summary>
        /// 回复业务编码
        /// </summary>
        public int CfmCode { get; set; }
        public bool IsEncrypt { get; set; }
    }

    public class RequestBase_BC
    {
    }

    /// <summary>
    /// 平台发来的请求
    /// </summary>
    public class RecRequestBase_BC : RequestBase_BC
    {
    }

    public class ResultBase_BC : ResultBase
    {
    }

    /// <summary>
    /// 对平台请求的回复
    /// </summary>
    public class RecResultBase_BC : ResultBase_BC
    {
        /// <summary>
        /// Set before the object is sent back as a confirmation, as the example's Answer does with
        /// "success".
        /// </summary>
        public string status { get; set; }
        public string errorCode { get; set; }
    }

    /// <summary>
    /// The result variants differ only in whether status and errorCode are string or int. The
    /// sender picks the one matching the expected reply, as the example does per server.
    /// </summary>
    public class ResultBase_BC_Type1 : ResultBase_BC
    {
        public string status { get; set; }
        public string errorCode { get; set; }
    }

    public class ResultBase_BC_Type2 : ResultBase_BC
    {
        public int status { get; set; }
        public string errorCode { get; set; }
    }

    public class ResultBase_BC_Type3 : ResultBase_BC
    {
        public string status { get; set; }
        public string errorCode { get; set; }
    }

    public class ResultBase_BC_Http : ResultBase_BC
    {
        public string status { get; set; }
        public int errorCode { get; set; }
    }

    /// <summary>
    /// 平台发来的请求消息基类:回复编码为请求编码+1
    /// </summary>
    public class RecInfoBase_BC : InfoBase_BC
    {
        /// <summary>
        /// CfmCode is the request code plus one, so 20 gives 21. The result starts as
        /// RecResultBase_BC, which is the type the example's Answer casts to before setting status.
        /// </summary>
        public RecInfoBase_BC(int reqCode, RecRequestBase_BC req)
        {
            ReqCode = reqCode;
            CfmCode = reqCode + 1;
            request = req;
            result = new RecResultBase_BC();
        }
    }
}
