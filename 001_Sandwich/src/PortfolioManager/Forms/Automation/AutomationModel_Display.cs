/*
 * Holds the display-side wrappers for automations: a sparkline data point, an action button whose
 * text and colour follow its state value, a styled display cell, and wrappers that pair action,
 * notification and condition models with their optional workers. The wrappers turn those models
 * into text for grids and messages. The action wrapper looks up the account and instrument through
 * SandwichManager.Instance, builds a trade action and shows that action's text. Condition text
 * shows time conditions in local time and price conditions as symbol, operator, target and quote
 * currency. Each worker constructor first chains to the model constructor, so Model is set from
 * the worker's model before Worker is assigned.
 */
using MITEVEX.Engine.Automations;
using System;
using System.Drawing;
using System.Linq;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    /// <summary>
    /// A single sparkline point. Both values are set only by the constructor, and Distance may be
    /// null.
    /// </summary>
    public class AutomationSparklineSnapshot
    {
        public AutomationSparklineSnapshot(DateTime dateTime, decimal? distance)
        {
            SnapShotTime = dateTime;
            Distance = distance;
        }

        public decimal? Distance { get; private set; }
        public DateTime SnapShotTime { get; private set; }
    }
    public class AutomationActionButton
    {
        /// <summary>
        /// Starts at the enum's default (zero) value while Text is still "" and Color is
        /// DGV_ForeColor. Setting Value to that same default first is treated as no change, so Text
        /// stays empty.
        /// </summary>
        AutomationActionButtonValue _value;
        public AutomationActionButtonValue Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Goes through Update, so assigning the current value again does nothing; the bool
                // result of Update is discarded here.
                Update(value);
            }
        }
        /// <summary>
        /// Returns true only when the value actually changed. Only then are Text and Color
        /// recomputed from the new value.
        /// </summary>
        public bool Update(AutomationActionButtonValue value)
        {
            if (_value == value) return false;
            _value = value;
            Text = this.UpdateText(value);
            Color = this.UpdateColor(value);
            return true;
        }
        string UpdateText(AutomationActionButtonValue value)
        {
            switch (value)
            {
                case AutomationActionButtonValue.None: return "None";
                // The "\r\n" splits the caption over two lines on the button.
                case AutomationActionButtonValue.LoadAccounts: return "Load\r\nAccount(s)";
                case AutomationActionButtonValue.Loading: return "Loading...";
                case AutomationActionButtonValue.RunActions: return "Run\r\nActions";
                // Error, Delete, Enable, Disable and any other unlisted value show the enum member
                // name, so Disable shows "Disable".
                case AutomationActionButtonValue.Error:
                case AutomationActionButtonValue.Delete:
                case AutomationActionButtonValue.Enable:
                case AutomationActionButtonValue.Disable:
                default: return value.ToString();
            }
        }

        Color UpdateColor(AutomationActionButtonValue value)
        {
            switch (value)
            {
                case AutomationActionButtonValue.Error: return Theming.ThemeColors.LBL_ErrorText;
                case AutomationActionButtonValue.LoadAccounts: return Theming.ThemeColors.LoadingBlue;
                case AutomationActionButtonValue.Loading: return Theming.ThemeColors.LoadingBlue;
                case AutomationActionButtonValue.Delete: return Theming.ThemeColors.DisabledGray;
                case AutomationActionButtonValue.Resume:
                case AutomationActionButtonValue.Enable:
                case AutomationActionButtonValue.RunActions: return Theming.ThemeColors.LBL_ActiveLinkColor;
                case AutomationActionButtonValue.Disable: return Theming.ThemeColors.WarningOrange;
                // None and every value without its own case, for example one added to the enum
                // later, come out as Magenta.
                case AutomationActionButtonValue.None: 
                default: return Color.Magenta;
            }
        }

        public override string ToString()
        {
            return Text;
        }
        public string Text { get; private set; } = "";
        /// <summary>
        /// Text and Color keep these initial values until the first Update that sees a changed
        /// value.
        /// </summary>
        public Color Color { get; private set; } = Theming.ThemeColors.DGV_ForeColor;
    }
    public class AutomationDisplayItem
    {
        public Color HeaderTextColor { get; set; } = Theming.ThemeColors.DGV_ForeColorCurrency;
        /// <summary>
        /// Every instance creates its own Font objects. Equals compares fonts by reference, so two
        /// items that each kept these default fonts do not compare equal.
        /// </summary>
        public Font HeaderFont { get; set; } = new Font("Segoe UI", 8);
        public Color MainTextColor { get; set; } = Theming.ThemeColors.DGV_ForeColor;
        public Font MainFont { get; set; } = new Font("Segoe UI", 9);
        public string ToolTipText { get; set; } = "";
        public AutomationDisplayItem() { }
        public AutomationDisplayItem(string headerText, string mainText, bool hasImage)
        {
            HeaderText = headerText;
            MainText = mainText;
            HasImage = hasImage;
        }
        public string HeaderText { get; set; }
        public string MainText { get; set; }
        public Image Image { get; set; }
        /// <summary>
        /// Only the three-argument constructor sets this flag, and it is independent of whether
        /// Image is actually assigned.
        /// </summary>
        public bool HasImage { get; private set; }

        /// <summary>
        /// Compares texts by value and colours with Color equality, but compares fonts and images
        /// by reference; HasImage is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var display = obj as AutomationDisplayItem;
            if (display == null) return false;
            if (this.HeaderText != display.HeaderText) return false;
            if (this.HeaderTextColor != display.HeaderTextColor) return false;
            if (this.HeaderFont != display.HeaderFont) return false;
            if (this.MainText != display.MainText) return false;
            if (this.MainTextColor != display.MainTextColor) return false;
            if (this.MainFont != display.MainFont) return false;
            if (this.ToolTipText != display.ToolTipText) return false;
            if (this.Image != display.Image) return false;
            return true;
        }
        public override string ToString()
        {
            // A non-empty tooltip takes precedence over the main text.
            if (!string.IsNullOrEmpty(ToolTipText)) return ToolTipText;
            return MainText;
        }
    }
    public class AutomationAction_Display
    {
        public ActionModel Model { get; private set; }
        public IActionWorker Worker { get; private set; }
        public TradeDMA.Tickets.TradeAction TradeAction { get; private set; }

        public AutomationAction_Display(ActionModel model)
        {
            this.Model = model;

            // The "is" tests also match subclasses of these two model types.
            if (model is StartAlgoActionModel)
            {
                StartAlgoActionModel startAlgoActionModel = model as StartAlgoActionModel;
                // When the algo parameters already carry both an account and an instrument, they
                // are used directly and no lookup is done.
                if (startAlgoActionModel.AlgoParameters.Account != null && startAlgoActionModel.AlgoParameters.AccountInstrument != null)
                {
                    this.TradeAction = new TradeDMA.Tickets.AlgoTradeAction(startAlgoActionModel.ExecutionAlgoName, startAlgoActionModel.AlgoParameters);
                    return;
                }
                // Otherwise the account is found by the model account's UniqueId. If no account
                // matches, the instrument lookup also yields null, and both nulls are passed into
                // the trade action.
                var account = TryGetAccountFromAccountGuid(startAlgoActionModel.Account.UniqueId);
                var swInstrument = GetSWInstrumentFromAcccountBob(account, startAlgoActionModel.SymbolSW);
                this.TradeAction = new TradeDMA.Tickets.AlgoTradeAction(startAlgoActionModel.ExecutionAlgoName, startAlgoActionModel.AlgoParameters, account, swInstrument);
            }
            else if (model is PlaceOrderActionModel)
            {
                PlaceOrderActionModel placeOrderActionModel = model as PlaceOrderActionModel;
                var account = TryGetAccountFromAccountGuid(placeOrderActionModel.Account.UniqueId);
                var swInstrument = GetSWInstrumentFromAcccountBob(account, placeOrderActionModel.SymbolSW);
                this.TradeAction = new TradeDMA.Tickets.PlaceOrderTradeAction(account, swInstrument, placeOrderActionModel.PlaceOrder);
            }
            else throw new NotImplementedException("Only start algo and place order models are currently supported. Dev's investigate");
        }

        /// <summary>
        /// The chained constructor builds Model and TradeAction from worker.ActionModel before
        /// Worker is set.
        /// </summary>
        public AutomationAction_Display(IActionWorker worker) : this(worker.ActionModel)
        {
            this.Worker = worker;
        }

        public override string ToString()
        {
            // Falls back to the type name when no trade action exists.
            if (this.TradeAction == null) return base.ToString();
            return TradeAction.ToString();
        }



        private MITEVEX.Engine.Exchanges.SandwichManager_Account TryGetAccountFromAccountGuid(string accountGuid)
        {
            // Matches on the exact UniqueId string and returns the first match, or the default
            // value when none matches.
            return MITEVEX.Engine.Exchanges.SandwichManager.Instance.GetAccounts().FirstOrDefault(x => x.Key.UniqueId == accountGuid);
        }
        /// <summary>
        /// Each missing link (account, its exchange, or that exchange's Bob) returns null instead
        /// of throwing, as does an unknown symbol.
        /// </summary>
        private MITEVEX.Engine.Exchanges.SWInstrument GetSWInstrumentFromAcccountBob(MITEVEX.Engine.Exchanges.SandwichManager_Account account, string symbolSW)
        {
            if (account == null) return null;
            if (account.SWExchange == null) return null;
            if (account.SWExchange.Bob == null) return null;
            if (!account.SWExchange.Bob.TryGetSWInstrument(symbolSW, out var swInstrument)) return null;
            return swInstrument;

        }
    }
    public class NotificationModel_Display
    {
        public NotificationModel Model { get; private set; }
        public BaseNotificationWorker Worker { get; private set; }
        public NotificationModel_Display(NotificationModel model)
        {
            this.Model = model;
        }

        public NotificationModel_Display(BaseNotificationWorker worker) : this(worker.NotificationModel)
        {
            this.Worker = worker;
        }

        public override string ToString()
        {
            return GetNotificationTypeString();
        }

        /// <summary>
        /// The four known types map to short labels; any other type shows its enum name.
        /// </summary>
        string GetNotificationTypeString()
        {
            switch (Model.NotificationModelType)
            {
                case NotificationModelType.Telegram: return "Telegram";
                case NotificationModelType.WebhookPost: return "Webhook";
                case NotificationModelType.Toast: return "Toast";
                case NotificationModelType.Email: return "Email";
                default: return Model.NotificationModelType.ToString();
            }
        }
    }

    public class AutomationCondition_Display
    {

        public ConditionModel Model { get; private set; }
        public IConditionWorker Worker { get; private set; }
        public AutomationCondition_Display(ConditionModel model)
        {
            this.Model = model;
        }
        public AutomationCondition_Display(IConditionWorker worker) : this(worker.ConditionModel)
        {
            this.Worker = worker;
        }

        /// <summary>
        /// Above maps to "≥" and Below to "≤"; any other operator also maps to "≥".
        /// </summary>
        public static string TranslateOperator(PriceBasedConditionOperators priceOperator)
        {
            switch (priceOperator)
            {
                case PriceBasedConditionOperators.Above: return "≥";
                case PriceBasedConditionOperators.Below: return "≤";
                default: return "≥";
            }
        }
        /// <summary>
        /// gets a nice short version of the model, for interplay eg telegram
        /// </summary>
        public static string GetShortMessage(ConditionModel triggerModel)
        {
            if (triggerModel is TimeBasedConditionModel)
            {

                var timeTriggerModel = triggerModel as TimeBasedConditionModel;
                // The stored UTC time is converted to the machine's local time and printed as
                // HH:mm followed by dd/MM/yyyy.
                var localTime = timeTriggerModel.ConditionTimeUtc.ToLocalTime();
                return $"{localTime:HH:mm} on {localTime:dd/MM/yyyy}";
            }
            else if (triggerModel is PriceOverTimeBasedConditionModelBase)
            {
                var price = triggerModel as PriceOverTimeBasedConditionModelBase;
                // A null instrument gives "unknown" for both the symbol and the currency instead
                // of throwing.
                var symbol = price.Instrument?.SymbolExchange ?? "unknown";
                var criteria = TranslateOperator(price.PriceBasedConditionOperator);
                var niceNumber = MITEVEX.Engine.Utilities.NumberUtils.ToNiceNumber(price.TargetPrice);
                var currency = price.Instrument?.QuoteCurrency ?? "unknown";
                return $"{symbol} {criteria} {niceNumber} {currency}";

            }
            else
            {
                return "unknown";
            }
        }

        public string ShortMessage()
        {
            return GetShortMessage(Model);
        }


        public string GetTelegramMessage()
        {
            var exchangeNamePrefix = "";
            // Only price conditions get a "SYMBOL on EXCHANGE " prefix. With a null instrument
            // both parts are empty, which leaves " on  ".
            if (Model is PriceOverTimeBasedConditionModelBase priceOverTimeBased)
            {
                exchangeNamePrefix = $"{priceOverTimeBased.Instrument?.SymbolExchange} on {priceOverTimeBased.Instrument?.ExchangeName} ";
            };
            // Interpolating this uses ToString, so the message carries the long form, not
            // ShortMessage.
            return $"{exchangeNamePrefix}{this}";
        }

        public override string ToString()
        {
            if (Model is TimeBasedConditionModel timeTriggerModel)
            {
                var localTime = timeTriggerModel.ConditionTimeUtc.ToLocalTime();
                return $"Time is greater than {localTime:HH:mm} on {localTime:dd/MM/yyyy}";
            }
            else if (Model is PriceOverTimeBasedConditionModelBase priceTirggerModel)
            {
                // Stays "unknown" for any price condition that is neither last-price nor BBO
                // based.
                string type = "unknown";
                if (Model is LastPriceBasedConditionModel)
                {
                    type = "Last Price";
                }
                else if (Model is BBOBasedConditionModel bboConditionModel)
                {
                    // The BBOSide enum name is split at its capital letters to form a readable
                    // label.
                    type = Sandwich.Forms.Utils.SeparateStringOnCapitalLetters($"{bboConditionModel.BBOSide}");
                }
                var criteria = TranslateOperator(priceTirggerModel.PriceBasedConditionOperator);
                // The decimal count taken from the target drives an N format. For example, with 2
                // decimals a target of 1234.5 prints as 1,234.50 under an English culture;
                // separators follow the current culture.
                var decimals = MITEVEX.Engine.Utilities.NumberUtils.GetDecimals(priceTirggerModel.TargetPrice);
                var niceNumber = priceTirggerModel.TargetPrice.ToString($"N{decimals}");
                var currency = priceTirggerModel.Instrument?.QuoteCurrency ?? "unknown";
                return $"{type} {criteria} {niceNumber} {currency}";

            }
            else
            {
                // Any other condition model shows its full CLR type name.
                return $"{Model.GetType()}";
            }
        }
    }
}
