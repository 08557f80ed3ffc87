/*
 * Builds signed requests for a payment gateway. Each method joins a command name and its parameter
 * values into one string in a fixed order. It signs that string with Digest.HmacSign under the
 * merchant key and attaches the result as the hmac field. Some methods only return a URL or an
 * HTML form for the caller to hand to a browser. The others send the query with
 * HttpUtils.SendRequest and read named fields from the reply with FormatQueryString.GetQueryString
 * into result objects. The two Verify methods rebuild the signed text from callback fields and
 * compare it with the hmac received.
 */
using System;
using System.Text;
using System.Web;

namespace com.ralvatec
{
	/// <summary>
	/// Declared abstract with only static members, so it is never instantiated and works as a
	/// holder for the gateway calls. Callers pass the merchant id and key on every call rather than
	/// configuring an object once.
	/// </summary>
	public abstract class BuyDiffluence
	{
		/// <summary>
		/// Main endpoint, used by the direct senders and by the Buy URL and form. Each of the other
		/// four fields serves one method. No method in this class assigns any of the five fields.
		/// </summary>
		private static string nodeAuthorizationURL = "https://www.ralvatec.com/app-airsupport/AirSupportService.action";
		private static string indirectRegisterURL = "https://www.ralvatec.com/selfservice/indirectRegister.action";
		private static string transferURL = "https://yws.ralvatec.com/invoke/command.action";
		private static string indirectLoadURL = "https://www.ralvatec.com/app-merchant-proxy/controller.action";
		private static string cashURL = "https://www.ralvatec.com/app-merchant-proxy/cash.action";

		/// <summary>
		/// Returns a URL for the caller to open and sends nothing itself. The signature covers raw
		/// values while the query carries the login name GB2312 URL-encoded, so encoding changes
		/// only the transport form. Example: merchant 1001, amount 10.00, currency CNY, login abc
		/// and account 62 give the signed text AirSupportCash100110.00CNYabc62.
		/// </summary>
		public static string CreateAirSupportCashUrl(string p1_MerId, string keyValue, string p3_Amt, string p4_Cur, string pf_RemoteLoginName, string px_BankAct)
		{
			string sbOld = "";
			// The values must be joined in exactly this order, because moving one changes the hmac
			// even when every value is the same. A null argument adds nothing, since C# string
			// concatenation treats null as empty.
			sbOld += "AirSupportCash" + p1_MerId + p3_Amt + p4_Cur + pf_RemoteLoginName + px_BankAct;

			string sbNew = "";

			// Only the login name is URL-encoded here. The amount, currency, account and merchant
			// id go in as given, so they must not contain &, = or # if the query is to split into
			// the intended fields.
			sbNew += cashURL + "?p0_Cmd=AirSupportCash" +
				"&p1_MerId=" + p1_MerId +
				"&p3_Amt=" + p3_Amt +
				"&p4_Cur=" + p4_Cur +
				"&pf_RemoteLoginName=" + HttpUtility.UrlEncode(pf_RemoteLoginName, Encoding.GetEncoding("gb2312")) +
				"&px_BankAct=" + px_BankAct;
	
			// The hmac is appended last, after every field it covers is already in the query.
			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			return sbNew;

		}

	

		/// <summary>
		/// Sends CreateBill directly to the main endpoint and keeps only the command echo, the
		/// result code and the reply hmac. The query string starts with ? and has no host, which
		/// SendRequest receives separately.
		/// </summary>
		public static BuyDiffluenceResult CreateBill(string p1_MerId, string keyValue, string p2_TrxId, string p3_Details, string p4_Auto, string p5_CreditDetail)
		{
			string sbOld = "";
			// Both detail strings are signed raw and URL-encoded only in the query below.
			sbOld += "CreateBill" + p1_MerId + p2_TrxId + p3_Details + p4_Auto + p5_CreditDetail;

			string sbNew = "";

			sbNew += "?p0_Cmd=CreateBill" +
				"&p1_MerId=" + p1_MerId +
				"&p2_TrxId=" + p2_TrxId +
				"&p3_Details=" + HttpUtility.UrlEncode(p3_Details, Encoding.GetEncoding("gb2312")) +
				"&p4_Auto=" + p4_Auto +
				"&p5_CreditDetail=" + HttpUtility.UrlEncode(p5_CreditDetail, Encoding.GetEncoding("gb2312"));

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			// SendRequest returns the reply body, and each field is then looked up in it by name.
			// The reply hmac is copied into the result for the caller.
			String sContent = HttpUtils.SendRequest(nodeAuthorizationURL, sbNew);

			String r0_Cmd = FormatQueryString.GetQueryString("r0_Cmd", sContent);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", sContent);
			String hmac = FormatQueryString.GetQueryString("hmac", sContent);

			return new BuyDiffluenceResult(r0_Cmd, r1_Code, hmac);

		}

