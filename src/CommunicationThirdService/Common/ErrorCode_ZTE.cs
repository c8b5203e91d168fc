/*
 * Translates the seven-digit error codes of the ZTE interface into Chinese message text using a
 * static table of fourteen entries, and returns an empty string when a code is not listed.
 */
using System;

namespace CommunicationThirdService.Common
{
    internal class ErrorCode_ZTE
    {
        /// <summary>
        /// Codes run consecutively from 1000001 to 1000014. A lookup needs the exact seven-digit
        /// string, so a shortened or padded form will not match.
        /// </summary>
        private static ErrorCodeModel_ZTE[] ErrorCodeModelList = new ErrorCodeModel_ZTE[] {  
            new ErrorCodeModel_ZTE(){ errorcode = "1000001" , errormsg ="获取失败" }, 
            new ErrorCodeModel_ZTE(){ errorcode = "1000002" , errormsg = "非空参数成员元素不完整"},
            new ErrorCodeModel_ZTE(){ errorcode = "1000003" , errormsg = "请求参数传入格式错误"},
            new ErrorCodeModel_ZTE(){ errorcode = "1000004" , errormsg = "断网上传信息失败"},
            new ErrorCodeModel_ZTE(){ errorcode = "1000005" , errormsg = "白名单同步失败"},
            new ErrorCodeModel_ZTE(){ errorcode = "1000006" , errormsg = "请求打折数据失败"},
            new ErrorCodeModel_ZTE(){ errorcode = "1000007" , errormsg = "收费方案同步数据不完整"},
            new ErrorCodeModel_ZTE(){ errorcode = "1000008" , errormsg = "设备异常上报错"},
            new ErrorCodeModel_ZTE(){ errorcode = "1000009" , errormsg = "图片解析失败"},
            new ErrorCodeModel_ZTE(){ errorcode = "1000010" , errormsg = "基础信息获取失败"},
            new ErrorCodeModel_ZTE(){ errorcode = "1000011" , errormsg = "加盟停车场不存在"},
            new ErrorCodeModel_ZTE(){ errorcode = "1000012" , errormsg = "加盟停车场用户名/密码错误"},
            new ErrorCodeModel_ZTE(){ errorcode = "1000013" , errormsg = "车位信息采集错误"},
            new ErrorCodeModel_ZTE(){ errorcode = "1000014" , errormsg = "车位信息更新错误"}
        };

        /// <summary>
        /// Scans the whole table with an exact ordinal comparison and no early exit, so the last
        /// matching entry wins. Null, empty or unknown codes return string.Empty; for example
        /// "1000012" returns the user name/password error text.
        /// </summary>
        internal static string GetErrorMsg(string errorCode)
        {
            string result = string.Empty;
            foreach (ErrorCodeModel_ZTE cell in ErrorCodeModelList)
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
    /// Holds one code/message pair; both properties start as string.Empty.
    /// </summary>
    internal class ErrorCodeModel_ZTE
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
