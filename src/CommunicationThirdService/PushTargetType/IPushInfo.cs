/*
 * Defines the push targets and how each one is configured. IPushInfoFactory maps a server key
 * string to a TargetType_* class. Each constructor sets ServerID, an Address path and the push
 * style, data format and encryption types, and takes the IP and port from PushServerInfo. InfoPush
 * on each target builds a new PushInfo_* helper around the target and returns its Rsp. The TCP
 * targets also build their push style, format and encryption objects through factories and
 * subscribe to inbound data; BC and DF turn received bytes into request models and raise
 * RecMsgEvent. DF also keeps a 30-second heartbeat that switches to reconnect attempts after a
 * failed push.
 */
using System;
using System.Data;
using System.Text;
using PMS.Model.ThirdService;
using CommunicationThirdService.PushStyle;
using CommunicationThirdService.DataFormat;
using CommunicationThirdService.PushTargetType.TypeOperate;
using CommunicationThirdService.EcryptionStyle;

namespace CommunicationThirdService.PushTargetType
{
    #region 事件参数

    /// <summary>
    /// Token失效
    /// </summary>
    public class TokenInvalidEventArgs:EventArgs
    {
        /// <summary>
        /// 停车场ID
        /// </summary>
        public string parkID
        {
            get;
            private set;
        }

        /// <summary>
        /// 服务器ID
        /// </summary>
        public string serverID
        {
            get;
            private set;
        }

        /// <summary>
        /// Both values are stored as given, including null. TargetType_ZTE passes an instance taken
        /// from Rsp.eventArgs to TokenInvalidEvent.
        /// </summary>
        public TokenInvalidEventArgs(string parkID, string serverID)
        {
            this.parkID = parkID;
            this.serverID = serverID;
        }
    }

    #endregion

    /// <summary>
    /// IPushInfo工厂:用于实例化对应的
    /// </summary>
    public class IPushInfoFactory
    {
        /// <summary>
        /// 创建实例
        /// </summary>
        /// <param name="ServerID">服务器ID</param>
        /// <param name="pushServerInfo">推送服务器信息</param>
        /// <returns></returns>
        public static IPushInfo CreateIPushInfo(string ServerID, PMS.Model.PushInfo.PushServerInfo pushServerInfo)
        {
            // ipi stays null for any key not matched below, including a null key, so callers must
            // check the result.
            IPushInfo ipi = null;

            switch (ServerID)
            {
                case "SR5":   // 上海利之杰
                    ipi = new TargetType_SHLZJ(pushServerInfo);
                    break;
                case "SR1":   // 中兴
                    ipi = new TargetType_ZTE(pushServerInfo);
                    break;
                case "SR2":   // 四平台
                    ipi = new TargetType_SPT(pushServerInfo);
                    break;
                case "SR3":   // 蓝卡
                    ipi = new TargetType_BC(pushServerInfo);
                    break;
                case "Local":  // 地磅
                    ipi = new TargetType_DF(pushServerInfo);
                    break;
                // The instance built for this key sets its ServerID property to SR3, so ServerID
                // on the object is not the key used here.
                case "BC_Http":
                    ipi = new TargetType_BC_Http(pushServerInfo);
                    break;
                case "SR4":   // 黑猫
                    ipi = new TargetType_BlackCat(pushServerInfo);
                    break;
            }

            return ipi;
        }
    }

    /// <summary>
    /// 消息推送接口
    /// </summary>
    public interface IPushInfo
    {
        /// <summary>
        /// Among the implementations below, only TargetType_ZTE raises this, when a push result is
        /// invalid.
        /// </summary>
        event EventHandler<TokenInvalidEventArgs> TokenInvalidEvent;

        /// <summary>
        /// 消息推送
        /// </summary>
        /// <param name="Info">消息信息</param>
        /// <param name="SendType">调用类型：0-全部；1-service组件；2-Comm组件</param>
        /// <returns></returns>
        Rsp InfoPush(InfoBase Info, InfoSendTypes SendType);
    }

    /// <summary>
    /// 消息推送类型基类
    /// </summary>
    public abstract class TargetTypeBase
    {
        /// <summary>
        /// Every target starts with IsWork true; callers can reset it through the public setter.
        /// </summary>
        public TargetTypeBase()
        {
            IsWork = true;    
        }

