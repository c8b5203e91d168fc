/*
 * Formats messages as JSON with Json.NET and parses a reply string into the requested type, which
 * callers cast back from object.
 */
using System;
using Newtonsoft.Json;

namespace CommunicationThirdService.DataFormat
{
    /// <summary>
    /// Json格式
    /// </summary>
    public class DataFormart_Json : DataFormartBase
    {
        public override object Set_FormatData(object data)
        {
            return JsonConvert.SerializeObject(data);
        }

        public override object Get_FormatData(string data, Type type)
        {
            return JsonConvert.DeserializeObject(data, type);
        }
    }
}