		/// <summary>
		/// Produces the same signed Buy request as CreateBuyUrl, as an HTML form of hidden inputs
		/// that posts to the main endpoint. For the same arguments the signed text, and so the
		/// hmac, is the same on both routes. formId only names the form element and is not signed.
		/// </summary>
		public static string CreateBuyForm(String p1_MerId, String keyValue,
													String p2_Order,
													String p3_Amt,
													String p4_Cur,
													String p5_Pid,
													String p6_Url,
													String p7_MP,
													String p8_FrpId,
													String p9_TelNum,
													String pa_Details,
													String pb_OrderType,
													String pc_AutoSplit,
													String pc_CreditDetails,
													String pd_NotifyExt,
													String pf_RemoteLoginName,
													String ph_SrcFee,
													String ph_TgtFee,
													String pm_Period,
													String pn_Unit,
													String pr_NeedResponse,
													String formId
													)
		{
			string sbOld = "";
			// The signature covers the raw values, not the HTML-escaped ones written into the
			// inputs. A browser turns the entities back into the raw characters when it submits,
			// so the gateway receives the values that were signed.
			sbOld += "Buy" + p1_MerId + p2_Order + p3_Amt + p4_Cur + p5_Pid + p6_Url + p7_MP + p8_FrpId + p9_TelNum + pa_Details + pb_OrderType + pc_AutoSplit + pc_CreditDetails + pd_NotifyExt + pf_RemoteLoginName + ph_SrcFee + ph_TgtFee + pm_Period + pn_Unit + pr_NeedResponse;

			string sbNew = "";

			// Every value passes through AttrEncode because each attribute is quoted with single
			// quotes. A raw apostrophe or angle bracket in, say, a product name would otherwise
			// end the attribute or the tag early.
			sbNew += "<form name='" + AttrEncode(formId) + "' action='" + nodeAuthorizationURL + "' method='post'>" +

				   "<input type='hidden' name='p0_Cmd' value='Buy'>" +
				   "<input type='hidden' name='p1_MerId' value='" + AttrEncode(p1_MerId) + "'>" +
				   "<input type='hidden' name='p2_Order' value='" + AttrEncode(p2_Order) + "'>" +
				   "<input type='hidden' name='p3_Amt' value='" + AttrEncode(p3_Amt) + "'>" +
				   "<input type='hidden' name='p4_Cur' value='" + AttrEncode(p4_Cur) + "'>" +
				   "<input type='hidden' name='p5_Pid' value='" + AttrEncode(p5_Pid) + "'>" +
				   "<input type='hidden' name='p6_Url' value='" + AttrEncode(p6_Url) + "'>" +
				   "<input type='hidden' name='p7_MP' value='" + AttrEncode(p7_MP) + "'>" +
				   "<input type='hidden' name='p8_FrpId' value='" + AttrEncode(p8_FrpId) + "'>" +
				   "<input type='hidden' name='p9_TelNum' value='" + AttrEncode(p9_TelNum) + "'>" +
				   "<input type='hidden' name='pa_Details' value='" + AttrEncode(pa_Details) + "'>" +
				   "<input type='hidden' name='pb_OrderType' value='" + AttrEncode(pb_OrderType) + "'>" +
				   "<input type='hidden' name='pc_AutoSplit' value='" + AttrEncode(pc_AutoSplit) + "'>" +
				   "<input type='hidden' name='pc_CreditDetails' value='" + AttrEncode(pc_CreditDetails) + "'>" +
				   "<input type='hidden' name='pd_NotifyExt' value='" + AttrEncode(pd_NotifyExt) + "'>" +
				   "<input type='hidden' name='pf_RemoteLoginName' value='" + AttrEncode(pf_RemoteLoginName) + "'>" +
				   "<input type='hidden' name='ph_SrcFee' value='" + AttrEncode(ph_SrcFee) + "'>" +
				   "<input type='hidden' name='ph_TgtFee' value='" + AttrEncode(ph_TgtFee) + "'>" +
				   "<input type='hidden' name='pm_Period' value='" + AttrEncode(pm_Period) + "'>" +
				   "<input type='hidden' name='pn_Unit' value='" + AttrEncode(pn_Unit) + "'>" +
				   "<input type='hidden' name='pr_NeedResponse' value='" + AttrEncode(pr_NeedResponse) + "'>";

			// The signature goes through AttrEncode like every other value, then the form is
			// closed.
			sbNew += "<input type='hidden' name='hmac' value='" + AttrEncode(Digest.HmacSign(sbOld, keyValue)) + "'>";

			sbNew += "</form>";

			return sbNew;
		}

