/*
 * Socket request that carries a prebuilt JSON string, returned unchanged by Json, and records the
 * UTC time of its creation in ArrivalTime.
 */
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Time;

namespace MITEVEX.Engine.Exchanges.Binance
{
	public class SimpleBosSocketRequest : BosSocketRequestBase
	{
		public override string Json => _json;
		private string _json = "";

		public SimpleBosSocketRequest(string json, BosSocketRequestType requestType)
			: base(requestType)
		{
			_json = json;
			ArrivalTime = SWDateTime.UTCNow;
		}
	}
}
