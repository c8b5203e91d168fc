/*
 * Sends a request to an HTTP service and maps the reply's code to an Rsp. pushInfo fills the
 * request's parking id, merchant id, key and millisecond timestamp from park and server records.
 * It then serializes the request, encrypts it with that key, appends the encrypted text to the URL
 * after the service name, and sends the plain JSON as the body. The data format, encryption and
 * push style objects are created from factories on every call, using the target's settings.
 * resultInfo treats code "0" as success and copies the message and model in either case.
 */
using System;
using PMS.Model.ThirdService.BlackCat;
using CommunicationThirdService.DataFormat;
using CommunicationThirdService.EcryptionStyle;
using CommunicationThirdService.PushStyle;
using CommunicationThirdService.Common;

namespace CommunicationThirdService.PushTargetType.TypeOperate
{
    internal class PushInfo_BlackCat : PushInfoBase
    {
        /// <summary>
        /// 焦点推送器
        /// </summary>
        private TargetType_BlackCat Target;

        public PushInfo_BlackCat(TargetType_BlackCat BlackCat)
        {
            Target = BlackCat;
        }

        #region 实现接口
        /// <summary>
        /// 推送信息
        /// </summary>
        /// <param name="Info">信息包</param>
        /// <returns>推送结果</returns>
        internal Rsp InfoPush(PMS.Model.ThirdService.InfoBase Info)
        {
            // The default Rsp is returned when Info is null, the cast fails, or anything below
            // throws.
            Rsp rsp = new Rsp();

            try
            {
                if (Info != null)
                {
                    PMS.Model.ThirdService.BlackCat.InfoBase_BlackCat BlackCatinfo = (PMS.Model.ThirdService.BlackCat.InfoBase_BlackCat)Info;
                    if (BlackCatinfo != null)
                    {
                        #region 发送信息
                        PMS.Model.ThirdService.BlackCat.RequestBase_BlackCat BlackCatre = BlackCatinfo.request;
                        // HttpType and ServiceName come from the packet rather than the target.
                        string Result = pushInfo(BlackCatre, BlackCatinfo.HttpType, BlackCatinfo.ServiceName);
                        rsp = resultInfo(BlackCatinfo.result, Result);
                        #endregion
                    }
                }
            }
            catch
            {
            }
            return rsp;
        }
        #endregion

        #region 推送信息

        private string pushInfo(PMS.Model.ThirdService.BlackCat.RequestBase_BlackCat Info,string httpType,string servicename)
        {
            string Result = string.Empty;

            try
            {
                if (Info != null)
                {
                    #region 发送信息

                    #region 设置车场、服务器、密钥信息
                    string jsonstr = "";
                    // PMSID comes from the first row of the first table. With no rows, pmsid stays
                    // empty and is still used for the park lookup.
                    System.Data.DataSet ds = new PMS.BLL.sysSetting.ParkBusiness().GetList();
                    string pmsid = "";
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        pmsid = ds.Tables[0].Rows[0]["PMSID"].ToString();
                    }

                    string ServerID = Target.ServerID;
                    // A missing park or server record makes the property access below throw. The
                    // catch then returns an empty Result, and resultInfo turns that into the
                    // default Rsp.
                    PMS.Model.PushInfo.PushParkInfo parkinfo = new PMS.BLL.ThirdService.PushParkInfo().GetModel(pmsid,ServerID);
                    Info.parkingId = parkinfo.ParkinglotId;
                    PMS.Model.PushInfo.PushServerInfo serverinfo = new PMS.BLL.ThirdService.PushServerInfo().GetModel(ServerID);
                    Info.mchId = serverinfo.AddMessage1;
                    // The park record's DecryptionKey serves both as the request's mchKey and as
                    // the encryption key below.
                    Info.mchKey = parkinfo.DecryptionKey;
                    // Milliseconds since the Unix epoch taken from the current UTC time.
                    Info.ts = GetTimeStamp(DateTime.UtcNow);
                    #endregion

                    //获取信息包
                    object Data = CommunicationThirdService.DataFormat.DataFormartFactory.CreateDataFormart(Target.dataFormartstyle).Set_FormatData(Info);
                    // The plain JSON is kept before encryption, because it is sent as the body
                    // while the encrypted form goes into the URL.
                    jsonstr = Data.ToString();
                    Data = CommunicationThirdService.EcryptionStyle.EncryptionStyleFactory.CreateEncryptionStyle(Target.encryption).EncryptionInfo(Data,Info.mchKey);

                    // The encrypted text is concatenated directly after servicename with no
                    // separator, so UrlBase and servicename have to supply any path or query
                    // delimiters.
                    CommunicationThirdService.PushStyle.PushStyleModel pushstylemodel = new CommunicationThirdService.PushStyle.PushStyleModel
                    {
                        url = Target.UrlBase + servicename + Data,
                        HttpType = httpType,
                        Data = jsonstr
                    };

                    //发送
                    Result = CommunicationThirdService.PushStyle.PushStyleModelFactory.CreatePushStyle(Target.pushstyle).PushInfo(pushstylemodel);
                    #endregion
                }
            }
            catch
            {
            }

            return Result;
        }
        private static string GetTimeStamp(DateTime time)
        {
            return ConvertDateTimeToInt(time).ToString();
        }
        /// <summary>
        /// Ticks are 100 ns units, so dividing by 10000 gives milliseconds. Example: one second
        /// after the epoch differs by 10,000,000 ticks, giving 1000. Subtracting Ticks ignores
        /// DateTime.Kind, so a UTC stamp requires a UTC input.
        /// </summary>
        private static long ConvertDateTimeToInt(DateTime time)
        {
            DateTime baseDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return (time.Ticks - baseDate.Ticks) / 10000;
        }
        #endregion

        #region 处理回复信息
        /// <summary>
        /// 回复信息解包
        /// </summary>
        /// <param name="BlackCatre"></param>
        /// <param name="Result"></param>
        /// <returns></returns>
        private Rsp resultInfo(PMS.Model.ThirdService.BlackCat.ResultBase_BlackCat BlackCatre, string Result)
        {
            Rsp rsp = new Rsp();
            // GetType runs outside the try, so a null template result throws up to InfoPush's
            // catch.
            Type BlackCatretype = BlackCatre.GetType();
            try
            {
                if (!string.IsNullOrEmpty(Result))
                {
                    BlackCatre = (PMS.Model.ThirdService.BlackCat.ResultBase_BlackCat)CommunicationThirdService.DataFormat.DataFormartFactory.CreateDataFormart(Target.dataFormartstyle).Get_FormatData(Result, BlackCatretype);

                    // A reply with an empty code, or one that does not deserialize, leaves the
                    // default Rsp with no model.
                    if (BlackCatre != null && !string.IsNullOrEmpty(BlackCatre.code))
                    {
                        // Only code "0" is success. errMsg is copied in both branches, so a
                        // success can still carry a message.
                        if (BlackCatre.code == "0")
                        {
                            rsp.result = RspResultTypes.success;
                            rsp.errorMsg = BlackCatre.errMsg;
                        }
                        else
                        {
                            rsp.result = RspResultTypes.fail;
                            rsp.errorMsg = BlackCatre.errMsg;
                        }
                        rsp.resultModel = BlackCatre;
                    }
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
