/*
 * Holds one balance-query reply as five strings that the constructor sets once and read-only
 * properties expose, so an instance does not change after it is built. Nothing here parses or
 * checks the values, and nothing verifies Hmac, so callers must compare it themselves. The class
 * is serializable, so an instance can be stored or copied by a serializer.
 */
using System;
using System.Web;

namespace com.ralvatec {
    /// <summary>
    /// 余额查询的结果
    /// </summary>
    [Serializable]
    public class BuyDiffluenceQueryBalanceResult {


        /// <summary>
        /// 校验值
        /// </summary>		
        private string hmac;


        /// <summary>
        /// 返回的业务类型,BuyDiffluenceQueryBalance标识余额查询.
        /// </summary>		
        private string r0_Cmd;

        /// <summary>
        /// 返回的结果代码.
        /// </summary>
        private string r1_Code;

        /// <summary>
        /// 可用余额
        /// </summary>
        private string r2_Blance;

        /// <summary>
        /// 冻结余额
        /// </summary>
        private string r3_Frozen;

        /// <summary>
        /// Stores each argument exactly as given, including null or empty strings. The parameter
        /// order differs from the field order, with hmac last.
        /// </summary>
        public BuyDiffluenceQueryBalanceResult(string r0_Cmd, string r1_Code, string r2_Blance, string r3_Frozen, string hmac) {
            this.r0_Cmd = r0_Cmd;
            this.r1_Code = r1_Code;
            this.r2_Blance = r2_Blance;
            this.r3_Frozen = r3_Frozen;
            this.hmac = hmac;
        }

        public string Hmac {
            get { return this.hmac; }
        }

        public string R0_Cmd {
            get { return this.r0_Cmd; }
        }

        public string R1_Code {
            get { return this.r1_Code; }
        }

        /// <summary>
        /// Balance figures stay text as received, so any numeric conversion is left to the caller.
        /// </summary>
        public string R2_Blance {
            get { return this.r2_Blance; }
        }

        public string R3_Frozen {
            get { return this.r3_Frozen; }
        }
    }
}