        protected virtual string GetUrl()
        {
            return "http://" + this.ServerIP + ":" + Port.ToString() + Address;
        }

        #region 属性定义

        public bool IsWork
        {
            get;
            set;
        }

        internal string ServerID
        {
            get { return this._ServerID; }
            set { this._ServerID = value; }
        }
        internal string ServerIP
        {
            get { return this._ServerIP; }
            set { this._ServerIP = value; }
        }
        internal int Port
        {
            get { return this._Port; }
            set { this._Port = value; }
        }
        internal string Address
        {
            get { return this._Address; }
            set { this._Address = value; }
        }

        /// <summary>
        /// Reading always returns the virtual GetUrl result, so each subclass's URL format applies.
        /// An assigned value goes to _UrlBase but is not what the getter returns.
        /// </summary>
        internal string UrlBase
        {
            get { return GetUrl(); }
            set { this._UrlBase = value; }
        }

        /// <summary>
        /// 推送方式
        /// </summary>
        internal PushStyle.PushStyleTypes pushstyle
        {
            get { return _pushstyle; }
            set { _pushstyle = value; }
        }

        /// <summary>
        /// 数据格式
        /// </summary>
        internal DataFormat.DataFormartTypes dataFormartstyle
        {
            get { return _dataFormartstyle; }
            set { _dataFormartstyle = value; }
        }

        /// <summary>
        /// 加密类型
        /// </summary>
        internal EcryptionStyle.EncryptionStyleTypes encryption
        {
            get { return _encryption; }
            set { _encryption = value; }
        }

        /// <summary>
        /// 推送方式具体的实现类
        /// </summary>
        internal PushStyle.PushStyleBase pushStyleBase
        {
            get { return _pushStyleBase; }
            set { _pushStyleBase = value; }
        }

        /// <summary>
        /// 格式化数据的实例类
        /// </summary>
        internal DataFormat.DataFormartBase dataFormart
        {
            get { return _dataFormart; }
            set { _dataFormart = value; }
        }

        /// <summary>
        /// 加密方式的具体实例类
        /// </summary>
        internal EcryptionStyle.EncryptionStyleBase ecryptionStyle
        {
            get { return _ecryptionStyle; }
            set { _ecryptionStyle = value; }
        }

        private string _ServerID = string.Empty;
        private string _ServerIP = string.Empty;
        private int _Port = 0;
        private string _Address = string.Empty;
        private string _UrlBase = "http://xxx.xx.xxx.xx/zteitsbasedata/api/";

        /// <summary>
        /// These three type values pick the implementations. The BC, DF and SHLZJ constructors pass
        /// them to factories to fill the three instance fields below.
        /// </summary>
        private PushStyle.PushStyleTypes _pushstyle;
        private DataFormat.DataFormartTypes _dataFormartstyle;
        private EcryptionStyle.EncryptionStyleTypes _encryption;

        /// <summary>
        /// The ZTE, SPT and BlackCat constructors do not assign these instances.
        /// </summary>
        private PushStyle.PushStyleBase _pushStyleBase;
        private DataFormat.DataFormartBase _dataFormart;
        private EcryptionStyle.EncryptionStyleBase _ecryptionStyle;

        #endregion

        /// <summary>
        /// The base version returns true without connecting. BC, DF and SHLZJ override it to
        /// connect through their PushInfo helpers.
        /// </summary>
        public virtual bool Connect()
        {
            return true;
        }

        public event EventHandler RecMsgEvent;

        /// <summary>
        /// Calls subscribers synchronously and swallows any exception. A throwing subscriber stops
        /// the handlers after it in the invocation list, but the error never reaches the caller.
        /// The BC and DF receive paths pass the parsed request model as sender.
        /// </summary>
        public virtual void OnRecMsgEvent(object sender, EventArgs e)
        {
            try
            {
                if (RecMsgEvent != null)
                {
                    RecMsgEvent(sender, e);
                }
            }
            catch { }
        }

        public event EventHandler ConnectOverEvent;

