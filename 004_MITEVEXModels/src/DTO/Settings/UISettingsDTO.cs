/*
 * Holds a user's interface and trading-widget preferences as one mutable record, with a default
 * for most settings. Booleans without an initializer start false, the enum setting without one
 * starts at its zero value, and QuickTradeQuantities and PricingWidgetIncrement start null.
 * Nothing here checks ranges or how settings relate to each other.
 */
using MITEVEX.Models.Enums;
using MITEVEX.WebService.Models.Enums;

namespace MITEVEX.Models.DTO.Settings
{
	/// <summary>
	/// Record equality compares each property, but the lists and the dictionary compare by
	/// reference, so two copies with equal contents in separate lists are unequal.
	/// </summary>
	public record UISettingsDTO
	{
		public bool PrivacyMode { get; set; }
		public bool DarkTheme { get; set; } = true;
		public bool AcknowledgedOrdersOnCompletion { get; set; } = true;
		public QuantityInputOption QuantityInputView { get; set; }
		public bool QuickFillAddsToCurrentValue { get; set; } = true;

		/// <summary>
		/// Unlike ClosePositionsAlgoParams, this list and PricingWidgetIncrement have no
		/// initializer and stay null until assigned, so readers must handle null.
		/// </summary>
		public List<decimal> QuickTradeQuantities { get; set; }

		public List<decimal> PricingWidgetIncrement { get; set; }
		public bool PriceSelectorShowIncrmementButtons { get; set; } = true;
		public bool PricingWidgetShowSelectAndExecute { get; set; }
		/// <summary>
		/// Held as text rather than a number, with "30" as the default.
		/// </summary>
		public string TradingViewIncrement { get; set; } = "30";

		public decimal MaxSlippageForMarketOrders { get; set; } = 0.01m;

		public bool IsSimpleQuickTradingView { get; set; } = true;
		public bool FilterOnAccountOnDMA { get; set; }
		public bool FilterOnSymbolOnDMA { get; set; }
		public bool ShowArchivedAlgosInAlgoManager { get; set; }
		/// <summary>
		/// Each chase profile pairs an order book level with a minimum and maximum clip size. Every
		/// default pair keeps min below max, for example Passive 0.03 to 0.09, but no code enforces
		/// that.
		/// </summary>
		public decimal AdaptiveChasePassiveOrderbookLevel { get; set; } = 10;
		public decimal AdaptiveChasePassiveMinClipSize { get; set; } = 0.03m;
		public decimal AdaptiveChasePassiveMaxClipSize { get; set; } = 0.09m;
		public decimal AdaptiveChaseNeutralOrderbookLevel { get; set; } = 5;
		public decimal AdaptiveChaseNeutralMinClipSize { get; set; } = 0.05m;
		public decimal AdaptiveChaseNeutralMaxClipSize { get; set; } = 0.15m;
		public decimal AdaptiveChaseAggressiveOrderbookLevel { get; set; } = 1;
		public decimal AdaptiveChaseAggressiveMinClipSize { get; set; } = 0.07m;
		public decimal AdaptiveChaseAggressiveMaxClipSize { get; set; } = 0.2m;
		public decimal AdaptiveChaseCustomOrderbookLevel { get; set; } = 5;
		public decimal AdaptiveChaseCustomMinClipSize { get; set; } = .05m;
		public decimal AdaptiveChaseCustomMaxClipSize { get; set; } = .15m;
		public decimal LimitChaseMinClipSize { get; set; } = 0.05m;
		public decimal LimitChaseMaxClipSize { get; set; } = 0.15m;
		public decimal WickCatcherMinClipSize { get; set; } = 0.05m;
		public decimal WickCatcherMaxClipSize { get; set; } = 0.15m;

		/// <summary>
		/// Keyed by Guid and created empty through the [] collection expression, so lookups never
		/// start on null.
		/// </summary>
		public Dictionary<Guid, ClosePositionWithAlgoConfiguration> ClosePositionsAlgoParams { get; set; } = [];

		#region UI Confirmation and Notifications

		public bool ConfirmOrderPlacement { get; set; } = true;
		public bool ConfirmCloseAtMarket { get; set; } = true;
		public bool ConfirmQuickTrade { get; set; } = true;
		public bool ConfirmOrderCancellation { get; set; } = true;
		public bool ConfirmOrderAmendment { get; set; } = true;
		public bool ConfirmAutomationCreation { get; set; } = true;
		public bool ShowAlgoManagerOnAlgoCreation { get; set; } = true;
		/// <summary>
		/// Nothing limits this count; zero or negative values are accepted as set.
		/// </summary>
		public int MaxToastNotificationCount { get; set; } = 3;
		public ToastPosition ToastPosition { get; set; } = ToastPosition.BottomRight;
		public ToastScreen ToastScreen { get; set; } = ToastScreen.MainSandwichScreen;
		public bool ToastNotificationDoNotDisturb { get; set; }
		public bool ShowFillNotifications { get; set; } = true;
		public bool ShowConfirmationOnAppClose { get; set; } = true;
		public bool HotKeysEnabled { get; set; } = true;
		public bool SafeShutDown { get; set; } = true;

		public bool ShowAlgoOrdersOnOrdersTable { get; set; } = true;

		#endregion
	}
}
