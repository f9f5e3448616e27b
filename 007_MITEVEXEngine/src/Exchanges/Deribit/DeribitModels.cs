/*
 * Defines System.Text.Json shapes for Deribit's JSON-RPC replies: a shared envelope, a generic
 * wrapper whose Result holds the endpoint-specific payload, and small payload and error types.
 */
using ConcurrentCollections;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Deribit {
	/// <summary>
	/// Envelope fields common to every reply. The provider reads only the typed Result from the
	/// derived class.
	/// </summary>
	public class Deribit_QueryResponseBase {
		[JsonPropertyName("jsonrpc")]
		public string JsonRPC { get; set; }

		[JsonPropertyName("id")]
		public int? Id { get; set; } //only for requests

		[JsonPropertyName("error")]
		public Deribit_Error Error { get; set; }

		[JsonPropertyName("usIn")]
		public long UsIn { get; set; }

		[JsonPropertyName("usOut")]
		public long UsOut { get; set; }

		[JsonPropertyName("usDiff")]
		public long UsDiff { get; set; }

		[JsonPropertyName("testnet")]
		public bool Testnet { get; set; }

		[JsonPropertyName("method")]
		public string Method { get; set; }

		[JsonPropertyName("params")]
		public object Params { get; set; }
	}

	/// <summary>
	/// T is chosen per endpoint, for example List&lt;Deribit_Currencies&gt; for the currency query
	/// or Deribit_APIVersion for the test query.
	/// </summary>
	public class Deribit_QueryResponse<T> : Deribit_QueryResponseBase { 
		[JsonPropertyName("result")]
		public T Result { get; set; }
	}

	/// <summary>
	/// Maps the result directly to a long instead of using the generic wrapper.
	/// </summary>
	public class Deribit_ServerTime {
		[JsonPropertyName("jsonrpc")]
		public string JsonRPC { get; set; }
		[JsonPropertyName("id")]
		public int Id { get; set; }
		[JsonPropertyName("result")]
		public long ServerTimestamp { get; set; }
	}

	public class Deribit_APIVersion {
		[JsonPropertyName("version")]
		public string Version { get; set; }
	}

	/// <summary>
	/// Code is read as a string.
	/// </summary>
	public class Deribit_Error {
		[JsonPropertyName("code")]
		public string Code { get; set; }
		[JsonPropertyName("message")]
		public string Message { get; set; }
		[JsonPropertyName("data")]
		public object Data { get; set; }
	}
}
