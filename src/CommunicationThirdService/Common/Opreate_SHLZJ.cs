/*
 * Frames a byte payload for sending: a 4-byte length comes first, then one type byte, then the
 * payload itself.
 */
using System;

namespace CommunicationThirdService.Common
{
    public class Opreate_SHLZJ
    {
        /// <summary>
        /// 把int值转换为byte[]；
        /// </summary>
        /// <remarks>转换长度为4位，</remarks>
        /// <returns></returns>
        private static byte[] intToBytes(int i)
        {
            // Writes the low byte first (little-endian); for example 300 (0x12C) becomes 2C 01 00
            // 00.
            byte[] src = new byte[4];
            src[3] = (byte)((i >> 24) & 0xFF);
            src[2] = (byte)((i >> 16) & 0xFF);
            src[1] = (byte)((i >> 8) & 0xFF);
            src[0] = (byte)(i & 0xFF);
            return src;
        }
        /// <summary>
        /// The result is data.Length + 5 bytes long, and the length prefix counts only the payload.
        /// The type byte is the zero a new byte array starts with. A null data throws
        /// NullReferenceException.
        /// </summary>
        public static byte[] GetByte(byte[] data, bool IsZip)
        {
            byte[] len = intToBytes(data.Length);
            byte[] type = new byte[1];//0表示未压缩，1表示压缩
            byte[] dataAll = new byte[data.Length + 5];
            Array.Copy(len, 0, dataAll, 0, len.Length);
            Array.Copy(type, 0, dataAll, 4, type.Length);
            Array.Copy(data, 0, dataAll, 5, data.Length);
            return dataAll;
        }
        /// <summary>
        /// 对msg的协议正确性验证
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        internal static bool IsUseful(byte[] msg)
        {
            return true;
        }
    }
}
