/*
 * Extends the execution-algo feedback with a time-sliced schedule: the total number of orders to
 * place, when the next order goes out and how large it is, and when the final one is due. Each
 * override first chains to the base record, then handles these four fields. So printing, hashing
 * and comparison cover the inherited fields plus these, and the copy constructor lets the base
 * copy its part before copying these. EqualityContract is overridden to report this type, so base
 * members that read it see the derived type.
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
	public record TimeSliceFeedbackDTO : ExecutionAlgoFeedbackDTO
	{
		#region Properties
		/// <inheritdoc/>
		protected override Type EqualityContract { get { return typeof(TimeSliceFeedbackDTO); } }


		/// <summary>
		/// The total number of times it will place an order
		/// </summary>
		[DisplayName("Total Number of Orders to Place")]
		public int TotalNumberOfOrdersToPlace { get; set; }



		/// <summary>
		/// When the next order will be placed (expressed in UTC)
		/// </summary>
		[DisplayName("Next Order Placement Time")]
		public DateTime? NextOrderPlacementTimeUTC { get; set; }



		/// <summary>
		/// The size of the order that will be placed next
		/// </summary>
		[DisplayName("Next Order Placement Size")]
		public decimal? NextOrderPlacementSize { get; set; }



		/// <summary>
		/// When the target completion time is (expressed in UTC)
		/// </summary>
		[DisplayName("Final Order Placement Time")]
		public DateTime? FinalOrderPlacementTimeUTC { get; set; }
		#endregion

		#region Constructors
		/// <summary>
		/// Creates an empty feedback
		/// </summary>
		public TimeSliceFeedbackDTO()
		{
		}
		#endregion

		#region Overridden Methods
		/// <inheritdoc/>
		public override string ToString()
		{
			// The type name is written here, and PrintMembers puts the inherited members before
			// the ones below, e.g. "TimeSliceFeedbackDTO { ..., TotalNumberOfOrdersToPlace = 4,
			// NextOrderPlacementTimeUTC = , ... }".
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("TimeSliceFeedbackDTO");
			stringBuilder.Append(" { ");
			if (this.PrintMembers(stringBuilder))
				stringBuilder.Append(' ');
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		/// <inheritdoc/>
		protected override bool PrintMembers(StringBuilder builder)
		{
			// The separator is added only when the base reports that it printed something, so no
			// leading comma appears if it printed nothing.
			if (base.PrintMembers(builder))
				builder.Append(", ");
			builder.Append("TotalNumberOfOrdersToPlace = "); builder.Append(this.TotalNumberOfOrdersToPlace.ToString());
			// A null nullable value prints as empty text. An unset next time and size therefore
			// show as "NextOrderPlacementTimeUTC = , NextOrderPlacementSize = ,".
			builder.Append(", NextOrderPlacementTimeUTC = "); builder.Append(this.NextOrderPlacementTimeUTC.ToString());
			builder.Append(", NextOrderPlacementSize = "); builder.Append(this.NextOrderPlacementSize.ToString());
			builder.Append(", FinalOrderPlacementTimeUTC = "); builder.Append(this.FinalOrderPlacementTimeUTC.ToString());
			return true;
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			// Starting from the base hash folds the inherited fields in first. Each field here is
			// then combined by multiply-and-add, and a null nullable field contributes 0.
			int hashCode = base.GetHashCode();
			hashCode = (hashCode * -1521134295) + EqualityComparer<int>.Default.GetHashCode(this.TotalNumberOfOrdersToPlace);
			hashCode = (hashCode * -1521134295) + EqualityComparer<DateTime?>.Default.GetHashCode(this.NextOrderPlacementTimeUTC);
			// Decimal hashing gives 2.5m and 2.50m the same hash, which matches Equals comparing
			// decimals by value.
			hashCode = (hashCode * -1521134295) + EqualityComparer<decimal?>.Default.GetHashCode(this.NextOrderPlacementSize);
			hashCode = (hashCode * -1521134295) + EqualityComparer<DateTime?>.Default.GetHashCode(this.FinalOrderPlacementTimeUTC);
			return hashCode;
		}

		/// <inheritdoc/>
		public virtual bool Equals(TimeSliceFeedbackDTO other) => (object)this == other
																  || (base.Equals(other)
																	  && EqualityComparer<int>.Default.Equals(this.TotalNumberOfOrdersToPlace,
																	 other.TotalNumberOfOrdersToPlace) && EqualityComparer<DateTime?>.Default.Equals(
																	 this.NextOrderPlacementTimeUTC, other.NextOrderPlacementTimeUTC) && EqualityComparer<decimal?>.Default.Equals(
																	 this.NextOrderPlacementSize, other.NextOrderPlacementSize) && EqualityComparer<DateTime?>.Default.Equals(
																	 this.FinalOrderPlacementTimeUTC, other.FinalOrderPlacementTimeUTC));

		/// <inheritdoc/>
		protected TimeSliceFeedbackDTO(TimeSliceFeedbackDTO original)
		   : base(original)
		{
			// The base constructor has already copied the inherited fields. These four are value
			// types, so the clone shares nothing with the original here.
			this.TotalNumberOfOrdersToPlace = original.TotalNumberOfOrdersToPlace;
			this.NextOrderPlacementTimeUTC = original.NextOrderPlacementTimeUTC;
			this.NextOrderPlacementSize = original.NextOrderPlacementSize;
			this.FinalOrderPlacementTimeUTC = original.FinalOrderPlacementTimeUTC;
		}
		#endregion
	}
}
