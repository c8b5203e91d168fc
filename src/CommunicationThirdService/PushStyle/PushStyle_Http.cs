/*
 * Sends one HTTP request synchronously per push through a shared HttpClient and returns the
 * response body as text. WebService pushes reuse Send with a different content type.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using CommunicationThirdService.Common;

namespace CommunicationThirdService.PushStyle
{
    /// <summary>
    /// Http推送:Data以UTF-8 Json发送,返回回复内容
    /// </summary>
    public class PushStyle_Http : PushStyleBase
    {
        /// <summary>
        /// The client timeout is disabled so that each request's own CancellationTokenSource sets
        /// the limit.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        public override string PushInfo(PushStyleModel model)
        {
            return Send(model, new StringContent(model.Data == null ? string.Empty : model.Data.ToString(), Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// 发送请求,失败返回string.Empty
        /// </summary>
        internal static string Send(PushStyleModel model, HttpContent content)
        {
            string result = string.Empty;

            try
            {
                // A TimeOut of zero or less falls back to 100000 ms, so TimeOut 0 waits up to 100
                // s. A null HttpType means POST.
                using (CancellationTokenSource cts = new CancellationTokenSource(model.TimeOut > 0 ? model.TimeOut : 100000))
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(model.HttpType ?? "POST"), model.url) { Content = content })
                using (HttpResponseMessage response = client.SendAsync(request, cts.Token).GetAwaiter().GetResult())
                {
                    // Non-success status codes throw here and end in the catch block. Callers
                    // therefore see the same empty string as for a timeout or a network error.
                    response.EnsureSuccessStatusCode();
                    result = response.Content.ReadAsStringAsync(cts.Token).GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                MyLog.Instance.ExceptionLog("【Http】" + model.url + " " + ex.Message);
            }

            return result;
        }
    }
}