		/// <summary>
		/// Escapes a value for a single-quoted HTML attribute. HtmlEncode handles &amp;, &lt;, &gt;
		/// and double quotes, and the Replace makes sure any apostrophe still present becomes
		/// &amp;#39;. For example, O'Neil &amp; Co becomes O&amp;#39;Neil &amp;amp; Co. Null comes
		/// back unchanged and concatenates as an empty attribute value.
		/// </summary>
		internal static string AttrEncode(string value)
		{
			if (value == null)
			{
				return value;
			}
			return HttpUtility.HtmlEncode(value).Replace("'", "&#39;");
		}


		/// <summary>
		/// URL form of the Buy request, with the same signed text as CreateBuyForm. The free-text
		/// fields are URL-encoded in GB2312: product id, return URL, merchant data, details, credit
		/// details and login name. Every other value goes into the query as given.
		/// </summary>
		public static string CreateBuyUrl(String p1_MerId, String keyValue,
													String p2_Order,
													String p3_Amt,
													String p4_Cur,
													String p5_Pid,
													String p6_Url,
													String p7_MP,
													String p8_FrpId,
													String p9_TelNum,
													String pa_Details,
													String pb_OrderType,
													String pc_AutoSplit,
													String pc_CreditDetails,
													String pd_NotifyExt,
													String pf_RemoteLoginName,
													String ph_SrcFee,
													String ph_TgtFee,
													String pm_Period,
													String pn_Unit,
													String pr_NeedResponse
													)
		{
			string sbOld = "";
			// This join must stay identical to the one in CreateBuyForm, or the two routes would
			// sign the same order differently.
			sbOld += "Buy" + p1_MerId + p2_Order + p3_Amt + p4_Cur + p5_Pid + p6_Url + p7_MP + p8_FrpId + p9_TelNum + pa_Details + pb_OrderType + pc_AutoSplit + pc_CreditDetails + pd_NotifyExt + pf_RemoteLoginName + ph_SrcFee + ph_TgtFee + pm_Period + pn_Unit + pr_NeedResponse;

			string sbNew = "";

			sbNew += nodeAuthorizationURL + "?p0_Cmd=Buy" +
				"&p1_MerId=" + p1_MerId +
				"&p2_Order=" + p2_Order +
				"&p3_Amt=" + p3_Amt +
				"&p4_Cur=" + p4_Cur +
				"&p5_Pid=" + HttpUtility.UrlEncode(p5_Pid, Encoding.GetEncoding("gb2312")) +
				"&p6_Url=" + HttpUtility.UrlEncode(p6_Url, Encoding.GetEncoding("gb2312")) +
				"&p7_MP=" + HttpUtility.UrlEncode(p7_MP, Encoding.GetEncoding("gb2312")) +
				"&p8_FrpId=" + p8_FrpId +
				"&p9_TelNum=" + p9_TelNum +
				"&pa_Details=" + HttpUtility.UrlEncode(pa_Details, Encoding.GetEncoding("gb2312")) +
				"&pb_OrderType=" + pb_OrderType +
				"&pc_AutoSplit=" + pc_AutoSplit +
				"&pc_CreditDetails=" + HttpUtility.UrlEncode(pc_CreditDetails, Encoding.GetEncoding("gb2312")) +
				"&pd_NotifyExt=" + pd_NotifyExt +
				"&pf_RemoteLoginName=" + HttpUtility.UrlEncode(pf_RemoteLoginName, Encoding.GetEncoding("gb2312")) +
				"&ph_SrcFee=" + ph_SrcFee +
				"&ph_TgtFee=" + ph_TgtFee +
				"&pm_Period=" + pm_Period +
				"&pn_Unit=" + pn_Unit +
				"&pr_NeedResponse=" + pr_NeedResponse;

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			return sbNew;
		}

