/*
 * A mutable record that carries one bot's status feedback: its identifier, its online status, its
 * update time and a map of available balances per leg, keyed by Guid. The JsonDerivedType
 * attribute lets System.Text.Json write and read a SpreaderBotFeedbackDTO through this base type,
 * tagged with the discriminator "SpreaderBotFeedbackDTO". ToString, PrintMembers, GetHashCode,
 * Equals and the protected copy constructor each list the same four properties by hand. A property
 * added here must be added to all of them, or printing, hashing, comparison and with-expression
 * copies will ignore it.
 */
using MITEVEX.Models.DTO.Algo;
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Bots.Spreader;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.Interfaces.Algos.Bots;
using MITEVEX.Models.UtilitiesModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.DTO.Algo.Bots
{
	/// <inheritdoc/>
	[JsonDerivedType(typeof(SpreaderBotFeedbackDTO), typeDiscriminator: "SpreaderBotFeedbackDTO")]
	public record BotFeedbackDTO : IBotFeedback
	{
		#region Properties
		/// <inheritdoc/>
		protected virtual Type EqualityContract { get { return typeof(BotFeedbackDTO); } }



		/// <inheritdoc/>
		public Guid BotGuid { get; set; }



		/// <inheritdoc/>
		public OnlineStatus OnlineStatus { get; set; }



		/// <inheritdoc/>
		public DateTime UpdatedDateTimeUTC { get; set; }



		/// <inheritdoc/>
		public IDictionary<Guid, AvailableBalanceDTO> BotLegAvailableBalances { get; set; } = null!;
		#endregion

		#region Constructors
		/// <summary>
		/// Creates an empty feedback
		/// </summary>
		public BotFeedbackDTO()
		{
		}
		#endregion

		#region Overridden Methods

		/// <inheritdoc/>
		public override string ToString()
		{
			// Produces text such as "BotFeedbackDTO { BotGuid = ..., OnlineStatus = ..., ... }".
			// Because PrintMembers returns true, a space goes in before the closing brace.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("BotFeedbackDTO");
			stringBuilder.Append(" { ");
			if (this.PrintMembers(stringBuilder))
				stringBuilder.Append(' ');
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		/// <inheritdoc/>
		protected virtual bool PrintMembers(StringBuilder builder)
		{
			// When printing recurses through deeply nested objects, this throws
			// InsufficientExecutionStackException instead of overflowing the stack.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			builder.Append("BotGuid = "); builder.Append(this.BotGuid.ToString());
			builder.Append(", OnlineStatus = "); builder.Append(this.OnlineStatus.ToString());
			builder.Append(", UpdatedDateTimeUTC = "); builder.Append(this.UpdatedDateTimeUTC.ToString());
			// The dictionary goes through Append(object), so a null map adds nothing after the
			// label. A non-null map prints whatever its own ToString returns, not its entries.
			builder.Append(", BotLegAvailableBalances = "); builder.Append(this.BotLegAvailableBalances);
			return true;
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			// Seeding with EqualityContract keeps a base instance and a derived instance with the
			// same values from hashing alike. Each field then folds in by multiply-and-add.
			int hashCode = EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract);
			hashCode = (hashCode * -1521134295) + EqualityComparer<Guid>.Default.GetHashCode(this.BotGuid);
			hashCode = (hashCode * -1521134295) + EqualityComparer<OnlineStatus>.Default.GetHashCode(this.OnlineStatus);
			hashCode = (hashCode * -1521134295) + EqualityComparer<DateTime>.Default.GetHashCode(this.UpdatedDateTimeUTC);
			// The map is hashed by its own GetHashCode, which for a standard Dictionary is
			// reference identity. So two separate dictionaries with identical entries hash
			// differently, and null contributes 0.
			hashCode = (hashCode * -1521134295) + EqualityComparer<IDictionary<Guid, AvailableBalanceDTO>>.Default.GetHashCode(this.BotLegAvailableBalances);
			return hashCode;
		}

		/// <inheritdoc/>
		public virtual bool Equals(BotFeedbackDTO other) => (object)this == other
															|| ((object)other != null
																&& this.EqualityContract == other.EqualityContract
																&& EqualityComparer<Guid>.Default.Equals(this.BotGuid, other.BotGuid)
																&& EqualityComparer<OnlineStatus>.Default.Equals(this.OnlineStatus, other.OnlineStatus)
																&& EqualityComparer<DateTime>.Default.Equals(this.UpdatedDateTimeUTC, other.UpdatedDateTimeUTC)
																&& EqualityComparer<IDictionary<Guid, AvailableBalanceDTO>>.Default.Equals(this.BotLegAvailableBalances, other.BotLegAvailableBalances));

		/// <inheritdoc/>
		protected BotFeedbackDTO(BotFeedbackDTO original)
		{
			this.BotGuid = original.BotGuid;
			this.OnlineStatus = original.OnlineStatus;
			this.UpdatedDateTimeUTC = original.UpdatedDateTimeUTC;
			// Only the reference is copied, so a with-expression copy shares the same balances
			// dictionary as the original. Editing entries through one changes both.
			this.BotLegAvailableBalances = original.BotLegAvailableBalances;
		}
		#endregion
	}
}
