/*
 * Pushes BC information to a TCP target through the target's format, encryption and push style
 * objects. A Req attaches pushStyle_ReceiveMessage to ReceiveMessage, sends, and waits in WaitRec
 * for the handler to store a frame. The text after that frame's 5-byte header is parsed into the
 * type of the info's result. A Cfm sends the result object and checks only that the push style
 * answered "true".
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
    internal class PushInfo_SHLZJ : PushInfoBase
    {
        /// <summary>
        /// 焦点推送器
        /// </summary>
        private TargetType_SHLZJ Target;
        /// <summary>
        /// Set by the receive handler once a frame with a body arrives, and polled by WaitRec.
        /// </summary>
        private bool IsRec = false;
        private byte[] RecMsg;

        internal PushInfo_SHLZJ(TargetType_SHLZJ SHLZJ)
        {
            this.Target = SHLZJ;
        }

        #region 连接

        /// <summary>
        /// Opens the push style's connection to UrlBase and returns the push style's own result.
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

        #region 实现接口
        /// <summary>
        /// 推送信息
        /// </summary>
        /// <param name="Info">信息包</param>
        /// <param name="SendType">发送类型</param>
        /// <returns>推送结果</returns>
        internal Rsp InfoPush(PMS.Model.ThirdService.InfoBase Info, InfoSendTypes SendType)
        {
            // Starts as a failure, which is returned as is for a null Info, another SendType or an
            // exception.
            Rsp rsp = new Rsp
            {
                result = RspResultTypes.fail,
                errorMsg = "通信发送失败"
            };

            try
            {
                if (Info != null)
                {
                    #region 发送信息
                    InfoBase_BC SHLZJinfo = (InfoBase_BC)Info;
                    switch (SendType)
                    {
                        case InfoSendTypes.Req:
                            {
                                string Result = pushInfo(SHLZJinfo.request, SHLZJinfo, true);
                                // An empty Result means the send failed or no reply came within
                                // the wait; any reply text is parsed into the same type as
                                // SHLZJinfo.result.
                                if (!string.IsNullOrEmpty(Result))
                                {
                                    rsp.result = RspResultTypes.success;
                                    rsp.errorMsg = string.Empty;
                                    rsp.resultModel = (ResultBase_BC)Target.dataFormart.Get_FormatData(Result, SHLZJinfo.result.GetType());
                                }
                            }
                            break;
                        case InfoSendTypes.Cfm:
                            if (pushInfo(SHLZJinfo.result, SHLZJinfo, false) == "true")
                            {
                                rsp.result = RspResultTypes.success;
                                rsp.errorMsg = string.Empty;
                            }
                            break;
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                MyLog.Instance.ExceptionLog(ex.ToString());
            }

            return rsp;
        }
        #endregion

        #region 推送信息

        /// <summary>
        /// 发送,请求等待回复并返回回复内容,回复直接返回发送结果
        /// </summary>
        private string pushInfo(object Info, InfoBase_BC info, bool IsReq)
        {
            string Result = string.Empty;

            // The message is logged after formatting but before encryption, so the log shows the
            // plain text.
            object Data = Target.dataFormart.Set_FormatData(Info);
            MyLog.Instance.CommunicationLog("【TCP】【准备发送信息】:[Msg][" + Data.ToString() + "]");
            Data = Target.ecryptionStyle.EncryptionInfo(Data);

            PushStyleModel pushstylemodel = new PushStyleModel
            {
                url = Target.UrlBase,
                HttpType = info.HttpType,
                Data = Opreate_SHLZJ.GetByte(Encoding.UTF8.GetBytes(Data.ToString()), false)
            };

            // Cleared before sending so a frame left from an earlier exchange cannot be taken as
            // this one's reply.
            IsRec = false;
            RecMsg = null;
            // Removing first keeps the handler attached at most once, as delegates for the same
            // method and instance compare equal.
            Target.pushStyleBase.ReceiveMessage -= new EventHandler(pushStyle_ReceiveMessage);
            if (IsReq)
            {
                Target.pushStyleBase.ReceiveMessage += new EventHandler(pushStyle_ReceiveMessage);
            }

            //发送
            Result = Target.pushStyleBase.PushInfo(pushstylemodel);

            if (IsReq)
            {
                if (Result == "true" && WaitRec())
                {
                    // Skips the 5-byte header; the handler only stores frames longer than 5 bytes,
                    // so at least one byte is decoded.
                    Result = Encoding.UTF8.GetString(RecMsg, 5, RecMsg.Length - 5);
                    MyLog.Instance.CommunicationLog("【TCP】【收到回复信息】:[Msg][" + Result + "]");
                }
                else
                {
                    MyLog.Instance.CommunicationLog("【TCP】【等待回复超时或发送失败】");
                    Result = string.Empty;
                }

                // Detached after the wait so frames arriving between exchanges do not overwrite
                // RecMsg.
                Target.pushStyleBase.ReceiveMessage -= new EventHandler(pushStyle_ReceiveMessage);
            }

            return Result;
        }

        /// <summary>
        /// 等待回复
        /// </summary>
        protected virtual bool WaitRec()
        {
            // 200 rounds of 50 ms, so the wait ends after about 10 seconds if no reply arrives.
            int timeout = 200;

            while (timeout > 0 && !IsRec)
            {
                --timeout;
                System.Threading.Thread.Sleep(50);
            }

            return IsRec;
        }
        #endregion

        #region 处理回复信息
        /// <summary>
        /// 接收到消息
        /// </summary>
        protected virtual void pushStyle_ReceiveMessage(object sender, EventArgs e)
        {
            byte[] msg = null;
            // RecMsgIsUseful fills msg; a frame of 5 bytes or fewer has no body and is ignored.
            if (Target.RecMsgIsUseful(sender, ref msg) && msg.Length > 5)
            {
                RecMsg = msg;
                IsRec = true;
            }
        }
        #endregion
    }
}
