/*
 * Carries the r0_Cmd, r1_Code and hmac of a split-string reply as a serializable object; the
 * constructor fills it once and it exposes only getters, so a built result cannot be changed.
 */
using System;

namespace com.ralvatec
{
    /// <summary>
    /// 生成分账串
    /// </summary>
    [Serializable]
    public class BuyDiffluenceResult
    {
        private String hmac;
        private String r0_Cmd;
        private String r1_Code;


        public BuyDiffluenceResult(String r0_Cmd, String r1_Code, String hmac)
        {
            this.r0_Cmd = r0_Cmd;
            this.r1_Code = r1_Code;
            this.hmac = hmac;
        }


        #region set and get 方法

        public String Hmac
        {
            get
            {

                return this.hmac;
            }
        }

        public String R0_Cmd
        {
            get
            {

                return this.r0_Cmd;
            }
        }

        public String R1_Code
        {

            get
            {
                return this.r1_Code;
            }
        }
        #endregion
    }
}
