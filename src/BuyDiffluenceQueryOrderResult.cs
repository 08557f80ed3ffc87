/*
 * Carries one order-query reply as twelve strings fixed in the constructor and read back through
 * getter-only properties, so an instance never changes after creation. Amounts, counts and
 * currency stay text exactly as received. The class does no parsing, range checking or HMAC
 * verification and leaves that to the code that builds or reads it. It is serializable, so whole
 * instances can be persisted or copied by a serializer.
 */
using System;
using System.Web;

namespace com.ralvatec
{
    /// <summary>
    /// 订单查询的结果
    /// </summary>
    [Serializable]
    public class BuyDiffluenceQueryOrderResult
    {

        /// <summary>
        /// 校验串
        /// </summary>		
        private string hmac;

        /// <summary>
        /// 返回的业务类型.QueryOrderDetail标识订单查询.
        /// </summary>		
        private string r0_Cmd;

        /// <summary>
        /// 返回的结果代码.
        /// </summary>
        private string r1_Code;

        /// <summary>
        /// 支付平台订单号
        /// </summary>
        private string r2_TrxId;

        /// <summary>
        /// 代付金额，单位：元.
        /// </summary>
        private string r3_Amt;

        /// <summary>
        /// 币种
        /// </summary>
        private string r4_Cur;

        /// <summary>
        /// 商品名称
        /// </summary>
        private string r5_Pid;

        /// <summary>
        /// 商户订单号
        /// </summary>
        private string r6_Order;

        /// <summary>
        /// 商品信息
        /// </summary>
        private string r7_Details;

        /// <summary>
        /// 业务扩展信息,变参原样返回
        /// </summary>
        private string r8_MP;


        /// <summary>
        /// Holds the r9_refCount argument as text, with no conversion to a number.
        /// </summary>
        private string r9_refCount;

        /// <summary>
        /// Holds the ra_refAmount argument unchanged as a string, like the other amount field.
        /// </summary>
        private string ra_refAmount;

        /// <summary>
        /// All twelve parameters are strings, running r0 through ra and then hmac. Because they
        /// share one type, swapping two arguments still compiles and puts a value in the wrong
        /// property, so callers must keep this exact order.
        /// </summary>
        public BuyDiffluenceQueryOrderResult(string r0_Cmd, string r1_Code, string r2_TrxId, string r3_Amt, string r4_Cur,
            string r5_Pid, string r6_Order, string r7_Details, string r8_MP, string r9_refCount, string ra_refAmount, string hmac)
        {
            this.r0_Cmd = r0_Cmd;
            this.r1_Code = r1_Code;
            this.r2_TrxId = r2_TrxId;
            this.r3_Amt = r3_Amt;
            this.r4_Cur = r4_Cur;
            this.r5_Pid = r5_Pid;
            this.r6_Order = r6_Order;
            this.r7_Details = r7_Details;
            this.r8_MP = r8_MP;
            this.r9_refCount = r9_refCount;
            this.ra_refAmount = ra_refAmount;
            this.hmac = hmac;
        }

        public string Hmac
        {
            get { return this.hmac; }
        }

        public string R0_Cmd
        {
            get { return this.r0_Cmd; }
        }

        public string R1_Code
        {
            get { return this.r1_Code; }
        }

        public string R2_TrxId
        {
            get { return this.r2_TrxId; }
        }

        /// <summary>
        /// Returns the amount as received text, so "10.00" stays "10.00" with no rounding or
        /// reformatting.
        /// </summary>
        public string R3_Amt
        {
            get { return this.r3_Amt; }
        }

        public string R4_Cur
        {
            get { return this.r4_Cur; }
        }

        public string R5_Pid
        {
            get { return this.r5_Pid; }
        }

        public string R6_Order
        {
            get { return this.r6_Order; }
        }

        public string R7_Details
        {
            get { return this.r7_Details; }
        }

        public string R8_MP
        {
            get { return this.r8_MP; }
        }

        public string R9_refCount
        {
            get { return this.r9_refCount; }
        }

        public string Ra_refAmount
        {
            get { return this.ra_refAmount; }
        }
    }
}
