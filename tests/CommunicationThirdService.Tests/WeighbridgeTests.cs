using System;
using System.Collections.Generic;
using System.Reflection;
using CommunicationThirdService.Common;
using CommunicationThirdService.PushTargetType;
using PMS.Model.ThirdService.DF;
using ThirdPartyServers;
using Xunit;

namespace CommunicationThirdService.Tests
{
    public class WeighbridgeTests
    {
        [Fact]
        public void HeartBeatAndOpenDoorSucceedAndTheWeighbridgesReqIsAnswered()
        {
            WeighbridgeStandIn weighbridge = new WeighbridgeStandIn();
            int port = TestPorts.Free();
            weighbridge.Start(port);
            IPushInfo target = IPushInfoFactory.CreateIPushInfo("Local", TestPorts.Server(port));
            RequestBase_DF received = null;
            ((TargetTypeBase)target).RecMsgEvent += (sender, e) => received = (RequestBase_DF)sender;

            // The heartbeat the target starts at once fails while it is not connected and leaves reconnecting to the
            // next tick, 30 s on: connecting only then keeps its ACK from answering the pushes below.
            object heartBeat = typeof(TargetType_DF).GetField("hbWork", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
            // Handle is the delegate the heartbeat work runs on each tick. Its method name shows
            // which step comes next.
            FieldInfo handle = typeof(HeartBeatWork).GetField("Handle", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(TestPorts.Until(() => ((EventHandler)handle.GetValue(heartBeat)).Method.Name == "ReConnectOperate"));
            Assert.True(((TargetTypeBase)target).Connect());

            Assert.Equal(RspResultTypes.success, target.InfoPush(new HeartBeat { request = new HeartBeat.Request { Serialnumber = "1", ID = "T" } }, InfoSendTypes.Req).result);
            Assert.Equal(RspResultTypes.success, target.InfoPush(new OpenDoor { request = new OpenDoor.Request { Serialnumber = "2", ID = "T" } }, InfoSendTypes.Req).result);
            // Without ID the push fails.
            Assert.Equal(RspResultTypes.fail, target.InfoPush(new HeartBeat { request = new HeartBeat.Request { Serialnumber = "3" } }, InfoSendTypes.Req).result);

            // The weighbridge starts this exchange; the target raises RecMsgEvent with the typed
            // request.
            weighbridge.SendRequest("HeartBeat", new Dictionary<string, string> { { "Serialnumber", "7" }, { "ID", "WB1" } });
            Assert.True(TestPorts.Until(() => received != null));
            HeartBeat.Request request = Assert.IsType<HeartBeat.Request>(received);
            Assert.Equal(new[] { "7", "WB1" }, new[] { request.Serialnumber, request.ID });

            Rsp cfm = target.InfoPush(new HeartBeat { result = new HeartBeat.Result { Verdict = "ACK" } }, InfoSendTypes.Cfm);
            Assert.Equal(RspResultTypes.success, cfm.result);
            Assert.True(TestPorts.Until(() => weighbridge.Replies.Contains("<Msg=Cfm;Type=HeartBeat;Verdict=ACK>")));
        }

        [Fact]
        public void DFOperateReadsReqAndCfmSkipsNoneAndRefusesWhatItCannotType()
        {
            RequestBase_DF req = null;
            // The value None reads back as null, not as the text.
            Assert.True(DFOperate.ModelIsUseful("<Msg=Req;Type=OpenDoor;Serialnumber=None;ID=9>", ref req));
            OpenDoor.Request openDoor = Assert.IsType<OpenDoor.Request>(req);
            Assert.Null(openDoor.Serialnumber);
            Assert.Equal("9", openDoor.ID);

            ResultBase_DF cfm = null;
            Assert.True(DFOperate.ModelIsUseful("<Msg=Cfm;Type=HeartBeat;Verdict=NAK>", ref cfm));
            Assert.Equal("NAK", Assert.IsType<HeartBeat.Result>(cfm).Verdict);

            // A message without Msg is refused.
            Assert.False(DFOperate.ModelIsUseful("<Type=HeartBeat;ID=9>", ref req));
            // Weigh has no model type, so it is refused.
            Assert.False(DFOperate.ModelIsUseful("<Msg=Req;Type=Weigh;ID=9>", ref req));
            // A Req cannot be read into a result, so it is refused.
            Assert.False(DFOperate.ModelIsUseful("<Msg=Req;Type=HeartBeat;ID=9>", ref cfm));
        }
    }
}
