/*
 * Turns automation states, conditions, actions and notifications into short display text, and
 * validates expiry date/time and webhook URL input. The validators return null when the input is
 * valid and a message otherwise. Most helpers come in pairs: one for a full model, which reaches
 * through its Parameters, and one for a bare parameters object. The action GetDisplayString
 * overloads build their text from GetDisplaySymbol, GetActionFriendlyName, GetBuySell and
 * GetVolumeString. Unmatched types fall back to placeholder text such as "unknown" or "-", or to
 * BuySell.None. The ConditionPriceType overload is the exception: it throws.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Actions.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;

using Environment = System.Environment;

namespace MITEVEX.Models.EngineModels.Automations;

public static class ExtensionMethods
{
    /// <summary>
    /// WaitingForRepetitionTimeToLapse is also shown as "Monitoring", and any state without a case
    /// shows its enum member name.
    /// </summary>
    public static string ToNiceName(this AutomationState automationState)
    {
        return automationState switch
        {
            AutomationState.ActionsNotReady => "Not Ready",
            AutomationState.ConditionsNotInitialized => "Loading",
            AutomationState.ConditionsInitializedButNotMonitoring => "Was running last session",
            AutomationState.Monitoring => "Monitoring",
            AutomationState.WaitingForRepetitionTimeToLapse => "Monitoring",
            AutomationState.ForcedComplete => "Forced Complete",
            AutomationState.NoConditions => "On Demand",
            _ => automationState.ToString()
        };
    }

    /// <summary>
    /// Validates an expiry entered as a date plus a separate time text, discarding the time part of
    /// expiryDate in favor of the parsed expiryTime. Any text that TimeSpan.TryParse rejects, not
    /// only empty text, yields the "cannot be empty" message.
    /// </summary>
    public static string? GetDateTimeValidationError(bool isNotSpecifiedDateAndTime, DateTime expiryDate, string expiryTime)
    {
        if (isNotSpecifiedDateAndTime)
            return null;

        var nowLocalDate = DateTime.Now.Date;
        // DateTime.Now is read twice; both values are local, matching the local date and time the
        // user typed.
        var nowLocalDateTime = DateTime.Now;        // still local for compare

        // Example: for an expiry of today at "14:30", a current time of 14:29 passes, while 14:30
        // or later fails because equality counts as past. Any later date passes whatever the time,
        // and any earlier date fails.
        var expiryLocalDate = expiryDate.Date;

        // Parse the textbox time (HH:mm)
        if (!TimeSpan.TryParse(expiryTime, out var expiryLocalTimeOfDay))
            return "Time field cannot be empty.";

        // Combine into a single local DateTime for "past vs now" comparison
        var expiryLocalDateTime = expiryLocalDate + expiryLocalTimeOfDay;

        // Past-check in LOCAL time (what the user typed vs now)
        if (expiryLocalDate < nowLocalDate ||
            (expiryLocalDate == nowLocalDate && expiryLocalDateTime <= nowLocalDateTime))
        {
            return "The date and time combination cannot be in the past.";
        }

        return null;
    }
    /// <summary>
    /// Checks run in order: non-blank, absolute URI, http or https scheme, then a host containing a
    /// dot; the message of the first failing check is returned.
    /// </summary>
    public static string? GetUrlValidationError(string? url)
    {
        if (string.IsNullOrWhiteSpace(url))
            return "URL cannot be empty.";

        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
            return "Invalid URL format.";

        if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            return "URL must start with http or https.";

        if (string.IsNullOrWhiteSpace(uri.Host) || !uri.Host.Contains('.'))
            return "URL must contain a valid domain (e.g. example.com).";

        return null; // ✅ Valid
    }

    /// <summary>
    /// Time conditions render as local "HH:mm on dd/MM/yyyy"; price conditions render as symbol,
    /// operator, formatted target price and quote currency. Any other condition gives "unknown".
    /// </summary>
    public static string GetShortMessage(this ConditionModelBase triggerModelBase)
    {
        if(triggerModelBase is TimeBasedConditionModel timeBasedConditionModel)
        {
            var conditionTimeLocal = timeBasedConditionModel.Parameters.ConditionTimeUtc.ToLocalTime();
            return $"{conditionTimeLocal:HH:mm} on {conditionTimeLocal:dd/MM/yyyy}";
        }else if(triggerModelBase is PriceOverTimeBasedConditionModel priceOverTimeBasedConditionModel)
        {
            // A null Instrument turns both the symbol and the quote currency into "unknown" rather
            // than throwing.
            var symbol = priceOverTimeBasedConditionModel.Instrument?.SymbolExchange ?? "unknown";
            var priceOperator = priceOverTimeBasedConditionModel.Parameters.PriceBasedConditionOperator.TranslateOperator();
            var price = NumberUtils.ToNiceNumber(priceOverTimeBasedConditionModel.Parameters.TargetPrice);
            var quoteCurrency = priceOverTimeBasedConditionModel.Instrument?.QuoteCurrency ?? "unknown";
            return $"{symbol} {priceOperator} {price} {quoteCurrency}";
        }

        return "unknown";
    }

    /// <summary>
    /// Parameters counterpart of the model overload. The price text names the price type instead of
    /// the symbol and omits the quote currency, for example "Last Price ≤ " followed by the
    /// formatted target.
    /// </summary>
    public static string GetShortMessage(this IConditionParameters triggerModelBase)
    {
        if (triggerModelBase is TimeConditionParameters timeBasedConditionModel)
        {
            var conditionTimeLocal = timeBasedConditionModel.ConditionTimeUtc.ToLocalTime();
            return $"{conditionTimeLocal:HH:mm} on {conditionTimeLocal:dd/MM/yyyy}";
        }
        else if (triggerModelBase is PriceOverTimeConditionParameterBase pot)
        {
            var symbol = pot.SymbolSW;
            // Resolves to the PriceOverTimeConditionParameterBase overload below, which maps BBO,
            // last and sweep parameters to text.
            var priceTypeString = GetPriceConditionPriceTypeString(pot) ?? "unknown";
            var priceOperator = pot.PriceBasedConditionOperator.TranslateOperator();
            var price = NumberUtils.ToNiceNumber(pot.TargetPrice);
            return $"{priceTypeString} {priceOperator} {price}";
        }

        return "unknown";
    }

    /// <summary>
    /// Any operator other than LessThanOrEqualToTargetPrice is shown as "≥".
    /// </summary>
    public static string TranslateOperator(this PriceBasedConditionOperators priceOperator)
    {
        return priceOperator switch
        {
            PriceBasedConditionOperators.LessThanOrEqualToTargetPrice => "≤",
            PriceBasedConditionOperators.GreaterThanOrEqualToTargetPrice => "≥",
            _ => "≥"
        };
    }

    /// <summary>
    /// Unlike the other display helpers, an unlisted value throws instead of returning placeholder
    /// text.
    /// </summary>
    public static string GetPriceConditionPriceTypeString(this ConditionPriceType conditionPriceType)
    {
        return conditionPriceType switch
        {
            ConditionPriceType.LastPrice => "Last Price",
            ConditionPriceType.BestBid => "Best Bid",
            ConditionPriceType.BestOffer => "Best Offer",
            _ => throw new Exception("Unknown ConditionPriceType: " + conditionPriceType.ToString())
        };
    }

    /// <summary>
    /// BBO parameters take their text from the BBOSide member name, split by
    /// StringUtils.SeparateStringOnCapitalLetters; unmatched subclasses give "Unknown".
    /// </summary>
    public static string GetPriceConditionPriceTypeString(this PriceOverTimeConditionParameterBase condition)
    {
        var conditionPriceType = condition switch
        {
            BBOPriceConditionParameters bboCondition => StringUtils.SeparateStringOnCapitalLetters(bboCondition.BBOSide.ToString()),
            LastPriceConditionParameters => "Last Price",
            SweepPriceConditionParameters => "Sweep Price",
            _ => "Unknown"
        };

        return conditionPriceType;
    }

        /// <summary>
        /// Place-order models read the side from the order and start-algo models from the algo
        /// parameters; any other action gives BuySell.None.
        /// </summary>
        public static BuySell GetBuySell(this ActionModelBase actionModel)
        {
            if (actionModel is PlaceOrderActionModel placeOrderActionModel)
                return placeOrderActionModel.Parameters.PlaceOrder.BuySell;
            if (actionModel is StartAlgoActionModel startAlgoActionModel)
                return startAlgoActionModel.Parameters.AlgoParameters.BuySell;
            return BuySell.None;
        }
        public static BuySell GetBuySell(this IActionParameters actionModel)
        {
            if (actionModel is PlaceOrderActionParameters placeOrderActionParameters)
                return placeOrderActionParameters.PlaceOrder.BuySell;
            if (actionModel is StartAlgoActionParameters startAlgoActionParameters)
                return startAlgoActionParameters.AlgoParameters.BuySell;
            return BuySell.None;
        }


        /// <summary>
        /// Quantity comes from the order for place-order actions and from TotalOrderQuantity for
        /// algos, formatted by NumberUtils.ToNiceNumber; other actions show "-".
        /// </summary>
        public static string GetVolumeString(this ActionModelBase actionModel)
        {
            if (actionModel is PlaceOrderActionModel placeOrderActionModel)
                return NumberUtils.ToNiceNumber(placeOrderActionModel.Parameters.PlaceOrder.Quantity);
            if (actionModel is StartAlgoActionModel startAlgoActionModel)
                return NumberUtils.ToNiceNumber(startAlgoActionModel.Parameters.AlgoParameters.TotalOrderQuantity);
            return "-";
        }

        public static string GetVolumeString(this IActionParameters actionModel)
        {
            if (actionModel is PlaceOrderActionParameters placeOrderActionParameters)
                return NumberUtils.ToNiceNumber(placeOrderActionParameters.PlaceOrder.Quantity);
            if (actionModel is StartAlgoActionParameters startAlgoActionParameters)
                return NumberUtils.ToNiceNumber(startAlgoActionParameters.AlgoParameters.TotalOrderQuantity);
            return "-";
        }

        /// <summary>
        /// A single line of symbol, action name, side and volume separated by spaces; the
        /// parameters overload below puts the symbol on its own line instead.
        /// </summary>
        public static string GetDisplayString(this ActionModelBase actionModel)
        {
            return $"{actionModel.GetDisplaySymbol()} {actionModel.GetActionFriendlyName()} {actionModel.GetBuySell()} {actionModel.GetVolumeString()}";
        }

        public static string GetDisplayString(this IActionParameters actionModel)
        {
            return $"{actionModel.GetDisplaySymbol()}{Environment.NewLine}{actionModel.GetActionFriendlyName()} {actionModel.GetBuySell()} {actionModel.GetVolumeString()}";
        }


        /// <summary>
        /// The symbol comes from SymbolSW on the order or on the algo parameters; other actions
        /// give "unknown".
        /// </summary>
        public static string GetDisplaySymbol(this ActionModelBase actionModel)
        {
            if (actionModel is PlaceOrderActionModel placeOrderActionModel)
                return placeOrderActionModel.Parameters.PlaceOrder.SymbolSW;
            if (actionModel is StartAlgoActionModel startAlgoActionModel)
                return startAlgoActionModel.Parameters.AlgoParameters.SymbolSW;
            return "unknown";
        }

        public static string GetDisplaySymbol(this IActionParameters actionModel)
        {
            if (actionModel is PlaceOrderActionParameters placeOrderActionParameters)
                return placeOrderActionParameters.PlaceOrder.SymbolSW;
            if (actionModel is StartAlgoActionParameters startAlgoActionParameters)
                return startAlgoActionParameters.AlgoParameters.SymbolSW;
            return "unknown";
        }


        /// <summary>
        /// The type checks run in order, so an order matching more than one type gets the earlier
        /// label. A place-order whose order is none of the three types falls through to "Unknown
        /// Action".
        /// </summary>
        public static string GetActionFriendlyName(this IActionParameters actionModel)
        {
            if (actionModel is PlaceOrderActionParameters placeOrderActionParameters)
            {
                if (placeOrderActionParameters.PlaceOrder is SWPlaceMarketOrder)
                    return "Market";
                if (placeOrderActionParameters.PlaceOrder is SWPlaceLimitOrder)
                    return "Limit";
                if (placeOrderActionParameters.PlaceOrder is SWPlaceMaxPercentSlippageIOCLimitOrder)
                    return "Limit IOC";
            }
            if (actionModel is StartAlgoActionParameters startAlgoActionParameters)
            {
                return startAlgoActionParameters.ExecutionAlgoName.SeparateOnCapitalLetters();
            }
            return "Unknown Action";
        }

        /// <summary>
        /// This model overload has no IOC branch, so such an order gets "Limit" only if it is also
        /// an SWPlaceLimitOrder, and "Unknown Action" otherwise.
        /// </summary>
        public static string GetActionFriendlyName(this ActionModelBase actionModel)
        {
            if (actionModel is PlaceOrderActionModel placeOrderActionModel)
            {
                if (placeOrderActionModel.Parameters.PlaceOrder is SWPlaceMarketOrder)
                    return "Market";
                if (placeOrderActionModel.Parameters.PlaceOrder is SWPlaceLimitOrder)
                    return "Limit";
            }
            if (actionModel is StartAlgoActionModel startAlgoActionModel)
            {
                return startAlgoActionModel.Parameters.ExecutionAlgoName.SeparateOnCapitalLetters();
            }
            return "Unknown Action";
        }

        /// <summary>
        /// Each type prints NotificationType followed by its text: the Telegram message, the toast
        /// message, or the webhook URL with the body on following lines. Blank text is shown as it
        /// is.
        /// </summary>
        public static string GetDisplayString(this NotificationModelBase notificationModel)
        {
            if (notificationModel is TelegramNotificationModel telegramNotificationModel)
            {
                return $"{notificationModel.NotificationType} - {telegramNotificationModel.Parameters.Message}";
            }
            else if(notificationModel is ToastNotificationModel toastNotificationModel)
            {
                return $"{notificationModel.NotificationType} - {toastNotificationModel.Parameters.ToastMessage}";
            }
            else if(notificationModel is WebhookNotificationModel webhookNotificationModel)
            {
                return $"{notificationModel.NotificationType} - {webhookNotificationModel.Parameters.FullURL} {Environment.NewLine} Body: {Environment.NewLine} {webhookNotificationModel.Parameters.Body}";
            }
            return "Unknown Notification";
        }

        /// <summary>
        /// Same layout as the model overload, except that a null or whitespace message or body is
        /// shown as "default".
        /// </summary>
        public static string GetDisplayString(this INotificationParameters notificationModel)
        {
            if (notificationModel is TelegramNotificationParameters telegramNotificationModel)
            {
                return $"{notificationModel.NotificationType} - {(string.IsNullOrWhiteSpace(telegramNotificationModel.Message) ? "default" : telegramNotificationModel.Message)}";
            }
            else if (notificationModel is ToastNotificationParameters toastNotificationModel)
            {
                return $"{notificationModel.NotificationType} - {(string.IsNullOrWhiteSpace(toastNotificationModel.ToastMessage) ? "default" : toastNotificationModel.ToastMessage)}";
            }
            else if (notificationModel is WebhookNotificationParameters webhookNotificationModel)
            {
                return $"{notificationModel.NotificationType} - {webhookNotificationModel.FullURL} {Environment.NewLine} Body: {(string.IsNullOrWhiteSpace(webhookNotificationModel.Body) ? "default": webhookNotificationModel.Body)}";
            }
            return "Unknown Notification";
        }
    }
