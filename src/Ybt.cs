/*
 * Handles automatic-collection agreements against one endpoint. CancelOperation and
 * QueryBargainStatus sign their parameters with Digest.HmacSign, send a URL-encoded string through
 * HttpUtils.SendRequest and parse the newline-separated reply with the inherited GetQueryString.
 * CreateForm only returns signed hidden-field markup for a browser to post. The three
 * VerifyCallback overloads rebuild the signed string of each notification type and compare it with
 * the received hmac through HmacEquals. Every signature is an unseparated concatenation in a fixed
 * field order, keyed with the merchant key, and that order, not the parameter order, is what has
 * to match.
 */
using System;
using System.Text;
using System.Web;

namespace com.ralvatec
{
    /// <summary>
    /// 银行通
    /// </summary>
    public class Ybt : FormatQueryString
    {
        /// <summary>
        /// Shared by every request and form in this class, so all three agreement operations go to
        /// this single address.
        /// </summary>
        static string nodeAuthorizationURL = "https://www.ralvatec.com/app-merchant-proxy/controller.action";

        /// <summary>
        /// 取消变更关系(正向)
        /// </summary>
        /// <param name="merchantId">商户编号</param>
        /// <param name="keyValue">商户密钥</param>
        /// <param name="bargainNum">原约定号</param>
        /// <param name="pv_Ver">版本号</param>
        /// <param name="pr_Remark1">备注字段1</param>
        /// <param name="pr_Remark2">备注字段2</param>
        /// <returns>聚合支付取消变更协议结果</returns>
        public static YbtCancelOperationResult CancelOperation(String merchantId, String keyValue,
         String bargainNum,
         String pv_Ver,
         String pr_Remark1,
         String pr_Remark2)
        {
            // The signed text joins the raw values with no separators, in the same order as the
            // request fields. For example, merchant M1, bargain B9, version 1 and empty remarks
            // sign "CancelOperationM1B91". A null argument adds nothing to the concatenation, so
            // it signs the same as an empty string.
            String p0_Cmd = "CancelOperation";
            String hmac = Digest.HmacSign(p0_Cmd
                        + merchantId
                        + bargainNum
                        + pv_Ver
                        + pr_Remark1
                        + pr_Remark2, keyValue);

            // Only the two remarks are gb2312 URL-encoded here; merchant id, bargain number and
            // version go in as is. The hmac covers the remark text before encoding.
            String url = "p0_Cmd=" + p0_Cmd
                    + "&p1_MerId=" + merchantId
                    + "&pb_BargainNum=" + bargainNum
                    + "&pv_Ver=" + pv_Ver
                    + "&pr_Remark1=" + HttpUtility.UrlEncode(pr_Remark1, Encoding.GetEncoding("gb2312"))
                    + "&pr_Remark2=" + HttpUtility.UrlEncode(pr_Remark2, Encoding.GetEncoding("gb2312"))
                    + "&hmac=" + hmac;

            // The reply is read as newline-separated name=value lines. Names absent from it come
            // back as empty strings rather than null.
            String r = HttpUtils.SendRequest(nodeAuthorizationURL, url);
            String r1_Code = GetQueryString("r1_Code", r);
            // GetQueryString already gb2312-decodes each value, and these three pass through
            // UrlDecode once more. The status, code and message get only the single decode.
            String rb_BusNum = HttpUtility.UrlDecode(GetQueryString("rb_BusNum", r), Encoding.GetEncoding("gb2312"));
            String rb_BusName = HttpUtility.UrlDecode(GetQueryString("rb_BusName", r), Encoding.GetEncoding("gb2312"));
            String rb_BargainNum = HttpUtility.UrlDecode(GetQueryString("rb_BargainNum", r), Encoding.GetEncoding("gb2312"));
            String rs_BargainNumStatus = GetQueryString("rs_BargainNumStatus", r);
            String rq_ReturnMsg = GetQueryString("rq_ReturnMsg", r);

            // The full reply r is kept in the result next to the parsed fields.
            return new YbtCancelOperationResult(r1_Code, rb_BusNum, rb_BusName, rb_BargainNum, rs_BargainNumStatus, rq_ReturnMsg, r);
        }

