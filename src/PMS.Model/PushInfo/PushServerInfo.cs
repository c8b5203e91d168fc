/*
 * Holds the rows of PushServerInfo and PushParkInfo as strings, as the BLL readers fill them.
 */
namespace PMS.Model.PushInfo
{
    /// <summary>
    /// 推送服务器信息
    /// </summary>
    public class PushServerInfo
    {
        public string ServerID { get; set; }
        public string IPAddress { get; set; }
        /// <summary>
        /// Port is kept as text and is not parsed.
        /// </summary>
        public string Port { get; set; }
        public string Url { get; set; }
        public string AddMessage1 { get; set; }
    }

    /// <summary>
    /// 推送停车场信息
    /// </summary>
    public class PushParkInfo
    {
        public string PMSID { get; set; }
        public string ServerID { get; set; }
        public string ParkinglotId { get; set; }
        public string DecryptionKey { get; set; }
    }
}
