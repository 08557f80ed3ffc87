using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using GatewayStub;
using Xunit;

namespace com.ralvatec.Tests
{
    // Starts the gateway stand-in on a free loopback port and points RALVATEC_GATEWAY at it.
    public class StandIn
    {
        public const string Mer = "10001", Key = "merchant-key";
        public readonly string Url;

        public StandIn()
        {
            int port = FreePort();
            new Gateway(new Dictionary<string, string> { [Mer] = Key }).Start(port);
            Url = "http://127.0.0.1:" + port;
            // The variable is process-wide, and HttpUtils.SendRequest reads it on every call.
            // Library requests from here on keep their path but go to this loopback port.
            Environment.SetEnvironmentVariable("RALVATEC_GATEWAY", Url);
        }

        public static int FreePort()
        {
            // Port 0 lets the OS pick an unused port. The probe is stopped at once so that the
            // HttpListener can bind the port, or, in the last test, so that it serves as an
            // address where nothing listens.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // What a buyer's browser does with a link or a form: brings its fields to the gateway.
        public string Follow(string link, string formFields = null)
        {
            if (formFields != null)
                return HttpUtils.SendRequest(link, formFields);
            using var client = new HttpClient();
            return client.GetStringAsync(new Uri(new Uri(Url), new Uri(link).PathAndQuery)).Result;
        }
    }

    public class SentTests : IClassFixture<StandIn>
    {
        const string Mer = StandIn.Mer, Key = StandIn.Key;
        readonly StandIn gateway;

        public SentTests(StandIn gateway)
        {
            this.gateway = gateway;
        }

        // Follows a payment link, which makes the order; returns the gateway's transaction id.
        string Buy(string order, string amount)
        {
            // 附言 and 明细 fill p7_MP and pa_Details, so QueryOrder can be checked to return them as
            // r8_MP and r7_Details.
            string link = BuyDiffluence.CreateBuyUrl(Mer, Key, order, amount, "CNY", "测试商品", "http://127.0.0.1/back", "附言", "", "", "明细", "", "", "", "", "", "", "", "", "", "");
            string reply = gateway.Follow(link);
            Assert.Equal("1", FormatQueryString.GetQueryString("r1_Code", reply));
            return FormatQueryString.GetQueryString("r2_TrxId", reply);
        }

        [Fact]
        public void QueryOrder_FindsTheOrderThatALinkMade()
        {
            string trxId = Buy("Q-1", "12.50");
            foreach (var found in new[] { BuyDiffluence.QueryOrder(Mer, Key, "Q-1", ""), BuyDiffluence.QueryOrder(Mer, Key, "", trxId) })
            {
                Assert.Equal("1", found.R1_Code);
                Assert.Equal(trxId, found.R2_TrxId);
                Assert.Equal("12.50", found.R3_Amt);
                Assert.Equal("测试商品", found.R5_Pid);
                Assert.Equal("Q-1", found.R6_Order);
                Assert.Equal("明细", found.R7_Details);
                Assert.Equal("附言", found.R8_MP);
            }
            Assert.NotEqual("1", BuyDiffluence.QueryOrder(Mer, Key, "NO-SUCH", "").R1_Code);
        }

        [Fact]
        public void QueryStatus_KnowsAnOrderOnly()
        {
            Buy("S-1", "1.00");
            Assert.Equal("1", BuyDiffluence.QueryStatus(Mer, Key, "S-1", "").R1_Code);
            Assert.Equal("3", BuyDiffluence.QueryStatus(Mer, Key, "S-2", "").R1_Code);
        }

        [Fact]
        public void RefundExt_CountsOnTheOrder()
        {
            string trxId = Buy("R-1", "20.00");
            // Refunds 5.50 of the 20.00 order by transaction id. The later QueryOrder by order
            // number expects refCount 1 and refAmount 5.50.
            var refund = BuyDiffluence.RefundExt(Mer, Key, trxId, "退款", "明细", "5.50", "R-1", "", "");
            Assert.Equal("RefundExt", refund.R0_Cmd);
            Assert.Equal("1", refund.R1_Code);
            var found = BuyDiffluence.QueryOrder(Mer, Key, "R-1", "");
            Assert.Equal("1", found.R9_refCount);
            Assert.Equal("5.50", found.Ra_refAmount);
        }

        [Fact]
        public void SvaTransfer_MovesTheBalance_AndTheQueriesShowIt()
        {
            // Balance of 商户乙: it receives +30.00 from 商户甲 in T-1 and sends -7.25 to 商户丙 in T-2,
            // which gives 22.75. The fourth argument is the receiving side and the fifth the
            // paying side.
            Assert.Equal("1", BuyDiffluence.SvaTransfer(Mer, Key, "T-1", "30.00", "商户乙", "商户甲").R1_Code);
            Assert.Equal("1", BuyDiffluence.SvaTransfer(Mer, Key, "T-2", "7.25", "商户丙", "商户乙").R1_Code);
            var balance = BuyDiffluence.QueryBalance(Mer, Key, "商户乙");
            Assert.Equal("1", balance.R1_Code);
            Assert.Equal("22.75", balance.R2_Blance);
            Assert.Equal("0", balance.R3_Frozen);

            string detail = BuyDiffluence.QueryDetail(Mer, Key, "商户乙", "MER", "", "2026-01-01", "2026-12-31", "", "");
            // The detail reply holds two r2_Transfer lines, T-1 then T-2, and GetQueryString is
            // expected to return the first. T-2 is only checked to appear in the decoded reply.
            Assert.Equal("T-1,商户甲,商户乙,30.00", FormatQueryString.GetQueryString("r2_Transfer", detail));
            Assert.Contains("T-2", HttpUtility.UrlDecode(detail, Sign.Gb2312));
            string settlement = BuyDiffluence.QuerySettlement(Mer, Key, "商户丙", "2026-01-01", "2026-12-31", "");
            Assert.Equal("T-2,商户乙,商户丙,7.25", FormatQueryString.GetQueryString("r2_Transfer", settlement));
        }

