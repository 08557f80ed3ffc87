/*
 * Builds links and forms as a buyer's browser would receive them, without sending anything. It
 * then parses each one back with Sign.Link or Sign.Form and hands the fields to Sign.Signed, with
 * the command name, the field names in signing order and the values expected under them.
 */
using Xunit;

namespace com.ralvatec.Tests
{
    // Links and forms: every signed value stands under its field name, and hmac covers them in order.
    public class LinkTests
    {
        const string Key = "merchant-key";
        const string BuyNames = "p1_MerId p2_Order p3_Amt p4_Cur p5_Pid p6_Url p7_MP p8_FrpId p9_TelNum pa_Details pb_OrderType pc_AutoSplit pc_CreditDetails pd_NotifyExt pf_RemoteLoginName ph_SrcFee ph_TgtFee pm_Period pn_Unit pr_NeedResponse";

        /// <summary>
        /// The values are chosen to need escaping: a callback URL with its own ? and &amp;, spaces
        /// and Chinese text. The product name is the parameter, so each test can pick a hard one.
        /// </summary>
        static string[] BuyValues(string pid) => new[] { "10001", "ORD-1", "12.50", "CNY", pid, "http://127.0.0.1/back?a=1&b=2", "备注 1", "ICBC", "13800000000", "明细", "1", "0", "分账", "1", "买家", "0.1", "0.2", "3", "day", "1" };

        [Fact]
        public void CreateBuyUrl_IsSigned()
        {
            string[] v = BuyValues("测试商品");
            string url = BuyDiffluence.CreateBuyUrl(v[0], Key, v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], v[11], v[12], v[13], v[14], v[15], v[16], v[17], v[18], v[19]);
            Sign.Signed(Sign.Link(url), Key, "Buy", BuyNames, v);
        }

        [Fact]
        public void CreateBuyForm_IsSigned_AndKeepsQuotesInsideAttributes()
        {
            // The apostrophe, angle brackets and ampersand check that the form's single-quoted
            // attributes still parse back to exactly these values.
            string[] v = BuyValues("Tom's <gift> & co");
            string form = BuyDiffluence.CreateBuyForm(v[0], Key, v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], v[11], v[12], v[13], v[14], v[15], v[16], v[17], v[18], v[19], "pay");
            Assert.StartsWith("<form name='pay' ", form);
            Assert.EndsWith("</form>", form);
            Sign.Signed(Sign.Form(form), Key, "Buy", BuyNames, v);
        }

        [Fact]
        public void CreateAirSupportCashUrl_IsSigned()
        {
            string url = BuyDiffluence.CreateAirSupportCashUrl("10001", Key, "8.00", "CNY", "张三", "6222000011112222");
            Sign.Signed(Sign.Link(url), Key, "AirSupportCash", "p1_MerId p3_Amt p4_Cur pf_RemoteLoginName px_BankAct", "10001", "8.00", "CNY", "张三", "6222000011112222");
        }

        [Fact]
        public void CreateIndirectLoadUrl_IsSigned()
        {
            string url = BuyDiffluence.CreateIndirectLoadUrl("10001", Key, "LOAD-1", "5.00", "ICBC", "目标 账户");
            Sign.Signed(Sign.Link(url), Key, "IndirectLoad", "p1_MerId p2_Order p3_Amt pd_FrpId pe_TargetId", "10001", "LOAD-1", "5.00", "ICBC", "目标 账户");
        }

        [Fact]
        public void IndirectRegisterUrl_IsSigned_WithTheMinimumAmount()
        {
            // pc_MinAmount comes last, after the three mode values, matching the signed order of
            // IndirectRegister.
            string url = BuyDiffluence.IndirectRegisterUrl("10001", Key, "代理商", "http://127.0.0.1/reg?x=1", "1", "0", "1", "100.00");
            Sign.Signed(Sign.Link(url), Key, "IndirectRegister", "p1_MerId p2_RemoteLoginName p8_Url pa0_Mode pa1_Mode pa2_Mode pc_MinAmount", "10001", "代理商", "http://127.0.0.1/reg?x=1", "1", "0", "1", "100.00");
        }

        [Fact]
        public void YbtCreateForm_IsSigned_AndKeepsQuotesInsideAttributes()
        {
            // Sixteen values in CustomMade signing order. The callback URL and a remark carry
            // apostrophes, which have to survive inside the quoted attributes.
            string[] v = { "10001", "AGR-1", "30.00", "10.00", "CNY", "http://127.0.0.1/notify?shop='a'", "1", "BUS-1", "Tom's <月度会员>", "1", "month", "2026-01-01", "2026-12-31", "1.0", "it's", "r2" };
            string form = Ybt.CreateForm(v[0], Key, v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], v[11], v[12], v[13], v[14], v[15], "agree");
            // Only the scheme of the action is pinned, not the gateway's host or path.
            Assert.StartsWith("<form name='agree' action='https://", form);
            Sign.Signed(Sign.Form(form), Key, "CustomMade", "p1_MerId p2_Order p3_Amt p3_ConAmt p4_Cur p8_Url pa0_Mode pb_BusNum pb_BusName pc_Cycle pn_Unit ps_StartTime pt_StopTime pv_Ver pr_Remark1 pr_Remark2", v);
        }

        [Fact]
        public void YbtMobileFormAndUrl_AreSigned_WithACallbackThatHasItsOwnQuery()
        {
            // The callback has its own query with an apostrophe and &. Both the hidden form field
            // and the link parameter must keep it intact for the signature to match.
            string names = "p1_MerId p2_Order p8_Url", cb = "http://127.0.0.1/cb?shop='a'&b=2";
            Sign.Signed(Sign.Form(YbtMobile.CreateForm("10001", Key, "M-1", cb, "m")), Key, "CreateYbtMobile", names, "10001", "M-1", cb);
            Sign.Signed(Sign.Link(YbtMobile.CreateUrl("10001", Key, "M-1", cb)), Key, "CreateYbtMobile", names, "10001", "M-1", cb);
        }
    }
}
