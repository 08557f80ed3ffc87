using System;
using System.Security.Cryptography;

namespace com.ralvatec
{
    /// <summary>
    /// Plain MD5 for Digest's own HMAC (Digest builds ipad and opad itself); the hashing is the
    /// framework's.
    /// </summary>
    public class HmacMD5
    {
        private IncrementalHash md5;

        public HmacMD5()
        {
            init();
        }

        public void init()
        {
            md5 = IncrementalHash.CreateHash(HashAlgorithmName.MD5);
        }

        public void update(byte[] input, uint length)
        {
            md5.AppendData(input, 0, (int)length);
        }

        public byte[] finalize()
        {
            return md5.GetHashAndReset();
        }
    }
}
