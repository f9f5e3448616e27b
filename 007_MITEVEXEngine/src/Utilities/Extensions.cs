namespace MITEVEX.Engine.Utilities
{
	public static class Extensions
	{
		private const string DeliveryMonthSymbols = "FGHJKMNQUVXZ";

		/// <summary>
		/// The futures delivery month code of the date's month: F for January ... Z for December.
		/// </summary>
		public static string GetDeliveryMonthSymbol(this DateTime dateTime)
		{
			return DeliveryMonthSymbols[dateTime.Month - 1].ToString();
		}
	}
}
