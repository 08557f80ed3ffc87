using System;
using System.Linq;
using Xunit;

namespace com.ralvatec.Tests
{
    // Each check is true for the gateway's signature over the signed values, false once any of them
    // differs or the hmac is missing; values outside the signature do not matter.
    public class CallbackTests
    {
        const string Key = "merchant-key";

        static void Check(Func<string[], string, bool> verify, string[] v, Func<string[], string> signed, params int[] unsigned)
        {
            string hmac = Sign.Hmac(signed(v), Key);
            Assert.True(verify(v, hmac));
            Assert.False(verify(v, null));
            for (int i = 0; i < v.Length; i++)
            {
                string[] w = (string[])v.Clone();
                w[i] += "x";
                Assert.Equal(unsigned.Contains(i), verify(w, hmac));
            }
        }

        static string[] Values(int count) => Enumerable.Range(0, count).Select(i => i == 0 ? "10001" : "v" + i + "值").ToArray();

        [Fact]
        public void BuyDiffluenceVerifyCallback()
        {
            Check((v, h) => BuyDiffluence.VerifyCallback(v[0], Key, v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], v[11], h),
                Values(12), v => string.Concat(v.Take(11)), 11);
        }

        [Fact]
        public void BuyDiffluenceVerifyCallbackIndirectRegister()
        {
            Check((v, h) => BuyDiffluence.VerifyCallbackIndirectRegister(v[0], Key, v[1], v[2], v[3], v[4], h),
                Values(5), v => string.Concat(v));
        }

        [Fact]
        public void YbtVerifyCallback_AllThreeForms()
        {
            // agreement query result: command and code come before the merchant id
            Check((v, h) => Ybt.VerifyCallback(v[0], Key, v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], h),
                Values(10), v => v[1] + v[2] + v[0] + string.Concat(v.Skip(3)));
            // agreement change: merchant id first
            Check((v, h) => Ybt.VerifyCallback(v[0], Key, v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], v[11], v[12], v[13], h),
                Values(14), v => string.Concat(v));
            // debit
            Check((v, h) => Ybt.VerifyCallback(v[0], Key, v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], v[11], v[12], v[13], v[14], v[15], h),
                Values(16), v => v[1] + v[2] + v[0] + string.Concat(v.Skip(3)));
        }

        [Fact]
        public void YbtMobileVerifyCallback_BothForms()
        {
            // mobile order callback: r7_Uid is not signed
            Check((v, h) => YbtMobile.VerifyCallback(v[0], Key, v[1], v[2], v[3], v[4], v[5], v[6], h),
                Values(7), v => v[0] + v[1] + v[2] + v[3] + v[5] + v[6], 4);
            // payment callback
            Check((v, h) => YbtMobile.VerifyCallback(v[0], Key, v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], h),
                Values(11), v => string.Concat(v));
        }
    }
}