        /// <summary>
        /// Uses the same swallow-all dispatch as OnRecMsgEvent, for ConnectOverEvent.
        /// </summary>
        public virtual void OnConnectOverEvent(object sender, EventArgs e)
        {
            try
            {
                if (ConnectOverEvent != null)
                {
                    ConnectOverEvent(sender, e);
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Outcome of one push. result starts as unwork and errorMsg as empty until a helper sets them.
    /// TargetType_ZTE reads eventArgs when result is invalid.
    /// </summary>
    public class Rsp
    {
        public RspResultTypes result
        {
            get { return _result; }
            set { _result = value; }
        }
        public string errorMsg
        {
            get { return _errorMsg; }
            set { _errorMsg = value; }
        }

        public TokenInvalidEventArgs eventArgs
        {
            get { return _eventArgs; }
            set { _eventArgs = value; }
        }

        /// <summary>
        /// The parking-space figures are strings and stay null unless a helper sets them.
        /// </summary>
        public string parkCode { get; set; }
        public string freeParkingSpace { get; set; }
        public string totalParkingSpace { get; set; }

        public ResultBase resultModel
        {
            get { return _resultModel; }
            set { _resultModel = value; }
        }

        private RspResultTypes _result = RspResultTypes.unwork;
        private string _errorMsg = string.Empty;

        private TokenInvalidEventArgs _eventArgs;
        private ResultBase _resultModel;
    }

    /// <summary>
    /// 中兴平台
    /// </summary>
    public class TargetType_ZTE:TargetTypeBase,IPushInfo
    {
        public event EventHandler<TokenInvalidEventArgs> TokenInvalidEvent;

        /// <summary>
        /// With a null pushServerInfo, ServerIP stays empty and Port stays 0. Convert.ToInt32
        /// throws FormatException for an empty or non-numeric Port string and returns 0 for a null
        /// one.
        /// </summary>
        public TargetType_ZTE(PMS.Model.PushInfo.PushServerInfo pushServerInfo)
        {
            ServerID = "SR1";
            Address = "/zteitsbasedata/api/";

            pushstyle = PushStyleTypes.Http;
            dataFormartstyle = DataFormartTypes.Json;
            encryption = EncryptionStyleTypes.Clear;

            if (pushServerInfo != null)
            {
                ServerIP = pushServerInfo.IPAddress;
                Port = Convert.ToInt32(pushServerInfo.Port);
            }
        }

        /// <summary>
        /// A new PushInfo_ZTE is built on every call, and SendType is not passed on. When the
        /// helper reports invalid, TokenInvalidEvent is raised with the helper's eventArgs before
        /// the Rsp is returned.
        /// </summary>
        public Rsp InfoPush(InfoBase Info, InfoSendTypes SendType)
        {
            var push = new PushInfo_ZTE(this);

            var rsp = push.InfoPush(Info);

            if (rsp.result == RspResultTypes.invalid)
            {
                TokenInvalidEvent(this, rsp.eventArgs);
            }

            return rsp;
        }
    }

    /// <summary>
    /// 四平台
    /// </summary>
    public class TargetType_SPT : TargetTypeBase, IPushInfo
    {
        public event EventHandler<TokenInvalidEventArgs> TokenInvalidEvent;

        /// <summary>
        /// Uses WebService push with MD5 and no data format. Unlike the TCP targets, it creates no
        /// push, format or encryption instances here.
        /// </summary>
        public TargetType_SPT(PMS.Model.PushInfo.PushServerInfo pushServerInfo)
        {
            ServerID = "SR2";
            Address = "/ParkLockService";

            pushstyle = PushStyleTypes.WebService;
            dataFormartstyle = DataFormartTypes.None;
            encryption = EncryptionStyleTypes.MD5;

            if (pushServerInfo != null)
            {
                ServerIP = pushServerInfo.IPAddress;
                Port = Convert.ToInt32(pushServerInfo.Port);
            }
        }

        /// <summary>
        /// SendType is not passed on; each call goes to a new PushInfo_SPT.
        /// </summary>
        public Rsp InfoPush(InfoBase Info, InfoSendTypes SendType)
        {
            var push = new PushInfo_SPT(this);

            return push.InfoPush(Info);
        }
    }

    /// <summary>
    /// 蓝卡平台
    /// </summary>
    public class TargetType_BC : TargetTypeBase, IPushInfo
    {
        public event EventHandler<TokenInvalidEventArgs> TokenInvalidEvent;
        /// <summary>
        /// 是否测试用 true为测试用模拟命令 false为正式环境
        /// </summary>
        private bool Test = false;

        /// <summary>
        /// Repeat-detection cache for IsNewInfo: the last cached WhiteList frame and the time it
        /// was stored.
        /// </summary>
        DateTime LastTm = DateTime.Now;
        CommunicationThirdService.Common.BlueCardTransModel LastModel;

        public TargetType_BC(PMS.Model.PushInfo.PushServerInfo pushServerInfo)
        {
            ServerID = "SR3";
            Address = "/ParkLockService";

            pushstyle = PushStyleTypes.TCP;
            dataFormartstyle = DataFormartTypes.Json;
            encryption = EncryptionStyleTypes.Clear;

            if (pushServerInfo != null)
            {
                ServerIP = pushServerInfo.IPAddress;
                Port = Convert.ToInt32(pushServerInfo.Port);
            }

            // The push style is created and subscribed once per target. It delivers raw received
            // bytes as the sender of pushStyleBase_ReceiveMessage.
            pushStyleBase = PushStyleModelFactory.CreatePushStyle(pushstyle);
            pushStyleBase.ReceiveMessage += new EventHandler(pushStyleBase_ReceiveMessage);

            dataFormart = DataFormartFactory.CreateDataFormart(dataFormartstyle);

            ecryptionStyle = EncryptionStyleFactory.CreateEncryptionStyle(encryption);
        }

        // 重写地址
        protected override string GetUrl()
        {
            // TCP endpoint is host:port, with no scheme and no Address. For example, host and port
            // 9000 give host:9000.
            return ServerIP + ":" + Port.ToString();
        }

        public override bool Connect()
        {
            PushInfo_BC tmp = new PushInfo_BC(this);

            return tmp.Connect();
        }

        /// <summary>
        /// Unlike ZTE and SPT, SendType is passed on to the PushInfo_BC helper.
        /// </summary>
        public Rsp InfoPush(InfoBase Info, InfoSendTypes SendType)
        {
            PushInfo_BC tmp = new PushInfo_BC(this);

            return tmp.InfoPush(Info, SendType);
        }

        /// <summary>
        /// sender must be a non-empty byte array. For null, an empty array or another type (whose
        /// cast error is swallowed), it returns false and leaves model as passed in. Otherwise the
        /// result and model come from BlueCardOperate.IsUseful.
        /// </summary>
        public virtual bool RecMsgIsUseful(object sender, ref CommunicationThirdService.Common.BlueCardTransModel model)
        {
            bool bRes = false;

            try
            {
                if (sender != null)
                {
                    byte[] data = (byte[])sender;
                    if (data != null && data.Length > 0)
                    {
                        bRes = CommunicationThirdService.Common.BlueCardOperate.IsUseful(data, out model);
                    }
                }
            }
            catch { }

            return bRes;
        }

        /// <summary>
        /// Steps: check and unpack the frame, drop repeats through IsNewInfo, map BusinessCode to a
        /// message type, parse Body into its Request, copy the frame UUID, then raise RecMsgEvent
        /// with the message as sender. A business code not listed leaves isUseful false, so nothing
        /// is raised.
        /// </summary>
        protected virtual void pushStyleBase_ReceiveMessage(object sender, EventArgs e)
        {
            CommunicationThirdService.Common.BlueCardTransModel model = null;
            PMS.Model.ThirdService.BC.InfoBase_BC msg = null;
            bool isUseful = false;
            if (RecMsgIsUseful(sender, ref model))
            {
                if (Test == true)
                {
                    isUseful = true;
                    PMS.Model.ThirdService.BC.GetPayInfo ts = new PMS.Model.ThirdService.BC.GetPayInfo();
                    ts.request = new PMS.Model.ThirdService.BC.GetPayInfo.Request()
                    { 
                        plateId = "BD00075",recordId="123456789"             
                    };
                    ts.uuID = Guid.NewGuid().ToString().Replace("-", "");
                    msg = ts;
                    msg.uuID = model.UUID;
                }
                else
                {
                    //已经处理过的报文就不在处理
                    if (IsNewInfo(model))
                    {
                        // For example, a WhiteList frame gives a WhiteList message whose request
                        // is Body parsed as WhiteList.Request.
                        switch (model.BusinessCode)
                        {
                            case (int)CommunicationThirdService.Common.TransOrder.GetPayInfo: //获取支付信息
                                {
                                    msg = new PMS.Model.ThirdService.BC.GetPayInfo();
                                    isUseful = GetRecModel<PMS.Model.ThirdService.BC.GetPayInfo.Request>(model.Body, ref msg);
                                    // uuID is set even when parsing failed, but the message is
                                    // raised only when isUseful is true.
                                    msg.uuID = model.UUID;
                                }
                                break;
                            case (int)CommunicationThirdService.Common.TransOrder.AfterPay://支付完成上报
                                {
                                    msg = new PMS.Model.ThirdService.BC.AfterPay();
                                    isUseful = GetRecModel<PMS.Model.ThirdService.BC.AfterPay.Request>(model.Body, ref msg);
                                    msg.uuID = model.UUID;
                                }
                                break;
                            case (int)CommunicationThirdService.Common.TransOrder.WhiteList: //白名单历史记录上报
                                {
                                    msg = new PMS.Model.ThirdService.BC.WhiteList();
                                    isUseful = GetRecModel<PMS.Model.ThirdService.BC.WhiteList.Request>(model.Body, ref msg);
                                    msg.uuID = model.UUID;
                                }
                                break;
                            case (int)CommunicationThirdService.Common.TransOrder.ModifyDealType:   //修改异常出场数据
                                {
                                    msg = new PMS.Model.ThirdService.BC.ModifyDealType();
                                    isUseful = GetRecModel<PMS.Model.ThirdService.BC.ModifyDealType.Request>(model.Body, ref msg);
                                    msg.uuID = model.UUID;
                                }
                                break;
                        }
                    }
                }
            }

            if (isUseful)
            {
                OnRecMsgEvent(msg, e);
            }
        }

        /// <summary>
        /// Decodes data as UTF-8, logs it, parses it with dataFormart into T and stores the result
        /// as info.request. Returns false for an empty string, a null parse result or a null info.
        /// Null data or a wrongly typed parse result throws inside the try, is logged and returns
        /// false.
        /// </summary>
        protected virtual bool GetRecModel<T>(byte[] data, ref PMS.Model.ThirdService.BC.InfoBase_BC info) where T : PMS.Model.ThirdService.BC.RecRequestBase_BC
        {
            bool bRes = false;

            T infoRsp = null;

            try
            {
                string strRec = UTF8Encoding.UTF8.GetString(data);
                CommunicationThirdService.Common.MyLog.Instance.CommunicationLog("【TCP】【收到请求信息】:[Msg][" + strRec + "]");
                if (!string.IsNullOrEmpty(strRec))
                {
                    infoRsp = (T)this.dataFormart.Get_FormatData(strRec, typeof(T));
                    if (infoRsp != null && info != null)
                    {
                        info.request = infoRsp;
                        bRes = true;
                    }
                }
            }
            catch (Exception exc)
            {
                CommunicationThirdService.Common.MyLog.Instance.ExceptionLog(exc.ToString());
            }

            return bRes;
        }
  
        /// <summary>
        /// A frame is a repeat only if the cached frame has the same BusinessCode and identical
        /// Body bytes and was cached less than one second ago. Take two identical WhiteList frames
        /// 0.4 s apart: the second is dropped and not cached, so LastTm keeps the first time, and a
        /// third copy at 1.2 s is accepted.
        /// </summary>
        protected virtual bool IsNewInfo(CommunicationThirdService.Common.BlueCardTransModel model)
        {
            bool bRes = true;                              
            if (LastModel != null && model.Body != null
                  && LastModel.BusinessCode == model.BusinessCode
                  && (DateTime.Now - LastTm).TotalSeconds < 1
                  && EqualTo(LastModel.Body, model.Body))
            {
                bRes = false;
            } 
            if (bRes)
            {
                SetCache(model);
            }
            return bRes;
        }

        /// <summary>
        /// Compares byte by byte. Different lengths are unequal, two empty arrays are equal, and a
        /// null array throws.
        /// </summary>
        protected virtual bool EqualTo(byte[] byteOne, byte[] byteTwo)
        {
            bool bRes = true;

            if (byteOne.Length == byteTwo.Length)
            {
                for (int i = 0; i < byteOne.Length; i++)
                {
                    if (byteOne[i] != byteTwo[i])
                    {
                        bRes = false;
                        break;
                    }
                }
            }
            else
            {
                bRes = false;
            }

            return bRes;
        }

        /// <summary>
        /// Only WhiteList frames replace the cache. Other accepted frames leave the earlier
        /// WhiteList entry and its time in place, so only WhiteList repeats can ever match.
        /// </summary>
        protected virtual void SetCache(CommunicationThirdService.Common.BlueCardTransModel model)
        {
            if (model.BusinessCode == (int)CommunicationThirdService.Common.TransOrder.WhiteList)
            {
                LastModel = model;
                LastTm = DateTime.Now;
            }
        }
    }

    /// <summary>
    /// HTTP target. Address holds the configured Url instead of a fixed path, and Port is never
    /// set.
    /// </summary>
    public class TargetType_BC_Http : TargetTypeBase, IPushInfo
    {
        public event EventHandler<TokenInvalidEventArgs> TokenInvalidEvent;

        public TargetType_BC_Http(PMS.Model.PushInfo.PushServerInfo pushServerInfo)
        {
            ServerID = "SR3";
            Address = pushServerInfo.Url;

            pushstyle = PushStyleTypes.Http;
            dataFormartstyle = DataFormartTypes.Json;
            encryption = EncryptionStyleTypes.Clear;

            if (pushServerInfo != null)
            {
                ServerIP = pushServerInfo.IPAddress;
            }

            // PushStyle_Http is created directly rather than through PushStyleModelFactory, and no
            // ReceiveMessage handler is attached.
            pushStyleBase = new PushStyle_Http();

            dataFormart = DataFormartFactory.CreateDataFormart(dataFormartstyle);

            ecryptionStyle = EncryptionStyleFactory.CreateEncryptionStyle(encryption);
        }

        // 重写地址
        protected override string GetUrl()
        {
            return "http://" + ServerIP + ":" + Address.ToString();
        }

        /// <summary>
        /// SendType is passed on to a new PushInfo_BC_Http.
        /// </summary>
        public Rsp InfoPush(InfoBase Info, InfoSendTypes SendType)
        {
            PushInfo_BC_Http pbch = new PushInfo_BC_Http(this);
            return pbch.InfoPush(Info, SendType);
        }
    }

    /// <summary>
    /// 地磅
    /// </summary>
    public class TargetType_DF : TargetTypeBase, IPushInfo
    {
        /// <summary>
        /// Heartbeat driver. Its handler moves between HeartBeatWorkOperate and ReConnectOperate.
        /// </summary>
        private HeartBeatWork hbWork;

        public event EventHandler<TokenInvalidEventArgs> TokenInvalidEvent;

        public TargetType_DF(PMS.Model.PushInfo.PushServerInfo pushServerInfo)
        {
            ServerID = "Local";
            Address = "/ParkLockService";

            pushstyle = PushStyleTypes.TCP;
            dataFormartstyle = DataFormartTypes.DF;
            encryption = EncryptionStyleTypes.DF;

            if (pushServerInfo != null)
            {
                ServerIP = pushServerInfo.IPAddress;
                Port = Convert.ToInt32(pushServerInfo.Port);
            }

            pushStyleBase = PushStyleModelFactory.CreatePushStyle(pushstyle);
            pushStyleBase.ReceiveMessage += new EventHandler(pushStyleBase_ReceiveMessage);

            dataFormart = DataFormartFactory.CreateDataFormart(dataFormartstyle);

            ecryptionStyle = EncryptionStyleFactory.CreateEncryptionStyle(encryption);

            // This is created last, so the immediate first tick runs after the push style, format
            // and encryption objects are set.
            hbWork = new HeartBeatWork(30, HeartBeatWorkOperate);//30s
        }

        /// <summary>
        /// Sends a HeartBeat request of type Req through InfoPush. A null Rsp or any result other
        /// than success switches later ticks to ReConnectOperate; success keeps this handler.
        /// </summary>
        private void HeartBeatWorkOperate(object sender, EventArgs e)
        {
            var model = new PMS.Model.ThirdService.DF.HeartBeat();
            var request = (PMS.Model.ThirdService.DF.HeartBeat.Request)model.request;

            request.Serialnumber = "UploadServer";
            request.ID = "UploadServer";

            Rsp rsp = InfoPush(model, InfoSendTypes.Req);
            if (rsp == null || rsp.result != RspResultTypes.success)
            {
                hbWork.SetHandle(ReConnectOperate);
            }
        }

        /// <summary>
        /// Each tick makes up to three connect attempts. On success, the following ticks return to
        /// heartbeats; on failure, the next tick 30 s later tries again.
        /// </summary>
        private void ReConnectOperate(object sender, EventArgs e)
        {
            PushInfo_DF pushdf = new PushInfo_DF(this);

            if (SpecialConnect(pushdf))
            {
                hbWork.SetHandle(HeartBeatWorkOperate);
            }
        }

        // 重写地址
        protected override string GetUrl()
        {
            // Same host:port form as the BC target, without scheme or Address.
            return ServerIP + ":" + Port.ToString();
        }

        public override bool Connect()
        {
            PushInfo_DF tmp = new PushInfo_DF(this);

            return tmp.Connect();
        }

        public Rsp InfoPush(InfoBase Info, InfoSendTypes SendType)
        {
            PushInfo_DF tmp = new PushInfo_DF(this);

            return tmp.InfoPush(Info, SendType);
        }

        /// <summary>
        /// num counts 3, 2, 1, so Connect is called at most three times and stops at the first
        /// true. An exception from Connect ends all attempts and returns false.
        /// </summary>
        internal virtual bool SpecialConnect(PushInfo_DF push)
        {
            int num = 3;
            bool bRes = false;

            try
            {
                for (; num > 0; num--)
                {
                    if (push.Connect())
                    {
                        bRes = true;
                        break;
                    }
                }
            }
            catch { }

            return bRes;
        }

        /// <summary>
        /// sender is cast to byte[] with no check or try block, so a null or non-byte[] sender
        /// throws here. Only text that DFOperate.ModelIsUseful accepts is logged and raised, with
        /// the parsed model as sender. No repeat check is applied.
        /// </summary>
        protected virtual void pushStyleBase_ReceiveMessage(object sender, EventArgs e)
        {
            byte[] data = (byte[])sender;
            string code = UTF8Encoding.UTF8.GetString(data, 0, data.Length);

            PMS.Model.ThirdService.DF.RequestBase_DF model = null;
            if (!string.IsNullOrEmpty(code) && CommunicationThirdService.Common.DFOperate.ModelIsUseful(code, ref model))
            {
                CommunicationThirdService.Common.MyLog.Instance.CommunicationLog("【TCP】【收到请求信息】:[Msg][" + code + "]");
                OnRecMsgEvent(model, e);
            }
        }
    }

    /// <summary>
    /// 黑猫
    /// </summary>
    public class TargetType_BlackCat : TargetTypeBase, IPushInfo
    {
        public event EventHandler<TokenInvalidEventArgs> TokenInvalidEvent;

        public TargetType_BlackCat(PMS.Model.PushInfo.PushServerInfo pushServerInfo)
        {
            ServerID = "SR4";
            Address = "";

            pushstyle = PushStyleTypes.Http;   
            dataFormartstyle = DataFormartTypes.Json;
            encryption = EncryptionStyleTypes.MD5Sign;

            if (pushServerInfo != null)
            {
                ServerIP = pushServerInfo.IPAddress;
                // An empty Port string becomes "0" before conversion, so "" gives 0 and "8080"
                // gives 8080. A null Port also converts to 0.
                Port = Convert.ToInt32(pushServerInfo.Port == "" ? "0" : pushServerInfo.Port);
            }
        }

        // 重写地址
        protected override string GetUrl()
        {
            // The URL is ServerIP as configured, so that setting holds the full URL. Port and
            // Address are not used.
            return ServerIP;
        }

        public Rsp InfoPush(InfoBase Info, InfoSendTypes SendType)
        {
            var push = new PushInfo_BlackCat(this);

            // SendType is not passed on to PushInfo_BlackCat.
            return push.InfoPush(Info);
        }
    }

    /// <summary>
    /// TCP target set up the same way as TargetType_BC, with PushInfo_SHLZJ handling Connect and
    /// InfoPush.
    /// </summary>
    public class TargetType_SHLZJ : TargetTypeBase, IPushInfo
    {
        public event EventHandler<TokenInvalidEventArgs> TokenInvalidEvent;

        DateTime LastTm = DateTime.Now;
        CommunicationThirdService.Common.BlueCardTransModel LastModel;

        public TargetType_SHLZJ(PMS.Model.PushInfo.PushServerInfo pushServerInfo)
        {
            ServerID = "SR5";
            Address = "/ParkLockService";

            pushstyle = PushStyleTypes.TCP;
            dataFormartstyle = DataFormartTypes.Json;
            encryption = EncryptionStyleTypes.Clear;

            if (pushServerInfo != null)
            {
                ServerIP = pushServerInfo.IPAddress;
                Port = Convert.ToInt32(pushServerInfo.Port);
            }

            pushStyleBase = PushStyleModelFactory.CreatePushStyle(pushstyle);
            pushStyleBase.ReceiveMessage += new EventHandler(pushStyleBase_ReceiveMessage);

            dataFormart = DataFormartFactory.CreateDataFormart(dataFormartstyle);

            ecryptionStyle = EncryptionStyleFactory.CreateEncryptionStyle(encryption);
        }

        // 重写地址
        protected override string GetUrl()
        {
            return ServerIP + ":" + Port.ToString();
        }

        public override bool Connect()
        {
            PushInfo_SHLZJ tmp = new PushInfo_SHLZJ(this);

            return tmp.Connect();
        }

        public Rsp InfoPush(InfoBase Info, InfoSendTypes SendType)
        {
            var tmp = new PushInfo_SHLZJ(this);

            return tmp.InfoPush(Info, SendType);
        }

        /// <summary>
        /// Unlike the BC version, RecMsg gets the raw bytes before validation, so it holds the data
        /// even when Opreate_SHLZJ.IsUseful returns false.
        /// </summary>
        public virtual bool RecMsgIsUseful(object sender, ref byte[] RecMsg)
        {
            bool bRes = false;

            try
            {
                if (sender != null)
                {
                    byte[] data = (byte[])sender;
                    if (data != null && data.Length > 0)
                    {
                        RecMsg = data;
                        bRes = CommunicationThirdService.Common.Opreate_SHLZJ.IsUseful(data);
                    }
                }
            }
            catch { }

            return bRes;
        }


        protected virtual void pushStyleBase_ReceiveMessage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Parses the same way as TargetType_BC.GetRecModel, except that exceptions are swallowed
        /// without logging.
        /// </summary>
        protected virtual bool GetRecModel<T>(byte[] data, ref PMS.Model.ThirdService.BC.InfoBase_BC info) where T : PMS.Model.ThirdService.BC.RecRequestBase_BC
        {
            bool bRes = false;

            T infoRsp = null;

            try
            {
                string strRec = UTF8Encoding.UTF8.GetString(data);
                CommunicationThirdService.Common.MyLog.Instance.CommunicationLog("【TCP】【收到请求信息】:[Msg][" + strRec + "]");
                if (!string.IsNullOrEmpty(strRec))
                {
                    infoRsp = (T)this.dataFormart.Get_FormatData(strRec, typeof(T));
                    if (infoRsp != null && info != null)
                    {
                        info.request = infoRsp;
                        bRes = true;
                    }
                }
            }
            catch { }

            return bRes;
        }

        /// <summary>
        /// A frame counts as a repeat when a cached frame exists, this Body is non-null,
        /// BusinessCode matches and less than one second has passed. Bodies are not compared, so
        /// two different WhiteList frames 0.5 s apart drop the second one.
        /// </summary>
        protected virtual bool IsNewInfo(CommunicationThirdService.Common.BlueCardTransModel model)
        {
            bool bRes = true;

            if (LastModel != null && model.Body != null
                    && LastModel.BusinessCode == model.BusinessCode
                    && (DateTime.Now - LastTm).TotalSeconds < 1)
            {
                bRes = false;
            }

            if (bRes)
            {
                SetCache(model);
            }

            return bRes;
        }

        /// <summary>
        /// Same byte-by-byte comparison as the BC target.
        /// </summary>
        protected virtual bool EqualTo(byte[] byteOne, byte[] byteTwo)
        {
            bool bRes = true;

            if (byteOne.Length == byteTwo.Length)
            {
                for (int i = 0; i < byteOne.Length; i++)
                {
                    if (byteOne[i] != byteTwo[i])
                    {
                        bRes = false;
                        break;
                    }
                }
            }
            else
            {
                bRes = false;
            }

            return bRes;
        }

        /// <summary>
        /// As in the BC target, only WhiteList frames are cached.
        /// </summary>
        protected virtual void SetCache(CommunicationThirdService.Common.BlueCardTransModel model)
        {
            if (model.BusinessCode == (int)CommunicationThirdService.Common.TransOrder.WhiteList)
            {
                LastModel = model;
                LastTm = DateTime.Now;
            }
        }
    }
}
