/*
 * Converts an object to T. It casts directly when the object already is T and otherwise uses
 * Convert.ChangeType. ParseInto maps DBNull to default and throws if the conversion fails;
 * TryParseInto returns false instead.
 */
namespace MITEVEX.Engine.Utilities
{
	public static class ConversionHelper
	{
		public static T ParseInto<T>(this object o)
		{
			T r;
			if (o is T)
				r = (T)o;
			else if (o is System.DBNull)
				r = default(T);
			else
				r = (T)System.Convert.ChangeType(o, typeof(T));
			return r;
		}

		public static bool TryParseInto<T>(object o, out T result)
		{
			if (o is T t)
			{
				result = t;
				return true;
			}
			try
			{
				object r = System.Convert.ChangeType(o, typeof(T));
				result = (T)r;
				return true;
			}
			catch
			{
				result = default(T);
				return false;
			}
		}
	}
}
