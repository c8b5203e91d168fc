// Stand-in for the Blue Card HTTP service (BC_Http), which cannot be reached from here: a small working
// replacement that answers each JSON request with success, or with fail and 100002 when it is empty.
using System;
using Newtonsoft.Json.Linq;

namespace ThirdPartyServers
{
    public class BlueCardHttpStandIn : HttpStandIn
    {
        protected override string Answer(Uri url, string body)
        {
            bool empty = StandIn.IsEmpty(body);
            return new JObject { ["status"] = empty ? "fail" : "success", ["errorCode"] = empty ? 100002 : 0 }.ToString();
        }
    }
}
