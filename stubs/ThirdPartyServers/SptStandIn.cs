// Stand-in for the SPT ("four platforms") web service (SR2), which cannot be reached from here: a small
// working replacement of its ParkLockService web methods, posted as a form and answered with an XML
// string holding a code: 1002 for a wrong sign, 1004 for missing parameters, 1003 for a repeat, else 1001.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ThirdPartyServers
{
    public class SptStandIn : HttpStandIn
    {
        private readonly HashSet<string> received = new HashSet<string>();

        protected override string Answer(Uri url, string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><string xmlns=\"http://tempuri.org/\">" + Code(url.AbsolutePath, body) + "</string>";
        }

        private string Code(string method, string body)
        {
            int signAt = body.LastIndexOf("&sign=", StringComparison.Ordinal);
            if (signAt < 0 || StandIn.Md5(body.Substring(0, signAt)) != body.Substring(signAt + 6))
            {
                return "1002";
            }

            string parameters = body.Substring(0, signAt);
            string[][] pairs = parameters.Split('&').Select(pair => pair.Split('=')).ToArray();
            if (pairs.Any(pair => pair.Length != 2 || pair[0].Length == 0 || pair[1].Length == 0))
            {
                return "1004";
            }

            return received.Add(method + "?" + parameters) ? "1001" : "1003";
        }
    }
}
