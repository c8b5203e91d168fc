/*
 * Sends request and confirmation packets through the target's push style and turns the outcome
 * into an Rsp. InfoPush chooses the path from the send type. A request goes through pushInfo_Req,
 * which builds a framed payload with GetPushInfo, attaches pushStyle_ReceiveMessage, sends, and
 * polls WaitRec until the handler reports a matching reply. A confirmation goes through
 * pushInfo_Cfm, which sends without waiting. The fields UUID, CfmCode, IsRec and RecMsg are shared
 * between the sending method and the event handler, and each request resets them. For requests,
 * resultInfo then picks a result parser from CfmCode.
 */
using System;
using System.Text;
using PMS.Model.ThirdService.BC;
using CommunicationThirdService.DataFormat;
using CommunicationThirdService.EcryptionStyle;
using CommunicationThirdService.PushStyle;
using CommunicationThirdService.Common;

namespace CommunicationThirdService.PushTargetType.TypeOperate
{
    internal class PushInfo_BC : PushInfoBase
    {
        /// <summary>
        /// 焦点推送器
        /// </summary>
        private TargetType_BC Target;
        /// <summary>
        /// Set by pushStyle_ReceiveMessage when a reply matches the outstanding request; WaitRec
        /// polls it and pushInfo_Req reads it afterwards.
        /// </summary>
        private bool IsRec = false;
        /// <summary>
        /// Body bytes of the matched reply; stays null until one arrives, since pushInfo_Req clears
        /// it before each send.
        /// </summary>
        private byte[] RecMsg;
        /// <summary>
        /// True when the matched reply's Iscompression flag equals 1.
        /// </summary>
        private bool IsEncryption = false;
        /// <summary>
        /// Id carried in the outgoing frame and compared against incoming replies. pushInfo_Req
        /// generates a new one per request; pushInfo_Cfm overwrites it with bcinfo.uuID.
        /// </summary>
        private string UUID = string.Empty;
        /// <summary>
        /// Business code expected in the reply. It is -1 until the first request, and resultInfo
        /// uses it to choose the parser.
        /// </summary>
        private int CfmCode = -1;

        internal PushInfo_BC(TargetType_BC BC)
        {
            this.Target = BC;
        }

        #region 连接

        /// <summary>
        /// Uses only the target's UrlBase and returns whatever the push style's Connect reports.
        /// </summary>
        public bool Connect()
        {
            PushStyleModel BCpushstylemodel = new PushStyleModel
            {
                url = Target.UrlBase
            };

            return Target.pushStyleBase.Connect(BCpushstylemodel);
        }

        #endregion

        #region 实现接口
        /// <summary>
        /// 推送信息
        /// </summary>
        /// <param name="Info">信息包</param>
        /// <param name="SendType">发送类型</param>
        /// <returns>推送结果</returns>
        internal Rsp InfoPush(PMS.Model.ThirdService.InfoBase Info, InfoSendTypes SendType)
        {
            // If Info is null, or any exception is caught below, the default Rsp is returned.
            Rsp rsp = new Rsp();
            string Result = string.Empty;

            try
            {
                if (Info != null)
                {
                    // A packet that is not an InfoBase_BC makes this cast throw, and the catch
                    // below returns the default rsp.
                    PMS.Model.ThirdService.BC.InfoBase_BC BCinfo = (PMS.Model.ThirdService.BC.InfoBase_BC)Info;
                    if (BCinfo != null)
                    {
                        #region 发送信息
                        switch (SendType)
                        {
                            case InfoSendTypes.Req:
                                {
                                    PMS.Model.ThirdService.BC.RequestBase_BC BCre = BCinfo.request;
                                    Result = pushInfo_Req(BCre, BCinfo);
                                    // The reply is parsed into the runtime type of BCinfo.result,
                                    // which therefore must not be null.
                                    rsp = resultInfo(BCinfo.result, Result);
                                }
                                break;
                            case InfoSendTypes.Cfm:
                                {
                                    PMS.Model.ThirdService.BC.RecResultBase_BC BCre = (PMS.Model.ThirdService.BC.RecResultBase_BC)BCinfo.result;
                                    Result = pushInfo_Cfm(BCre, BCinfo);
                                    // For a confirmation, success depends only on the transport
                                    // result string.
                                    rsp = resultInfo(Result);
                                }
                                break;
                            default:
                                break;
                        }
                        #endregion
                    }
                }

                // Only a literal "false" from the transport reaches here. A reply timeout in
                // pushInfo_Req clears Result to empty, so it does not raise the connect-over event
                // through this check.
                if (Result == "false")
                {
                    Target.OnConnectOverEvent(null, null);
                }
            }
            catch
            {
            }

            return rsp;
        }
        #endregion

