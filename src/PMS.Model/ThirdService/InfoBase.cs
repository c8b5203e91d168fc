namespace PMS.Model.ThirdService
{
    /// <summary>
    /// 推送消息基类
    /// </summary>
    public class InfoBase
    {
        public string HttpType { get; set; } = "POST";
    }

    /// <summary>
    /// 回复消息基类
    /// </summary>
    public class ResultBase
    {
    }
}
