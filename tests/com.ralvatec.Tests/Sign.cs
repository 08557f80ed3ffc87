using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace com.ralvatec.Tests
{
    // Expected signatures are made here with the framework's HMACMD5, never with the library's Digest.
    static class Sign
    {
        public static Encoding Gb2312 => Encoding.GetEncoding("gb2312");

        public static string Hmac(string value, string key) =>
            Convert.ToHexStringLower(HMACMD5.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(value)));

        // The fields of a link, decoded as gb2312.
        public static NameValueCollection Link(string url) =>
            HttpUtility.ParseQueryString(url.Substring(url.IndexOf('?') + 1), Gb2312);

        // The hidden fields of a form whose values stand in single-quoted attributes.
        public static NameValueCollection Form(string html)
        {
            var fields = new NameValueCollection();
            foreach (Match m in Regex.Matches(html, "<input type='hidden' name='(\\w+)' value='([^']*)'>"))
                fields[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            return fields;
        }

        // Each field in names carries its value, and hmac is the HMAC of the command followed by the values in order.
        public static void Signed(NameValueCollection fields, string key, string cmd, string names, params string[] values)
        {
            Assert.Equal(cmd, fields["p0_Cmd"]);
            string[] name = names.Split(' ');
            Assert.Equal(name.Length, values.Length);
            for (int i = 0; i < name.Length; i++)
                Assert.Equal(values[i], fields[name[i]]);
            Assert.Equal(Hmac(cmd + string.Concat(values), key), fields["hmac"]);
        }
    }
}
