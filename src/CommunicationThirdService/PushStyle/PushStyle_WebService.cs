/*
 * Posts form-encoded parameters through PushStyle_Http.Send and reduces the XML reply to the text
 * of its root element.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using CommunicationThirdService.Common;

namespace CommunicationThirdService.PushStyle
{
    /// <summary>
    /// WebService推送:以表单POST参数,返回回复XML根元素的文本
    /// </summary>
    public class PushStyle_WebService : PushStyleBase
    {
        public override string PushInfo(PushStyleModel model)
        {
            string result = string.Empty;

            try
            {
                // This overwrites HttpType on the caller's model, so the model reads POST after
                // the call.
                model.HttpType = "POST";
                string reply = PushStyle_Http.Send(model, new StringContent(model.Data.ToString(), Encoding.UTF8, "application/x-www-form-urlencoded"));
                if (!string.IsNullOrEmpty(reply))
                {
                    // Value joins all text inside the root, so <string>ok</string> gives "ok". An
                    // empty reply skips parsing and returns an empty string.
                    result = XDocument.Parse(reply).Root.Value;
                }
            }
            catch (Exception ex)
            {
                MyLog.Instance.ExceptionLog("【WebService】" + ex.ToString());
            }

            return result;
        }
    }
}