        #region 推送信息

        private string pushInfo_Req(PMS.Model.ThirdService.BC.RequestBase_BC Info, PMS.Model.ThirdService.BC.InfoBase_BC bcinfo)
        {
            string Result = string.Empty;

            try
            {
                // Requests with ReqCode 152 or 4 are sent even when the target is not marked
                // IsWork; all other codes need IsWork.
                if (Target.IsWork || bcinfo.ReqCode == 152 || bcinfo.ReqCode == 4)
                {
                    if (Info != null)
                    {
                        #region 发送消息
                        // UUID must be assigned before GetPushInfo, because the frame, and for
                        // ReqCode 1 the whole payload, is built from it. Clearing IsRec and RecMsg
                        // here keeps a flag left from an earlier exchange from ending this wait.
                        UUID = newGUID();
                        CfmCode = bcinfo.CfmCode;
                        IsRec = false;
                        RecMsg = null;
                        MyLog.Instance.CommunicationLog("【TCP】【发送信息业务编码】" + CfmCode.ToString());

                        //获取信息包
                        object Data = GetPushInfo(Info, bcinfo, true);

                        if (Data != null)
                        {
                            PushStyleModel pushstylemodel = new PushStyleModel
                            {
                                url = Target.UrlBase,
                                HttpType = bcinfo.HttpType,
                                Data = Data
                            };

                            // Removing before adding leaves exactly one subscription of this
                            // handler, even if an earlier exchange exited without detaching it.
                            Target.pushStyleBase.ReceiveMessage -= new EventHandler(pushStyle_ReceiveMessage);
                            Target.pushStyleBase.ReceiveMessage += new EventHandler(pushStyle_ReceiveMessage);

                            //发送
                            Result = Target.pushStyleBase.PushInfo(pushstylemodel);

                            if (Result == "true")
                            {
                                // CfmCode 99 sets IsRec without waiting. RecMsg stays null, so
                                // Result remains "true".
                                if (CfmCode == 99)
                                {
                                    IsRec = true;
                                }
                                else
                                {
                                    //等待回复
                                    WaitRec();
                                }

                                // IsRec still false here means WaitRec used its full polling
                                // budget with no matching reply.
                                if (IsRec)
                                {
                                    if (RecMsg != null)
                                    {
                                        // The decoded reply text replaces "true" and is what
                                        // resultInfo deserializes.
                                        Result = Encoding.UTF8.GetString(RecMsg);
                                        MyLog.Instance.CommunicationLog("【TCP】【收到回复信息】:[Msg][" + Result + "]");
                                    }
                                }
                                else
                                {
                                    MyLog.Instance.CommunicationLog("【TCP】【等待回复超时】");
                                    // Clearing Result makes resultInfo return the default Rsp. A
                                    // timeout with ReqCode 1 raises the connect-over event here,
                                    // because InfoPush reacts only to "false".
                                    Result = string.Empty;
                                    if (bcinfo.ReqCode == 1)
                                    {
                                        Target.OnConnectOverEvent(null, null);
                                    }
                                }
                            }
                            else
                            {
                                MyLog.Instance.CommunicationLog("【TCP】【发送失败】");
                                if (bcinfo.ReqCode == 1)
                                {
                                    Target.OnConnectOverEvent(null, null);
                                }
                            }

                            // The handler stays attached only for the duration of one exchange.
                            Target.pushStyleBase.ReceiveMessage -= new EventHandler(pushStyle_ReceiveMessage);
                        }
                        #endregion
                    }
                }
                else
                {
                    MyLog.Instance.CommunicationLog("【TCP】【连接无效】");
                }
            }
            catch (Exception ex)
            {
                // Also detaches on failure, so a thrown send does not leave the handler
                // subscribed.
                Target.pushStyleBase.ReceiveMessage -= new EventHandler(pushStyle_ReceiveMessage);
                MyLog.Instance.CommunicationLog("【TCP】【收到回复信息】:[Msg][" + ex.ToString() + "]");
            }

            return Result;
        }

