/*
 * Produces a signature for a text payload. The payload's UTF-8 bytes are Base64-encoded, ",key="
 * and the stored key are appended, and the MD5 digest of that string is returned as lowercase
 * hexadecimal.
 */
using System.Security.Cryptography;
using System.Text;

namespace CommunicationThirdService.Common
{
    /// <summary>
    /// 自定义MD5机密类库
    /// </summary>
    public class MyMD5
    {
        /// <summary>
        /// 静态机密值
        /// </summary>
        private string _MchKey;

        /// <summary>
        /// A null or empty key is not stored, which leaves _MchKey null.
        /// </summary>
        public MyMD5(string MchKey)
        {
            if (!string.IsNullOrEmpty(MchKey))
            {
                _MchKey = MchKey;
            }
        }

        /// <summary>
        /// 机密处理IN字符串-MD5
        /// </summary>
        /// <param name="InJson">Json</param>
        /// <returns></returns>
        public string EncryptNew(string InJson)
        {
            // For example, "ab" becomes "YWI=,key=" followed by the key before hashing.
            string _temp_str = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(InJson)) + ",key=" + _MchKey;
            return GetMD5Hash(_temp_str);
        }

        /// <summary>
        /// MD5机密方法
        /// </summary>
        /// <param name="input">input</param>
        /// <returns></returns>
        public string GetMD5Hash(string input)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] bs = Encoding.UTF8.GetBytes(input);
            bs = md5.ComputeHash(bs);
            StringBuilder s = new StringBuilder();
            foreach (byte b in bs)
            {
                // Each of the 16 digest bytes becomes two lowercase hex digits, for example 0x0A
                // becomes "0a", giving 32 characters.
                s.Append(b.ToString("x2"));
            }
            return s.ToString();
        }
    }
}
