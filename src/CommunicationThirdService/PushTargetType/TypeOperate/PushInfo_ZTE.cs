/*
 * Sends ZTE information over a push style built from the target's settings and reads the reply
 * back with the same data format. The reply's status selects the outcome. A success may carry
 * parking space counts, and a fail carries a message for its error code. An invalid status carries
 * the lot id and server id in TokenInvalidEventArgs.
 */
using System;
using PMS.Model.ThirdService.ZTE;
using CommunicationThirdService.DataFormat;
using CommunicationThirdService.EcryptionStyle;
using CommunicationThirdService.PushStyle;
using CommunicationThirdService.Common;

namespace CommunicationThirdService.PushTargetType.TypeOperate
{
    internal class PushInfo_ZTE : PushInfoBase
    {
        /// <summary>
        /// 焦点推送器
        /// </summary>
        private TargetType_ZTE Target;

        internal PushInfo_ZTE(TargetType_ZTE ZTE)
        {
            this.Target = ZTE;
        }

        #region 实现接口
        /// <summary>
        /// 推送信息
        /// </summary>
        /// <param name="Info">信息包</param>
        /// <returns>推送结果</returns>
        internal Rsp InfoPush(PMS.Model.ThirdService.InfoBase Info)
        {
            // Returned with Rsp's defaults when Info is null or when an exception, such as a
            // failed cast below, is logged.
            Rsp rsp = new Rsp();

            try
            {
                if (Info != null)
                {
                    #region 发送信息
                    InfoBase_ZTE ZTEinfo = (InfoBase_ZTE)Info;
                    string Result = pushInfo(ZTEinfo);
                    rsp = resultInfo(ZTEinfo, Result);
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

        private string pushInfo(InfoBase_ZTE Info)
        {
            object Data = DataFormartFactory.CreateDataFormart(Target.dataFormartstyle).Set_FormatData(Info.request);
            Data = EncryptionStyleFactory.CreateEncryptionStyle(Target.encryption).EncryptionInfo(Data);

            MyLog.Instance.CommunicationLog("【Http】【准备发送信息】:[" + Info.ServiceName + "][Msg][" + Data.ToString() + "]");

            PushStyleModel pushstylemodel = new PushStyleModel
            {
                url = Target.UrlBase + Info.ServiceName,
                HttpType = Info.HttpType,
                Data = Data
            };

            //发送
            return PushStyleModelFactory.CreatePushStyle(Target.pushstyle).PushInfo(pushstylemodel);
        }
        #endregion

        #region 处理回复信息
        /// <summary>
        /// 回复信息解包
        /// </summary>
        private Rsp resultInfo(InfoBase_ZTE Info, string Result)
        {
            // An empty or null Result leaves this Rsp with its defaults and no resultModel.
            Rsp rsp = new Rsp();

            if (!string.IsNullOrEmpty(Result))
            {
                MyLog.Instance.CommunicationLog("【Http】【收到回复信息】:[Msg][" + Result + "]");

                // Parsed into the type of Info.result; a null parse result also returns the
                // default Rsp.
                ResultBase_ZTE ZTEre = (ResultBase_ZTE)DataFormartFactory.CreateDataFormart(Target.dataFormartstyle).Get_FormatData(Result, Info.result.GetType());
                if (ZTEre != null)
                {
                    // A status other than these three leaves result at Rsp's default, though
                    // resultModel is still set below.
                    switch (ZTEre.status)
                    {
                        case "success":
                            rsp.result = RspResultTypes.success;
                            // Only a baseinfo.Result carries the parking fields; other successful
                            // replies leave them unset.
                            baseinfo.Result baseResult = ZTEre as baseinfo.Result;
                            if (baseResult != null)
                            {
                                rsp.parkCode = baseResult.parkCode;
                                rsp.freeParkingSpace = baseResult.freeParkingSpace;
                                rsp.totalParkingSpace = baseResult.totalParkingSpace;
                            }
                            break;
                        case "fail":
                            rsp.result = RspResultTypes.fail;
                            rsp.errorMsg = ErrorCode_ZTE.GetErrorMsg(ZTEre.errorcode);
                            break;
                        case "invalid":
                            // Token失效
                            rsp.result = RspResultTypes.invalid;
                            rsp.eventArgs = new TokenInvalidEventArgs(Info.request.parkinglotId, Target.ServerID);
                            break;
                    }

                    // Set for every parsed reply, whatever its status.
                    rsp.resultModel = ZTEre;
                }
            }

            return rsp;
        }
        #endregion
    }
}
