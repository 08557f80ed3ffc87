/*
 * Holds the reply fields of a merchant-registration call, together with its hmac and an error
 * message, as a read-only serializable value. Everything is set once through the constructor and
 * read back through getters, with no parsing or checking inside.
 */
using System;

namespace com.ralvatec
{
    /// <summary>
    ///在清算平台生成收款账户
    /// </summary>
    [Serializable]
    public class BuyDiffluenceRegistMerchantResult
    {
        private String errorMsg;
        private String hmac;
        private String r0_Cmd;
        private String r1_Code;
        private String r2_MerId;
        private String rc_bailAmountRetCode;

        /// <summary>
        /// Stores the arguments exactly as given, nulls included. Unlike the Epos result types, the
        /// error text comes from the caller rather than being derived from r1_Code.
        /// </summary>
        public BuyDiffluenceRegistMerchantResult(String r0_Cmd, String r1_Code, String r2_MerId, String rc_bailAmountRetCode, String hmac, String errorMsg)
        {
            this.r0_Cmd = r0_Cmd;
            this.r1_Code = r1_Code;
            this.r2_MerId = r2_MerId;
            this.rc_bailAmountRetCode = rc_bailAmountRetCode;
            this.hmac = hmac;
            this.errorMsg = errorMsg;
        }

        #region set and get 方法
        public String ErrorMsg
        {
            get
            {
                return this.errorMsg;


            }
        }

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
        public String R2_MerId
        {
            get
            {
                return this.r2_MerId;


            }
        }

        public String Rc_bailAmountRetCode
        {
            get
            {
                return this.rc_bailAmountRetCode;


            }
         #endregion
        }
    }
}