		/// <summary>
		/// Returns a signed URL on the indirect-load endpoint. Of the values sent, only the target
		/// id is URL-encoded.
		/// </summary>
		public static string CreateIndirectLoadUrl(String p1_MerId, String keyValue, String p2_Order, String p3_Amt, String pd_FrpId, String pe_TargetId)
		{
			string sbOld = "";
			sbOld += "IndirectLoad" + p1_MerId + p2_Order + p3_Amt + pd_FrpId + pe_TargetId;

			string sbNew = "";

			sbNew += indirectLoadURL + "?p0_Cmd=IndirectLoad" +
				"&p1_MerId=" + p1_MerId +
				"&p2_Order=" + p2_Order +
				"&p3_Amt=" + p3_Amt +
				"&pd_FrpId=" + pd_FrpId +
				"&pe_TargetId=" + HttpUtility.UrlEncode(pe_TargetId, Encoding.GetEncoding("gb2312"));

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			return sbNew;

		}

		/// <summary>
		/// Returns a signed URL on the registration endpoint. The login name and the callback URL
		/// are encoded. The three mode values and the minimum amount are signed and sent in the
		/// same order.
		/// </summary>
		public static string IndirectRegisterUrl(String p1_MerId, String keyValue, String p2_RemoteLoginName, String p8_Url, String pa0_Mode, String pa1_Mode, String pa2_Mode,String pc_MinAmount)
		{
			string sbOld = "";
			sbOld += "IndirectRegister" + p1_MerId + p2_RemoteLoginName + p8_Url + pa0_Mode + pa1_Mode + pa2_Mode + pc_MinAmount;

			string sbNew = "";

			sbNew += indirectRegisterURL + "?p0_Cmd=IndirectRegister" +
				"&p1_MerId=" + p1_MerId +
				"&p2_RemoteLoginName=" + HttpUtility.UrlEncode(p2_RemoteLoginName, Encoding.GetEncoding("gb2312")) +
				"&p8_Url=" + HttpUtility.UrlEncode(p8_Url, Encoding.GetEncoding("gb2312")) +
				"&pa0_Mode=" + pa0_Mode +
				"&pa1_Mode=" + pa1_Mode +
				"&pa2_Mode=" + pa2_Mode +
				"&pc_MinAmount=" + pc_MinAmount;

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			return sbNew;

		}

		/// <summary>
		/// Signs and sends PaymentConfirm for a gateway transaction id. The two detail strings are
		/// signed raw and encoded only for the query, as in CreateBill.
		/// </summary>
		public static BuyDiffluenceResult PaymentConfirm(string p1_MerId, string keyValue, string p2_TrxId, string p3_Details, string p4_CreditDetails)
		{
			string sbOld = "";
			sbOld += "PaymentConfirm" + p1_MerId + p2_TrxId + p3_Details + p4_CreditDetails;

			string sbNew = "";

			sbNew += "?p0_Cmd=PaymentConfirm" +
				"&p1_MerId=" + p1_MerId +
				"&p2_TrxId=" + p2_TrxId +
				"&p3_Details=" + HttpUtility.UrlEncode(p3_Details, Encoding.GetEncoding("gb2312")) +
				"&p4_CreditDetails=" + HttpUtility.UrlEncode(p4_CreditDetails, Encoding.GetEncoding("gb2312"));

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			String sContent = HttpUtils.SendRequest(nodeAuthorizationURL, sbNew);

			String r0_Cmd = FormatQueryString.GetQueryString("r0_Cmd", sContent);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", sContent);
			String hmac = FormatQueryString.GetQueryString("hmac", sContent);

			return new BuyDiffluenceResult(r0_Cmd, r1_Code, hmac);
		}

		

