/*
 * Maps lowercase trade status strings through EnumMember; numbering starts at 1, so the default
 * value 0 names no status.
 */
using System.Runtime.Serialization;
namespace MITEVEX.Engine.Exchanges.GateIO
{
    public enum TradeStatusEnum
    {
        [EnumMember(Value = "untradable")]
        Untradable = 1,
        [EnumMember(Value = "buyable")]
        Buyable = 2,
        [EnumMember(Value = "sellable")]
        Sellable = 3,
        [EnumMember(Value = "tradable")]
        Tradable = 4
    }
}
