/*
 * Sends requests and confirmations through the target's push style and pairs each request with its
 * reply by message Type. pushInfo_Req clears the reply state, builds an encrypted payload with
 * GetPushInfo, subscribes pushStyle_ReceiveMessage, records MsgType and sends. For every type
 * except "OpenDoor", it then polls WaitRec and reads the reply's "Verdict" attribute. The handler
 * stores the raw reply text and its parsed model in fields. InfoPush passes RecModel and the
 * request result to resultInfo, which decides success from both. Confirmations are sent once,
 * without waiting, and are judged only by the transport result string.
 */
using System;
using System.Text;
using PMS.Model.ThirdService.DF;
using CommunicationThirdService.DataFormat;
using CommunicationThirdService.EcryptionStyle;
using CommunicationThirdService.PushStyle;
using System.Net.Sockets;
using RabbitMQ.Client;
using CommunicationThirdService.Common;

namespace CommunicationThirdService.PushTargetType.TypeOperate
{
    internal class PushInfo_DF : PushInfoBase
    {
        private TargetType_DF Target;
        /// <summary>
        /// Set by the handler when a reply with the expected Type arrives; polled by WaitRec.
        /// </summary>
        private bool IsRec = false;
        /// <summary>
        /// Raw text of the matched reply, read for its "Verdict" attribute.
        /// </summary>
        private string RecMsg = string.Empty;
        /// <summary>
        /// Parsed matched reply; null after a timeout or when no wait was done, which changes how
        /// resultInfo judges the result.
        /// </summary>
        private PMS.Model.ThirdService.DF.ResultBase_DF RecModel;
        /// <summary>
        /// Type of the outstanding request; the handler only accepts replies with an equal Type.
        /// </summary>
        private string MsgType = string.Empty;

        internal PushInfo_DF(TargetType_DF DF)
        {
            this.Target = DF;
        }

        #region 连接

        /// <summary>
        /// Uses only UrlBase and returns the push style's Connect result.
        /// </summary>
        public bool Connect()
        {
            PushStyleModel pushstylemodel = new PushStyleModel
            {
                url = Target.UrlBase
            };

            return Target.pushStyleBase.Connect(pushstylemodel);
        }

        #endregion

        #region  实现接口

        /// <summary>
        /// 推送信息,对于Http亦不存在回复信息
        /// </summary>
        /// <param name="Info">信息包</param>
        /// <returns>推送结果</returns>
        internal Rsp InfoPush(PMS.Model.ThirdService.InfoBase Info)
        {
            // Behaves like the Req branch of the overload below.
            Rsp rsp = new Rsp();
            string Result = string.Empty;

            try
            {
                if (Info != null)
                {
                    PMS.Model.ThirdService.DF.InfoBase_DF DFinfo = (PMS.Model.ThirdService.DF.InfoBase_DF)Info;
                    if (DFinfo != null)
                    {
                        #region 发送信息
                        PMS.Model.ThirdService.DF.RequestBase_DF DFre = DFinfo.request;
                        Result = pushInfo_Req(DFre, DFinfo);
                        // RecModel is read after pushInfo_Req returns, so it holds this request's
                        // matched reply or null.
                        rsp = resultInfo(RecModel, Result);
                        #endregion 发送信息
                    }
                }
            }
            catch
            {
            }

            return rsp;
        }

