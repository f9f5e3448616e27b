/*
 * Exception that carries, beside its message, the colliding items as a non-generic collection.
 */
#nullable enable

using Sandwich.Forms;
using System.Collections;

namespace Sandwich.PortfolioManager.Forms
{
	public class DuplicateResultException : Exception
	{
		public DuplicateResultException(string message, ICollection duplicates) : base(message)
		{
			Duplicates = duplicates;
		}

		public ICollection Duplicates { get; }
	}
}
