/*
 * Sends an SPT info's request to the web service method ServiceName under UrlBase. The request is
 * formatted, encrypted and logged, then pushed by a push style built from the target's settings,
 * and the returned code is turned into an Rsp.
 */
using System;
using PMS.Model.ThirdService.SPT;
using CommunicationThirdService.DataFormat;
using CommunicationThirdService.EcryptionStyle;
using CommunicationThirdService.PushStyle;
using CommunicationThirdService.Common;

namespace CommunicationThirdService.PushTargetType.TypeOperate
{
    internal class PushInfo_SPT : PushInfoBase
    {
        /// <summary>
        /// 焦点推送器
        /// </summary>
        private TargetType_SPT Target;

        internal PushInfo_SPT(TargetType_SPT SPT)
        {
            this.Target = SPT;
        }

        #region 实现接口
        /// <summary>
        /// 推送信息
        /// </summary>
        /// <param name="Info">信息包</param>
        /// <returns>推送结果</returns>
        internal Rsp InfoPush(PMS.Model.ThirdService.InfoBase Info)
        {
            // Returned with Rsp's defaults when Info is null or any step throws; the exception is
            // only logged.
            Rsp rsp = new Rsp();

            try
            {
                if (Info != null)
                {
                    #region 发送信息
                    InfoBase_SPT SPTinfo = (InfoBase_SPT)Info;

                    // Format, encryption and push style objects are created from the target's
                    // settings on every call; the log below shows the encrypted data.
                    object Data = DataFormartFactory.CreateDataFormart(Target.dataFormartstyle).Set_FormatData(SPTinfo.request);
                    Data = EncryptionStyleFactory.CreateEncryptionStyle(Target.encryption).EncryptionInfo(Data);

                    MyLog.Instance.CommunicationLog("【WebService】【准备发送信息】:[" + SPTinfo.ServiceName + "][Msg][" + Data.ToString() + "]");

                    PushStyleModel pushstylemodel = new PushStyleModel
                    {
                        url = Target.UrlBase + "/" + SPTinfo.ServiceName,
                        HttpType = SPTinfo.HttpType,
                        Data = Data
                    };

                    //发送
                    string Result = PushStyleModelFactory.CreatePushStyle(Target.pushstyle).PushInfo(pushstylemodel);
                    rsp = resultInfo(Result);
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

        #region 处理回复信息
        /// <summary>
        /// 回复信息解包:1001为成功
        /// </summary>
        private static Rsp resultInfo(string Result)
        {
            // errorMsg is looked up for every code, including 1001, and cleared below on success.
            Rsp rsp = new Rsp
            {
                result = RspResultTypes.fail,
                errorMsg = ErrorCode_SPT.GetErrorMsg(Result)
            };

            // An exact string match: any other reply, such as "1003" or an empty string, stays a
            // failure with its looked-up message.
            if (Result == "1001")
            {
                rsp.result = RspResultTypes.success;
                rsp.errorMsg = string.Empty;
            }

            return rsp;
        }
        #endregion
    }
}
