using MITEVEX.Models;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.DTO.Private;

/// <summary>
/// Serializable representation of an order.
/// Inherits API-safe fields from <see cref="SWOrderAPIDTO"/> and adds private instrument resolution data.
/// </summary>
[GenerateUpdateMethod(typeof(SWOrderDTO))]
public record SWOrderDTO : SWOrderAPIDTO, ISWOrder, IRequiredInstrumentPropertiesForSymbolDisplay, IGetDTO<SWOrderDTO>
{

    /// <summary>
    /// These short keys are the wire names, so renaming one breaks payloads written with the old
    /// key. System.Text.Json rejects a key that appears twice in the record, inherited properties
    /// included.
    /// </summary>
    [JsonPropertyName("b1")]
    public ExchangeName ExchangeName { get; set; }

    [JsonPropertyName("b2")]
    public ExchangeSite ExchangeSite { get; set; }

    [JsonPropertyName("b3")]
    public InstrumentKind InstrumentKind { get; set; }

    [JsonPropertyName("b4")]
    public ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }

    [JsonPropertyName("b5")]
    public string? SymbolExchange { get; set; }

    /// <summary>Base currency code of the instrument (e.g. BTC in BTC/USD).</summary>
    [JsonPropertyName("b6")]
    public string? BaseCurrency { get; set; }

    /// <summary>Quote currency code of the instrument (e.g. USD in BTC/USD).</summary>
    [JsonPropertyName("b7")]
    public string? QuoteCurrency { get; set; }

    /// <summary>Display-formatted base currency code.</summary>
    [JsonPropertyName("b8")]
    public string? SWDisplayBaseCurrency { get; set; }

    /// <summary>Settlement currency code for derivative instruments.</summary>
    [JsonPropertyName("b9")]
    public string? SettlementCurrency { get; set; }

    [JsonPropertyName("b10")]
    public DateTime? ExpiryDateTime { get; set; }

    [JsonPropertyName("b11")]
    public OptionKind OptionKind { get; set; }

    [JsonPropertyName("b12")]
    public decimal? StrikePrice { get; set; }

    [JsonPropertyName("b13")]
    public int InstrumentHashCode { get; set; }

    /// <summary>
    /// Returns a shallow copy through the record's clone, inherited fields included. Setting a
    /// property on the copy leaves this instance unchanged, but reference-typed members are shared.
    /// </summary>
    public SWOrderDTO GetDTO() => this with { };
}