        /// <summary>
        ///聚合支付自动收款协议生成请求串
        /// </summary>
        /// <param name="merchantId">商户编号</param>
        /// <param name="keyValue">商户密钥</param>
        /// <param name="p2_Order">订单号</param>
        /// <param name="p3_Amt">签购金额 </param>
        /// <param name="p3_ConAmt">消费金额</param>
        /// <param name="p4_Cur">交易币种</param>
        /// <param name="p8_Url">商户接收协议状态改变通知</param>
        /// <param name="pa0_Mode">订阅模式</param>
        /// <param name="pb_BusNum">业务编号</param>
        /// <param name="pb_BusName">业务名称</param>
        /// <param name="pc_Cycle">订阅消费周期</param>
        /// <param name="pn_Unit">订阅消费周期单位</param>
        /// <param name="ps_StartTime">订阅协议开始时间</param>
        /// <param name="pt_StopTime">订阅协议终止时间</param>
        /// <param name="pv_Ver">版本号</param>
        /// <param name="pr_Remark1">备注字段1</param>
        /// <param name="pr_Remark2">备注字段2</param>
        /// <param name="formName">表单名称</param>
        /// <returns>聚合支付自动收款协议生成请求串</returns>
        public static String CreateForm(String merchantId, String keyValue,
                                         String p2_Order,
                                          String p3_Amt,
                                          String p3_ConAmt,
                                          String p4_Cur,
                                          String p8_Url,
                                          String pa0_Mode,
                                          String pb_BusNum,
                                          String pb_BusName,
                                          String pc_Cycle,
                                          String pn_Unit,
                                          String ps_StartTime,
                                          String pt_StopTime,
                                          String pv_Ver,
                                          String pr_Remark1,
                                          String pr_Remark2,
                                          String formName)
        {
            String p0_Cmd = "CustomMade";


            // The hmac covers all seventeen values, from p0_Cmd to pr_Remark2, in the same order
            // as the hidden inputs below. Adding, removing or reordering a field means changing
            // both lists together.
            String hmac = Digest.HmacSign(p0_Cmd
                        + merchantId
                        + p2_Order
                        + p3_Amt
                        + p3_ConAmt
                        + p4_Cur
                        + p8_Url
                        + pa0_Mode
                        + pb_BusNum
                        + pb_BusName
                        + pc_Cycle
                        + pn_Unit
                        + ps_StartTime
                        + pt_StopTime
                        + pv_Ver
                        + pr_Remark1
                        + pr_Remark2, keyValue);

            // Caller-supplied values pass through BuyDiffluence.AttrEncode before landing in
            // single-quoted attributes, while p0_Cmd, the fixed action URL and the hex hmac go in
            // directly. The hmac is computed over the values before that encoding. The string ends
            // after the hmac input, with no closing form tag or submit control.
            String str = "<form name='" + BuyDiffluence.AttrEncode(formName) + "' action='" + nodeAuthorizationURL + "' method='post'>"
                     + "<input type='hidden' name='p0_Cmd' value='" + p0_Cmd + "'>"
                     + "<input type='hidden' name='p1_MerId' value='" + BuyDiffluence.AttrEncode(merchantId) + "'>"
                     + "<input type='hidden' name='p2_Order' value='" + BuyDiffluence.AttrEncode(p2_Order) + "'>"
                     + "<input type='hidden' name='p3_Amt' value='" + BuyDiffluence.AttrEncode(p3_Amt) + "'>"
                     + "<input type='hidden' name='p3_ConAmt' value='" + BuyDiffluence.AttrEncode(p3_ConAmt) + "'>"
                     + "<input type='hidden' name='p4_Cur' value='" + BuyDiffluence.AttrEncode(p4_Cur) + "'>"
                     + "<input type='hidden' name='p8_Url' value='" + BuyDiffluence.AttrEncode(p8_Url) + "'>"
                     + "<input type='hidden' name='pa0_Mode' value='" + BuyDiffluence.AttrEncode(pa0_Mode) + "'>"
                     + "<input type='hidden' name='pb_BusNum' value='" + BuyDiffluence.AttrEncode(pb_BusNum) + "'>"
                     + "<input type='hidden' name='pb_BusName' value='" + BuyDiffluence.AttrEncode(pb_BusName) + "'>"
                     + "<input type='hidden' name='pc_Cycle' value='" + BuyDiffluence.AttrEncode(pc_Cycle) + "'>"
                     + "<input type='hidden' name='pn_Unit' value='" + BuyDiffluence.AttrEncode(pn_Unit) + "'>"
                     + "<input type='hidden' name='ps_StartTime' value='" + BuyDiffluence.AttrEncode(ps_StartTime) + "'>"
                     + "<input type='hidden' name='pt_StopTime' value='" + BuyDiffluence.AttrEncode(pt_StopTime) + "'>"
                     + "<input type='hidden' name='pv_Ver' value='" + BuyDiffluence.AttrEncode(pv_Ver) + "'>"
                     + "<input type='hidden' name='pr_Remark1' value='" + BuyDiffluence.AttrEncode(pr_Remark1) + "'>"
                     + "<input type='hidden' name='pr_Remark2' value='" + BuyDiffluence.AttrEncode(pr_Remark2) + "'>"
                     + "<input type='hidden' name='hmac' value='" + hmac + "'>";

            return str;
        }

