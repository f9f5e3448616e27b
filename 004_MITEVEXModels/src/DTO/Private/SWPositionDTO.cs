/*
 * Extends the API position record with instrument description fields, each serialized under a
 * short JSON key, and returns itself as a fresh copy through GetDTO.
 */
namespace MITEVEX.Models.DTO.Private;
public record SWPositionDTO : SWPositionAPIDTO, ISWPosition, ISWPositionAPI, MITEVEX.Models.DTO.Public.IRequiredInstrumentPropertiesForSymbolDisplay, IGetDTO<SWPositionDTO>
{
	/// <summary>
	/// System.Text.Json reads and writes these values under the keys "b1" to "b14" rather than the
	/// property names, so renaming a property keeps the wire format, while changing a key breaks
	/// existing JSON.
	/// </summary>
	[global::System.Text.Json.Serialization.JsonPropertyName("b1")]
	public MITEVEX.WebService.Models.ExchangeName ExchangeName { get; set; }
	[global::System.Text.Json.Serialization.JsonPropertyName("b2")]
	public MITEVEX.WebService.Models.ExchangeSite ExchangeSite { get; set; }
	[global::System.Text.Json.Serialization.JsonPropertyName("b3")]
	public string SymbolExchange { get; set; }
	[global::System.Text.Json.Serialization.JsonPropertyName("b4")]
	public MITEVEX.WebService.Models.ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
	[global::System.Text.Json.Serialization.JsonPropertyName("b5")]
	public MITEVEX.Models.EngineModels.InstrumentKind InstrumentKind { get; set; }
	[global::System.Text.Json.Serialization.JsonPropertyName("b6")]
	public string BaseCurrency { get; set; }
	[global::System.Text.Json.Serialization.JsonPropertyName("b7")]
	public string QuoteCurrency { get; set; }
	[global::System.Text.Json.Serialization.JsonPropertyName("b8")]
	public string SettlementCurrency { get; set; }
	[global::System.Text.Json.Serialization.JsonPropertyName("b9")]
	public string SWDisplayBaseCurrency { get; set; }
	[global::System.Text.Json.Serialization.JsonPropertyName("b10")]
	public decimal Multiplier { get; set; }
	[global::System.Text.Json.Serialization.JsonPropertyName("b11")]
	public global::System.DateTime? ExpiryDateTime { get; set; }
	[global::System.Text.Json.Serialization.JsonPropertyName("b12")]
	public MITEVEX.Models.EngineModels.OptionKind OptionKind { get; set; }
	[global::System.Text.Json.Serialization.JsonPropertyName("b13")]
	public decimal? StrikePrice { get; set; }
	[global::System.Text.Json.Serialization.JsonPropertyName("b14")]
	public int InstrumentHashCode { get; set; }
	
	/// <summary>
	/// Fulfils the IGetDTO contract by handing back an independent instance instead of this one.
	/// </summary>
	public SWPositionDTO GetDTO()
	{
		// An empty with-expression runs the record copy constructor, copying every field including
		// those of the base record, so setting properties on the result leaves the original
		// unchanged.
		return this with { };
	}
}
