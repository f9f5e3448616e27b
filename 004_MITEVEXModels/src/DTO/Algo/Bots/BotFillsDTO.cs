using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Bots.Legs;
using MITEVEX.Models.EngineModels.Algos.Bots;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.DTO.Algo.Bots
{
	/// <summary>
	/// The fills of a bot at a point in time
	/// </summary>
	public record BotFillsDTO
	{
		#region Properties
		/// <inheritdoc/>
		protected virtual Type EqualityContract { get { return typeof(BotFillsDTO); } }



		/// <inheritdoc/>
		///<remarks>This is primarily used on the client side tp set this DTO on the parent algo client</remarks>
		public Guid BotGuid { get; set; }



		/// <summary>
		/// The date and time the fill was created
		/// </summary>
		public DateTime DateTimeUTC { get; set; }



		/// <summary>
		/// Fills for all the bot's Legs
		/// </summary>
		public List<BotLegFillsDTO> BotLegFills { get; set; } = new List<BotLegFillsDTO>();
		#endregion

		#region Constructors
		/// <summary>
		/// Creates an empty set of fills
		/// </summary>
		public BotFillsDTO()
		{
		}
		#endregion

		#region Overridden Methods

		/// <inheritdoc/>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("BotFillsDTO");
			stringBuilder.Append(" { ");
			if (this.PrintMembers(stringBuilder))
				stringBuilder.Append(' ');
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		/// <inheritdoc/>
		protected virtual bool PrintMembers(StringBuilder builder)
		{
			// Guards against deep recursion through nested ToString calls by throwing before the
			// stack runs out.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			builder.Append("BotGuid = "); builder.Append(this.BotGuid.ToString());
			builder.Append(", DateTimeUTC = "); builder.Append(this.DateTimeUTC.ToString());
			// List<T> prints its type name, so the individual leg fills never show in this text.
			builder.Append(", BotLegFills = "); builder.Append(this.BotLegFills);
			return true;
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			// The list is hashed and compared by reference. Two records holding different lists
			// with identical fills are unequal, and adding a fill does not change the hash.
			int hashCode = EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract);
			hashCode = (hashCode * -1521134295) + EqualityComparer<Guid>.Default.GetHashCode(this.BotGuid);
			hashCode = (hashCode * -1521134295) + EqualityComparer<DateTime>.Default.GetHashCode(this.DateTimeUTC);
			hashCode = (hashCode * -1521134295) + EqualityComparer<List<BotLegFillsDTO>>.Default.GetHashCode(this.BotLegFills);
			return hashCode;
		}

		/// <inheritdoc/>
		public virtual bool Equals(BotFillsDTO other) => (object)this == other
														 || ((object)other != null
															 && this.EqualityContract == other.EqualityContract
															 && EqualityComparer<Guid>.Default.Equals(this.BotGuid, other.BotGuid)
															 && EqualityComparer<DateTime>.Default.Equals(this.DateTimeUTC, other.DateTimeUTC)
															 && EqualityComparer<List<BotLegFillsDTO>>.Default.Equals(this.BotLegFills, other.BotLegFills));

		/// <inheritdoc/>
		protected BotFillsDTO(BotFillsDTO original)
		{
			// The clone shares the same list, so a fill added through the clone also appears in
			// the original.
			this.BotGuid = original.BotGuid;
			this.DateTimeUTC = original.DateTimeUTC;
			this.BotLegFills = original.BotLegFills;
		}
		#endregion
	}
}