        /// <summary>
        /// 查询协议状态
        /// </summary>
        /// <param name="merchantId">商户编号</param>
        /// <param name="keyValue">商户密钥</param>
        /// <param name="bargainNum">原约定号</param>
        /// <param name="pv_Ver">版本号</param>
        /// <param name="pr_Remark1">备注字段1</param>
        /// <param name="pr_Remark2">备注字段2</param>
        /// <returns>查询聚合支付自动收款协议结果</returns>
        public static YbtBargainStatusResult QueryBargainStatus(String merchantId,
                            String keyValue,
                            String bargainNum,
                            String pv_Ver,
                            String pr_Remark1,
                            String pr_Remark2)
        {
            // Uses the same signing order and request layout as CancelOperation, differing only in
            // the command name. The reply is parsed into the same set of fields.
            String p0_Cmd = "BargainStatus";
            String hmac = Digest.HmacSign(p0_Cmd
                        + merchantId
                        + bargainNum
                        + pv_Ver
                        + pr_Remark1
                        + pr_Remark2, keyValue);

            // As in CancelOperation, only the remarks are gb2312-encoded, and pb_BargainNum
            // carries the caller's bargainNum unchanged.
            String url = "p0_Cmd=" + p0_Cmd
                    + "&p1_MerId=" + merchantId
                    + "&pb_BargainNum=" + bargainNum
                    + "&pv_Ver=" + pv_Ver
                    + "&pr_Remark1=" + HttpUtility.UrlEncode(pr_Remark1, Encoding.GetEncoding("gb2312"))
                    + "&pr_Remark2=" + HttpUtility.UrlEncode(pr_Remark2, Encoding.GetEncoding("gb2312"))
                    + "&hmac=" + hmac;

            String r = HttpUtils.SendRequest(nodeAuthorizationURL, url);
            String r1_Code = GetQueryString("r1_Code", r);
            String rb_BusNum = HttpUtility.UrlDecode(GetQueryString("rb_BusNum", r), Encoding.GetEncoding("gb2312"));
            String rb_BusName = HttpUtility.UrlDecode(GetQueryString("rb_BusName", r), Encoding.GetEncoding("gb2312"));
            String rb_BargainNum = HttpUtility.UrlDecode(GetQueryString("rb_BargainNum", r), Encoding.GetEncoding("gb2312"));
            String rs_BargainNumStatus = GetQueryString("rs_BargainNumStatus", r);
            String rq_ReturnMsg = GetQueryString("rq_ReturnMsg", r);

            // ReturnAllPara receives the raw reply r, so any field not extracted above can still
            // be read from it.
            return new YbtBargainStatusResult(r1_Code, rb_BusNum, rb_BusName, rb_BargainNum, rs_BargainNumStatus, rq_ReturnMsg, r);
        }

