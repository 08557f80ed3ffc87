/*
 * Checks library helpers without a gateway: HMAC signing against Sign.Hmac, reading reply fields,
 * ErrLog's append rule, and which reply codes give Epos results a message.
 */
using System;
using System.IO;
using Xunit;

namespace com.ralvatec.Tests
{
    public class BasicTests
    {
        [Fact]
        public void HmacSign_IsHmacMd5_ForShortAndLongKeys()
        {
            string value = "Buy10001订单1.00";
            // The second key is 65 characters plus two Chinese ones, longer than a 64-byte MD5
            // block, so the HMAC path that first hashes an overlong key is covered too.
            foreach (string key in new[] { "short-key", new string('k', 65) + "密钥" })
                Assert.Equal(Sign.Hmac(value, key), Digest.HmacSign(value, key));
        }

        [Fact]
        public void GetQueryString_ReadsDecodesAndDefaults()
        {
            // The test expects the gb2312 percent-escapes and + to decode to "测试 1", and a field
            // that is absent to give an empty string, not null.
            string reply = "r0_Cmd=QueryOrder\nr1_Code=1\nr5_Pid=%b2%e2%ca%d4+1\nhmac=abc";
            Assert.Equal("1", FormatQueryString.GetQueryString("r1_Code", reply));
            Assert.Equal("测试 1", FormatQueryString.GetQueryString("r5_Pid", reply));
            Assert.Equal("", FormatQueryString.GetQueryString("r2_TrxId", reply));
            Assert.Equal("abc", FormatQueryString.GetQueryString("hmac", "r0_Cmd=Buy&hmac=abc", '&'));
        }

        [Fact]
        public void ErrLog_AppendsOnlyToAnExistingFile()
        {
            // ErrLog.Write is expected to write here only when the file already exists; deleting
            // it first proves that the call creates nothing.
            string path = "G:\\支付接口开发项目\\com.ralvatec\\ErrLog.txt";
            File.Delete(path);
            ErrLog.Write("不写");
            Assert.False(File.Exists(path));

            File.WriteAllText(path, "");
            try
            {
                ErrLog.Write("第一条");
                ErrLog.Write("second");
                string[] lines = File.ReadAllLines(path, Sign.Gb2312);
                // Each Write is expected to add two lines, a timestamp and then the message, so
                // two writes read back as gb2312 give four lines.
                Assert.Equal(4, lines.Length);
                Assert.True(DateTime.TryParse(lines[0], out _));
                Assert.Equal("第一条", lines[1]);
                Assert.Equal("second", lines[3]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void EposResults_GiveTheMessageOfAKnownCodeOnly()
        {
            Assert.Equal("创建预授权订单成功", new EposAuthResult("Auth", "1", "T1", "O1", "30", "h", "u").ErrMsg);
            Assert.Null(new EposAuthResult("Auth", "2", "T1", "O1", "30", "h", "u").ErrMsg);
            Assert.Equal("订单金额过小", new EposSaleResult("Sale", "66", "T1", "O1", "h", "u").ErrMsg);
            Assert.Null(new EposSaleResult("Sale", null, "T1", "O1", "h", "u").ErrMsg);
            Assert.Equal("撤销预授权订单成功", new EposCancelResult("Cancel", "5", "T1", "O1", "h", "u").ErrMsg);
            Assert.Null(new EposCancelResult("Cancel", "1", "T1", "O1", "h", "u").ErrMsg);
        }
    }
}
