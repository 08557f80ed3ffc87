// Example: dotnet run --project example -- MERCHANTID KEY   (with RALVATEC_GATEWAY set)
using System;
using com.ralvatec;

class Program
{
    static void Main(string[] args)
    {
        // Fewer than two arguments throw IndexOutOfRangeException before anything is sent.
        string merId = args[0], key = args[1];

        // Only builds and prints the signed Buy link, and nothing is sent until a browser follows
        // it. The optional fields after the callback URL are left empty.
        Console.WriteLine("payment link: " + BuyDiffluence.CreateBuyUrl(merId, key, "ORDER-1", "12.50", "CNY", "测试商品",
            "http://127.0.0.1/back", "", "", "", "", "", "", "", "", "", "", "", "", "", ""));

        BuyDiffluenceResult transfer = BuyDiffluence.SvaTransfer(merId, key, "TRANSFER-1", "30.00", "shop-b", "shop-a");
        Console.WriteLine("SvaTransfer r1_Code: " + transfer.R1_Code);

        BuyDiffluenceQueryBalanceResult balance = BuyDiffluence.QueryBalance(merId, key, "shop-b");
        Console.WriteLine("QueryBalance r1_Code: " + balance.R1_Code + ", balance of shop-b: " + balance.R2_Blance);
    }
}