        internal Rsp InfoPush(PMS.Model.ThirdService.InfoBase Info, InfoSendTypes SendType)
        {
            Rsp rsp = new Rsp();
            string Result = string.Empty;

            try
            {
                if (Info != null)
                {
                    PMS.Model.ThirdService.DF.InfoBase_DF DFinfo = (PMS.Model.ThirdService.DF.InfoBase_DF)Info;
                    if (DFinfo != null)
                    {
                        #region 发送信息

                        switch (SendType)
                        {
                            case InfoSendTypes.Req:
                                {
                                    PMS.Model.ThirdService.DF.RequestBase_DF DFre = DFinfo.request;
                                    Result = pushInfo_Req(DFre, DFinfo);
                                    rsp = resultInfo(RecModel, Result);
                                }
                                break;
                            case InfoSendTypes.Cfm:
                                {
                                    // DFinfo.result is both the confirmation payload and the
                                    // object that is sent.
                                    PMS.Model.ThirdService.DF.ResultBase_DF DFre = DFinfo.result;
                                    Result = pushInfo_Cfm(DFre, DFinfo);
                                    rsp = resultInfo(Result);
                                }
                                break;
                            default:
                                break;
                        }
                        #endregion 发送信息
                    }
                }
            }
            catch
            {
            }

            return rsp;
        }
        #endregion 实现接口

        #region 推送信息

        private string pushInfo_Req(PMS.Model.ThirdService.DF.RequestBase_DF Info, PMS.Model.ThirdService.DF.InfoBase_DF dfinfo)
        {
            string Result = string.Empty;

            // Reset before the try, so a null Info or an early failure also leaves RecModel null
            // for resultInfo.
            IsRec = false;
            RecMsg = string.Empty;
            RecModel = null;
            try
            {
                if (Info != null)
                {
                    #region 发送消息

                    //获取信息包
                    object Data = GetPushInfo(Info, dfinfo);

                    if (Data != null)
                    {
                        PushStyleModel pushstylemodel = new PushStyleModel
                        {
                            url = Target.UrlBase,
                            HttpType = dfinfo.HttpType,
                            Data = Data
                        };

                        // Removing before adding keeps a single subscription of this handler.
                        Target.pushStyleBase.ReceiveMessage -= new EventHandler(pushStyle_ReceiveMessage);
                        Target.pushStyleBase.ReceiveMessage += new EventHandler(pushStyle_ReceiveMessage);

                        // MsgType must be set before sending so the handler can recognise the
                        // reply.
                        MsgType = Info.Type;

                        //发送
                        Result = Target.pushStyleBase.PushInfo(pushstylemodel);

                        if (Result == "true")
                        {
                            // "OpenDoor" keeps Result "true" with no wait. resultInfo then sees a
                            // null RecModel and "true", which gives success.
                            if (Info.Type != "OpenDoor")
                            {
                                // Preset to "false" so that a timeout, or a reply without a usable
                                // verdict, does not pass as "true".
                                Result = "false";

                                //等待回复
                                WaitRec();

                                if (IsRec)
                                {
                                    if (RecMsg != null)
                                    {
                                        MyLog.Instance.CommunicationLog("【TCP】【收到回复信息】:[Msg][" + RecMsg + "]");

                                        // The Verdict value becomes Result. resultInfo reports
                                        // success only for "ACK" while RecModel is set.
                                        Result = DFOperate.GetAttributeValue(RecMsg, "Verdict");
                                    }
                                }
                                else
                                {
                                    #region 超时失败
                                    MyLog.Instance.CommunicationLog("【TCP】【等待回复超时】");
                                    #endregion
                                }
                            }
                        }
                        else
                        {
                            MyLog.Instance.CommunicationLog("【TCP】【发送失败】");
                        }

                        // The handler stays attached only for the duration of one exchange.
                        Target.pushStyleBase.ReceiveMessage -= new EventHandler(pushStyle_ReceiveMessage);
                    }
                    #endregion 发送消息
                }
            }
            catch (Exception ex)
            {
                MyLog.Instance.CommunicationLog(ex.ToString());
            }

            return Result;
        }