		/// <summary>
		/// Asks for the balance of one target account and returns the balance and frozen amounts as
		/// the strings the reply holds.
		/// </summary>
		public static BuyDiffluenceQueryBalanceResult QueryBalance(string p1_MerId, string keyValue, string p2_TargetId)
		{
			string sbOld = "";
			sbOld += "QueryBalance" + p1_MerId + p2_TargetId;

			string sbNew = "";

			sbNew += "?p0_Cmd=QueryBalance" +
				"&p1_MerId=" + p1_MerId +
				"&p2_TargetId=" + HttpUtility.UrlEncode(p2_TargetId, Encoding.GetEncoding("gb2312"));

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			String sContent = HttpUtils.SendRequest(nodeAuthorizationURL, sbNew);

			String r0_Cmd = FormatQueryString.GetQueryString("r0_Cmd", sContent);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", sContent);
			// The key must be spelled r2_Blance exactly as it is here, because the field is looked
			// up by this name in the reply.
			String r2_Blance = FormatQueryString.GetQueryString("r2_Blance", sContent);
			String r3_Frozen = FormatQueryString.GetQueryString("r3_Frozen", sContent);
			String hmac = FormatQueryString.GetQueryString("hmac", sContent);

			return new BuyDiffluenceQueryBalanceResult(r0_Cmd, r1_Code, r2_Blance, r3_Frozen, hmac);
		}

		

		/// <summary>
		/// Returns the reply body unparsed, leaving its format to the caller. The date range,
		/// status, order type and flag go into the query unencoded.
		/// </summary>
		public static string QueryDetail(string p1_MerId, string keyValue, string p2_TargetId, string p3_TargetType, string p4_Status,string p5_Begin,string p6_End,string p7_OrderType, string p8_Flag)
		{
			

			string sbOld = "";
			sbOld += "QueryDetail" + p1_MerId + p2_TargetId + p3_TargetType + p4_Status + p5_Begin + p6_End + p7_OrderType + p8_Flag;

			string sbNew = "";

			sbNew += "?p0_Cmd=QueryDetail" +
				"&p1_MerId=" + p1_MerId +
				"&p2_TargetId=" + HttpUtility.UrlEncode(p2_TargetId, Encoding.GetEncoding("gb2312")) +
				"&p3_TargetType=" + HttpUtility.UrlEncode(p3_TargetType, Encoding.GetEncoding("gb2312")) +
				"&p4_Status=" + p4_Status +
				"&p5_Begin=" + p5_Begin +
				"&p6_End=" + p6_End +
				"&p7_OrderType=" + p7_OrderType +
				"&p8_Flag=" + p8_Flag;

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			return HttpUtils.SendRequest(nodeAuthorizationURL, sbNew);
			


		}

		/// <summary>
		/// Sends both the merchant order number and the gateway transaction id, signed in that
		/// order. The reply's order, amount, merchant data and refund fields are all kept as
		/// strings in BuyDiffluenceQueryOrderResult.
		/// </summary>
		public static BuyDiffluenceQueryOrderResult QueryOrder(string p1_MerId, string keyValue, string p2_Order, string p2_TrxId)
		{
			string sbOld = "";
			sbOld += "QueryOrder" + p1_MerId + p2_Order + p2_TrxId;

			string sbNew = "";

			sbNew += "?p0_Cmd=QueryOrder" +
				"&p1_MerId=" + p1_MerId +
				"&p2_Order=" + p2_Order +
				"&p2_TrxId=" + p2_TrxId;

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			String sContent = HttpUtils.SendRequest(nodeAuthorizationURL, sbNew);

			String r0_Cmd = FormatQueryString.GetQueryString("r0_Cmd", sContent);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", sContent);

			String r2_TrxId = FormatQueryString.GetQueryString("r2_TrxId", sContent);
			String r3_Amt = FormatQueryString.GetQueryString("r3_Amt", sContent);
			String r4_Cur = FormatQueryString.GetQueryString("r4_Cur", sContent);

			String r5_Pid = FormatQueryString.GetQueryString("r5_Pid", sContent);
			String r6_Order = FormatQueryString.GetQueryString("r6_Order", sContent);
			String r7_Details = FormatQueryString.GetQueryString("r7_Details", sContent);

			String r8_MP = FormatQueryString.GetQueryString("r8_MP", sContent);
			String r9_refCount = FormatQueryString.GetQueryString("r9_refCount", sContent);
			String ra_refAmount = FormatQueryString.GetQueryString("ra_refAmount", sContent);


			String hmac = FormatQueryString.GetQueryString("hmac", sContent);

			return new BuyDiffluenceQueryOrderResult(r0_Cmd, r1_Code,r2_TrxId,r3_Amt,r4_Cur, r5_Pid,r6_Order,r7_Details,r8_MP, r9_refCount, ra_refAmount, hmac);
		}

		

