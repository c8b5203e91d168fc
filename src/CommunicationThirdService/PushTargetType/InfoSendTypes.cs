/*
 * Marks whether a push starts a request or confirms one, and names the outcome kinds reported for
 * a push.
 */
namespace CommunicationThirdService.PushTargetType
{
    /// <summary>
    /// 发送类型:Req-请求;Cfm-回复
    /// </summary>
    public enum InfoSendTypes
    {
        Req,
        Cfm
    }

    /// <summary>
    /// 推送结果类型
    /// </summary>
    public enum RspResultTypes
    {
        unwork,
        success,
        fail,
        invalid
    }
}
