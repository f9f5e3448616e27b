/*
 * One public trade: UTC time, price, volume, side, order type and the source's TradeID, tagged
 * with source and symbols.
 */
using System;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public
{
    public interface ISWTrade
    {
        int BobId { get; set; }
        ExchangeName ExchangeName { get; set; }
        string SymbolSW { get; set; }
        string SymbolExchange { get; set; }
        DateTime DateTimeUTC { get; set; }
        decimal Price { get; set; }
        decimal Volume { get; set; }
        BuySell BuySell { get; set; }
        OrderType OrderType { get; set; }
        string TradeID { get; set; }
    }
}
