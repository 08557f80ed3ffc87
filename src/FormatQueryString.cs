/*
 * Pulls one named value out of a reply whose parameters are separated by newlines or a given
 * character, and returns it gb2312 URL-decoded.
 */
using System;
using System.Text;
using System.Web;

namespace com.ralvatec
{
    /// <summary>
    /// 解析返回参数
    /// </summary>
    public abstract class FormatQueryString
    {
        public static String GetQueryString(String strParaName, String strUrl)
        {
            return GetQueryString(strParaName, strUrl, '\n');
        }

        public static String GetQueryString(String strParaName, String strUrl, char strSplitChar)
        {
            String[] paras = strUrl.Split(new char[] { strSplitChar });

            for (int i = 0; i < paras.Length; i++)
            {
                // Only a segment that starts with name= matches, so "r1_Code" finds "r1_Code=1"
                // and returns "1". Text after a second '=' is dropped, and an absent name yields
                // the empty string.
                if (paras[i].IndexOf(strParaName + "=") == 0)
                {
                    return HttpUtility.UrlDecode(paras[i].Split(new char[] { '=' })[1], Encoding.GetEncoding("gb2312"));
                }
            }

            return "";
        }
    }
}
