/*
 * Holds the reply to a Ybt cancel operation: it has no members of its own, and the constructor
 * passes all seven reply values unchanged to YbtBargainStatusResult.
 */
namespace com.ralvatec
{
    /// <summary>
    /// 银行通取消变更关系的返回结果
    /// </summary>
    public class YbtCancelOperationResult : YbtBargainStatusResult
    {
        public YbtCancelOperationResult(string returnCode, string returnBusNum, string returnBusName, string returnBargainNum, string returnBargainNumStatus, string returnReturnMsg, string returnAllPara)
            : base(returnCode, returnBusNum, returnBusName, returnBargainNum, returnBargainNumStatus, returnReturnMsg, returnAllPara)
        {
        }
    }
}
