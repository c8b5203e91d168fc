// Stand-in for the ZTE parking platform (SR1), which cannot be reached from here: a small working
// replacement of its HTTP JSON API under /zteitsbasedata/api/{service}. It keeps its own table of
// member lots, issues tokens on apigettoken and answers from what it receives.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ThirdPartyServers
{
    public class ZteStandIn : HttpStandIn
    {
        /// <summary>The platform's member lots: parkinglotId -> password, parkCode, total and free spaces.</summary>
        private readonly Dictionary<string, string[]> lots = new Dictionary<string, string[]>
        {
            { "1001", new[] { "zte1001", "P1001", "200", "57" } },
            { "1002", new[] { "zte1002", "P1002", "80", "12" } }
        };
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();

        protected override string Answer(Uri url, string body)
        {
            string service = url.Segments[url.Segments.Length - 1];
            JObject request = JObject.Parse(body);
            string lotId = (string)request["parkinglotId"] ?? string.Empty;

            if (service == "apigettoken")
            {
                if (!lots.ContainsKey(lotId))
                {
                    return Fail("1000011");
                }
                if (lots[lotId][0] != (string)request["password"])
                {
                    return Fail("1000012");
                }
                string token = Guid.NewGuid().ToString("N");
                tokens[token] = lotId;
                return new JObject { ["status"] = "success", ["token"] = token }.ToString();
            }

            string tokenLot;
            if (!tokens.TryGetValue((string)request["token"] ?? string.Empty, out tokenLot))
            {
                return new JObject { ["status"] = "invalid" }.ToString();
            }

            switch (service)
            {
                case "baseinfo":
                    string[] lot = lots[tokenLot];
                    return new JObject { ["status"] = "success", ["parkCode"] = lot[1], ["totalParkingSpace"] = lot[2], ["freeParkingSpace"] = lot[3] }.ToString();
                case "asyninfo":
                    return string.IsNullOrEmpty((string)request["elements"]?["recordId"]) ? Fail("1000002") : Success();
                case "handlepictures":
                    try
                    {
                        Convert.FromBase64String((string)request["picture"] ?? "-");
                        return Success();
                    }
                    catch (FormatException)
                    {
                        return Fail("1000009");
                    }
                default:
                    return Fail("1000003");
            }
        }

        private static string Success()
        {
            return new JObject { ["status"] = "success" }.ToString();
        }

        private static string Fail(string errorcode)
        {
            return new JObject { ["status"] = "fail", ["errorcode"] = errorcode }.ToString();
        }
    }
}
