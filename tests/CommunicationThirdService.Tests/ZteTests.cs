using CommunicationThirdService.PushTargetType;
using PMS.Model.ThirdService.ZTE;
using ThirdPartyServers;
using Xunit;

namespace CommunicationThirdService.Tests
{
    public class ZteTests
    {
        private readonly IPushInfo target;
        /// <summary>
        /// Stays null until TokenInvalidEvent fires, so its value shows whether the event was
        /// raised.
        /// </summary>
        private TokenInvalidEventArgs invalid;

        public ZteTests()
        {
            int port = TestPorts.Free();
            new ZteStandIn().Start(port);
            target = IPushInfoFactory.CreateIPushInfo("SR1", TestPorts.Server(port));
            target.TokenInvalidEvent += (sender, e) => invalid = e;
        }

        private Rsp GetToken(string password)
        {
            return target.InfoPush(new apigettoken { request = new apigettoken.Request { parkinglotId = "1002", password = password } }, InfoSendTypes.Req);
        }

        [Fact]
        public void TokenThenBaseInfoThenAnUnknownTokenRaisesTokenInvalid()
        {
            Rsp token = GetToken("zte1002");
            Assert.Equal(RspResultTypes.success, token.result);

            // The nested initializer sets fields on the request that baseinfo already holds, so it
            // relies on baseinfo creating that request.
            Rsp info = target.InfoPush(new baseinfo { request = { parkinglotId = "1002", token = ((apigettoken.Result)token.resultModel).token } }, InfoSendTypes.Req);
            Assert.Equal(RspResultTypes.success, info.result);
            // The target copies these values from the reply into the Rsp itself.
            Assert.Equal(new[] { "P1002", "12", "80" }, new[] { info.parkCode, info.freeParkingSpace, info.totalParkingSpace });
            Assert.Null(invalid);

            Rsp records = target.InfoPush(new asyninfo { request = new asyninfo.Request { parkinglotId = "1002", token = "made-up", elements = new asyninfo.Request.element { recordId = "R1" } } }, InfoSendTypes.Req);
            Assert.Equal(RspResultTypes.invalid, records.result);
            Assert.Equal("1002", invalid.parkID);
            // serverID is the type name given to the factory.
            Assert.Equal("SR1", invalid.serverID);
        }

        [Fact]
        public void WrongPasswordFailsWithItsMessage()
        {
            Rsp rsp = GetToken("wrong");

            Assert.Equal(RspResultTypes.fail, rsp.result);
            Assert.Equal("加盟停车场用户名/密码错误", rsp.errorMsg);
        }
    }
}
