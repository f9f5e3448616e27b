/*
 * Holds one row's string per sub-column; Update swaps in a new array and reports whether it was a
 * different one.
 */
namespace Sandwich.CustomControls
{
	public class MultiSubColumnValue
	{
		public string[] Values { get; private set; }
		public MultiSubColumnValue(params string[] values)
		{
			this.Values = values ?? throw new ArgumentNullException("values");
		}

		public bool Update(params string[] values)
		{
			if (this.Values == null)
			{
				throw new ArgumentNullException("values");
			}
			// This compares references, so an equal but separate array counts as a change.
			if (this.Values == values)
			{
				return false;
			}
			this.Values = values;
			return true;
		}
	}
}
