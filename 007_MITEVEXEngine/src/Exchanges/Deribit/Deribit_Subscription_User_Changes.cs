/*
 * Holds one deserialized batch of trades, positions and orders.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;


namespace MITEVEX.Engine.Exchanges.Deribit {
	public class Deribit_Subscription_User_Changes {
		/// <summary>
		/// Lists start empty, so an absent key gives no entries rather than null; each Trades item
		/// deserializes as a JsonElement.
		/// </summary>
		[JsonPropertyName("trades")] public List<object> Trades { get; set; } = new List<object>();

		[JsonPropertyName("positions")] public List<Deribit_Position> Positions { get; set; } = new List<Deribit_Position>();

		[JsonPropertyName("orders")] public List<Deribit_Order> Orders { get; set; } = new List<Deribit_Order>();
	}
}
