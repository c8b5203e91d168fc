using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CommunicationThirdService.Common;
using CommunicationThirdService.PushTargetType;
using PMS.Model.ThirdService.BC;
using ThirdPartyServers;
using Xunit;

namespace CommunicationThirdService.Tests
{
    public class BlueCardTests
    {
        private readonly BlueCardStandIn platform = new BlueCardStandIn();
        private readonly IPushInfo target;
        /// <summary>
        /// The event fires on the receive thread while the test thread polls, hence the lock around
        /// Add.
        /// </summary>
        private readonly List<InfoBase_BC> received = new List<InfoBase_BC>();

        public BlueCardTests()
        {
            int port = TestPorts.Free();
            platform.Start(port);
            target = IPushInfoFactory.CreateIPushInfo("SR3", TestPorts.Server(port));
            ((TargetTypeBase)target).RecMsgEvent += (sender, e) => { lock (received) { received.Add((InfoBase_BC)sender); } };
            // Pushes below assume a live connection, so the connect must succeed here.
            Assert.True(((TargetTypeBase)target).Connect());
        }

        [Fact]
        public void VersionSucceedsAndThePlatformsGetPayInfoIsAnsweredWithItsUuid()
        {
            Assert.Equal(RspResultTypes.success, target.InfoPush(new PMS.Model.ThirdService.BC.Version(), InfoSendTypes.Req).result);

            // The platform starts this exchange, and the target raises RecMsgEvent with a typed
            // GetPayInfo.
            platform.SendRequest("GetPayInfo", new Dictionary<string, string> { { "plateId", "A12345" }, { "recordId", "1001" } });
            Assert.True(TestPorts.Until(() => received.Count == 1));
            GetPayInfo request = Assert.IsType<GetPayInfo>(received[0]);
            Assert.Equal("A12345", ((GetPayInfo.Request)request.request).plateId);
            Assert.Equal("1001", ((GetPayInfo.Request)request.request).recordId);

            ((RecResultBase_BC)request.result).status = "success";
            // A Cfm sends the filled-in result back under the request's UUID.
            Assert.Equal(RspResultTypes.success, target.InfoPush(request, InfoSendTypes.Cfm).result);
            Assert.True(TestPorts.Until(() => platform.Replies.Count == 1));
            Assert.StartsWith("21 " + request.uuID + " ", platform.Replies[0]);
            Assert.Contains("\"status\":\"success\"", platform.Replies[0]);
        }

        [Fact]
        public void Type1FailGivesTheErrorCodesMessage()
        {
            // The empty request lacks required fields, and the Type1 result carries the error
            // code's message.
            InfoBase_BC empty = new InfoBase_BC { ReqCode = 10, CfmCode = 11, request = new RequestBase_BC(), result = new ResultBase_BC_Type1() };

            Rsp rsp = target.InfoPush(empty, InfoSendTypes.Req);

            Assert.Equal(RspResultTypes.fail, rsp.result);
            Assert.Equal("非空参数不完整", rsp.errorMsg);
        }

        [Fact]
        public void TheSameWhiteListAgainWithinOneSecondRaisesNoEventButAnotherOneDoes()
        {
            int reads = 0;
            ((TargetTypeBase)target).pushStyleBase.ReceiveMessage += (sender, e) => System.Threading.Interlocked.Increment(ref reads);
            platform.SendRequest("WhiteList", new Dictionary<string, string> { { "plateId", "B1" } });
            Assert.True(TestPorts.Until(() => received.Count == 1));
            platform.SendRequest("WhiteList", new Dictionary<string, string> { { "plateId", "B1" } });
            // Waiting for the second read proves the duplicate B1 arrived and was dropped before
            // B2 is sent.
            Assert.True(TestPorts.Until(() => reads == 2));
            platform.SendRequest("WhiteList", new Dictionary<string, string> { { "plateId", "B2" } });

            Assert.True(TestPorts.Until(() => received.Count == 2));
            // B2 is the second event, so the repeated B1 raised none.
            Assert.Equal("B2", ((WhiteList.Request)received[1].request).plateId);
        }

        [Fact]
        public void APushAfterThePlatformClosedTheConnectionRaisesConnectOver()
        {
            bool over = false;
            ((TargetTypeBase)target).ConnectOverEvent += (sender, e) => over = true;
            // Closes the platform's end of the connection; the target learns of it only when it
            // next writes.
            platform.CloseClient();

            Rsp rsp = target.InfoPush(new GetPayInfo { result = new RecResultBase_BC() }, InfoSendTypes.Cfm);

            Assert.Equal(RspResultTypes.fail, rsp.result);
            Assert.True(over);
            // After ConnectOver, a later Req also fails to succeed.
            Assert.NotEqual(RspResultTypes.success, target.InfoPush(UuidOnlyReq(), InfoSendTypes.Req).result);
        }

        [Fact]
        public void AReqThatGetsNoReplyDoesNotSucceed()
        {
            // Port 0 lets the OS choose. This listener accepts the connection but never writes, so
            // the Req has no reply.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            IPushInfo quiet = IPushInfoFactory.CreateIPushInfo("SR3", TestPorts.Server(((IPEndPoint)silent.LocalEndpoint).Port));
            Assert.True(((TargetTypeBase)quiet).Connect());

            Assert.NotEqual(RspResultTypes.success, quiet.InfoPush(UuidOnlyReq(), InfoSendTypes.Req).result);
            silent.Stop();
        }

        /// <summary>The message of ReqCode 1, sent as its UUID alone, whose reply code 2 is taken without a body.</summary>
        private static InfoBase_BC UuidOnlyReq()
        {
            return new InfoBase_BC { ReqCode = 1, CfmCode = 2, request = new RequestBase_BC(), result = new ResultBase_BC() };
        }

        [Fact]
        public void AFrameReadsBackWholeButNotCut()
        {
            // Frames a JSON body with business code 152, compression on and a 32-character UUID.
            byte[] frame = BlueCardOperate.GetByte(Encoding.UTF8.GetBytes("{\"a\":1}"), 152, true, "0123456789abcdef0123456789abcdef");

            Assert.True(BlueCardOperate.IsUseful(frame, out BlueCardTransModel model));
            Assert.Equal(152, model.BusinessCode);
            // The compression flag true reads back as 1.
            Assert.Equal(1, model.Iscompression);
            Assert.Equal("0123456789abcdef0123456789abcdef", model.UUID);
            Assert.Equal("{\"a\":1}", Encoding.UTF8.GetString(model.Body));
            // Dropping the last byte leaves an incomplete frame, which IsUseful rejects.
            Assert.False(BlueCardOperate.IsUseful(frame[..^1], out model));
        }
    }
}
