// The example: pushes one message of the platform named by its argument to the stand-ins of stubs/ThirdPartyServers.
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using CommunicationThirdService.PushTargetType;
using PMS.Model.ThirdService.BC;
using PMS.Model.ThirdService.DF;
using PMS.Model.ThirdService.ZTE;

namespace Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // The first argument picks both the PushServerInfo row and the switch branch below.
            // With no argument, "SR1" is used.
            string serverID = args.Length > 0 ? args[0] : "SR1";
            // PMS.db is checked in the working directory, the same relative path that
            // DbHelperSQLite.ConnectionString opens, while the two scripts are read from the
            // application directory. The schema and seed are joined and run as one script only
            // when the file is absent, so an existing database is not reseeded.
            if (!File.Exists("PMS.db"))
            {
                PMS.BLL.DbHelperSQLite.ExecuteSql(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PMS.sql")) + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.sql")));
            }

            // The server's settings row is looked up by the same ID that selects the target
            // implementation.
            IPushInfo target = IPushInfoFactory.CreateIPushInfo(serverID, new PMS.BLL.ThirdService.PushServerInfo().GetModel(serverID));
            // This cast throws InvalidCastException if the factory returns a target that does not
            // derive from TargetTypeBase.
            TargetTypeBase targetBase = (TargetTypeBase)target;
            target.TokenInvalidEvent += (sender, e) => Console.WriteLine("TokenInvalidEvent: parkID=" + e.parkID + " serverID=" + e.serverID);
            targetBase.ConnectOverEvent += (sender, e) => Console.WriteLine("ConnectOverEvent");
            // Handlers are attached before Connect. The event sender is handed to Answer as the
            // received message.
            targetBase.RecMsgEvent += (sender, e) => Answer(target, sender);
            Console.WriteLine("Connect: " + targetBase.Connect());

            switch (serverID)
            {
                case "SR1":
                    var token = new apigettoken { request = new apigettoken.Request { parkinglotId = "1001", parkinglotname = "lot 1001", password = "zte1001" } };
                    Rsp rsp = target.InfoPush(token, InfoSendTypes.Req);
                    Print("apigettoken", rsp);
                    // The nested initializer sets fields on the Request object that the baseinfo
                    // constructor already created. If the apigettoken reply is not an
                    // apigettoken.Result, the token is null.
                    var info = new baseinfo { request = { parkinglotId = "1001", token = (rsp.resultModel as apigettoken.Result)?.token } };
                    Print("baseinfo", target.InfoPush(info, InfoSendTypes.Req));
                    // This push carries a fixed token string instead of the one returned by
                    // apigettoken.
                    var records = new asyninfo { request = new asyninfo.Request { parkinglotId = "1001", token = "never-issued", elements = new asyninfo.Request.element { recordId = "R1" } } };
                    Print("asyninfo", target.InfoPush(records, InfoSendTypes.Req));
                    break;
                case "SR2":
                    // An anonymous object is accepted because InfoBase_SPT.request is typed
                    // object.
                    var park = new { parkId = "P1001", plateNo = "A12345", inTime = DateTime.Now.ToString("yyyyMMddHHmmss") };
                    Print("UploadCarIn", target.InfoPush(new PMS.Model.ThirdService.SPT.InfoBase_SPT { ServiceName = "UploadCarIn", request = park }, InfoSendTypes.Req));
                    break;
                case "SR3":
                    Print("Version", target.InfoPush(new PMS.Model.ThirdService.BC.Version(), InfoSendTypes.Req));
                    break;
                case "BC_Http":
                case "SR5":
                    var pay = new InfoBase_BC { request = new GetPayInfo.Request { plateId = "A12345", recordId = "1001" } };
                    // The result object decides the reply shape. SR5 gets ResultBase_BC_Type1 with
                    // a string errorCode, and BC_Http gets ResultBase_BC_Http with an int
                    // errorCode.
                    pay.result = serverID == "SR5" ? new ResultBase_BC_Type1() : new ResultBase_BC_Http();
                    Print("GetPayInfo", target.InfoPush(pay, InfoSendTypes.Req));
                    break;
                case "SR4":
                    var blackCat = new PMS.Model.ThirdService.BlackCat.InfoBase_BlackCat { ServiceName = "parkinfo", request = new PMS.Model.ThirdService.BlackCat.RequestBase_BlackCat(), result = new PMS.Model.ThirdService.BlackCat.ResultBase_BlackCat() };
                    Print("parkinfo", target.InfoPush(blackCat, InfoSendTypes.Req));
                    break;
                case "Local":
                    // Two DF messages are sent in order, each with its own serial number.
                    Print("HeartBeat", target.InfoPush(new HeartBeat { request = new HeartBeat.Request { Serialnumber = "1", ID = "Example" } }, InfoSendTypes.Req));
                    Print("OpenDoor", target.InfoPush(new OpenDoor { request = new OpenDoor.Request { Serialnumber = "2", ID = "Example" } }, InfoSendTypes.Req));
                    break;
            }

            // Only these two targets wait, which keeps Main from returning so that requests
            // arriving through RecMsgEvent can still be answered.
            if (serverID == "SR3" || serverID == "Local")
            {
                Console.WriteLine("Answering the platform's requests for 15 s");
                Thread.Sleep(15000);
            }
        }

        private static void Print(string name, Rsp rsp)
        {
            // StringEnumConverter writes enum values by name, so an RspResultTypes value prints as
            // "success" rather than 1.
            Console.WriteLine(name + ": " + JsonConvert.SerializeObject(rsp, new Newtonsoft.Json.Converters.StringEnumConverter()));
        }

        /// <summary>
        /// 回复平台发来的请求
        /// </summary>
        private static void Answer(IPushInfo target, object request)
        {
            // The runtime type name and JSON are logged for every received message. A message that
            // matches neither branch below is only logged.
            Console.WriteLine("Received " + request.GetType().FullName + ": " + JsonConvert.SerializeObject(request));
            // Only a result created as RecResultBase_BC, as the RecInfoBase_BC constructor does,
            // passes the cast below; any other result type throws InvalidCastException. The same
            // object, with status set, is sent back as the confirmation.
            if (request is InfoBase_BC)
            {
                ((RecResultBase_BC)((InfoBase_BC)request).result).status = "success";
                Print("Cfm", target.InfoPush((InfoBase_BC)request, InfoSendTypes.Cfm));
            }
            else if (request is RequestBase_DF)
            {
                // The confirmation is a new InfoBase_DF whose result copies the request's Type and
                // keeps the default Msg "Cfm". For example, a HeartBeat request gets Type
                // "HeartBeat" with Verdict "ACK".
                Print("Cfm", target.InfoPush(new InfoBase_DF { result = new ResultBase_DF { Type = ((RequestBase_DF)request).Type, Verdict = "ACK" } }, InfoSendTypes.Cfm));
            }
        }
    }
}
