/*
 * Looks up the message text for the four status codes of the SPT interface in a static table;
 * unknown codes give an empty string.
 */
using System;

namespace CommunicationThirdService.Common
{
    internal class ErrorCode_SPT
    {
        /// <summary>
        /// The table also holds 1001, the success status, so looking up the success code returns
        /// text too.
        /// </summary>
        private static ErrorCodeModel_SPT[] ErrorCodeModelList = new ErrorCodeModel_SPT[]{ 
            new ErrorCodeModel_SPT(){ errorcode = "1001" , errormsg = "成功" },
            new ErrorCodeModel_SPT(){ errorcode = "1002" , errormsg = "校验失败" },
            new ErrorCodeModel_SPT(){ errorcode = "1003" , errormsg = "重复数据" },
            new ErrorCodeModel_SPT(){ errorcode = "1004" , errormsg = "失败" },
        };

        /// <summary>
        /// Linear, exact, case-sensitive match with no early exit, so the last matching entry is
        /// returned; a null or unmatched code gives string.Empty.
        /// </summary>
        internal static string GetErrorMsg(string errorCode)
        {
            string result = string.Empty;
            foreach (ErrorCodeModel_SPT cell in ErrorCodeModelList)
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
    /// Code/message pair with empty-string defaults.
    /// </summary>
    internal class ErrorCodeModel_SPT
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