		/// <summary>
		/// Like QueryDetail, it returns the reply body unparsed. Only the target id is URL-encoded.
		/// </summary>
		public static string QuerySettlement(string p1_MerId, string keyValue, string p2_TargetId, string p3_Begin, string p4_End, string p8_Flag)
		{
			string sbOld = "";
			sbOld += "QuerySettlement" + p1_MerId + p2_TargetId + p3_Begin + p4_End + p8_Flag;

			string sbNew = "";

			sbNew += "?p0_Cmd=QuerySettlement" +
				"&p1_MerId=" + p1_MerId +
				"&p2_TargetId=" + HttpUtility.UrlEncode(p2_TargetId, Encoding.GetEncoding("gb2312")) +
				"&p3_Begin=" + p3_Begin +
				"&p4_End=" + p4_End +
				"&p8_Flag=" + p8_Flag;

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			return HttpUtils.SendRequest(nodeAuthorizationURL, sbNew);
		}


		

		/// <summary>
		/// Sends the same parameters as QueryOrder under another command name, so the signed texts
		/// differ only in their prefix. Only the code fields are kept.
		/// </summary>
		public static BuyDiffluenceResult QueryStatus(string p1_MerId, string keyValue, string p2_Order, string p2_TrxId)
		{
			string sbOld = "";
			sbOld += "QueryStatus" + p1_MerId + p2_Order + p2_TrxId;

			string sbNew = "";

			sbNew += "?p0_Cmd=QueryStatus" +
				"&p1_MerId=" + p1_MerId +
				"&p2_Order=" + p2_Order +
				"&p2_TrxId=" + p2_TrxId;

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			String sContent = HttpUtils.SendRequest(nodeAuthorizationURL, sbNew);

			String r0_Cmd = FormatQueryString.GetQueryString("r0_Cmd", sContent);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", sContent);

			String hmac = FormatQueryString.GetQueryString("hmac", sContent);

			return new BuyDiffluenceResult(r0_Cmd, r1_Code, hmac);

		}

		

		/// <summary>
		/// Signs eight values after the command name. Description, details, credit details and new
		/// bill details are URL-encoded only in the query.
		/// </summary>
		public static BuyDiffluenceResult RefundExt(string p1_MerId, string keyValue, string p2_TrxId, string p3_Desc, string p4_Details, string p5_Amt, string p6_Order, string p7_CreditDetails, string p8_NewBillDetails)
		{
			string sbOld = "";
			sbOld += "RefundExt" + p1_MerId + p2_TrxId + p3_Desc + p4_Details + p5_Amt + p6_Order + p7_CreditDetails + p8_NewBillDetails;

			string sbNew = "";

			sbNew += "?p0_Cmd=RefundExt" +
				"&p1_MerId=" + p1_MerId +
				"&p2_TrxId=" + p2_TrxId +
				"&p3_Desc=" + HttpUtility.UrlEncode(p3_Desc, Encoding.GetEncoding("gb2312")) +
				"&p4_Details=" + HttpUtility.UrlEncode(p4_Details, Encoding.GetEncoding("gb2312")) +
				"&p5_Amt=" + p5_Amt +
				"&p6_Order=" + p6_Order +
				"&p7_CreditDetails=" + HttpUtility.UrlEncode(p7_CreditDetails, Encoding.GetEncoding("gb2312")) +
				"&p8_NewBillDetails=" + HttpUtility.UrlEncode(p8_NewBillDetails, Encoding.GetEncoding("gb2312"));

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			String sContent = HttpUtils.SendRequest(nodeAuthorizationURL, sbNew);

			String r0_Cmd = FormatQueryString.GetQueryString("r0_Cmd", sContent);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", sContent);
			String hmac = FormatQueryString.GetQueryString("hmac", sContent);

			return new BuyDiffluenceResult(r0_Cmd, r1_Code,  hmac);
		}

		
	

