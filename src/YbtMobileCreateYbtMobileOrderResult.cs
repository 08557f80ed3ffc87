/*
 * Carries the parsed reply of CreateYbtMobile as public, writable fields set once by the
 * constructor. ReturnAllPara keeps the raw reply text, so fields the parser skips remain
 * available.
 */
namespace com.ralvatec {
    public class YbtMobileCreateYbtMobileOrderResult {
        public string ReturnAllPara;
        public string ReturnAmt;
        public string ReturnCode;
        public string ReturnOrder;
        public string ReturnPayerMobile;
        public string ReturnReturnMsg;
        public string ReturnTrxId;

        public YbtMobileCreateYbtMobileOrderResult(string returnCode, string returnTrxId, string returnAmt, string returnOrder, string returnPayerMobile, string returnReturnMsg, string returnAllPara) {
            ReturnCode = returnCode;
            ReturnTrxId = returnTrxId;
            ReturnAmt = returnAmt;
            ReturnOrder = returnOrder;
            ReturnPayerMobile = returnPayerMobile;
            ReturnReturnMsg = returnReturnMsg;
            ReturnAllPara = returnAllPara;
        }
    }
}