        [Fact]
        public void CreateBill_IsAccepted()
        {
            Assert.Equal("1", BuyDiffluence.CreateBill(Mer, Key, "900001", "分账明细", "1", null).R1_Code);
        }

        [Fact]
        public void PaymentConfirm_IsAccepted()
        {
            Assert.Equal("1", BuyDiffluence.PaymentConfirm(Mer, Key, "900001", "明细", "信用").R1_Code);
        }

        [Fact]
        public void SetMinAmount_IsAccepted()
        {
            Assert.Equal("1", BuyDiffluence.SetMinAmount(Mer, Key, "商户登录", "100.00").R1_Code);
        }

        [Fact]
        public void SettlementAccount_IsAccepted()
        {
            Assert.Equal("1", BuyDiffluence.SettlementAccount(Mer, Key, "商户乙", "ICBC", "1", "6222000011112222", "张三", "广东", "深圳", "科技园支行").R1_Code);
        }

        [Fact]
        public void RegistMerchant_ReturnsANewMerchantId()
        {
            var regist = BuyDiffluence.RegistMerchant(Mer, Key, "新商户", "p&ss=1+2", "王五", "王记", "w+1@example.com", "+86-755-1", "+8613800000000", "问题", "答案", "s#cret 1", "10.00");
            Assert.Equal("1", regist.R1_Code);
            Assert.NotEqual("", regist.R2_MerId);
        }

        [Fact]
        public void Ybt_AgreementFromAPostedForm_IsQueriedAndCancelled()
        {
            // No browser follows this form. Its hidden fields are read back, URL-encoded as gb2312
            // and posted to its action, and the reply carries the new bargain number.
            string form = Ybt.CreateForm(Mer, Key, "A-1", "30.00", "10.00", "CNY", "http://127.0.0.1/notify", "1", "BUS-1", "月度会员", "1", "month", "2026-01-01", "2026-12-31", "1.0", "", "", "agree");
            var fields = Sign.Form(form);
            var post = new StringBuilder();
            foreach (string name in fields)
                post.Append(name).Append('=').Append(HttpUtility.UrlEncode(fields[name], Sign.Gb2312)).Append('&');
            string bargainNum = FormatQueryString.GetQueryString("rb_BargainNum", gateway.Follow(Regex.Match(form, "action='([^']*)'").Groups[1].Value, post.ToString()));

            var status = Ybt.QueryBargainStatus(Mer, Key, bargainNum, "1.0", "备注 a&b=c", "");
            Assert.Equal("1", status.ReturnCode);
            Assert.Equal("BUS-1", status.ReturnBusNum);
            Assert.Equal("月度会员", status.ReturnBusName);
            Assert.Equal(bargainNum, status.ReturnBargainNum);
            Assert.Equal("ACTIVE", status.ReturnBargainNumStatus);

            var cancelled = Ybt.CancelOperation(Mer, Key, bargainNum, "1.0", "", "退订 1+1");
            Assert.Equal("1", cancelled.ReturnCode);
            Assert.Equal("CANCELLED", cancelled.ReturnBargainNumStatus);
            Assert.Equal("CANCELLED", Ybt.QueryBargainStatus(Mer, Key, bargainNum, "1.0", "", "").ReturnBargainNumStatus);
        }

        [Fact]
        public void YbtMobile_CreateYbtMobile_ReturnsTheOrder()
        {
            var order = YbtMobile.CreateYbtMobile(Mer, Key, "http://127.0.0.1/cb", "MOB-1", "9.90", "商品", "描述", "13900000000");
            Assert.Equal("1", order.ReturnCode);
            Assert.NotEqual("", order.ReturnTrxId);
            Assert.Equal("9.90", order.ReturnAmt);
            Assert.Equal("MOB-1", order.ReturnOrder);
            Assert.Equal("13900000000", order.ReturnPayerMobile);
        }

        [Fact]
        public void AWrongKey_IsRefused_AndChangesNothing()
        {
            // A wrong key fails the signature check. The follow-up balance of 0 shows that the
            // transfer was not recorded.
            Assert.NotEqual("1", BuyDiffluence.SvaTransfer(Mer, "wrong-key", "W-1", "5.00", "商户丁", "商户戊").R1_Code);
            Assert.Equal("0", BuyDiffluence.QueryBalance(Mer, Key, "商户丁").R2_Blance);
        }

        [Fact]
        public void SendRequest_ThrowsOnAFailedReplyOrAnUnreachableGateway()
        {
            Assert.ThrowsAny<HttpRequestException>(() => BuyDiffluence.SvaTransfer(Mer, Key, "E-1", "not-a-number", "a", "b"));
            // Nothing listens on a freshly probed free port, so the connection itself fails. The
            // finally block restores the fixture's address for the other tests.
            Environment.SetEnvironmentVariable("RALVATEC_GATEWAY", "http://127.0.0.1:" + StandIn.FreePort());
            try
            {
                Assert.ThrowsAny<HttpRequestException>(() => BuyDiffluence.QueryBalance(Mer, Key, "a"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("RALVATEC_GATEWAY", gateway.Url);
            }
        }
    }
}
