/*
 * Extends the execution-algo feedback with three values: the total volume less reserved volume,
 * the volume beyond which the final trade is placed, and an optional reference price. Every
 * override chains to the base record first and then handles these three fields. So printing,
 * hashing, comparison and with-expression copies all include the inherited state as well. Both
 * volume fields are non-nullable decimals, so an empty instance holds 0 for each, while
 * ReferencePrice stays null until set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.DTO.Algo.Execution
{
	/// <summary>
	/// The feedback from the Execution Algo
	/// </summary>
	/// <remarks>
	/// The final trade will arrive if the last interval was triggered and there is more time left over
	/// </remarks>
	public record WickCatcherFeedbackDTO : ExecutionAlgoFeedbackDTO
	{
		#region Properties
		/// <inheritdoc/>
		protected override Type EqualityContract { get { return typeof(WickCatcherFeedbackDTO); } }



		/// <summary>
		/// Total volume less reserved volume
		/// </summary>
		[DisplayName("For internal algo use")]
		public decimal TotalVolumeLessReservedVolume { get; set; }



		/// <summary>
		/// Volume beyond which to place final trade
		/// </summary>
		[DisplayName("For internal algo use")]
		public decimal VolumeBeyondWhichToPlaceFinalTrade { get; set; }



		/// <summary>
		/// The reference price
		/// </summary>
		[DisplayName("Reference Price (at last interval)")]
		public decimal? ReferencePrice { get; set; }
		#endregion

		#region Constructors
		/// <summary>
		/// Creates an empty feedback
		/// </summary>
		public WickCatcherFeedbackDTO()
		{
		}
		#endregion

		#region Overridden Methods
		/// <inheritdoc/>
		public override string ToString()
		{
			// Produces "WickCatcherFeedbackDTO { <base members>, TotalVolumeLessReservedVolume =
			// ..., ... }". The trailing space comes from PrintMembers returning true.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("WickCatcherFeedbackDTO");
			stringBuilder.Append(" { ");
			if (this.PrintMembers(stringBuilder))
				stringBuilder.Append(' ');
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		/// <inheritdoc/>
		protected override bool PrintMembers(StringBuilder builder)
		{
			// The comma is added only if the base printed members, which keeps the list well
			// formed.
			if (base.PrintMembers(builder))
				builder.Append(", ");
			// Decimal.ToString keeps the stored scale and uses the current culture. So 1.0m prints
			// as "1.0" and 1.00m as "1.00", even though Equals treats the two as equal.
			builder.Append("TotalVolumeLessReservedVolume = "); builder.Append(this.TotalVolumeLessReservedVolume.ToString());
			builder.Append(", VolumeBeyondWhichToPlaceFinalTrade = "); builder.Append(this.VolumeBeyondWhichToPlaceFinalTrade.ToString());
			builder.Append(", ReferencePrice = "); builder.Append(this.ReferencePrice.ToString());
			return true;
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			// Starting from the base hash includes the inherited fields, and a null ReferencePrice
			// adds 0.
			int hashCode = base.GetHashCode();
			hashCode = (hashCode * -1521134295) + EqualityComparer<decimal>.Default.GetHashCode(this.TotalVolumeLessReservedVolume);
			hashCode = (hashCode * -1521134295) + EqualityComparer<decimal>.Default.GetHashCode(this.VolumeBeyondWhichToPlaceFinalTrade);
			hashCode = (hashCode * -1521134295) + EqualityComparer<decimal?>.Default.GetHashCode(this.ReferencePrice);
			return hashCode;
		}

		/// <inheritdoc/>
		public virtual bool Equals(WickCatcherFeedbackDTO other) => (object)this == other
																	|| (base.Equals(other)
																		&& EqualityComparer<decimal>.Default.Equals(
																		this.TotalVolumeLessReservedVolume, other.TotalVolumeLessReservedVolume)
																		&& EqualityComparer<decimal>.Default.Equals(this.VolumeBeyondWhichToPlaceFinalTrade,
																		other.VolumeBeyondWhichToPlaceFinalTrade) && EqualityComparer<decimal?>.Default.Equals(
																		this.ReferencePrice, other.ReferencePrice));

		/// <inheritdoc/>
		protected WickCatcherFeedbackDTO(WickCatcherFeedbackDTO original)
			: base(original)
		{
			// All three are value types, so once the base constructor has copied its part, the
			// clone shares nothing with the original.
			this.TotalVolumeLessReservedVolume = original.TotalVolumeLessReservedVolume;
			this.VolumeBeyondWhichToPlaceFinalTrade = original.VolumeBeyondWhichToPlaceFinalTrade;
			this.ReferencePrice = original.ReferencePrice;
		}
		#endregion
	}
}
