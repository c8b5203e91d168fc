// Stand-in for the Blue Card platform over TCP (SR3), which cannot be reached from here: a small working
// replacement. A frame is the body's length and the business code (4 bytes each, little-endian), an
// encryption flag (1 byte), a 32-character UUID and the JSON body. Each request frame is answered with
// its code + 1 and the same UUID; a frame whose UUID is one of its own requests is the client's reply:
// kept and printed, not answered. SendRequest sends GetPayInfo, AfterPay, WhiteList or ModifyDealType.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ThirdPartyServers
{
    public class BlueCardStandIn : TcpStandIn
    {
        private const int HeadLength = 41;
        private static readonly Dictionary<string, int> RequestCodes = new Dictionary<string, int>
        {
            { "GetPayInfo", 20 }, { "AfterPay", 22 }, { "WhiteList", 24 }, { "ModifyDealType", 26 }
        };
        private readonly HashSet<string> ownRequests = new HashSet<string>();

        protected override void OnData()
        {
            byte[] frame;
            while ((frame = TakeFrame(HeadLength)) != null)
            {
                int code = BitConverter.ToInt32(frame, 4);
                string uuid = Encoding.ASCII.GetString(frame, 9, 32);
                string body = Encoding.UTF8.GetString(frame, HeadLength, frame.Length - HeadLength);

                if (ownRequests.Contains(uuid))
                {
                    AddReply(code + " " + uuid + " " + body);
                    continue;
                }

                Console.WriteLine("BlueCardStandIn request " + code + " " + uuid + " " + body);
                bool empty = StandIn.IsEmpty(body);
                JObject reply;
                if (code == 152)
                {
                    reply = new JObject { ["version"] = "BlueCard stand-in 1.0" };
                }
                else if (code == 4)
                {
                    reply = new JObject { ["status"] = empty ? 1 : 0, ["errorCode"] = empty ? "100002" : string.Empty };
                }
                else
                {
                    reply = new JObject { ["status"] = empty ? "fail" : "success", ["errorCode"] = empty ? "100002" : string.Empty };
                }
                Send(Frame(code + 1, uuid, reply.ToString(Newtonsoft.Json.Formatting.None)));
            }
        }

        /// <summary>Sends one of the platform's requests, its body made of name=value pairs.</summary>
        public void SendRequest(string name, IDictionary<string, string> values)
        {
            string uuid = Guid.NewGuid().ToString("N");
            lock (buffer) { ownRequests.Add(uuid); }
            Send(Frame(RequestCodes[name], uuid, JObject.FromObject(values).ToString(Newtonsoft.Json.Formatting.None)));
        }

        private static byte[] Frame(int code, string uuid, string body)
        {
            byte[] data = Encoding.UTF8.GetBytes(body);
            return BitConverter.GetBytes(data.Length).Concat(BitConverter.GetBytes(code)).Append((byte)0)
                .Concat(Encoding.ASCII.GetBytes(uuid)).Concat(data).ToArray();
        }
    }
}
