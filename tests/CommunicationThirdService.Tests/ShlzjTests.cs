using CommunicationThirdService.PushTargetType;
using PMS.Model.ThirdService.BC;
using ThirdPartyServers;
using Xunit;

namespace CommunicationThirdService.Tests
{
    public class ShlzjTests
    {
        [Fact]
        public void AReqGetsTheReplyParsedAndFailsOnceThePlatformIsGone()
        {
            ShlzjStandIn platform = new ShlzjStandIn();
            int port = TestPorts.Free();
            platform.Start(port);
            IPushInfo target = IPushInfoFactory.CreateIPushInfo("SR5", TestPorts.Server(port));
            Assert.True(((TargetTypeBase)target).Connect());

            // The reply is parsed into the Type1 result passed in, which comes back as
            // resultModel.
            Rsp rsp = target.InfoPush(new InfoBase_BC { request = new GetPayInfo.Request { plateId = "A12345" }, result = new ResultBase_BC_Type1() }, InfoSendTypes.Req);
            Assert.Equal(RspResultTypes.success, rsp.result);
            Assert.Equal("success", Assert.IsType<ResultBase_BC_Type1>(rsp.resultModel).status);

            platform.Stop();
            Assert.Equal(RspResultTypes.fail, target.InfoPush(new InfoBase_BC { request = new GetPayInfo.Request(), result = new ResultBase_BC_Type1() }, InfoSendTypes.Req).result);
        }
    }
}
