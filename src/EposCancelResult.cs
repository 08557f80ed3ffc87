/*
 * Captures the reply to a pre-authorization cancel request and, in its constructor, derives a
 * readable message from the result code. The six arguments are stored as given, and then r1_Code
 * is matched against five literal codes. Any other code, including null, leaves ErrMsg null.
 * Values are exposed through getter-only properties, and the class is serializable.
 */
using System;
using System.Web;

namespace com.ralvatec
{
    /// <summary>
    /// 撤销预授权的结果
    /// </summary>
    [Serializable]
    public class EposCancelResult
    {
        /// <summary>
        /// 返回的业务结果说明
        /// </summary>
        private string errMsg;

        /// <summary>
        /// 校验串
        /// </summary>		
        private string hmac;

        /// <summary>
        /// 返回的业务类型.Cancel标识撤销预授权.
        /// </summary>		
        private string r0_Cmd;

        /// <summary>
        /// 返回的结果代码
        /// </summary>
        private string r1_Code;

        /// <summary>
        /// 第三方网关的预授权流水号
        /// </summary>
        private string r2_TrxId;

        /// <summary>
        /// 返回的商户的订单号
        /// </summary>
        private string r6_Order;

        /// <summary>
        /// 请求的地址
        /// </summary> 
        private string requestUrl;

        public EposCancelResult(string r0_Cmd, string r1_Code, string r2_TrxId, string r6_Order, string hmac,string requestUrl)
        {
            this.r0_Cmd = r0_Cmd;
            this.r1_Code = r1_Code;
            this.r2_TrxId = r2_TrxId;
            this.r6_Order = r6_Order;
            this.hmac = hmac;
            this.requestUrl = requestUrl;

            // Each test is exact string equality, so " 5" or "05" fall through. For example,
            // r1_Code "5" yields the cancel-succeeded message, while "2" yields no message at all.
            if (r1_Code == "3")
            {
                errMsg = "该笔订单不存在";
            }
            else if (r1_Code == "5")
            {
                errMsg = "撤销预授权订单成功";
            }
            else if (r1_Code == "1000")
            {
                errMsg = "商户编号不存在";
            }
            else if (r1_Code == "3005")
            {
                errMsg = "撤销预授权异常";
            }
            else if (r1_Code == "-0")
            {
                // "-0" is matched as literal text, not as a number, so a reply of "0" does not
                // reach this branch.
                errMsg = "错误异常";
            }

        }

        public string ErrMsg
        {
            get { return this.errMsg; }
        }

        public string Hmac
        {
            get { return this.hmac; }
        }

        public string R0_Cmd
        {
            get { return this.r0_Cmd; }
        }

        public string R1_Code
        {
            get { return this.r1_Code; }
        }

        public string R2_TrxId
        {
            get { return this.r2_TrxId; }
        }

        public string R6_Order
        {
            get { return this.r6_Order; }
        }

        /// <summary>
        /// Returns the URL given to the constructor. It plays no part in choosing the message.
        /// </summary>
        public string RequestUrl
        {
            get { return this.requestUrl; }
        }
    }
}
