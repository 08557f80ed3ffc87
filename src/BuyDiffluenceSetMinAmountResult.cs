/*
 * Bundles the reply to a minimum-balance reminder request into four public fields that the
 * constructor fills and any caller may later overwrite. Unlike the other result classes, it is not
 * marked serializable and exposes mutable fields rather than read-only properties.
 */
using System.Web;

namespace com.ralvatec
{
    /// <summary>
    /// 批量汇款-设置最低余额提醒返回值
    /// </summary>
    public class BuyDiffluenceSetMinAmountResult
    {
        /// <summary>
        /// 命令:BuyDiffluenceSetMinAmount
        /// </summary>
        public string ReturnCmd;

        /// <summary>
        /// 代码
        /// </summary>
        public string ReturnCode;

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ReturnErrorMsg;     

        /// <summary>
        /// 全参
        /// </summary>
		public string ReturnAllPara;

        /// <summary>
        /// Copies each argument unchanged, null included. It does not interpret ReturnCode or fill
        /// ReturnErrorMsg from it.
        /// </summary>
        public BuyDiffluenceSetMinAmountResult(string returnCmd, string returnCode, string returnErrorMsg, string returnAllPara)
        {
            this.ReturnCmd = returnCmd;
            this.ReturnCode = returnCode;
            this.ReturnErrorMsg = returnErrorMsg;
            this.ReturnAllPara = returnAllPara;            
        }
    }
}
