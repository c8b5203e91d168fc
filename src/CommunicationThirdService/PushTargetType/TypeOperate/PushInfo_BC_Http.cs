/*
 * Sends requests over an HTTP-style push, where the reply comes back as the return value of the
 * send call. No reply event is subscribed and no polling loop is used. GetPushInfo formats the
 * packet and encrypts it with the target's ecryptionStyle. pushInfo_Req sends it with a 3000
 * TimeOut and decrypts any non-empty reply. resultInfo deserializes the reply into the runtime
 * type of the packet's result object, and ReqResultInfo maps its status to an Rsp. Apart from
 * Target, the class keeps no state between calls.
 */
using System;
using PMS.Model.ThirdService.BC;
using CommunicationThirdService.DataFormat;
using CommunicationThirdService.EcryptionStyle;
using CommunicationThirdService.PushStyle;
using CommunicationThirdService.Common;

namespace CommunicationThirdService.PushTargetType.TypeOperate
{
    internal class PushInfo_BC_Http : PushInfoBase
    {
        /// <summary>
        /// 焦点推送器
        /// </summary>
        private TargetType_BC_Http Target;

        internal PushInfo_BC_Http(TargetType_BC_Http BC)
        {
            this.Target = BC;
        }

        #region 实现接口
        /// <summary>
        /// 推送信息
        /// </summary>
        /// <param name="Info">信息包</param>
        /// <returns>推送结果</returns>
        internal Rsp InfoPush(PMS.Model.ThirdService.InfoBase Info, InfoSendTypes SendType)
        {
            // SendType is not consulted; every call is sent as a request.
            Rsp rsp = new Rsp();
            string Result = string.Empty;

            try
            {
                if (Info != null)
                {
                    #region 发送信息
                    PMS.Model.ThirdService.BC.InfoBase_BC BCinfo = (PMS.Model.ThirdService.BC.InfoBase_BC)Info;
                    if (BCinfo != null)
                    {
                        PMS.Model.ThirdService.BC.RequestBase_BC BCre = BCinfo.request;
                        Result = pushInfo_Req(BCre, BCinfo);
                        // An empty Result, from a failed send or a caught exception, produces the
                        // default Rsp.
                        rsp = resultInfo(BCinfo.result, Result);
                    }
                    #endregion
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
                // Every request here requires IsWork; there is no request-code exception.
                if (Target.IsWork)
                {
                    if (Info != null)
                    {
                        #region 发送消息
                        //获取信息包
                        object Data = GetPushInfo(Info, bcinfo, true);

                        if (Data != null)
                        {
                            // TimeOut 3000 is passed to the push style along with the encrypted
                            // payload.
                            PushStyleModel pushstylemodel = new PushStyleModel
                            {
                                url = Target.UrlBase,
                                HttpType = bcinfo.HttpType,
                                Data = Data,
                                TimeOut = 3000
                            };

                            //发送
                            Result = Target.pushStyleBase.PushInfo(pushstylemodel);

                            // A null or empty return is treated as a failed send, and Result stays
                            // empty.
                            if (!string.IsNullOrEmpty(Result))
                            {
                                Result = Target.ecryptionStyle.DecryptionInfo(Result).ToString();
                                // Logged replies are cut to their first 1000 characters plus
                                // "......". For example, a 1500-character reply logs 1000
                                // characters.
                                MyLog.Instance.CommunicationLog("【Http】【收到回复信息】:[Msg][" + (Result.Length > 1000 ? (Result.Substring(0, 1000) + "......") : Result) + "]");
                            }
                            else
                            {
                                MyLog.Instance.CommunicationLog("【Http】【发送失败】");
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    MyLog.Instance.CommunicationLog("【Http】【连接无效】");
                }
            }
            catch (Exception ex)
            {
                MyLog.Instance.CommunicationLog("【Http】【发送信息】:[Msg][" + ex.ToString() + "]");
            }

            return Result;
        }

        protected virtual object GetPushInfo(object Info, PMS.Model.ThirdService.BC.InfoBase_BC bcinfo, bool IsReq)
        {
            object Data = null;

            try
            {
                // If formatting returns null, the ToString call below throws, Data stays null, and
                // pushInfo_Req skips sending.
                Data = Target.dataFormart.Set_FormatData(Info);

                MyLog.Instance.CommunicationLog("【TCP】【准备发送信息】:[Msg][" + Data.ToString() + "]");

                // The encrypted value, not the formatted text, becomes the payload.
                Data = Target.ecryptionStyle.EncryptionInfo(Data);
            }
            catch (Exception ex)
            {
                MyLog.Instance.ExceptionLog(ex.ToString());
            }

            return Data;
        }
        #endregion

        #region 处理回复信息
        /// <summary>
        /// 回复信息解包
        /// </summary>
        /// <param name="BCre"></param>
        /// <param name="Result"></param>
        /// <returns></returns>
        private Rsp resultInfo(PMS.Model.ThirdService.BC.ResultBase_BC BCre, string Result)
        {
            Rsp rsp = new Rsp();
            // GetType runs outside the try, so a null template result throws up to InfoPush's
            // catch, which returns the default Rsp.
            Type BCretype = BCre.GetType();
            try
            {
                if (!string.IsNullOrEmpty(Result))
                {
                    BCre = (PMS.Model.ThirdService.BC.ResultBase_BC)Target.dataFormart.Get_FormatData(Result, BCretype);
                    if (BCre != null)
                    {
                        rsp = ReqResultInfo(BCre, Result);
                    }
                }
            }
            catch
            {
            }

            return rsp;
        }

        private Rsp ReqResultInfo(PMS.Model.ThirdService.BC.ResultBase_BC BCre, string Result)
        {
            // Starts as fail. "success" gives success, and "fail" looks up the text of errorCode
            // converted with ToString. Any non-empty status attaches the parsed reply as
            // resultModel. Unlike ReqResultInfo_1, no error code is treated as success.
            Rsp rsp = new Rsp
            {
                result = RspResultTypes.fail
            };

            PMS.Model.ThirdService.BC.ResultBase_BC_Http tempbcre = (PMS.Model.ThirdService.BC.ResultBase_BC_Http)BCre;

            if (!string.IsNullOrEmpty(tempbcre.status))
            {
                switch (tempbcre.status)
                {
                    case "success":
                        rsp.result = RspResultTypes.success;
                        rsp.errorMsg = string.Empty;
                        break;
                    case "fail":
                        rsp.errorMsg = ErrorCode_BC.GetErrorMsg(tempbcre.errorCode.ToString());
                        break;
                }

                rsp.resultModel = BCre;
            }

            return rsp;
        }

        #endregion
    }
}
