using System;
using System.IO;
using CommunicationThirdService.PushTargetType;
using PMS.Model.ThirdService.BlackCat;
using ThirdPartyServers;
using Xunit;

namespace CommunicationThirdService.Tests
{
    /// <summary>Runs alone: a test here changes the process's time zone.</summary>
    [CollectionDefinition("TimeZone", DisableParallelization = true)]
    public class TimeZoneCollection
    {
    }

    [Collection("TimeZone")]
    public class BlackCatTests
    {
        /// <summary>
        /// The request is optional so a caller can pass its own and read back what the push filled
        /// in, such as ts.
        /// </summary>
        private static Rsp Push(string decryptionKey, RequestBase_BlackCat request = null)
        {
            int port = TestPorts.Free();
            new BlackCatStandIn().Start(port);
            // A new file named by a GUID on each call keeps the two pushes in a test from sharing
            // rows.
            PMS.BLL.DbHelperSQLite.ConnectionString = "Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            PMS.BLL.DbHelperSQLite.ExecuteSql(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PMS.sql"))
                + "INSERT INTO ParkBusiness VALUES ('PMS9');"
                + "INSERT INTO PushServerInfo VALUES ('SR4', 'http://127.0.0.1:" + port + "/api/', '', '', 'mch1001');"
                + "INSERT INTO PushParkInfo VALUES ('PMS9', 'SR4', 'LOT9', '" + decryptionKey + "');");

            IPushInfo target = IPushInfoFactory.CreateIPushInfo("SR4", new PMS.BLL.ThirdService.PushServerInfo().GetModel("SR4"));
            return target.InfoPush(new InfoBase_BlackCat { ServiceName = "parkinfo", request = request ?? new RequestBase_BlackCat(), result = new ResultBase_BlackCat() }, InfoSendTypes.Req);
        }

        [Fact]
        public void PushSignedWithTheParksKeySucceedsAndAnotherKeyFails()
        {
            Rsp rsp = Push("bc-key-1001");
            Assert.Equal(RspResultTypes.success, rsp.result);
            Assert.Equal("0", ((ResultBase_BlackCat)rsp.resultModel).code);

            Rsp wrong = Push("another-key");
            Assert.Equal(RspResultTypes.fail, wrong.result);
            Assert.Equal("签名错误", wrong.errorMsg);
        }

        [Fact]
        public void TheTimeStampIsUnixTimeOnAServerInChina()
        {
            string zone = Environment.GetEnvironmentVariable("TZ");
            // ClearCachedData makes TimeZoneInfo.Local re-read TZ; without it the old zone would
            // stay in use.
            Environment.SetEnvironmentVariable("TZ", "Asia/Shanghai");
            TimeZoneInfo.ClearCachedData();
            try
            {
                RequestBase_BlackCat request = new RequestBase_BlackCat();
                long before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                Assert.Equal(RspResultTypes.success, Push("bc-key-1001", request).result);
                // ts must fall between two UTC readings. A stamp taken from Shanghai local time
                // would be eight hours (28,800,000 ms) ahead and land outside the range.
                Assert.InRange(long.Parse(request.ts), before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            }
            finally
            {
                // Restores the saved value; a null value removes TZ if it was unset before.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }
}
