// Stand-in for the local weighbridge (DF, "Local"), a device that cannot be reached from here: a small
// working replacement speaking its text protocol <Name=Value;...>. Each Req is answered with a Cfm of the
// same Type, Verdict ACK, or NAK where a field is None; an OpenDoor gets no reply. SendRequest sends a Req;
// the Cfm the client answers it with is kept and printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ThirdPartyServers
{
    public class WeighbridgeStandIn : TcpStandIn
    {
        protected override void OnData()
        {
            int end;
            while ((end = buffer.IndexOf((byte)'>')) >= 0)
            {
                string message = Encoding.UTF8.GetString(buffer.Take(end + 1).ToArray()).Trim();
                buffer.RemoveRange(0, end + 1);

                Dictionary<string, string> fields = message.Trim('<', '>').Split(';').Select(cell => cell.Split('='))
                    .Where(cell => cell.Length == 2).ToDictionary(cell => cell[0], cell => cell[1]);
                string msg, type;
                fields.TryGetValue("Msg", out msg);
                fields.TryGetValue("Type", out type);

                if (msg == "Cfm")
                {
                    AddReply(message);
                }
                else if (msg == "Req" && type != "OpenDoor")
                {
                    string verdict = fields.Values.Contains("None") ? "NAK" : "ACK";
                    Send(Encoding.UTF8.GetBytes("<Msg=Cfm;Type=" + type + ";Verdict=" + verdict + ">"));
                }
                Console.WriteLine("WeighbridgeStandIn " + message);
            }
        }

        /// <summary>Sends a Req of the given Type with its name=value fields.</summary>
        public void SendRequest(string type, IDictionary<string, string> values)
        {
            Send(Encoding.UTF8.GetBytes("<Msg=Req;Type=" + type + string.Concat(values.Select(pair => ";" + pair.Key + "=" + pair.Value)) + ">"));
        }
    }
}
