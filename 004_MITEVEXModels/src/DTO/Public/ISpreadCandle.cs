/*
 * One candle of a spread series for SymbolSW, with no source fields, no volume and a non-nullable
 * Final flag.
 */
using System;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.DTO.Public
{
    public interface ISpreadCandle
    {
        string SymbolSW { get; set; }
        DateTime StartDateTimeUTC { get; set; }
        Interval Interval { get; set; }
        decimal Open { get; set; }
        decimal Close { get; set; }
        decimal High { get; set; }
        decimal Low { get; set; }
        bool Final { get; set; }
    }
}
