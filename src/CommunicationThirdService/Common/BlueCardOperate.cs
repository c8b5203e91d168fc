/*
 * Frames and unframes Blue Card messages. IsUseful checks that a received byte array holds exactly
 * one frame and splits the 41-byte header from the body. GetByte builds the same layout for
 * sending. Both read and write little-endian integers and a 32-character ASCII UUID field, and the
 * length field counts only the body.
 */
using System;
using System.Buffers.Binary;
using System.Text;

namespace CommunicationThirdService.Common
{
    /// <summary>
    /// 蓝卡报文
    /// </summary>
    public class BlueCardTransModel
    {
        public int BusinessCode { get; set; }
        public string UUID { get; set; }
        /// <summary>
        /// 1表示加密
        /// </summary>
        public int Iscompression { get; set; }
        public byte[] Body { get; set; }
    }

    /// <summary>
    /// 蓝卡平台发来的请求业务编码
    /// </summary>
    public enum TransOrder
    {
        GetPayInfo = 20,
        AfterPay = 22,
        WhiteList = 24,
        ModifyDealType = 26
    }

    /// <summary>
    /// 蓝卡报文操作类:4字节长度(小端)+4字节业务编码(小端)+1字节加密标志+32字节UUID+报文体
    /// </summary>
    public class BlueCardOperate
    {
        /// <summary>
        /// The header is 4 length bytes, 4 code bytes, 1 flag byte and 32 UUID bytes.
        /// </summary>
        private const int HeadLength = 41;

        /// <summary>
        /// 是否为一个完整报文
        /// </summary>
        public static bool IsUseful(byte[] data, out BlueCardTransModel model)
        {
            model = null;

            // The length prefix must equal the body length exactly. For example, a 51-byte array
            // needs a prefix of 10. A partial frame, or two frames joined in one array, is
            // rejected.
            if (data == null || data.Length < HeadLength || BinaryPrimitives.ReadInt32LittleEndian(data) != data.Length - HeadLength)
            {
                return false;
            }

            // UUID padding is trimmed, so a short UUID written by GetByte comes back without its
            // trailing spaces. Body is copied into a new array.
            model = new BlueCardTransModel
            {
                BusinessCode = BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(4)),
                Iscompression = data[8],
                UUID = Encoding.ASCII.GetString(data, 9, 32).Trim(),
                Body = data.AsSpan(HeadLength).ToArray()
            };

            return true;
        }

        /// <summary>
        /// 组包
        /// </summary>
        public static byte[] GetByte(byte[] body, int code, bool isEncrypt, string uuid)
        {
            byte[] data = new byte[HeadLength + body.Length];
            BinaryPrimitives.WriteInt32LittleEndian(data, body.Length);
            BinaryPrimitives.WriteInt32LittleEndian(data.AsSpan(4), code);
            data[8] = (byte)(isEncrypt ? 1 : 0);
            // A null UUID becomes 32 spaces. Longer UUIDs are cut to 32 characters, and characters
            // outside ASCII are written as '?'.
            Encoding.ASCII.GetBytes((uuid ?? string.Empty).PadRight(32).Substring(0, 32), 0, 32, data, 9);
            body.CopyTo(data, HeadLength);

            return data;
        }
    }
}
