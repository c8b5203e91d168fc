// Stand-in for the BlackCat platform (SR4), which cannot be reached from here: a small working
// replacement that checks each request's sign (MD5 of the Base64 of the JSON body, ",key=" and the
// merchant's key, as ?sign=) with its own key for the body's mchId, and answers code "0" or a failing code.
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace ThirdPartyServers
{
    public class BlackCatStandIn : HttpStandIn
    {
        /// <summary>The platform's merchants: mchId -> key.</summary>
        private readonly Dictionary<string, string> keys = new Dictionary<string, string>
        {
            { "mch1001", "bc-key-1001" }
        };

        protected override string Answer(Uri url, string body)
        {
            string key;
            if (!keys.TryGetValue((string)JObject.Parse(body)["mchId"] ?? string.Empty, out key))
            {
                return Reply("1001", "商户不存在");
            }

            string sign = StandIn.Md5(Convert.ToBase64String(Encoding.UTF8.GetBytes(body)) + ",key=" + key);
            if (HttpUtility.ParseQueryString(url.Query)["sign"] != sign)
            {
                return Reply("1002", "签名错误");
            }

            return Reply("0", "成功");
        }

        private static string Reply(string code, string errMsg)
        {
            return new JObject { ["code"] = code, ["errMsg"] = errMsg }.ToString();
        }
    }
}
