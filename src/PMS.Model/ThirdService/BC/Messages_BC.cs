/*
 * Declares the concrete Blue Card messages. Version is pushed to the platform and sets its own
 * codes. The other four are received messages whose codes come from RecInfoBase_BC. Each nests its
 * own Request type and, where needed, its own Result type.
 */
namespace PMS.Model.ThirdService.BC
{
    /// <summary>
    /// 版本查询
    /// </summary>
    public class Version : InfoBase_BC
    {
        public Version()
        {
            // Codes are set directly here because Version does not derive from RecInfoBase_BC.
            ReqCode = 152;
            CfmCode = 153;
            request = new Request();
            result = new Result();
        }

        public class Request : RequestBase_BC
        {
        }

        public class Result : ResultBase_BC
        {
            public string version { get; set; }
        }
    }

    /// <summary>
    /// 获取支付信息
    /// </summary>
    public class GetPayInfo : RecInfoBase_BC
    {
        /// <summary>
        /// 20 matches TransOrder.GetPayInfo, so the confirmation code is 21. AfterPay, WhiteList
        /// and ModifyDealType follow with 22, 24 and 26, which match their TransOrder members.
        /// </summary>
        public GetPayInfo() : base(20, new Request()) { }

        public class Request : RecRequestBase_BC
        {
            public string plateId { get; set; }
            public string recordId { get; set; }
        }
    }

    /// <summary>
    /// 支付完成上报
    /// </summary>
    public class AfterPay : RecInfoBase_BC
    {
        public AfterPay() : base(22, new Request()) { }

        public class Request : RecRequestBase_BC
        {
            public string recordId { get; set; }
            public string payMoney { get; set; }
        }
    }

    /// <summary>
    /// 白名单历史记录上报
    /// </summary>
    public class WhiteList : RecInfoBase_BC
    {
        public WhiteList() : base(24, new Request()) { }

        public class Request : RecRequestBase_BC
        {
            public string plateId { get; set; }
        }
    }

    /// <summary>
    /// 修改异常出场数据
    /// </summary>
    public class ModifyDealType : RecInfoBase_BC
    {
        public ModifyDealType() : base(26, new Request()) { }

        public class Request : RecRequestBase_BC
        {
            public string recordId { get; set; }
            public string dealType { get; set; }
        }
    }
}
