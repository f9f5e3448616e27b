/*
 * Adapts automation models for display in the UI. Condition, action and notification models, or
 * the workers that carry them, are wrapped so they render as readable strings. A button state maps
 * an enum value to a label and a colour, and a sortable item holds the text and styling of one
 * display cell. A static helper converts quantities between an instrument's default quantity
 * currency and the user's base currency through the shared currency converter. The same helper
 * sums order volumes per side, and zips and emails an automation's log files. Each display wrapper
 * built from a worker passes the worker's model to the model constructor first and then keeps the
 * worker as well.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Automations.Actions;
using MITEVEX.Engine.Automations.Conditions;
using MITEVEX.Engine.Automations.Notifications;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.UIModels;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Utilities.FilePathService;
using MITEVEX.Core.Utilities;

namespace Sandwich.PortfolioManager.Forms.Automation;

/// <summary>
/// Holds one point of a sparkline: a time and a nullable distance, both fixed at construction
/// because the setters are private.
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

/// <summary>
/// Label and colour state for an action button. Text and Color are only ever derived from the value
/// in Update, so they can never disagree with Value.
/// </summary>
public class AutomationActionButton
{
    /// <summary>
    /// Starts as the enum's default value, so setting that same value first leaves Text empty and
    /// Color at its initial theme colour.
    /// </summary>
    private AutomationActionButtonValue _value;

    public AutomationActionButtonValue Value
    {
        get => _value;
        set => Update(value);
    }

    /// <summary>
    /// Returns false and changes nothing when the value is unchanged, which lets callers skip
    /// repainting. Otherwise it stores the value and recomputes Text and Color together.
    /// </summary>
    public bool Update(AutomationActionButtonValue value)
    {
        if (_value == value)
            return false;

        _value = value;

        Text = UpdateText(value);
        Color = UpdateColor(value);
        
        return true;
    }

    /// <summary>
    /// The labels with CRLF break onto two lines. Any value not listed here falls back to its enum
    /// name, so Error, Enable and Disable show as those names.
    /// </summary>
    private string UpdateText(AutomationActionButtonValue value)
    {
        switch (value)
        {
            case AutomationActionButtonValue.None:
                return "None";
            case AutomationActionButtonValue.LoadAccounts:
                return "Load\r\nAccount(s)";
            case AutomationActionButtonValue.Loading:
                return "Loading...";
            case AutomationActionButtonValue.RunActions:
                return "Run\r\nActions";
            default:
                return value.ToString();
        }
    }

    /// <summary>
    /// Any value without a case here, None included, gets Magenta.
    /// </summary>
    private Color UpdateColor(AutomationActionButtonValue value)
    {
        switch (value)
        {
            case AutomationActionButtonValue.Error:
                return ThemeColors.LBL_ErrorText;
            case AutomationActionButtonValue.LoadAccounts:
            case AutomationActionButtonValue.Loading:
                return ThemeColors.LoadingBlue;
            case AutomationActionButtonValue.Enable:
                return ThemeColors.DisabledGray;
            case AutomationActionButtonValue.Disable:
            case AutomationActionButtonValue.RunActions:
                return ThemeColors.LBL_ActiveLinkColor;
            default:
                return Color.Magenta;
        }
    }

    /// <summary>
    /// Returns Text, so any control that displays objects through ToString shows the button label.
    /// </summary>
    public override string ToString()
    {
        return Text;
    }
    public string Text { get; private set; } = "";
    public Color Color { get; private set; } = ThemeColors.DGV_ForeColor;
}

/// <summary>
/// One cell of text, with an optional header, colours, fonts, tooltip and image. Items order by
/// MainText alone, while Equals compares every displayed property except HasImage.
/// </summary>
public class AutomationDisplayItem : IComparable<AutomationDisplayItem>, IComparable
{
    public AutomationDisplayItem()
    {
    }

    public AutomationDisplayItem(string headerText, string mainText,  bool hasImage)
    {
        HeaderText = headerText;
        MainText = mainText;
        HasImage = hasImage;
    }

    public string HeaderText { get; set; }
    public Color HeaderTextColor { get; set; } = ThemeColors.GrayDMASubHeading;
    /// <summary>
    /// Each instance creates its own Font objects. Equals compares fonts with !=, which checks
    /// references, so two items built separately are unequal unless the same Font instances are
    /// assigned to both.
    /// </summary>
    public Font? HeaderFont { get; set; } = new Font("Segoe UI", 8);
    public string MainText { get; set; }
    public Color MainTextColor { get; set; } = ThemeColors.DGV_ForeColor;
    public Font? MainFont { get; set; } = new Font("Segoe UI", 9);
    public string ToolTipText { get; set; } = "";
    public Image? Image { get; set; }
    /// <summary>
    /// Set only by the three-argument constructor, so it stays false for items made with the
    /// parameterless one.
    /// </summary>
    public bool HasImage { get; private set; }

    /// <summary>
    /// Field-by-field comparison. Strings compare by value, while Font and Image compare by
    /// reference, so an identical but separately loaded image counts as different.
    /// </summary>
    public override bool Equals(object? obj)
    {
        var objCast = obj as AutomationDisplayItem;
        if (objCast == null)
            return false;

        if (HeaderText != objCast.HeaderText)
            return false;
        if (HeaderTextColor != objCast.HeaderTextColor)
            return false;
        if (HeaderFont != objCast.HeaderFont)
            return false;

        if (MainText != objCast.MainText)
            return false;
        if (MainTextColor != objCast.MainTextColor)
            return false;
        if (MainFont != objCast.MainFont)
            return false;

        if (ToolTipText != objCast.ToolTipText)
            return false;
        if (Image != objCast.Image)
            return false;
        
        return true;
    }

    /// <summary>
    /// Prefers the tooltip text and falls back to MainText when the tooltip is null or empty.
    /// </summary>
    public override string ToString()
    {
        if (!string.IsNullOrEmpty(ToolTipText))
            return ToolTipText;

        return MainText;
    }

    /// <summary>
    /// A null other sorts before this item. The ordinal comparison uses character codes, so "Zeta"
    /// sorts before "alpha" because uppercase letters have lower codes.
    /// </summary>
    public int CompareTo(AutomationDisplayItem other)
    {
        if (other == null)
            return 1;

        return string.Compare(MainText, other.MainText, StringComparison.Ordinal);
    }

    /// <summary>
    /// The non-generic path throws for any other type, and also for null, because null does not
    /// match the type pattern.
    /// </summary>
    int IComparable.CompareTo(object? obj)
    {
        if (obj is AutomationDisplayItem item)
            return CompareTo(item);

        throw new ArgumentException("Object is not an AutomationDisplayItem");
    }

    /// <summary>
    /// A null left operand is never greater than anything.
    /// </summary>
    public static bool operator >(AutomationDisplayItem left, AutomationDisplayItem right)
    {
        if (left == null)
            return false;

        return left.CompareTo(right) > 0;
    }

    /// <summary>
    /// A null left operand is less than any non-null right operand, so null sorts first, matching
    /// CompareTo.
    /// </summary>
    public static bool operator <(AutomationDisplayItem left, AutomationDisplayItem right)
    {
        if (left == null)
            return right != null!;

        return left.CompareTo(right) < 0;
    }
}

/// <summary>
/// Wraps a condition model for display, optionally together with the worker that evaluates it.
/// </summary>
public class AutomationCondition_Display
{
    public ConditionModelBase ModelBase { get; private set; }
    public IConditionWorker? Worker { get; private set; }

    public AutomationCondition_Display(ConditionModelBase modelBase)
    {
        ModelBase = modelBase;
    }

    public AutomationCondition_Display(IConditionWorker worker) : this(worker.ConditionModelBase)
    {
        Worker = worker;
    }

    /// <summary>
    /// For price conditions, prefixes the instrument's symbol and exchange name before the
    /// condition text. All other conditions give just the ToString text.
    /// </summary>
    public string GetTelegramMessage()
    {
        var instrumentName = "";

        if (ModelBase is PriceOverTimeBasedConditionModel priceOverTimeBasedConditionModel)
        {
            var instrument = priceOverTimeBasedConditionModel.Instrument;
            instrumentName = $"{instrument?.SymbolExchange} on {instrument?.ExchangeName} ";
        }

        return $"{instrumentName}{this}";
    }

    public override string ToString()
    {
        if (ModelBase is TimeBasedConditionModel)
        {
            var timeBasedConditionModel = ModelBase as TimeBasedConditionModel;
            // The condition time is stored in UTC and shown in local time, as hours and minutes
            // followed by day/month/year.
            var conditionTimeLocal = timeBasedConditionModel.Parameters.ConditionTimeUtc.ToLocalTime();
            return $"Time is greater than {conditionTimeLocal:HH:mm} on {conditionTimeLocal:dd/MM/yyyy}";
        }
        else if (ModelBase is PriceOverTimeBasedConditionModel)
        {
            var priceOverTimeBasedConditionModel = ModelBase as PriceOverTimeBasedConditionModel;

            // Stays "unknown" for a price condition that is neither a last-price nor a BBO
            // condition.
            var targetType = "unknown";
            if (ModelBase is LastPriceBasedConditionModel)
                targetType = "Last Price";
            else if (ModelBase is BBOBasedConditionModel bboBasedConditionModel)
                targetType = bboBasedConditionModel.BBOPriceParameters.BBOSide.SeparateOnCapitalLetters();

            var operatorString = priceOverTimeBasedConditionModel.Parameters.PriceBasedConditionOperator.TranslateOperator();
            // The target price is formatted with the "N" specifier, which adds group separators,
            // using the decimal count that GetDecimals reports for that price.
            var decimalPlaces = NumberUtils.GetDecimals(priceOverTimeBasedConditionModel.Parameters.TargetPrice);
            var price = priceOverTimeBasedConditionModel.Parameters.TargetPrice.ToString($"N{decimalPlaces}");
            var quoteCurrency = priceOverTimeBasedConditionModel.Instrument?.QuoteCurrency ?? "unknown";

            return $"{targetType} {operatorString} {price} {quoteCurrency}";
        }
        else
        {
            // Conditions that are neither time nor price based show their full type name.
            return $"{ModelBase.GetType()}";
        }
    }
}

/// <summary>
/// Wraps an action model and turns it into a TradeAction, whose display string is used as the
/// action's text. Only start-algo and place-order models are accepted.
/// </summary>
public class AutomationAction_Display
{
    public ActionModelBase Model { get; private set; }
    public IActionWorker? Worker { get; private set; }
    public TradeAction TradeAction { get; private set; }

    public AutomationAction_Display(ActionModelBase model)
    {
        Model = model;

        if (model is StartAlgoActionModel startAlgoActionModel)
        {
            // When the algo parameters already carry an account instrument, they are used as they
            // are, without looking the account up.
            if (startAlgoActionModel.Parameters.AlgoParameters.AccountInstrument != null)
            {
                TradeAction =  new AlgoTradeAction(startAlgoActionModel.Parameters.ExecutionAlgoName, startAlgoActionModel.Parameters.AlgoParameters);
                return;
            }

            // Otherwise the account is looked up among the loaded exchanges, and the instrument by
            // symbol on that account. Either may come back null, and the trade action is built
            // anyway.
            var account = TryGetAccountFromAccountGuid(startAlgoActionModel.Parameters.Account.UniqueId);
            var accountInstrument = GetAccountInstrumentFromAcccount(account, startAlgoActionModel.Parameters.AlgoParameters.SymbolSW);
            TradeAction = new AlgoTradeAction(startAlgoActionModel.Parameters.ExecutionAlgoName, startAlgoActionModel.Parameters.AlgoParameters, account, accountInstrument);
            return;
        }

        if (model is PlaceOrderActionModel placeOrderActionModel)
        {
            // The place-order branch always resolves the account instrument this way. It passes
            // the model's own Account object, not the looked-up exchange.
            var account = TryGetAccountFromAccountGuid(placeOrderActionModel.Parameters.Account.UniqueId);
            var accountInstrument =  GetAccountInstrumentFromAcccount(account, placeOrderActionModel.Parameters.PlaceOrder.SymbolSW);
            TradeAction = new PlaceOrderTradeAction(placeOrderActionModel.Parameters.Account, accountInstrument, placeOrderActionModel.Parameters.PlaceOrder);
            return; 
        }

        // Any other action model type throws here, and so does the worker constructor, because it
        // chains to this one.
        throw new NotImplementedException("Only start algo and place order models are currently supported. Dev's investigate");
    }

    public AutomationAction_Display(IActionWorker worker) : this(worker.ActionModel)
    {
        Worker = worker;
    }

    public override string ToString()
    {
        // Falls back to object's ToString, the type name, when no trade action was set.
        if (TradeAction == null)
        {
            return base.ToString();
        }
        return TradeAction.ToDisplayString();
    }

    /// <summary>
    /// Searches only the exchanges loaded now, so it returns null when the account's UniqueId is
    /// not among them.
    /// </summary>
    private ISWExchange? TryGetAccountFromAccountGuid(string accountGuid)
    {
        return WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().FirstOrDefault(x => x.SWExchangeInfo.KeyDTO.UniqueId == accountGuid);
    }

    /// <summary>
    /// Returns null when the account is null or has no instrument for the symbol.
    /// </summary>
    private AccountInstrumentDTO? GetAccountInstrumentFromAcccount(ISWExchange? account, string symbolSW)
    {
        if (account == null)
            return null;

        if (!account.TryGetAccountInstrument(symbolSW, out var accountInstrument))
            return null;

        return accountInstrument;
    }
}

/// <summary>
/// Wraps a notification model, and optionally its worker, so that it displays as its notification
/// type.
/// </summary>
public class NotificationModel_Display
{
    public NotificationModelBase Model { get; private set; }
    public BaseNotificationWorker? Worker { get; private set; }

    public NotificationModel_Display(NotificationModelBase model)
    {
        Model = model;
    }

    public NotificationModel_Display(BaseNotificationWorker worker) : this(worker.NotificationModel)
    {
        Worker = worker;
    }


    public override string ToString()
    {
        return GetNotificationTypeString();
    }

    /// <summary>
    /// Known types map to fixed names. Any other value falls back to the enum's own name.
    /// </summary>
    private string GetNotificationTypeString()
    {
        var val = Model.NotificationType;

        switch (val)
        {
            case NotificationType.Telegram:
                return "Telegram";
            case NotificationType.Webhook:
                return "Webhook";
            case NotificationType.Toast:
                return "Toast";
            default:
                return Model.NotificationType.ToString();
        }
    }
}

/// <summary>
/// Currency helpers and the log-report sender used by the automation forms.
/// </summary>
public static class AutomationUIHelper
{
    /// <summary>
    /// Returns null for a null instrument or value, and returns the value unchanged when the user
    /// currency already matches the instrument's default quantity currency. For contract-quoted
    /// instruments, the count is first turned into an amount: 3 contracts with a multiplier of 100
    /// give 300 in the multiplier currency. That amount is returned directly if the multiplier
    /// currency is the user's; otherwise it is converted.
    /// </summary>
    public static async Task<decimal?> ConvertFromDefaultCurrecyToUserCurrency(ISWInstrument instrument, decimal? value)
    {
        if (instrument == null)
            return null;

        if (!value.HasValue)
            return null;

        var userCurrency = UserSettings.Instance.UserBaseCurrency;
        var instrumentCurrency = instrument.GetDefaultQuantityCurrency();

        if (userCurrency == instrumentCurrency)
            return value;

        // Holds the same currency as instrumentCurrency. It is replaced by the multiplier currency
        // in the contracts branch and serves as the source of the conversion.
        var targetCurrency = instrument.GetDefaultQuantityCurrency();

        if (instrument.DefaultQuantityCurrencyType == CurrencyType.Contracts)
        {
            var instrumentValue = value * instrument.Multiplier;
            var multiplierCurrency = instrument.GetMultiplierCurrency();

            if (!instrumentValue.HasValue)
                return null;

            if (multiplierCurrency == userCurrency)
                return instrumentValue;

            targetCurrency = multiplierCurrency;
            value = instrumentValue;
        }

        var convertedCurrency = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(targetCurrency, userCurrency, value, instrument.ExchangeName, instrument.ExchangeSite);
        return convertedCurrency.ReturnedValue;
    }

    /// <summary>
    /// Reverses the conversion above. For contracts, the user amount is converted into the
    /// multiplier currency and then divided by the multiplier, so 300 with a multiplier of 100
    /// gives back 3 contracts.
    /// </summary>
    public static async Task<decimal?> ConvertFromUserCurrencyToDefaultCurrency(ISWInstrument? instrument, decimal? value)
    {
        if (instrument == null)
            return null;

        if (!value.HasValue)
            return null;

        var userCurrency = UserSettings.Instance.UserBaseCurrency;
        var instrumentCurrency = instrument.GetDefaultQuantityCurrency();

        if (userCurrency == instrumentCurrency)
            return value;

        var targetCurrency = instrument.GetDefaultQuantityCurrency();

        if (instrument.DefaultQuantityCurrencyType == CurrencyType.Contracts)
        {
            var multiplierCurrency = instrument.GetMultiplierCurrency();
            var multiplierCurrencyValue = multiplierCurrency == userCurrency
                ? value
                : (await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(userCurrency, multiplierCurrency, value, instrument.ExchangeName, instrument.ExchangeSite)).ReturnedValue;

            return multiplierCurrencyValue / instrument.Multiplier;
        }

        var convertedCurrency = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(userCurrency, targetCurrency, value, instrument.ExchangeName, instrument.ExchangeSite);
        return convertedCurrency.ReturnedValue;
    }

    /// <summary>
    /// Converts and sums the order volumes on the given side one action at a time, skipping any
    /// action whose conversion gives null. It returns null, not zero, when no action on that side
    /// converted. With volumes worth 2 and 5 in user currency plus one failed conversion, the
    /// result is 7.
    /// </summary>
    public static async Task<decimal?> GetTotalQuantity(IEnumerable<TradeAction> actions, BuySell side)
    {
        var sideVolumeInUserCurrency = default(decimal?);
        var sideActions = actions.Where(x => x.BuySell == side);
        foreach (var action in sideActions)
        {
            var orderVolumeInUserCurrency = await ConvertFromDefaultCurrecyToUserCurrency(action.AccountInstrument, action.OrderVolume);
            if (!orderVolumeInUserCurrency.HasValue)
                continue;

            sideVolumeInUserCurrency = sideVolumeInUserCurrency == null
                ? orderVolumeInUserCurrency
                : sideVolumeInUserCurrency + orderVolumeInUserCurrency;
        }

        return sideVolumeInUserCurrency;
    }

    /// <summary>
    /// Emails a zip of the automation's cache and log files with a summary body. Any exception
    /// thrown up to and including the send is logged and shown to the user as an error box instead
    /// of being rethrown.
    /// </summary>
    public static async Task SendAutomationLogs(AutomationWorker_Display automation)
    {
        try
        {
            var user = WinFormsServiceProvider.CredentialsManager.SignedInUser;
            if (user == null)
                throw new Exception("Signed in user is not set. Devs Investigate");

            // Fills logPaths with the file paths that belong to this automation id. It throws when
            // they cannot be found, which lands in the outer catch.
            if (!AutomationManager.GetAutomationCacheAndLogFilePath(automation.AutomationId, out var logPaths))
                throw new Exception("Could not find automation file.");

            var subject = $"Automation Issue Report";
            var body = $"Automation Name: {automation.Name}";
            body += Environment.NewLine + $"Conditions:";
            // Conditions, each action display and Alerts are written using their string forms.
            body += Environment.NewLine + $"{automation.Conditions}";

            body += Environment.NewLine + $"Actions:";
            foreach (var actionDisplay in automation.ActionDisplays)
            {
                body += Environment.NewLine + $" - " + actionDisplay;
            }

            body += Environment.NewLine + $"{automation.Alerts}";

            // The zip name is the automations folder path with ".zip" appended. The copies are
            // staged in a fixed subfolder of that folder.
            var zipPath = FilePathService.GetAutomationsFolder() + ".zip";
            var temporaryPath = Path.Combine(FilePathService.GetAutomationsFolder(), "TempCompression");
            try
            {
                Directory.CreateDirectory(temporaryPath);

                var files = new List<string>();
                foreach (var currentFile in logPaths)
                {
                    // A file that fails to copy is logged and left out, so the zip still holds the
                    // rest.
                    try
                    {
                        var destinationFile = Path.Combine(temporaryPath, Path.GetFileName(currentFile));
                        // Overwrite is on, so a staging file left from an earlier run does not
                        // make the copy fail.
                        File.Copy(currentFile, destinationFile, true);
                        files.Add(destinationFile);
                    }
                    catch (Exception ex)
                    {
                        await WinFormsServiceProvider.Logger.Error(ex, nameof(SendAutomationLogs));
                    }
                }

                CompressionUtilities.CompressToZipFile(zipPath, files);

                await WinFormsServiceProvider.EmailService.SendLogs(user.Email, subject, body, true, zipPath);

                // The time the logs were last sent is recorded only after the email call has
                // completed without throwing.
                UserSettings.Instance.LogsLastSent = DateTime.Now;


                swMessageBox.Show("Automation files sent successfully", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                // The zip and the staging folder are removed whether or not sending succeeded, so
                // no copies of the logs are left behind.
                if (File.Exists(zipPath))
                {
                    File.Delete(zipPath);
                }

                if (Directory.Exists(temporaryPath))
                {
                    Directory.Delete(temporaryPath, true);
                }
            }
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.Logger.Error(ex, nameof(SendAutomationLogs));

            MessageBox.Show("Report failed to send. Please send an email to support@vendor.example", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