        /// <summary>
        /// Sends a reply frame without subscribing or waiting. It overwrites the shared UUID with
        /// bcinfo.uuID, so the frame carries that id, and it leaves IsRec and CfmCode unchanged.
        /// The push style's raw result string is returned.
        /// </summary>
        private string pushInfo_Cfm(PMS.Model.ThirdService.BC.RecResultBase_BC Info, PMS.Model.ThirdService.BC.InfoBase_BC bcinfo)
        {
            string Result = string.Empty;

            try
            {
                if (Info != null)
                {
                    #region 发送回复
                    UUID = bcinfo.uuID;

                    //获取信息包
                    object Data = GetPushInfo(Info, bcinfo, false);

                    if (Data != null)
                    {
                        PushStyleModel pushstylemodel = new PushStyleModel
                        {
                            url = Target.UrlBase,
                            HttpType = bcinfo.HttpType,
                            Data = Data
                        };

                        //发送
                        Result = Target.pushStyleBase.PushInfo(pushstylemodel);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                MyLog.Instance.CommunicationLog("【TCP】【发送回复信息】:[Msg][" + ex.ToString() + "]");
            }

            return Result;
        }

        /// <summary>
        /// Produces the framed byte payload, or null when formatting fails. If Set_FormatData
        /// throws, Data is still null; if it returns null, Data.ToString() throws. In both cases
        /// the exception is logged, null is returned, and the caller skips sending.
        /// </summary>
        protected virtual object GetPushInfo(object Info, PMS.Model.ThirdService.BC.InfoBase_BC bcinfo, bool IsReq)
        {
            object Data = null;

            try
            {
                // For ReqCode 1 the payload is the current UUID string itself rather than the
                // formatted Info.
                if (bcinfo.ReqCode == 1)
                {
                    Data = UUID;
                }
                else
                {
                    Data = Target.dataFormart.Set_FormatData(Info);
                }

                MyLog.Instance.CommunicationLog("【TCP】【准备发送信息】:[Msg][" + Data.ToString() + "]");

                // The text is converted to UTF-8 bytes before framing, so GetByte always receives
                // a byte[].
                Data = Encoding.UTF8.GetBytes(Data.ToString());

                if (IsReq)
                {
                    // Request frames are tagged with ReqCode; confirmation frames use CfmCode.
                    // Both also carry IsEncrypt and the current UUID.
                    Data = BlueCardOperate.GetByte((byte[])Data, bcinfo.ReqCode, bcinfo.IsEncrypt, UUID);
                }
                else
                {
                    Data = BlueCardOperate.GetByte((byte[])Data, bcinfo.CfmCode, bcinfo.IsEncrypt, UUID);
                }
            }
            catch (Exception ex)
            {
                MyLog.Instance.ExceptionLog(ex.ToString());
            }

            return Data;
        }

        /// <summary>
        /// 等待回复
        /// </summary>
        protected virtual void WaitRec()
        {
            // Up to 200 checks spaced 50 ms apart, a wait of about 10 seconds. The method returns
            // early once IsRec is true and does not report a timeout; callers re-check IsRec.
            int timeout = 200;

            while (timeout > 0)
            {
                if (IsRec == true)
                {
                    break;
                }

                --timeout;
                System.Threading.Thread.Sleep(50);
            }
        }

        protected virtual string newGUID()
        {
            // The default Guid text has four hyphens; removing them leaves 32 hex characters.
            return Guid.NewGuid().ToString().Replace("-", "");
        }
        #endregion

        #region 处理回复信息
        /// <summary>
        /// 接收到消息
        /// </summary>
        protected virtual void pushStyle_ReceiveMessage(object sender, EventArgs e)
        {
            // Target.RecMsgIsUseful fills transModel from sender, and only replies whose
            // BusinessCode equals the expected CfmCode are considered.
            BlueCardTransModel transModel = null;
            if (Target.RecMsgIsUseful(sender, ref transModel) && transModel.BusinessCode == CfmCode)
            {
                // For business codes 2, 5 and 153, any reply with a matching code is accepted;
                // every other code also needs the reply's UUID to equal the one just sent.
                if (transModel.BusinessCode != 2 && transModel.BusinessCode != 5 && transModel.BusinessCode != 153)
                {
                    if (transModel.UUID == UUID)
                    {
                        RecMsg = transModel.Body;
                        IsEncryption = transModel.Iscompression == 1;
                        IsRec = true;
                    }
                }
                else
                {
                    RecMsg = transModel.Body;
                    IsEncryption = transModel.Iscompression == 1;
                    IsRec = true;
                }
            }
        }

        /// <summary>
        /// 回复信息解包
        /// </summary>
        /// <param name="BCre"></param>
        /// <param name="Result"></param>
        /// <returns></returns>
        private Rsp resultInfo(PMS.Model.ThirdService.BC.ResultBase_BC BCre, string Result)
        {
            // BCre acts as a type template. GetType runs outside the try, so a null BCre throws up
            // to InfoPush's catch.
            Rsp rsp = new Rsp();
            Type BCretype = BCre.GetType();
            try
            {
                // An empty result, from a timeout or a failed send, or a literal "false" leaves
                // the default Rsp.
                if (!string.IsNullOrEmpty(Result) && Result != "false")
                {
                    // CfmCode 2 counts as success without deserializing the reply.
                    if (CfmCode == 2)
                    {
                        rsp.result = RspResultTypes.success;
                        rsp.errorMsg = string.Empty;
                    }
                    else
                    {
                        // The parsed object replaces the template. Which parser runs next depends
                        // on the CfmCode of the latest request, not on the reply itself.
                        BCre = (PMS.Model.ThirdService.BC.ResultBase_BC)Target.dataFormart.Get_FormatData(Result, BCretype);
                        if (BCre != null)
                        {
                            switch (CfmCode)
                            {
                                // Code 153 is success whenever the parsed result casts to
                                // Version.Result.
                                case 153:
                                    {
                                        PMS.Model.ThirdService.BC.Version.Result versionResult = (PMS.Model.ThirdService.BC.Version.Result)BCre;
                                        if (versionResult != null)
                                        {
                                            rsp.result = RspResultTypes.success;
                                            rsp.errorMsg = string.Empty;
                                        }
                                    }
                                    break;
                                case 5:
                                    rsp = ReqResultInfo_2(BCre, Result);
                                    break;
                                case 115:
                                    rsp = ReqResultInfo_3(BCre, Result);
                                    break;
                                case 86:
                                    rsp = ReqResultInfo_3(BCre, Result);
                                    break;
                                case 69:
                                    rsp = ReqResultInfo_3(BCre, Result);
                                    break;
                                default:
                                    rsp = ReqResultInfo_1(BCre, Result);
                                    break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return rsp;
        }

        /// <summary>
        /// Starts as fail. Status "success" gives success, and "fail" with error code "100003" is
        /// also treated as success. Any other "fail" code gets its text from ErrorCode_BC. Any
        /// other status stays fail with errorMsg unset. Result is not read.
        /// </summary>
        private static Rsp ReqResultInfo_1(PMS.Model.ThirdService.BC.ResultBase_BC BCre, string Result)
        {
            Rsp rsp = new Rsp
            {
                result = RspResultTypes.fail
            };

            PMS.Model.ThirdService.BC.ResultBase_BC_Type1 tempbcre = (PMS.Model.ThirdService.BC.ResultBase_BC_Type1)BCre;

            if (!string.IsNullOrEmpty(tempbcre.status))
            {
                switch (tempbcre.status)
                {
                    case "success":
                        rsp.result = RspResultTypes.success;
                        rsp.errorMsg = string.Empty;
                        break;
                    case "fail":
                        if (tempbcre.errorCode == "100003")
                        {
                            rsp.result = RspResultTypes.success;
                            rsp.errorMsg = string.Empty;
                        }
                        else
                        {
                            rsp.errorMsg = ErrorCode_BC.GetErrorMsg(tempbcre.errorCode);
                        }
                        break;
                }
            }

            return rsp;
        }

        /// <summary>
        /// Here status is numeric: 0 gives success, and any other value gives fail with the mapped
        /// error text.
        /// </summary>
        private static Rsp ReqResultInfo_2(PMS.Model.ThirdService.BC.ResultBase_BC BCre, string Result)
        {
            Rsp rsp = new Rsp
            {
                result = RspResultTypes.fail
            };

            PMS.Model.ThirdService.BC.ResultBase_BC_Type2 tempbcre = (PMS.Model.ThirdService.BC.ResultBase_BC_Type2)BCre;

            if (tempbcre != null)
            {
                if (tempbcre.status == 0)
                {
                    rsp.result = RspResultTypes.success;
                    rsp.errorMsg = string.Empty;
                }
                else
                {
                    rsp.result = RspResultTypes.fail;
                    rsp.errorMsg = ErrorCode_BC.GetErrorMsg(tempbcre.errorCode);
                }
            }

            return rsp;
        }

        /// <summary>
        /// Maps status the same way ReqResultInfo_1 does, and also attaches the parsed reply as
        /// resultModel whenever status is non-empty.
        /// </summary>
        private static Rsp ReqResultInfo_3(PMS.Model.ThirdService.BC.ResultBase_BC BCre, string Result)
        {
            Rsp rsp = new Rsp
            {
                result = RspResultTypes.fail
            };

            PMS.Model.ThirdService.BC.ResultBase_BC_Type3 tempbcre = (PMS.Model.ThirdService.BC.ResultBase_BC_Type3)BCre;

            if (!string.IsNullOrEmpty(tempbcre.status))
            {
                switch (tempbcre.status)
                {
                    case "success":
                        rsp.result = RspResultTypes.success;
                        rsp.errorMsg = string.Empty;
                        break;
                    case "fail":
                        if (tempbcre.errorCode == "100003")
                        {
                            rsp.result = RspResultTypes.success;
                            rsp.errorMsg = string.Empty;
                        }
                        else
                        {
                            rsp.errorMsg = ErrorCode_BC.GetErrorMsg(tempbcre.errorCode);
                        }
                        break;
                }

                rsp.resultModel = BCre;
            }

            return rsp;
        }

        /// <summary>
        /// 回复信息解包
        /// </summary>
        /// <param name="Result"></param>
        /// <returns></returns>
        private static Rsp resultInfo(string Result)
        {
            // Used for confirmations. Any non-empty string other than "false" counts as sent;
            // otherwise a fixed failure message is set.
            Rsp rsp = new Rsp();
            try
            {
                if (!string.IsNullOrEmpty(Result) && Result != "false")
                {
                    rsp.result = RspResultTypes.success;
                    rsp.errorMsg = string.Empty;
                }
                else
                {
                    rsp.result = RspResultTypes.fail;
                    rsp.errorMsg = "通信发送失败";
                }
            }
            catch
            {
            }

            return rsp;
        }
        #endregion
    }
}
