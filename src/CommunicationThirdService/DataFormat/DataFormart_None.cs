/*
 * Turns an object's public properties into name=value pairs joined by &, escaping both sides so an
 * & or = inside a value stays within its pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommunicationThirdService.DataFormat
{
    /// <summary>
    /// 无格式:公共属性以name=value&amp;name=value发送(URL编码)
    /// </summary>
    public class DataFormart_None : DataFormartBase
    {
        public override object Set_FormatData(object data)
        {
            IEnumerable<string> cells = data.GetType().GetProperties()
                .Select(prop => Uri.EscapeDataString(prop.Name) + "=" + Uri.EscapeDataString(Convert.ToString(prop.GetValue(data, null)) ?? string.Empty));

            return string.Join("&", cells);
        }
    }
}
