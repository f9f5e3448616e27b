namespace MITEVEX.Engine.Exchanges.SimExchange.Matching;

public class FeeProvider : IFeeProvider
{
    /// <summary>
    /// Mean to be overriden by any fee provider that involves taking status platform/user into account 
    /// </summary>
    /// <param name="feeId"></param>
    /// <returns></returns>
    public Fee GetFee(short feeId)
    {
        // feeId is ignored; every call returns a new Fee with the same taker 0.15 and maker 0.05
        // rates.
        return new()
        {
            TakerFee = 0.15m,
            MakerFee = 0.05m
        };
    }
}
