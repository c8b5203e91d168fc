/*
 * Declares the transform applied to formatted data before it is pushed. The base class passes data
 * through unchanged, and the factory picks a subclass by EncryptionStyleTypes.
 */
namespace CommunicationThirdService.EcryptionStyle
{
    /// <summary>
    /// 加密类型
    /// </summary>
    public enum EncryptionStyleTypes
    {
        Clear,
        MD5,
        DF,
        MD5Sign
    }

    /// <summary>
    /// 加密接口
    /// </summary>
    public interface IEncryptionStyle
    {
        object EncryptionInfo(object data);
        object EncryptionInfo(object data, string key);
        object DecryptionInfo(object data);
    }

    /// <summary>
    /// 加密基类:默认不加密
    /// </summary>
    public abstract class EncryptionStyleBase : IEncryptionStyle
    {
        /// <summary>
        /// Returns the same object, so a style that needs no change can leave this alone.
        /// </summary>
        public virtual object EncryptionInfo(object data)
        {
            return data;
        }

        public virtual object EncryptionInfo(object data, string key)
        {
            // The key is dropped and the one-argument form is used, so a subclass that overrides
            // only that form still works when callers pass a key.
            return EncryptionInfo(data);
        }

        public virtual object DecryptionInfo(object data)
        {
            return data;
        }
    }

    /// <summary>
    /// 加密方式工厂
    /// </summary>
    public class EncryptionStyleFactory
    {
        public static EncryptionStyleBase CreateEncryptionStyle(EncryptionStyleTypes type)
        {
            // Stays null for values outside the four members, and no exception is thrown.
            EncryptionStyleBase style = null;

            switch (type)
            {
                case EncryptionStyleTypes.Clear:
                    style = new EncryptionStyle_Clear();
                    break;
                case EncryptionStyleTypes.MD5:
                    style = new EncryptionStyle_MD5();
                    break;
                case EncryptionStyleTypes.DF:
                    style = new EncryptionStyle_DF();
                    break;
                case EncryptionStyleTypes.MD5Sign:
                    style = new EncryptionStyle_MD5Sign();
                    break;
            }

            return style;
        }
    }
}
