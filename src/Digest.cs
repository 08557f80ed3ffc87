/*
 * Produces the lowercase hex HMAC signatures that every request builder and callback check in this
 * namespace relies on. HmacSign pads the key into inner and outer blocks and runs two passes of
 * HmacMD5, then toHex renders the result as two hex characters per byte.
 */
using System;
using System.Text;

namespace com.ralvatec
{

    /// <summary>
    /// Digest
    /// </summary>
    public abstract class Digest
    {

        public static String HmacSign(String aValue, String aKey)
        {
            byte[] ipad = new byte[64];
            byte[] opad = new byte[64];
            byte[] keyb;
            byte[] value;
            byte[] dg;

            value = Encoding.UTF8.GetBytes(aValue);
            keyb = Encoding.UTF8.GetBytes(aKey);

            // A key longer than the 64-byte block is first replaced by its digest. A shorter key
            // is padded implicitly: the two fill loops set its unused positions to bare 0x36 and
            // 0x5c, as if the key had been padded with zero bytes.
            if (keyb.Length > 64)
            {
                HmacMD5 kd = new HmacMD5();
                kd.update(keyb, (uint)keyb.Length);
                keyb = kd.finalize();
            }

            for (int i = keyb.Length; i < 64; i++)
            {
                ipad[i] = 0x36;
            }

            for (int i = keyb.Length; i < 64; i++)
            {
                opad[i] = 0x5c;
            }

            for (int i = 0; i < keyb.Length; i++)
            {
                ipad[i] = (byte)(keyb[i] ^ 0x36);
                opad[i] = (byte)(keyb[i] ^ 0x5c);
            }


            HmacMD5 md = new HmacMD5();
            md.update(ipad, (uint)ipad.Length);
            md.update(value, (uint)value.Length);
            dg = md.finalize();

            // The outer pass reuses the same object, restarted with init, and feeds opad followed
            // by only the first 16 bytes of the inner result.
            md.init();
            md.update(opad, (uint)opad.Length);
            md.update(dg, 16);
            dg = md.finalize();

            return toHex(dg);
        }

        public static String toHex(byte[] input)
        {
            if (input == null)
                return null;

            StringBuilder output = new StringBuilder(input.Length * 2);

            for (int i = 0; i < input.Length; i++)
            {
                int current = input[i] & 0xff;
                if (current < 16)
                    output.Append("0");
                // A byte 0x0A yields "0" then "a", so every byte gives exactly two characters.
                output.Append(current.ToString("x"));
            }

            return output.ToString();
        }
    }
}
