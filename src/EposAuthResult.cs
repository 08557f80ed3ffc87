/*
 * Wraps the reply of a four-element verification pre-authorization debit. The constructor stores
 * the command, code, transaction id, order, timeout, hmac and request URL as received, and picks a
 * Chinese error text from r1_Code. After that the serializable object is read-only.
 */
using System;

namespace com.ralvatec
{
    /// <summary>
    /// 业务4元素验证(含预授权)扣款结果
    /// </summary>
    [Serializable]
    public class EposAuthResult
    {
        private String errMsg;
        private String hmac;
        private String r0_Cmd;
        private String r1_Code;
        private String r2_TrxId;
        private String r6_Order;
        private String requestUrl;
        private String ru_TimeOut;

        /// <summary>
        /// The hmac is stored as received and is not checked here.
        /// </summary>
        public EposAuthResult(String r0_Cmd, String r1_Code, String r2_TrxId, String r6_Order, String ru_TimeOut, String hmac, String requestUrl)
        {
            this.r0_Cmd = r0_Cmd;
            this.r1_Code = r1_Code;
            this.r2_TrxId = r2_TrxId;
            this.r6_Order = r6_Order;
            this.ru_TimeOut = ru_TimeOut;
            this.hmac = hmac;
            this.requestUrl = requestUrl;


            // Codes are matched as exact strings, so "1" maps to the order-created message and
            // "66" to amount too small. Any other code, including null or " 1", leaves errMsg
            // null.
            if (r1_Code == "1") { errMsg = "创建预授权订单成功"; }
            else if (r1_Code == "66") { errMsg = "订单金额过小"; }
            else if (r1_Code == "1000") { errMsg = "商户编号不存在"; }
            else if (r1_Code == "3001") { errMsg = "手机号格式错误"; }
            else if (r1_Code == "3002") { errMsg = "创建订单异常"; }
            else if (r1_Code == "3003") { errMsg = "创建交易异常"; }
            else if (r1_Code == "3004") { errMsg = "生成人工事件异常"; }
            else if (r1_Code == "-100") { errMsg = "未知错误"; }





        }

        #region set and get 方法
        public String ErrMsg
        {
            get
            {
                return this.errMsg;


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

        public String R2_TrxId
        {
            get
            {

                return this.r2_TrxId;
            }
        }

        public String R6_Order
        {
            get
            {

                return this.r6_Order;
            }
        }

        /// <summary>
        /// Returned as passed to the constructor; this class neither builds nor encodes it.
        /// </summary>
        public String RequestUrl
        {
            get
            {

                return this.requestUrl;
            }
        }

        public String Ru_TimeOut
        {
            get
            {

                return this.ru_TimeOut;
            }
        }

        #endregion
    }
}