		/// <summary>
		/// Registers a merchant and returns, besides the code fields, r2_MerId,
		/// rc_bailAmountRetCode and any errorMsg text read from the reply.
		/// </summary>
		public static BuyDiffluenceRegistMerchantResult RegistMerchant(string p1_MerId, string keyValue, string p2_LoginName, string p3_Password, string p4_RealName, string p5_BriefName, string p6_Email, string p7_Telephone, string p8_MobilePhone, string p9_Question, string pa_Answer, string pb_Secret,String pc_MinAmount)
		{
			string sbOld = "";
			// The minimum amount, like the merchant id, is signed and sent as given, without
			// encoding.
			sbOld += "RegistMerchant" + p1_MerId + p2_LoginName + p3_Password + p4_RealName + p5_BriefName + p6_Email + p7_Telephone + p8_MobilePhone + p9_Question + pa_Answer + pb_Secret + pc_MinAmount;

			string sbNew = "";

			// The password, e-mail, phone numbers and secret are URL-encoded too, so reserved
			// characters in them reach the gateway as the values that were signed.
			sbNew += "?p0_Cmd=RegistMerchant" +
				"&p1_MerId=" + p1_MerId +
				"&p2_LoginName=" + HttpUtility.UrlEncode(p2_LoginName, Encoding.GetEncoding("gb2312")) +
				"&p3_Password=" + HttpUtility.UrlEncode(p3_Password, Encoding.GetEncoding("gb2312")) +
				"&p4_RealName=" + HttpUtility.UrlEncode(p4_RealName, Encoding.GetEncoding("gb2312")) +
				"&p5_BriefName=" + HttpUtility.UrlEncode(p5_BriefName, Encoding.GetEncoding("gb2312"))+
				"&p6_Email=" + HttpUtility.UrlEncode(p6_Email, Encoding.GetEncoding("gb2312")) +
				"&p7_Telphone=" + HttpUtility.UrlEncode(p7_Telephone, Encoding.GetEncoding("gb2312")) +
				"&p8_MobilePhone=" + HttpUtility.UrlEncode(p8_MobilePhone, Encoding.GetEncoding("gb2312")) +
				"&p9_Question=" + HttpUtility.UrlEncode(p9_Question, Encoding.GetEncoding("gb2312")) +
				"&pa_Answer=" + HttpUtility.UrlEncode(pa_Answer, Encoding.GetEncoding("gb2312")) +
				"&pb_Secret=" + HttpUtility.UrlEncode(pb_Secret, Encoding.GetEncoding("gb2312")) +
				"&pc_MinAmount=" + pc_MinAmount;
			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			String sContent = HttpUtils.SendRequest(nodeAuthorizationURL, sbNew);

			String r0_Cmd = FormatQueryString.GetQueryString("r0_Cmd", sContent);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", sContent);

			String r2_MerId = FormatQueryString.GetQueryString("r2_MerId", sContent);
			String rc_bailAmountRetCode = FormatQueryString.GetQueryString("rc_bailAmountRetCode", sContent);
			String hmac = FormatQueryString.GetQueryString("hmac", sContent);
			String errorMsg = FormatQueryString.GetQueryString("errorMsg", sContent);


			return new BuyDiffluenceRegistMerchantResult(r0_Cmd, r1_Code, r2_MerId, rc_bailAmountRetCode, hmac, errorMsg);
		}


		/// <summary>
		/// 设置商家最低保证金额
		/// </summary>
		public static BuyDiffluenceResult SetMinAmount(string p1_MerId, string keyValue, string p2_LoginName, string pc_MinAmount)
		{
			string sbOld = "";
			// Example: merchant 1001, login shop1 and amount 500 give the signed text
			// SetMinAmount1001shop1500.
			sbOld += "SetMinAmount" + p1_MerId + p2_LoginName + pc_MinAmount;

			string sbNew = "";

			sbNew += "?p0_Cmd=SetMinAmount" +
				"&p1_MerId=" + p1_MerId +
				"&p2_LoginName=" + HttpUtility.UrlEncode(p2_LoginName, Encoding.GetEncoding("gb2312")) +
				"&pc_MinAmount=" + pc_MinAmount;

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			String sContent = HttpUtils.SendRequest(nodeAuthorizationURL, sbNew);

			String r0_Cmd = FormatQueryString.GetQueryString("r0_Cmd", sContent);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", sContent);
			
			String hmac = FormatQueryString.GetQueryString("hmac", sContent);

			return new BuyDiffluenceResult(r0_Cmd, r1_Code,  hmac);

		}



