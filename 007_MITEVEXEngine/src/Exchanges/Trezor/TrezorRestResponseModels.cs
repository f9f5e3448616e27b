/*
 * Shapes for REST results. The error record's ToString gives the message followed by the parameter
 * info in brackets. Balances are read from a JSON 'response' array, and each balance has confirmed
 * and unconfirmed amounts plus a computed Total.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Trezor
{
	public class Trezor_RestError
	{
		public string ParameterInfo { get; set; }

		public string MethodName { get; set; }

		public Exception? JsonDeserialiseException { get; set; }

		public string? ExceptionMessage { get; set; }

		public string? AccountName { get; set; }

		public string Message { get; set; }

		public override string ToString()
		{
			return Message + " [" + ParameterInfo + "]";
		}
	}

	public class Trezor_Balance
	{
		[JsonPropertyName("confirmed")]
		public long Confirmed { get; set; }

		[JsonPropertyName("unconfirmed")]
		public long Unconfirmed { get; set; }
		[JsonPropertyName("addr")]
		public string Addr { get; set; }

		public string AccountName { get; set; }

		/// <summary>
		/// Example: Confirmed 5000 and Unconfirmed 1200 give Total 6200, in whatever units the JSON
		/// carries.
		/// </summary>
		public long Total => Confirmed + Unconfirmed;

		public override string ToString()
		{
			return $"Confirmed: {Confirmed}, Unconfirmed: {Unconfirmed}";
		}
	}

	public class Trezor_Balance_Response
	{
		[JsonPropertyName("response")]
		public List<Trezor_Balance> Balances { get; set; }
	}
}
