// A stand-in for the payment gateway: not the gateway, only what lets the library's code run here.
// It checks each command's HMAC-MD5 with the merchant's key, over the values in the order that the
// library signs them, and answers from the request and from what earlier requests did, in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace GatewayStub
{
    public class Gateway
    {
        static readonly Encoding Gb2312;

        // The fields that each command signs after the command name, in order.
        static readonly Dictionary<string, string[]> Signed = new Dictionary<string, string[]>();

        static Gateway()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Gb2312 = Encoding.GetEncoding("gb2312");
            foreach (string line in new[] {
                "Buy p1_MerId p2_Order p3_Amt p4_Cur p5_Pid p6_Url p7_MP p8_FrpId p9_TelNum pa_Details pb_OrderType pc_AutoSplit pc_CreditDetails pd_NotifyExt pf_RemoteLoginName ph_SrcFee ph_TgtFee pm_Period pn_Unit pr_NeedResponse",
                "AirSupportCash p1_MerId p3_Amt p4_Cur pf_RemoteLoginName px_BankAct",
                "IndirectLoad p1_MerId p2_Order p3_Amt pd_FrpId pe_TargetId",
                "IndirectRegister p1_MerId p2_RemoteLoginName p8_Url pa0_Mode pa1_Mode pa2_Mode pc_MinAmount",
                "CreateBill p1_MerId p2_TrxId p3_Details p4_Auto p5_CreditDetail",
                "PaymentConfirm p1_MerId p2_TrxId p3_Details p4_CreditDetails",
                "QueryBalance p1_MerId p2_TargetId",
                "QueryDetail p1_MerId p2_TargetId p3_TargetType p4_Status p5_Begin p6_End p7_OrderType p8_Flag",
                "QueryOrder p1_MerId p2_Order p2_TrxId",
                "QuerySettlement p1_MerId p2_TargetId p3_Begin p4_End p8_Flag",
                "QueryStatus p1_MerId p2_Order p2_TrxId",
                "RefundExt p1_MerId p2_TrxId p3_Desc p4_Details p5_Amt p6_Order p7_CreditDetails p8_NewBillDetails",
                "RegistMerchant p1_MerId p2_LoginName p3_Password p4_RealName p5_BriefName p6_Email p7_Telphone p8_MobilePhone p9_Question pa_Answer pb_Secret pc_MinAmount",
                "SetMinAmount p1_MerId p2_LoginName pc_MinAmount",
                "SettlementAccount p1_MerId p2_TargetId P3_FrpId P4_BankCardType P5_BankActId P6_AccountName P7_Province P8_City P9_BranchName",
                "SvaTransfer p1_MerId p2_Order p3_Amt p4_TargetName p5_SourceName",
                "CustomMade p1_MerId p2_Order p3_Amt p3_ConAmt p4_Cur p8_Url pa0_Mode pb_BusNum pb_BusName pc_Cycle pn_Unit ps_StartTime pt_StopTime pv_Ver pr_Remark1 pr_Remark2",
                "BargainStatus p1_MerId pb_BargainNum pv_Ver pr_Remark1 pr_Remark2",
                "CancelOperation p1_MerId pb_BargainNum pv_Ver pr_Remark1 pr_Remark2",
                "CreateYbtMobile p1_MerId p2_Order p8_Url",
                "CreateYbtMobileOrder p1_MerId p2_Order p3_Amt p5_Pid p7_Pdesc p8_Url pe_BuyerTel" })
            {
                string[] words = line.Split(' ');
                Signed[words[0]] = words.Skip(1).ToArray();
            }
        }

        class Order { public string MerId, TrxId, No, Amt, Cur, Pid, Details, MP; public int RefCount; public decimal RefAmount; }
        class Bargain { public string MerId, No, BusNum, BusName, Status; }
        class Transfer { public string MerId, No, Target, Source; public decimal Amt; }

        readonly Dictionary<string, string> keys;
        readonly List<Order> orders = new List<Order>();
        readonly List<Bargain> bargains = new List<Bargain>();
        readonly List<Transfer> transfers = new List<Transfer>();
        int lastId = 100000;

        public Gateway(IDictionary<string, string> keys)
        {
            this.keys = new Dictionary<string, string>(keys);
        }

        // Serves on 127.0.0.1:port from a background thread.
        public void Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() => { while (true) Serve(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        void Serve(HttpListenerContext context)
        {
            string text = new StreamReader(context.Request.InputStream, Gb2312).ReadToEnd();
            string raw = context.Request.RawUrl;
            if (text == "" && raw.Contains('?'))
                text = raw.Substring(raw.IndexOf('?') + 1);
            byte[] body;
            try
            {
                lock (this) body = Gb2312.GetBytes(Answer(HttpUtility.ParseQueryString(text, Gb2312)));
            }
            catch (Exception e)
            {
                context.Response.StatusCode = 500;
                body = Gb2312.GetBytes(e.Message);
            }
            context.Response.ContentType = "text/plain; charset=gb2312";
            context.Response.OutputStream.Write(body);
            context.Response.Close();
        }

        string Answer(NameValueCollection f)
        {
            string cmd = f["p0_Cmd"] ?? "", mer = f["p1_MerId"] ?? "", key;
            if (!Signed.ContainsKey(cmd))
                return Reply(cmd, "", "-100", "errorMsg", "unknown command");
            if (!keys.TryGetValue(mer, out key))
                return Reply(cmd, "", "1000", "errorMsg", "unknown merchant");
            if (f["hmac"] != Hmac(cmd + string.Concat(Signed[cmd].Select(name => f[name])), key))
                return Reply(cmd, key, "-1", "errorMsg", "hmac does not match");

            string target = f["p2_TargetId"];
            switch (cmd)
            {
                case "Buy":
                    var order = new Order { MerId = mer, TrxId = NewId(), No = f["p2_Order"], Amt = f["p3_Amt"], Cur = f["p4_Cur"], Pid = f["p5_Pid"], Details = f["pa_Details"], MP = f["p7_MP"] };
                    orders.Add(order);
                    return Reply(cmd, key, "1", "r2_TrxId", order.TrxId);
                case "QueryOrder":
                case "QueryStatus":
                case "RefundExt":
                    order = orders.Find(o => o.MerId == mer && (o.TrxId == f["p2_TrxId"] || cmd != "RefundExt" && o.No == f["p2_Order"] && o.No != ""));
                    if (order == null)
                        return Reply(cmd, key, "3", "errorMsg", "unknown order");
                    if (cmd == "QueryOrder")
                        return Reply(cmd, key, "1", "r2_TrxId", order.TrxId, "r3_Amt", order.Amt, "r4_Cur", order.Cur, "r5_Pid", order.Pid, "r6_Order", order.No,
                            "r7_Details", order.Details, "r8_MP", order.MP, "r9_refCount", order.RefCount.ToString(), "ra_refAmount", order.RefAmount.ToString(CultureInfo.InvariantCulture));
                    if (cmd == "RefundExt")
                    {
                        order.RefAmount += decimal.Parse(f["p5_Amt"], CultureInfo.InvariantCulture);
                        order.RefCount++;
                    }
                    return Reply(cmd, key, "1");
                case "SvaTransfer":
                    transfers.Add(new Transfer { MerId = mer, No = f["p2_Order"], Amt = decimal.Parse(f["p3_Amt"], CultureInfo.InvariantCulture), Target = f["p4_TargetName"], Source = f["p5_SourceName"] });
                    return Reply(cmd, key, "1");
                case "QueryBalance":
                    decimal balance = transfers.Where(t => t.MerId == mer).Sum(t => (t.Target == target ? t.Amt : 0) - (t.Source == target ? t.Amt : 0));
                    return Reply(cmd, key, "1", "r2_Blance", balance.ToString(CultureInfo.InvariantCulture), "r3_Frozen", "0");
                case "QueryDetail":
                case "QuerySettlement":
                    var lines = new List<string>();
                    foreach (Transfer t in transfers.Where(t => t.MerId == mer && (t.Target == target || t.Source == target)))
                        lines.AddRange(new[] { "r2_Transfer", t.No + "," + t.Source + "," + t.Target + "," + t.Amt.ToString(CultureInfo.InvariantCulture) });
                    return Reply(cmd, key, "1", lines.ToArray());
                case "CustomMade":
                    var bargain = new Bargain { MerId = mer, No = NewId(), BusNum = f["pb_BusNum"], BusName = f["pb_BusName"], Status = "ACTIVE" };
                    bargains.Add(bargain);
                    return Reply(cmd, key, "1", "rb_BargainNum", bargain.No);
                case "BargainStatus":
                case "CancelOperation":
                    bargain = bargains.Find(b => b.MerId == mer && b.No == f["pb_BargainNum"]);
                    if (bargain == null)
                        return Reply(cmd, key, "3", "errorMsg", "unknown bargain");
                    if (cmd == "CancelOperation")
                        bargain.Status = "CANCELLED";
                    return Reply(cmd, key, "1", "rb_BusNum", bargain.BusNum, "rb_BusName", bargain.BusName, "rb_BargainNum", bargain.No, "rs_BargainNumStatus", bargain.Status);
                case "CreateYbtMobileOrder":
                    return Reply(cmd, key, "1", "r2_TrxId", NewId(), "r3_Amt", f["p3_Amt"], "r6_Order", f["p2_Order"], "rp_PayerMobile", f["pe_BuyerTel"]);
                case "RegistMerchant":
                    return Reply(cmd, key, "1", "r2_MerId", NewId());
                default:
                    return Reply(cmd, key, "1");
            }
        }

        string NewId()
        {
            return (++lastId).ToString();
        }

        // name=value lines, values URL-encoded as gb2312, ending with the HMAC over the values in order.
        static string Reply(string cmd, string key, string code, params string[] namesAndValues)
        {
            var fields = new List<string> { "r0_Cmd", cmd, "r1_Code", code };
            fields.AddRange(namesAndValues);
            var reply = new StringBuilder();
            var signed = new StringBuilder();
            for (int i = 0; i < fields.Count; i += 2)
            {
                reply.Append(fields[i]).Append('=').Append(HttpUtility.UrlEncode(fields[i + 1], Gb2312)).Append('\n');
                signed.Append(fields[i + 1]);
            }
            return reply.Append("hmac=").Append(Hmac(signed.ToString(), key)).ToString();
        }

        static string Hmac(string value, string key)
        {
            return Convert.ToHexStringLower(HMACMD5.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(value)));
        }
    }
}