		/// <summary>
		/// 设置结算帐户
		/// </summary>
		public static BuyDiffluenceResult SettlementAccount(string p1_MerId, string keyValue, string p2_TargetId, string P3_FrpId, string P4_BankCardType, string P5_BankActId,
													string P6_AccountName, string P7_Province, string P8_City, string P9_BranchName)
		{
			string sbOld = "";
			// The values from the third parameter on are signed in the order of the method's
			// parameters. Only the target id, account name and branch name are URL-encoded.
			sbOld += "SettlementAccount" + p1_MerId + p2_TargetId + P3_FrpId + P4_BankCardType + P5_BankActId + P6_AccountName + P7_Province + P8_City + P9_BranchName;

			string sbNew = "";

			sbNew += "?p0_Cmd=SettlementAccount" +
				"&p1_MerId=" + p1_MerId +
				"&p2_TargetId=" + HttpUtility.UrlEncode(p2_TargetId, Encoding.GetEncoding("gb2312")) +
				"&P3_FrpId=" + P3_FrpId +
				"&P4_BankCardType=" + P4_BankCardType +
				"&P5_BankActId=" + P5_BankActId +
				"&P6_AccountName=" + HttpUtility.UrlEncode(P6_AccountName, Encoding.GetEncoding("gb2312")) +
				"&P7_Province=" + P7_Province +
				"&P8_City=" + P8_City +
				"&P9_BranchName=" + HttpUtility.UrlEncode(P9_BranchName, Encoding.GetEncoding("gb2312"));

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			String sContent = HttpUtils.SendRequest(nodeAuthorizationURL, sbNew);

			String r0_Cmd = FormatQueryString.GetQueryString("r0_Cmd", sContent);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", sContent);
		
			String hmac = FormatQueryString.GetQueryString("hmac", sContent);


			return new BuyDiffluenceResult(r0_Cmd, r1_Code, hmac);

		}



		/// <summary>
		/// 平台间转账接口
		/// </summary>
		public static BuyDiffluenceResult SvaTransfer(string p1_MerId, string keyValue, string p2_Order, string p3_Amt, string p4_TargetName, string p5_SourceName)
		{
			string sbOld = "";
			sbOld += "SvaTransfer" + p1_MerId + p2_Order + p3_Amt + p4_TargetName + p5_SourceName;

			string sbNew = "";


			sbNew += "?p0_Cmd=SvaTransfer" +
				"&p1_MerId=" + p1_MerId +
				"&p2_Order=" + p2_Order +
				"&p3_Amt=" + p3_Amt +
				"&p4_TargetName=" + HttpUtility.UrlEncode(p4_TargetName, Encoding.GetEncoding("gb2312")) +
				"&p5_SourceName=" + HttpUtility.UrlEncode(p5_SourceName, Encoding.GetEncoding("gb2312"));

			sbNew += "&hmac=" + Digest.HmacSign(sbOld, keyValue);

			// This is the one sender that posts to the transfer endpoint rather than the main one.
			String sContent = HttpUtils.SendRequest(transferURL, sbNew);

			String r0_Cmd = FormatQueryString.GetQueryString("r0_Cmd", sContent);
			String r1_Code = FormatQueryString.GetQueryString("r1_Code", sContent);

			String hmac = FormatQueryString.GetQueryString("hmac", sContent);

			return new BuyDiffluenceResult(r0_Cmd, r1_Code, hmac);

		}


		/// <summary>
		/// Checks a callback by rebuilding its signed text: merchant id first, then the reply
		/// fields in a fixed order, with no command prefix. rb_BankId is accepted but left out of
		/// the signed text, so its value never changes the result. The comparison is plain string
		/// equality, so the received hmac must match HmacSign's output character for character.
		/// </summary>
		public static bool VerifyCallback(string p1_MerId, string keyValue, string r0_Cmd, string r1_Code, string r2_TrxId, string r3_Amt, string r4_Cur, string r5_Pid, string r6_Order, string r8_MP, string r9_BType, string ra_Details, string rb_BankId, string hmac)
		{
			string sbOld = "";
			sbOld += p1_MerId + r0_Cmd + r1_Code + r2_TrxId + r3_Amt + r4_Cur + r5_Pid + r6_Order + r8_MP + r9_BType + ra_Details;

			return hmac == Digest.HmacSign(sbOld, keyValue);
		}

		 /// <summary>
		 /// Same check for indirect-registration callbacks. The signed text is the merchant id,
		 /// command, code, agent user name and agent customer number, joined in that order.
		 /// </summary>
		 public static bool VerifyCallbackIndirectRegister(string p1_MerId, string keyValue, String r0_Cmd, String r1_Code, String r2_AgentUserName, String r3_AgentCustomerNumber, string hmac)
		{
			string sbOld = "";
			sbOld += p1_MerId + r0_Cmd + r1_Code + r2_AgentUserName + r3_AgentCustomerNumber;

			return hmac == Digest.HmacSign(sbOld, keyValue);
		}

	}
}
