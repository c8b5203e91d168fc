/*
 * Because request is typed object, any object, including an anonymous one, can supply the call's
 * parameters.
 */
namespace PMS.Model.ThirdService.SPT
{
    /// <summary>
    /// 四平台消息基类:request的公共属性即WebService方法的参数
    /// </summary>
    public class InfoBase_SPT : InfoBase
    {
        public string ServiceName { get; set; }
        public object request { get; set; }
    }
}
