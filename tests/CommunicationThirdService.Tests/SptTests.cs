using System;
using CommunicationThirdService.PushTargetType;
using PMS.Model.ThirdService.SPT;
using ThirdPartyServers;
using Xunit;

namespace CommunicationThirdService.Tests
{
    public class SptTests
    {
        private readonly IPushInfo target;

        public SptTests()
        {
            int port = TestPorts.Free();
            new SptStandIn().Start(port);
            target = IPushInfoFactory.CreateIPushInfo("SR2", TestPorts.Server(port));
        }

        private Rsp Push(object parameters)
        {
            return target.InfoPush(new InfoBase_SPT { ServiceName = "UploadCarIn", request = parameters }, InfoSendTypes.Req);
        }

        [Fact]
        public void SignedPushSucceedsAndTheSameParametersAgainAreARepeat()
        {
            // The plate holds non-ASCII text, a space and an ampersand, so these characters must
            // survive signing and encoding for the push to succeed.
            var parameters = new { parkId = "P1001", plateNo = "粤B 12345&1", inTime = "20261210120000" };

            Rsp first = Push(parameters);
            Assert.Equal(RspResultTypes.success, first.result);

            Rsp again = Push(parameters);
            Assert.Equal(RspResultTypes.fail, again.result);
            Assert.Equal("重复数据", again.errorMsg);
        }

        [Fact]
        public void IncompleteParametersFail()
        {
            Rsp rsp = Push(new { parkId = "P1001", plateNo = (string)null });

            Assert.Equal(RspResultTypes.fail, rsp.result);
            Assert.Equal("失败", rsp.errorMsg);
        }
    }
}