        /// <summary>
        /// 校对返回信息是否有效(查询)
        /// </summary>
        /// <param name="merchantId">商户编号</param>
        /// <param name="keyValue">商户密钥</param>
        /// <param name="r0_Cmd">业务类型</param>
        /// <param name="r1_Code">操作结果</param>
        /// <param name="rb_BusNum">业务编号</param>
        /// <param name="rb_BusName">业务名称</param>
        /// <param name="rb_BargainNum">约定号</param>
        /// <param name="rs_BargainNumStatus">约定状态</param>
        /// <param name="rq_ReturnMsg">返回消息</param>
        /// <param name="rr_Remark1">备注字段1</param>
        /// <param name="rr_Remark2">备注字段2</param>
        /// <param name="hmac">消息认证码</param>
        /// <returns>校验真否有效</returns>
        public static bool VerifyCallback(String merchantId, String keyValue, String r0_Cmd,
                            String r1_Code,
                            String rb_BusNum,
                            String rb_BusName,
                            String rb_BargainNum,
                            String rs_BargainNumStatus,
                            String rq_ReturnMsg,
                            String rr_Remark1,
                            String rr_Remark2,
                            String hmac)
        {
            // For the query notification, the signed order puts r0_Cmd and r1_Code before
            // merchantId, then business number, name, bargain number, status, message and both
            // remarks. The fields are joined without separators, so a null field counts as empty.
            String sbOld = "";
            sbOld = sbOld + r0_Cmd
            + r1_Code
            + merchantId
            + rb_BusNum
            + rb_BusName
            + rb_BargainNum
            + rs_BargainNumStatus
            + rq_ReturnMsg
            + rr_Remark1
            + rr_Remark2
            ;

            String phmac = Digest.HmacSign(sbOld, keyValue);
            // The recomputed hex is lowercase, so an hmac received in uppercase fails even when
            // the bytes agree.
            return HmacEquals(hmac, phmac);
        }
        /// <summary>
        /// 自动收款协议(变更请求)回调
        /// </summary>
        /// <param name="merchantId">商户编号</param>
        /// <param name="keyValue">商户密钥</param>
        /// <param name="rb_BusNum">业务编号</param>
        /// <param name="rb_BusName">业务名称</param>
        /// <param name="rb_BargainNum">约定号</param>
        /// <param name="rs_BargainNumStatus">约定状态</param>
        /// <param name="r1_Code">操作结果</param>
        /// <param name="r3_ConAmt">消费金额</param>
        /// <param name="rc_Cycle">周期</param>
        /// <param name="rc_CycleUnit">周期单位</param>
        /// <param name="rt_StopTime">终止时间</param>
        /// <param name="debitTime">扣款日期</param>
        /// <param name="rq_ReturnMsg">返回消息</param>
        /// <param name="rr_Remark1">备注字段1</param>
        /// <param name="rr_Remark2">备注字段2</param>
        /// <param name="hmac">消息认证码</param>
        /// <returns>校验真否有效</returns>
        public static bool VerifyCallback(String merchantId, String keyValue
                            , String rb_BusNum
                            , String rb_BusName
                            , String rb_BargainNum
                            , String rs_BargainNumStatus
                            , String r1_Code
                            , String r3_ConAmt
                            , String rc_Cycle
                            , String rc_CycleUnit
                            , String rt_StopTime
                            , String debitTime
                            , String rq_ReturnMsg
                            , String rr_Remark1
                            , String rr_Remark2
                            , String hmac)
        {
            String sbOld = "";
            // The change notification starts with merchantId and has no r0_Cmd. It places r1_Code
            // after the status, followed by amount, cycle, unit, stop time and debit time. The
            // overloads are told apart only by argument count, sixteen here against twelve and
            // eighteen.
            sbOld = sbOld + merchantId
                    + rb_BusNum
                    + rb_BusName
                    + rb_BargainNum
                    + rs_BargainNumStatus
                    + r1_Code
                    + r3_ConAmt
                    + rc_Cycle
                    + rc_CycleUnit
                    + rt_StopTime
                    + debitTime
                    + rq_ReturnMsg
                    + rr_Remark1
                    + rr_Remark2;

            String phmac = Digest.HmacSign(sbOld, keyValue);

            return HmacEquals(hmac, phmac);
        }
        /// <summary>
        ///自动收款协议(扣款)回调
        /// </summary>
        /// <param name="merchantId">商户编号</param>
        /// <param name="keyValue">商户密钥</param>
        /// <param name="r0_Cmd">业务类型</param>
        /// <param name="r1_Code">操作结果</param>
        /// <param name="r3_Amt">签购金额</param>
        /// <param name="r3_ConAmt">消费金额</param>
        /// <param name="r6_Order">订单号</param>
        /// <param name="rb_BusNum">业务编号</param>
        /// <param name="rb_BusName">业务名称</param>
        /// <param name="rb_BargainNum">约定号</param>
        /// <param name="rc_Cycle">周期</param>
        /// <param name="rn_Unit">周期单位</param>
        /// <param name="rs_StartTime">开始时间</param>
        /// <param name="rt_StopTime">结束时间</param>
        /// <param name="rq_ReturnMsg">返回消息</param>
        /// <param name="rr_Remark1">备注字段1</param>
        /// <param name="rr_Remark2">备注字段2</param>
        /// <param name="hmac">消息认证码</param>
        /// <returns>校验真否有效</returns>
        public static bool VerifyCallback(String merchantId, String keyValue, String r0_Cmd
                        , String r1_Code
                        , String r3_Amt
                        , String r3_ConAmt
                        , String r6_Order
                        , String rb_BusNum
                        , String rb_BusName
                        , String rb_BargainNum
                        , String rc_Cycle
                        , String rn_Unit
                        , String rs_StartTime
                        , String rt_StopTime
                        , String rq_ReturnMsg
                        , String rr_Remark1
                        , String rr_Remark2
                        , String hmac)
        {
            String sbOld = "";
            // The debit notification signs r0_Cmd, r1_Code, merchantId, then both amounts, order,
            // the business fields, cycle, unit, start and stop times, message and remarks. This
            // eighteen-argument form is the longest overload.
            sbOld = sbOld + r0_Cmd
                    + r1_Code
                    + merchantId
                    + r3_Amt
                    + r3_ConAmt
                    + r6_Order
                    + rb_BusNum
                    + rb_BusName
                    + rb_BargainNum
                    + rc_Cycle
                    + rn_Unit
                    + rs_StartTime
                    + rt_StopTime
                    + rq_ReturnMsg
                    + rr_Remark1
                    + rr_Remark2
            ;

            String phmac = Digest.HmacSign(sbOld, keyValue);
            return HmacEquals(hmac, phmac);
        }

        /// <summary>
        /// Both null counts as equal, and one null or differing lengths as unequal. Otherwise every
        /// character pair is XORed into diff, so the loop runs the full length instead of stopping
        /// at the first mismatch. For example, "abc" against "abd" leaves diff at 7 and returns
        /// false.
        /// </summary>
        private static bool HmacEquals(String a, String b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            if (a.Length != b.Length)
            {
                return false;
            }
            int diff = 0;
            for (int i = 0; i < a.Length; i++)
            {
                // Each XOR is zero only for identical characters, so any difference leaves a
                // nonzero bit in diff.
                diff |= a[i] ^ b[i];
            }
            return diff == 0;
        }
    }
}
