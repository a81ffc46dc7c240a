/// <summary>
/// One cash-out option from Json/Payment, read by LitJson: [{"ID":0,"Cash":1,"GoldCost":10000},...].
/// </summary>
public class ExchangeStruct
{
    public int ID;
    //提现金额(元)
    public int Cash;
    //消耗金币
    public int GoldCost;
}