        /// <summary>
        /// No subscription or wait. Result is whatever the push style returns, or empty when there
        /// is no payload or an exception occurs.
        /// </summary>
        private string pushInfo_Cfm(PMS.Model.ThirdService.DF.ResultBase_DF Info, PMS.Model.ThirdService.DF.InfoBase_DF dfinfo)
        {
            string Result = string.Empty;

            try
            {
                if (Info != null)
                {
                    #region 发送回复

                    //获取信息包
                    object Data = GetPushInfo(Info, dfinfo);

                    if (Data != null)
                    {
                        PushStyleModel pushstylemodel = new PushStyleModel
                        {
                            url = Target.UrlBase,
                            HttpType = dfinfo.HttpType,
                            Data = Data
                        };

                        //发送
                        Result = Target.pushStyleBase.PushInfo(pushstylemodel);
                    }
                    #endregion 发送回复
                }
            }
            catch (Exception ex)
            {
                MyLog.Instance.CommunicationLog("【TCP】【发送回复信息】:[Msg][" + ex.ToString() + "]");
            }

            return Result;
        }

        /// <summary>
        /// Formats, logs and encrypts the packet. If formatting fails or returns null, the
        /// exception is logged and null is returned, so callers skip sending.
        /// </summary>
        protected virtual object GetPushInfo(object Info, PMS.Model.ThirdService.DF.InfoBase_DF dfinfo)
        {
            object Data = null;

            try
            {
                Data = Target.dataFormart.Set_FormatData(Info);

                MyLog.Instance.CommunicationLog("【TCP】【准备向Local发送信息】:[Msg][" + Data.ToString() + "]");

                Data = Target.ecryptionStyle.EncryptionInfo(Data);
            }
            catch (Exception ex)
            {
                MyLog.Instance.ExceptionLog(ex.ToString());
            }

            return Data;
        }
        #endregion 推送信息

        #region 处理回复信息
        /// <summary>
        /// 接收到消息
        /// </summary>
        protected virtual void pushStyle_ReceiveMessage(object sender, EventArgs e)
        {
            // The event's sender is expected to be the received byte array; anything else throws
            // here.
            byte[] MsgByte = (byte[])sender;
            // 数据写入Buffer
            string Msg = Encoding.GetEncoding("UTF-8").GetString(MsgByte, 0, MsgByte.Length);

            ResultBase_DF oTemp = null;
            // DFOperate.ModelIsUseful parses the text into oTemp, and a reply counts only if its
            // Type equals that of the outstanding request.
            if (!string.IsNullOrEmpty(Msg) && DFOperate.ModelIsUseful(Msg, ref oTemp))
            {
                if (oTemp.Type == MsgType)
                {
                    RecMsg = Msg;
                    RecModel = oTemp;
                    IsRec = true;
                }
            }
        }

        /// <summary>
        /// 等待回复
        /// </summary>
        protected virtual void WaitRec()
        {
            // Up to 100 checks spaced 50 ms apart, a wait of about 5 seconds. The method returns
            // early once IsRec is true; callers re-check IsRec.
            int timeout = 100;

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

        /// <summary>
        /// 回复信息解包
        /// </summary>
        /// <param name="DFre"></param>
        /// <param name="Result"></param>
        /// <returns></returns>
        private Rsp resultInfo(PMS.Model.ThirdService.DF.ResultBase_DF DFre, string Result)
        {
            // Cases: with a reply model, success only when the Verdict result is "ACK". Without a
            // model, success only for "true", as with OpenDoor. A timeout gives "false" with no
            // model, which is fail.
            Rsp rsp = new Rsp
            {
                result = RspResultTypes.fail,
                errorMsg = string.Empty
            };

            try
            {
                if (DFre != null)
                {
                    if (!string.IsNullOrEmpty(Result) && Result == "ACK")
                    {
                        rsp.result = RspResultTypes.success;
                        rsp.errorMsg = string.Empty;
                    }
                }
                else if (Result == "true")
                {
                    rsp.result = RspResultTypes.success;
                    rsp.errorMsg = string.Empty;
                }
            }
            catch
            {
            }

            return rsp;
        }

        /// <summary>
        /// 回复信息解包
        /// </summary>
        /// <param name="Result"></param>
        /// <returns></returns>
        private Rsp resultInfo(string Result)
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
        #endregion 处理回复信息
    }
}
