// Starts every platform stand-in of this folder on 127.0.0.1 and reads commands from standard input:
//   SR3 GetPayInfo plateId=A12345 recordId=1001   the Blue Card stand-in sends that request
//   Local HeartBeat Serialnumber=7 ID=1           the weighbridge stand-in sends that Req
using System;
using System.Linq;
using System.Threading;

namespace ThirdPartyServers
{
    public class Program
    {
        public static void Main(string[] args)
        {
            BlueCardStandIn blueCard = new BlueCardStandIn();
            WeighbridgeStandIn weighbridge = new WeighbridgeStandIn();

            new ZteStandIn().Start(9101);
            new SptStandIn().Start(9102);
            blueCard.Start(9103);
            new BlueCardHttpStandIn().Start(9104);
            new BlackCatStandIn().Start(9105);
            new ShlzjStandIn().Start(9106);
            weighbridge.Start(9107);
            Console.WriteLine("Stand-ins on 127.0.0.1: ZTE 9101, SPT 9102, Blue Card 9103, Blue Card HTTP 9104, BlackCat 9105, SHLZJ 9106, weighbridge 9107");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 2)
                {
                    continue;
                }
                var values = words.Skip(2).Select(word => word.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair.Length > 1 ? pair[1] : string.Empty);
                try
                {
                    if (words[0] == "SR3") blueCard.SendRequest(words[1], values);
                    if (words[0] == "Local") weighbridge.SendRequest(words[1], values);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("not sent: " + ex.Message);
                }
            }

            Thread.Sleep(Timeout.Infinite);
        }
    }
}
