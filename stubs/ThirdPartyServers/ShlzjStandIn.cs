// Stand-in for the Shanghai Lizhijie platform (SR5), which cannot be reached from here: a small working
// replacement. A frame is the body's length (4 bytes, little-endian), a type byte and the JSON body; each
// frame is answered with a reply frame: success, or fail with 100002 when the body is empty.
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ThirdPartyServers
{
    public class ShlzjStandIn : TcpStandIn
    {
        protected override void OnData()
        {
            byte[] frame;
            while ((frame = TakeFrame(5)) != null)
            {
                string body = Encoding.UTF8.GetString(frame, 5, frame.Length - 5);
                Console.WriteLine("ShlzjStandIn frame " + body);

                bool empty = StandIn.IsEmpty(body);
                byte[] reply = Encoding.UTF8.GetBytes(new JObject { ["status"] = empty ? "fail" : "success", ["errorCode"] = empty ? "100002" : string.Empty }.ToString(Newtonsoft.Json.Formatting.None));
                Send(BitConverter.GetBytes(reply.Length).Append((byte)0).Concat(reply).ToArray());
            }
        }
    }
}
