/*
 * Holds the parsed reply of an agreement status query as public, writable string fields.
 * QueryBargainStatus fills them once through the constructor and keeps the unparsed reply in
 * ReturnAllPara.
 */
namespace com.ralvatec
{
    /// <summary>
    /// 银行通协议的自动收款协议查询返回结果
    /// </summary>
    public class YbtBargainStatusResult
    {
        public string ReturnAllPara;
        public string ReturnBargainNum;
        public string ReturnBargainNumStatus;
        public string ReturnBusName;
        public string ReturnBusNum;
        public string ReturnCode;
        public string ReturnReturnMsg;
        /// <summary>
        /// When built by QueryBargainStatus, absent reply fields arrive as empty strings rather
        /// than null, because GetQueryString returns the empty string for an unknown name.
        /// </summary>
        public YbtBargainStatusResult(string returnCode, string returnBusNum, string returnBusName, string returnBargainNum, string returnBargainNumStatus, string returnReturnMsg, string returnAllPara)
        {
            ReturnCode = returnCode;
            ReturnBusNum = returnBusNum;
            ReturnBusName = returnBusName;
            ReturnBargainNum = returnBargainNum;
            ReturnBargainNumStatus = returnBargainNumStatus;
            ReturnReturnMsg = returnReturnMsg;
            ReturnAllPara = returnAllPara;
        }
    }
}
