using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace com.ralvatec
{
    /// <summary>
    /// Posts a command to the gateway and returns its reply text. Where RALVATEC_GATEWAY is set
    /// (for example http://127.0.0.1:8765), the request goes to that scheme, host and port with
    /// the endpoint's own path. Failures are thrown to the caller.
    /// </summary>
    public abstract class HttpUtils
    {
        private static HttpClient client = new HttpClient();

        public static String SendRequest(String url, String para)
        {
            String gateway = Environment.GetEnvironmentVariable("RALVATEC_GATEWAY");
            if (!String.IsNullOrEmpty(gateway))
            {
                url = new Uri(new Uri(gateway), new Uri(url).AbsolutePath).ToString();
            }

            if (para.StartsWith("?"))
            {
                para = para.Substring(1);
            }

            ByteArrayContent content = new ByteArrayContent(Encoding.GetEncoding("gb2312").GetBytes(para));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");

            HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = content });
            response.EnsureSuccessStatusCode();

            StreamReader sr = new StreamReader(response.Content.ReadAsStream(), Encoding.GetEncoding("gb2312"));
            String sContent = sr.ReadToEnd();
            sr.Close();

            return sContent;
        }
    }
}
