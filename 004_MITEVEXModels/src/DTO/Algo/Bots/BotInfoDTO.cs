/*
 * Holds a bot's standing data as a mutable record: identity, name, creation source, lifecycle
 * timestamps, state, stop reason, display state, the cap on feedback snapshots and two trade
 * flags. Value equality and hashing cover all fourteen properties, including InfoDateTimeUTC. So
 * two snapshots of the same bot taken at different moments compare unequal even when nothing else
 * changed. Printing, hashing, comparison and the copy constructor each list the properties in the
 * same order, so a new property has to be added in all four places.
 */
using MITEVEX.Models.DTO.Algo;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.Interfaces.Algos.Bots;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.DTO.Algo.Bots
{
	/// <summary>
	/// Container for an algos standing data
	/// </summary>
	/// <remarks>
	/// <para>
	/// You should not use a single BotInfo as the basis for creating your own new BotInfos!
	/// Instead, use:-
	/// <code>

	/// IBotInfo infoClone = await this._algoProxy.AlgoApiClient.GetBotInfoAsync(this.DtoFromConstructor);
	/// </code>
	/// The BotInfo could have been updated since when you received it, particularly StartedUTC and EndedUTC.
	/// If you use a Dto without the updated StartedUTC, the start datetime will change and so the algo will have a new hash and will
	/// start as a new algo instead
	/// </para>
	/// </remarks>
	public record BotInfoDTO : IBotInfo
	{
		#region Properties
		/// <inheritdoc/>
		protected virtual Type EqualityContract { get { return typeof(BotInfoDTO); } }



		/// <inheritdoc/>
		public DateTime InfoDateTimeUTC { get; set; }



		/// <inheritdoc/>
		public Guid BotGuid { get; set; }



		/// <inheritdoc/>
		public OrderCreationSource CreationSource { get; set; }



		/// <inheritdoc/>
		public BotName BotName { get; set; }



		/// <inheritdoc/>
		public DateTime ConstructedUTC { get; set; }



		/// <summary>
		/// Returns the date when the algo was first run (only set once)
		/// </summary>
		public DateTime? CreatedUTC { get; set; }



		/// <inheritdoc/>
		public DateTime? StartedUTC { get; set; }



		/// <inheritdoc/>
		public DateTime? EndedUTC { get; set; }



		/// <inheritdoc/>
		public BotState State { get; set; }



		/// <inheritdoc/>
		public BotStopReason BotStopReason { get; set; }



		/// <inheritdoc/>
		public BotDisplayState DisplayState { get; set; }



		/// <summary>
		/// The maximum number of feedback items to keep in memory
		/// </summary>
		public int MaxNumberOfItemsInFeedbackSnapshots { get; set; } = 2000;



		/// <inheritdoc/>
		public bool ThereWereManualTrades { get; set; }



		/// <inheritdoc/>
		public bool ThereWereRebalancingTrades { get; set; }
		#endregion

		#region Constructors
		/// <summary>
		/// Creates an empty bot info
		/// </summary>
		public BotInfoDTO()
		{
		}
		#endregion

		#region Overridden Members

		/// <inheritdoc/>
		public override string ToString()
		{
			// Wraps the member list in the type name and braces. PrintMembers returns true, so a
			// space is added before the closing brace.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("BotInfoDTO");
			stringBuilder.Append(" { ");
			if (this.PrintMembers(stringBuilder))
				stringBuilder.Append(' ');
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		/// <inheritdoc/>
		protected virtual bool PrintMembers(StringBuilder builder)
		{
			// If a member's ToString recurses too deeply, this throws
			// InsufficientExecutionStackException rather than letting the stack overflow.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			// Timestamps print through DateTime.ToString, which uses the current culture. This
			// text suits logs and display but is not a stable format to parse back.
			builder.Append("InfoDateTimeUTC = "); builder.Append(this.InfoDateTimeUTC.ToString());
			builder.Append(", BotGuid = "); builder.Append(this.BotGuid.ToString());
			builder.Append(", CreationSource = "); builder.Append(this.CreationSource.ToString());
			builder.Append(", BotName = "); builder.Append(this.BotName.ToString());
			builder.Append(", ConstructedUTC = "); builder.Append(this.ConstructedUTC.ToString());
			// A null nullable timestamp prints as an empty string, so a bot that has never run
			// shows "CreatedUTC = ,".
			builder.Append(", CreatedUTC = "); builder.Append(this.CreatedUTC.ToString());
			builder.Append(", StartedUTC = "); builder.Append(this.StartedUTC.ToString());
			builder.Append(", EndedUTC = "); builder.Append(this.EndedUTC.ToString());
			builder.Append(", State = "); builder.Append(this.State.ToString());
			builder.Append(", BotStopReason = "); builder.Append(this.BotStopReason.ToString());
			builder.Append(", DisplayState = "); builder.Append(this.DisplayState.ToString());
			// With the default value, this adds "MaxNumberOfItemsInFeedbackSnapshots = 2000".
			builder.Append(", MaxNumberOfItemsInFeedbackSnapshots = "); builder.Append(this.MaxNumberOfItemsInFeedbackSnapshots.ToString());
			builder.Append(", ThereWereManualTrades = "); builder.Append(this.ThereWereManualTrades.ToString());
			builder.Append(", ThereWereRebalancingTrades = "); builder.Append(this.ThereWereRebalancingTrades.ToString());
			return true;
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			// Seeding from EqualityContract separates this type from derived types that hold the
			// same values. Each later line multiplies the running hash by a fixed constant and
			// adds the next field's hash.
			int hashCode = EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract);
			hashCode = (hashCode * -1521134295) + EqualityComparer<DateTime>.Default.GetHashCode(this.InfoDateTimeUTC);
			hashCode = (hashCode * -1521134295) + EqualityComparer<Guid>.Default.GetHashCode(this.BotGuid);
			hashCode = (hashCode * -1521134295) + EqualityComparer<OrderCreationSource>.Default.GetHashCode(this.CreationSource);
			hashCode = (hashCode * -1521134295) + EqualityComparer<BotName>.Default.GetHashCode(this.BotName);
			hashCode = (hashCode * -1521134295) + EqualityComparer<DateTime>.Default.GetHashCode(this.ConstructedUTC);
			// A null nullable date hashes to 0, so a bot with no CreatedUTC, StartedUTC or
			// EndedUTC still hashes the same way every time.
			hashCode = (hashCode * -1521134295) + EqualityComparer<DateTime?>.Default.GetHashCode(this.CreatedUTC);
			hashCode = (hashCode * -1521134295) + EqualityComparer<DateTime?>.Default.GetHashCode(this.StartedUTC);
			hashCode = (hashCode * -1521134295) + EqualityComparer<DateTime?>.Default.GetHashCode(this.EndedUTC);
			hashCode = (hashCode * -1521134295) + EqualityComparer<BotState>.Default.GetHashCode(this.State);
			hashCode = (hashCode * -1521134295) + EqualityComparer<BotStopReason>.Default.GetHashCode(this.BotStopReason);
			hashCode = (hashCode * -1521134295) + EqualityComparer<BotDisplayState>.Default.GetHashCode(this.DisplayState);
			hashCode = (hashCode * -1521134295) + EqualityComparer<int>.Default.GetHashCode(this.MaxNumberOfItemsInFeedbackSnapshots);
			// Both trade flags take part in equality, so setting either one makes an otherwise
			// identical info unequal to its earlier snapshot.
			hashCode = (hashCode * -1521134295) + EqualityComparer<bool>.Default.GetHashCode(this.ThereWereManualTrades);
			hashCode = (hashCode * -1521134295) + EqualityComparer<bool>.Default.GetHashCode(this.ThereWereRebalancingTrades);
			return hashCode;
		}

		/// <inheritdoc/>
		public virtual bool Equals(BotInfoDTO other) => (object)this == other
														|| ((object)other != null
															&& this.EqualityContract == other.EqualityContract
															&& EqualityComparer<DateTime>.Default.Equals(this.InfoDateTimeUTC, other.InfoDateTimeUTC)
															&& EqualityComparer<Guid>.Default.Equals(this.BotGuid, other.BotGuid)
															&& EqualityComparer<OrderCreationSource>.Default.Equals(this.CreationSource, other.CreationSource)
															&& EqualityComparer<BotName>.Default.Equals(this.BotName, other.BotName)
															&& EqualityComparer<DateTime>.Default.Equals(this.ConstructedUTC, other.ConstructedUTC)
															&& EqualityComparer<DateTime?>.Default.Equals(this.CreatedUTC, other.CreatedUTC)
															&& EqualityComparer<DateTime?>.Default.Equals(this.StartedUTC, other.StartedUTC)
															&& EqualityComparer<DateTime?>.Default.Equals(this.EndedUTC, other.EndedUTC)
															&& EqualityComparer<BotState>.Default.Equals(this.State, other.State)
															&& EqualityComparer<BotStopReason>.Default.Equals(this.BotStopReason, other.BotStopReason)
															&& EqualityComparer<BotDisplayState>.Default.Equals(this.DisplayState, other.DisplayState)
															&& EqualityComparer<int>.Default.Equals(this.MaxNumberOfItemsInFeedbackSnapshots, other.MaxNumberOfItemsInFeedbackSnapshots)
															&& EqualityComparer<bool>.Default.Equals(this.ThereWereManualTrades, other.ThereWereManualTrades)
															&& EqualityComparer<bool>.Default.Equals(this.ThereWereRebalancingTrades, other.ThereWereRebalancingTrades));

		/// <inheritdoc/>
		protected BotInfoDTO(BotInfoDTO original)
		{
			// This constructor backs with-expressions such as info with { State = ... }, where
			// each property is carried over from the source before the named changes apply.
			this.InfoDateTimeUTC = original.InfoDateTimeUTC;
			this.BotGuid = original.BotGuid;
			this.CreationSource = original.CreationSource;
			this.BotName = original.BotName;
			this.ConstructedUTC = original.ConstructedUTC;
			this.CreatedUTC = original.CreatedUTC;
			// A clone keeps its source's StartedUTC. Cloning an out-of-date instance therefore
			// carries the old start time forward.
			this.StartedUTC = original.StartedUTC;
			this.EndedUTC = original.EndedUTC;
			this.State = original.State;
			this.BotStopReason = original.BotStopReason;
			this.DisplayState = original.DisplayState;
			this.MaxNumberOfItemsInFeedbackSnapshots = original.MaxNumberOfItemsInFeedbackSnapshots;
			this.ThereWereManualTrades = original.ThereWereManualTrades;
			// Keep this list in step with Equals and GetHashCode. A property left out here is not
			// carried into with-expression copies.
			this.ThereWereRebalancingTrades = original.ThereWereRebalancingTrades;
		}
		#endregion
	}
}
