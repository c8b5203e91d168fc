using CommunicationThirdService.PushTargetType;
using PMS.Model.ThirdService.BC;
using ThirdPartyServers;
using Xunit;

namespace CommunicationThirdService.Tests
{
    public class BlueCardHttpTests
    {
        private static Rsp Push(int port, RequestBase_BC request)
        {
            // The port goes into Url ahead of the path, not into Port.
            IPushInfo target = IPushInfoFactory.CreateIPushInfo("BC_Http", new PMS.Model.PushInfo.PushServerInfo { IPAddress = "127.0.0.1", Url = port + "/bluecard/push" });
            return target.InfoPush(new InfoBase_BC { request = request, result = new ResultBase_BC_Http() }, InfoSendTypes.Req);
        }

        [Fact]
        public void ARequestSucceedsAndAnEmptyOneFails()
        {
            int port = TestPorts.Free();
            new BlueCardHttpStandIn().Start(port);

            Rsp rsp = Push(port, new GetPayInfo.Request { plateId = "A12345", recordId = "1001" });
            Assert.Equal(RspResultTypes.success, rsp.result);
            Assert.Equal("success", Assert.IsType<ResultBase_BC_Http>(rsp.resultModel).status);

            Rsp empty = Push(port, new RequestBase_BC());
            Assert.Equal(RspResultTypes.fail, empty.result);
            Assert.Equal("非空参数不完整", empty.errorMsg);
        }

        [Fact]
        public void NothingListeningIsNoSuccess()
        {
            // Only "not success" is asserted, because a refused connection need not map to fail.
            Assert.NotEqual(RspResultTypes.success, Push(TestPorts.Free(), new GetPayInfo.Request { plateId = "A1" }).result);
        }
    }
}
