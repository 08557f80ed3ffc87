/*
 * Handles a mobile payment flow against the node endpoint. CreateForm and CreateUrl produce signed
 * browser entry points for an order. CreateYbtMobile sends a signed order request and parses the
 * newline-separated reply into a result object. The two VerifyCallback overloads rebuild a
 * notification's signed string and compare hmacs. All signatures come from Digest.HmacSign over
 * unseparated concatenations keyed with the merchant key.
 */
using System;
using System.Text;
using System.Web;

namespace com.ralvatec {
    public class YbtMobile : FormatQueryString {
        /// <summary>
        /// Serves both as the form action and as the base of the URL built by CreateUrl.
        /// </summary>
        static string nodeAuthorizationURL = "https://www.ralvatec.com/app-merchant-proxy/node";

        public static string CreateForm(string merchantId, string keyValue, string orderId, string merchantCallbackURL, string formName) {
            String p0_Cmd = "CreateYbtMobile";
            // CreateForm and CreateUrl sign identical text (command, merchant, order and callback
            // URL), so both entry points carry the same hmac for the same inputs. Unlike
            // Ybt.CreateForm, this markup closes its form tag.
            String hmac = Digest.HmacSign(p0_Cmd + merchantId + orderId + merchantCallbackURL, keyValue);
            return "<form name='" + BuyDiffluence.AttrEncode(formName) + "' action='" + nodeAuthorizationURL + "' method='post'><input type='hidden' name='p0_Cmd' value='" + p0_Cmd + "'><input type='hidden' name='p1_MerId' value='" + BuyDiffluence.AttrEncode(merchantId) + "'><input type='hidden' name='p2_Order' value='" + BuyDiffluence.AttrEncode(orderId) + "'><input type='hidden' name='p8_Url' value='" + BuyDiffluence.AttrEncode(merchantCallbackURL) + "'><input type='hidden' name='hmac' value='" + hmac + "'></form>";
        }

        public static string CreateUrl(string merchantId, string keyValue, string orderId, string merchantCallbackURL) {
            String p0_Cmd = "CreateYbtMobile";
            String hmac = Digest.HmacSign(p0_Cmd + merchantId + orderId + merchantCallbackURL, keyValue);
            // Only the callback URL is gb2312 URL-encoded; merchantId and orderId are appended
            // raw. The hmac covers the callback URL before encoding.
            return nodeAuthorizationURL + "?p0_Cmd=" + p0_Cmd + "&p1_MerId=" + merchantId + "&p2_Order=" + orderId + "&p8_Url=" + HttpUtility.UrlEncode(merchantCallbackURL, Encoding.GetEncoding("gb2312")) + "&hmac=" + hmac;
        }

        public static YbtMobileCreateYbtMobileOrderResult CreateYbtMobile(string merchantId, string keyValue, string merchantCallbackURL, string orderId, string amount, string productId, string productDesc, string buyerTel) {
            String p0_Cmd = "CreateYbtMobileOrder";
            // The signed order is command, merchant, order, amount, product id, description,
            // callback URL, then phone. This differs from the parameter order, where the callback
            // URL comes before orderId.
            String hmac = Digest.HmacSign(p0_Cmd + merchantId + orderId + amount + productId + productDesc + merchantCallbackURL + buyerTel, keyValue);
            // Product id, description and callback URL are gb2312-encoded; amount and phone are
            // not.
            String url = "p0_Cmd=" + p0_Cmd + "&p1_MerId=" + merchantId + "&p2_Order=" + orderId + "&p3_Amt=" + amount + "&p5_Pid=" + HttpUtility.UrlEncode(productId, Encoding.GetEncoding("gb2312")) + "&p7_Pdesc=" + HttpUtility.UrlEncode(productDesc, Encoding.GetEncoding("gb2312")) + "&p8_Url=" + HttpUtility.UrlEncode(merchantCallbackURL, Encoding.GetEncoding("gb2312")) + "&pe_BuyerTel=" + buyerTel + "&hmac=" + hmac;
            String r = HttpUtils.SendRequest(nodeAuthorizationURL, url);
            // Each value is already decoded by GetQueryString and is empty when absent from the
            // reply; the raw reply r goes into ReturnAllPara.
            String r1_Code = GetQueryString("r1_Code", r);
            String r2_TrxId = GetQueryString("r2_TrxId", r);
            String r3_Amt = GetQueryString("r3_Amt", r);
            String r6_Order = GetQueryString("r6_Order", r);
            String rp_PayerMobile = GetQueryString("rp_PayerMobile", r);
            String rq_ReturnMsg = GetQueryString("rq_ReturnMsg", r);

            return new YbtMobileCreateYbtMobileOrderResult(r1_Code, r2_TrxId, r3_Amt, r6_Order, rp_PayerMobile, rq_ReturnMsg, r);
        }

        public static bool VerifyCallback(string merchantId, string keyValue,
            string r0_Cmd,
            string r1_Code,
            string r6_Order,
            string r7_Uid,
            string rp_PayerMobile,
            string rq_ReturnMsg,
            string hmac) {
            String sbOld = "";
            // This notification form signs merchantId first, then command, code, order, payer
            // mobile and message.
            sbOld = sbOld + merchantId
                    + r0_Cmd
                    + r1_Code
                    + r6_Order
                    + rp_PayerMobile
                    + rq_ReturnMsg;
            String phmac = Digest.HmacSign(sbOld, keyValue);
            return HmacEquals(hmac, phmac);
        }

        public static bool VerifyCallback(string merchantId, string keyValue,
            string r0_Cmd,
            string r1_Code,
            string r2_TrxId,
            string r3_Amt,
            string r4_Cur,
            string r5_Pid,
            string r6_Order,
            string r7_Uid,
            string r8_MP,
            string r9_BType,
            string hmac) {
            String sbOld = "";
            // The payment notification signs merchantId followed by r0_Cmd through r9_BType in
            // numeric order. With thirteen arguments, it is told apart from the nine-argument
            // overload by count alone.
            sbOld = sbOld + merchantId
                    + r0_Cmd
                    + r1_Code
                    + r2_TrxId
                    + r3_Amt
                    + r4_Cur
                    + r5_Pid
                    + r6_Order
                    + r7_Uid
                    + r8_MP
                    + r9_BType;
            String phmac = Digest.HmacSign(sbOld, keyValue);
            return HmacEquals(hmac, phmac);
        }

        /// <summary>
        /// Works like the Ybt comparison: null equals only null, a length mismatch fails at once,
        /// and otherwise every character is checked before answering.
        /// </summary>
        private static bool HmacEquals(string a, string b) {
            if (a == null || b == null) {
                return a == b;
            }
            if (a.Length != b.Length) {
                return false;
            }
            int diff = 0;
            for (int i = 0; i < a.Length; i++) {
                diff |= a[i] ^ b[i];
            }
            return diff == 0;
        }
    }
}
