/*
 * Turns an object's public properties into the text frame <Name=Value;...>, writing a null value
 * as None.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CommunicationThirdService.DataFormat
{
    /// <summary>
    /// 地磅格式:&lt;Name=Value;Name=Value&gt;,空值为None
    /// </summary>
    public class DataFormart_DF : DataFormartBase
    {
        public override object Set_FormatData(object data)
        {
            // 基类属性(Msg、Type)在前
            IEnumerable<string> cells = data.GetType().GetProperties()
                .OrderBy(prop => prop.DeclaringType == data.GetType())
                .Select(prop => prop.Name + "=" + (prop.GetValue(data, null) ?? "None"));

            return "<" + string.Join(";", cells) + ">";
        }
    }
}
