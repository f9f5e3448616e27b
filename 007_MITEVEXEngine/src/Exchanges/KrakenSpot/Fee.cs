/*
 * Pairs a volume with a percentage fee as two decimal fields.
 */
namespace MITEVEX.Engine.Exchanges.KrakenSpot
{
    public struct Fee
    {
        public decimal Volume;

        public decimal PercentFee;
    }
}
