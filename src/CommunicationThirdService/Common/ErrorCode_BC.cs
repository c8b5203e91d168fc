/*
 * Maps the string error codes of the BC interface to their Chinese message text through a fixed
 * static table; the linear lookup returns an empty string for unknown codes.
 */
using System;

namespace CommunicationThirdService.Common
{
    internal class ErrorCode_BC
    {
        /// <summary>
        /// Codes are six-digit strings from 100001 to 100009, each listed once.
        /// </summary>
        private static ErrorCodeModel_BC[] ErrorCodeModelList = new ErrorCodeModel_BC[] {  
            new ErrorCodeModel_BC(){ errorcode = "100001" , errormsg ="手机登录异常" }, 
            new ErrorCodeModel_BC(){ errorcode = "100002" , errormsg = "非空参数不完整"},
            new ErrorCodeModel_BC(){ errorcode = "100003" , errormsg = "传入参数格式错误"},
            new ErrorCodeModel_BC(){ errorcode = "100004" , errormsg = "签名错误"},
            new ErrorCodeModel_BC(){ errorcode = "100005" , errormsg = "停车场编号不存在"},
            new ErrorCodeModel_BC(){ errorcode = "100006" , errormsg = "图片解析失败"},
            new ErrorCodeModel_BC(){ errorcode = "100007" , errormsg = "停车场用户名不存在"},
            new ErrorCodeModel_BC(){ errorcode = "100008" , errormsg = "停车场用户名和密码错误"},
            new ErrorCodeModel_BC(){ errorcode = "100009" , errormsg = "消息发送失败"}
        };

        /// <summary>
        /// Compares with an ordinal, case-sensitive string.Equals and keeps scanning after a match,
        /// so the last matching entry is returned. A null or unknown code gives string.Empty; for
        /// example "100004" yields the signature-error message.
        /// </summary>
        internal static string GetErrorMsg(string errorCode)
        {
            string result = string.Empty;
            foreach (ErrorCodeModel_BC cell in ErrorCodeModelList)
            {
                if (string.Equals(cell.errorcode, errorCode))
                {
                    result = cell.errormsg;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Plain code/message pair whose properties default to string.Empty rather than null.
    /// </summary>
    internal class ErrorCodeModel_BC
    {
        private string _errorcode = string.Empty;
        public string errorcode
        {
            get { return _errorcode; }
            set { _errorcode = value; }
        }

        private string _errormsg = string.Empty;
        public string errormsg
        {
            get { return _errormsg; }
            set { _errormsg = value; }
        }
    }
}
