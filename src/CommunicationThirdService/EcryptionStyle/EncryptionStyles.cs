/*
 * Implements the concrete transforms the factory can create. Each one overrides only the
 * EncryptionStyleBase methods it changes.
 */
using System.Text;
using CommunicationThirdService.Common;

namespace CommunicationThirdService.EcryptionStyle
{
    /// <summary>
    /// 明文
    /// </summary>
    public class EncryptionStyle_Clear : EncryptionStyleBase
    {
    }

    /// <summary>
    /// MD5:参数后附加&amp;sign=参数的MD5
    /// </summary>
    public class EncryptionStyle_MD5 : EncryptionStyleBase
    {
        public override object EncryptionInfo(object data)
        {
            // The hash covers the data's string form. For example, "a=1" becomes "a=1&sign="
            // followed by that hash.
            return data + "&sign=" + new MyMD5(null).GetMD5Hash(data.ToString());
        }
    }

    /// <summary>
    /// 地磅:UTF-8字节
    /// </summary>
    public class EncryptionStyle_DF : EncryptionStyleBase
    {
        public override object EncryptionInfo(object data)
        {
            return Encoding.UTF8.GetBytes(data.ToString());
        }

        public override object DecryptionInfo(object data)
        {
            // Expects the byte[] produced by EncryptionInfo; any other type throws
            // InvalidCastException.
            return Encoding.UTF8.GetString((byte[])data);
        }
    }

    /// <summary>
    /// MD5签名:?sign=Json以密钥签名
    /// </summary>
    public class EncryptionStyle_MD5Sign : EncryptionStyleBase
    {
        public override object EncryptionInfo(object data, string key)
        {
            // Only the keyed overload is overridden, and the result holds the signature alone, not
            // the data. A one-argument call falls back to the base pass-through.
            return "?sign=" + new MyMD5(key).EncryptNew(data.ToString());
        }
    }
}
