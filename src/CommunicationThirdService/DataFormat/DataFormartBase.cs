/*
 * Turns message objects into the text that is sent, and turns received text back into objects.
 * Subclasses of DataFormartBase format outgoing data, and the factory maps a DataFormartTypes
 * value to one of them.
 */
using System;

namespace CommunicationThirdService.DataFormat
{
    /// <summary>
    /// 数据格式
    /// </summary>
    public enum DataFormartTypes
    {
        Json,
        DF,
        None
    }

    /// <summary>
    /// 数据格式基类
    /// </summary>
    public abstract class DataFormartBase
    {
        /// <summary>
        /// 格式化待发送数据
        /// </summary>
        public abstract object Set_FormatData(object data);

        /// <summary>
        /// 解析收到的数据,默认原样返回
        /// </summary>
        public virtual object Get_FormatData(string data, Type type)
        {
            // The target type is ignored here, and the received string is handed back unchanged.
            return data;
        }
    }

    /// <summary>
    /// 数据格式工厂
    /// </summary>
    public class DataFormartFactory
    {
        public static DataFormartBase CreateDataFormart(DataFormartTypes type)
        {
            // A value outside the three named members leaves this null, so callers get null
            // instead of an exception.
            DataFormartBase dataFormart = null;

            switch (type)
            {
                case DataFormartTypes.Json:
                    dataFormart = new DataFormart_Json();
                    break;
                case DataFormartTypes.DF:
                    dataFormart = new DataFormart_DF();
                    break;
                case DataFormartTypes.None:
                    dataFormart = new DataFormart_None();
                    break;
            }

            return dataFormart;
        }
    }
}
