/*
 * Holds the desktop app's per-user settings as one shared object that is loaded from a JSON file
 * on first access, patched with defaults, and written back by Save. The Instance getter
 * deserializes the file with five custom converters, three of which, defined below, pick a
 * concrete automation model type from a discriminator field before Newtonsoft fills it. After
 * loading it drops favourites without an instrument, seeds pricing increments, close-position algo
 * templates and slippage options, and subscribes once to engine settings changes, which it relays
 * through OnSettingsChanged. Properties marked JsonIgnore are not stored here at all: each reads
 * or replaces a field of the engine settings through EngineSettingsService.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Sandwich.PortfolioManager.Forms;
using Sandwich.PortfolioManager.Forms.DOMTrader;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using static Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PriceWidgetModels;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using MITEVEX.Models.Enums;
using MITEVEX.WebService.Models.Enums;

namespace Sandwich.Forms {
    /// <summary>
    /// Sealed with a private constructor, so outside code reaches it only through Instance; when
    /// loading, Newtonsoft creates the object itself, and values from the file then overwrite the
    /// property initializers.
    /// </summary>
    public sealed class UserSettings : INotifyPropertyChanged {
        #region Singleton

        /// <summary>
        /// Null until the first Instance read; it is only written while the semaphore is held.
        /// </summary>
        private static UserSettings _instance;
        /// <summary>
        /// Initial count 1, so it admits one thread at a time and acts as a lock around first-time
        /// loading.
        /// </summary>
        private static SemaphoreSlim _nullInstanceSemaphore = new SemaphoreSlim(1);

        /// <summary>
        /// Double-checked: the unlocked null test keeps later reads lock-free, and the second test
        /// inside the semaphore stops a thread that waited from loading the file again after
        /// another thread has already set _instance.
        /// </summary>
        public static UserSettings Instance {
            get {
                try {
                    if (_instance is null) {
                        _nullInstanceSemaphore.Wait();
                        try {
                            if (_instance is null) {
                                try {
                                    // With no file this block is skipped, and a new object with
                                    // property defaults is created at the null check below.
                                    if (File.Exists(Statics.UserSettingsFilePath)) {
                                        // One namespace prefix in the raw text is rewritten to
                                        // "Sandwich." before parsing, so type names stored in the
                                        // file with that prefix resolve to types under the
                                        // Sandwich namespace.
                                        var loadedInstance =
                                            JsonConvert.DeserializeObject<UserSettings>(
                                                File.ReadAllText(Statics.UserSettingsFilePath)
                                                    .Replace("TalmeNia.Sandwich.", "Sandwich."),
                                                new FormLayoutConfigConverter(),
                                                new ConditionModelConverter(),
                                                new ActionModelConverter(),
                                                new NotificationModelConverter(),
                                                new ClosePositionAlgoParamsConverter());

                                        // When deserializing yields null, nothing is assigned here
                                        // and that case falls through to a fresh instance at the
                                        // next null check.
                                        if (loadedInstance is not null) {
                                            _instance = loadedInstance;

                                            // Favourites whose Instrument is null are gathered
                                            // into a separate list first, so the query has
                                            // finished before RemoveFavourite is called for each
                                            // one by SymbolSW and ExchangeName. The
                                            // null-conditional chain leaves instances null when
                                            // TradeSettings or Favourites is missing, and removal
                                            // is then skipped.
                                            var instances = _instance.TradeSettings
                                                ?.Favourites
                                                ?.Where(x => x.Instrument is null)
                                                ?.ToList();

                                            if (instances != null)
                                            {
                                                instances.ForEach(x => {
                                                    _instance.TradeSettings.RemoveFavourite(x.SymbolSW, x.ExchangeName);
                                                });
                                            }
                                        }
                                    }

                                    if (_instance is null) {
                                        _instance = new UserSettings();
                                    }

                                    // The three setup steps run whether the object came from the
                                    // file or is new, so bad or missing values are corrected on
                                    // every start; they change only the in-memory object, which
                                    // reaches disk on the next Save.
                                    _instance.SetupDefaultsForPricingWidget();
                                    _instance.SetupDefaultClosePositionAlgos();
                                    _instance.SetupDefaultMaxSlippageOptions();
                                }
                                catch (Exception ex) {
                                    // A failure anywhere in reading, parsing, cleanup or setup,
                                    // including a NotSupportedException from the converters below,
                                    // discards what was loaded and falls back to defaults; the
                                    // file itself stays as it is until Save overwrites it.
                                    LogError(ex.ToString());
                                    _instance = new UserSettings();
                                    _instance.SetupDefaultsForPricingWidget();
                                    _instance.SetupDefaultClosePositionAlgos();
                                    _instance.SetupDefaultMaxSlippageOptions();
                                    LogError("There was an exception when loading the User Settings File. The previous user settings are lost and new settings will be saved on the next update to the user settings file.");
                                }
                                // Runs only on the call that created _instance, so the static
                                // handler is subscribed once per process. An exception here
                                // reaches the outer handler after _instance is already set, so
                                // later reads return that object and do not retry the
                                // subscription.
                                WinFormsServiceProvider.EngineSettingsService.SubscribeToSettingsChanged(
                                    SWSubscribeType.Subscribe,
                                    EngineSettings_OnSettingsChanged);
                            }
                        }
                        finally {
                            // Released in finally so a throw during loading cannot leave the
                            // semaphore held and block every later caller.
                            _nullInstanceSemaphore.Release();
                        }
                    }
                }
                catch (Exception ex) {
                    // The getter does not throw: errors are logged and whatever _instance holds is
                    // returned.
                    LogError(ex.ToString());
                }
                return _instance;
            }
        }

        /// <summary>
        /// Fire-and-forget: the message is sent from a thread-pool task, so callers never wait on
        /// the logger, and any exception from it is swallowed so logging cannot break settings
        /// loading.
        /// </summary>
        private static void LogError(string message) {
            Task.Run(async () => {
                try {
                    await WinFormsServiceProvider.Logger.Error(message);
                }
                catch (Exception) {
                }
            });
        }

        #endregion Singleton

        #region Properties - Window Settings

        public Point WindowLocation { get; set; } = new Point(0, 0);
        public Size WindowSize { get; set; } = new Size(0, 0);
        public Dictionary<string, string> DefaultApiGroup { get; set; } = new();
        public List<ApplicationLayout> AvailableApplicationLayoutTemplates { get; set; } = new();

        //Only used for version rollback capability. We need to keep this property in the json until the next release to give users the option to rollback their software to a previous version
        [Obsolete("We are migrating to the multiple ApplicationLayouts. This property will be removed in a future version of SW")]
        public List<FormLayoutSettings> FormLayoutSettings { get; set; } = new();

        public List<GridViewSettings> GridViewSettings { get; set; } = new();

        //This property stores the column widths for the Desktop applications DataGridView
        public Dictionary<string, (Dictionary<string, int>, int)> WinformGridViewSettingsAndSplitterDistance { get; set; } = new();

        #endregion Properties - Window Settings

        #region Properties - Settings
        /// <summary>
        /// These objects start non-null, but a file that stores null for one replaces it with null;
        /// the favourite cleanup in Instance reaches TradeSettings through null-conditionals and so
        /// copes with that case.
        /// </summary>
        public TradeScreenSettings TradeSettings { get; set; } = new();
        public DOMInstrumentSettings DOMInstrumentSettings { get; set; } = new();
        public AdaptiveChaseSettings AdaptiveChaseSettings { get; set; } = new();
        public AlgoDefaultClipSizeSettings WickCatcherSettings { get; set; } = new();
        public AlgoDefaultClipSizeSettings LimitChaseSettings { get; set; } = new();
        /// <summary>
        /// Keyed by each configuration's own Guid; SetupDefaultClosePositionAlgos fills it only
        /// when it is empty.
        /// </summary>
        public Dictionary<Guid, ClosePositionWithAlgoConfiguration> ClosePositionAlgoParams { get; set; } = new();
        public bool PriceSelectorShowIncrementButtons { get; set; } = true;
        /// <summary>
        /// Checked on every load by SetupDefaultsForPricingWidget, which replaces the contents with
        /// eight percentage steps when the collection is empty or when two entries share a
        /// multiplier.
        /// </summary>
        public PricingWidgetIncrements PricingWidgetIncrement { get; set; } = new();
        public decimal DefaultMaxSlippageForMarketOrders { get; set; } = 0.01M;
        public bool QuickFillButtonsIncrmement { get; set; } = true;
        /// <summary>
        /// Starts empty, and no defaults are added to it here.
        /// </summary>
        public List<decimal> QuickTradeQuantities { get; set; } = new();
        /// <summary>
        /// Must end up with exactly four entries; see SetupDefaultMaxSlippageOptions.
        /// </summary>
        public List<decimal> MaxSlippageOptions { get; set; } = new();
        public bool IsSimpleQuickTradingView { get; set; } = true;
        public string TradingViewCandleInterval { get; set; } = "30";
        #endregion

        #region Properties - Confirmation (On/Off)

        //User can turn on or off confirmation windows
        public bool ShowConfirmationDMA { get; set; } = true;
        public bool ShowConfirmationQuickTrade { get; set; } = true;
        public bool ShowConfirmationCancelOrder { get; set; } = true;
        public bool ShowConfirmationAmendOrder { get; set; } = true;
        public bool ShowConfirmationCloseAtMarket { get; set; } = true;
        public bool OpenAlgoManagerOnCreate { get; set; } = true;
        public bool HideArchivedAlgosOnAlgoDetailGrid { get; set; } = true;
        #endregion
        #region Properties - Fill Notifications

        public bool ShowFillNotifications { get; set; } = true;
        public int FillNotifationMaxCount { get; set; } = 3;
        public ToastPosition ToastPosition { get; set; } = ToastPosition.BottomRight;
        public ToastScreen ToastScreen { get; set; } = ToastScreen.PrimaryMonitor;

        #endregion Properties - Fill Notifications

        #region Hotkeys

        public bool HotKeysEnabled { get; set; } = true;

        #endregion Hotkeys
        #region Shutdown Behaviour
        public bool SafeShutDown { get; set; } = true;
        #endregion


        #region CLI
        public bool CliRequireConfirmation { get; set; } = true;
        public HashSet<Alias> CliRegisteredAliases { get; set; } = new();
        #endregion CLI
        #region Constructor

        /// <summary>
        /// The theme default is set here rather than on the property; a value in the loaded file
        /// still overwrites it.
        /// </summary>
        private UserSettings() {
            SelectedTheme = Theme.Dark;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Clears the collection when its multipliers are not all distinct, then fills an empty
        /// collection. Example: entries with multipliers 1, 1 and 2 give 2 distinct values against
        /// a count of 3, so all three are dropped, the unique one included, and replaced with
        /// defaults; a list with no repeats passes untouched.
        /// </summary>
        private void SetupDefaultsForPricingWidget() {
            if (PricingWidgetIncrement.Select(x => x.PricingWidgetIncrementValueMultiplier)
                    .Distinct()
                    .Count() !=
                PricingWidgetIncrement.Count) {
                PricingWidgetIncrement.Clear();
            }

            // Reached both after the clear above and when the collection was already empty in a
            // new or loaded object.
            if (PricingWidgetIncrement.Count == 0) {
                // Eight steps added from +1 down to -1, mirrored about zero: 1, 0.5, 0.2, 0.1 and
                // their negatives.
                PricingWidgetIncrement.Add(new PricingWidgetIncrement() { PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage, PricingWidgetIncrementValue = 1M });
                PricingWidgetIncrement.Add(new PricingWidgetIncrement() { PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage, PricingWidgetIncrementValue = 0.5M });
                PricingWidgetIncrement.Add(new PricingWidgetIncrement() { PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage, PricingWidgetIncrementValue = 0.2M });
                PricingWidgetIncrement.Add(new PricingWidgetIncrement() { PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage, PricingWidgetIncrementValue = 0.1M });
                PricingWidgetIncrement.Add(new PricingWidgetIncrement() { PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage, PricingWidgetIncrementValue = -0.1M });
                PricingWidgetIncrement.Add(new PricingWidgetIncrement() { PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage, PricingWidgetIncrementValue = -0.2M });
                PricingWidgetIncrement.Add(new PricingWidgetIncrement() { PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage, PricingWidgetIncrementValue = -0.5M });
                PricingWidgetIncrement.Add(new PricingWidgetIncrement() { PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage, PricingWidgetIncrementValue = -1M });
            }
        }

        /// <summary>
        /// Returns early when the dictionary already holds any entry, so a single user template
        /// stops both defaults from being added.
        /// </summary>
        private void SetupDefaultClosePositionAlgos() {
            if (!ClosePositionAlgoParams.IsNullOrEmpty()) return;
            {
                // The Guid passed here is also read back below as this template's key in
                // ClosePositionAlgoParams.
                var smartTWAP = new ClosePositionWithTWAPConfiguration(
                    MITEVEX.Models.EngineModels.Algos.Execution.ExecutionAlgoName.SmartTWAP,
                    "SmartTWAP - 5 Minute 5% Deviation ",
                    Guid.NewGuid(), //Important that we generate a unique guid for the template
                    0.05M,
                    300);

                var adaptiveChase = new ClosePositionWithAdaptiveChaseConfiguration(
                    MITEVEX.Models.EngineModels.Algos.Execution.ExecutionAlgoName.AdaptiveChase,
                    "Adaptive Chase - Neutral",
                    Guid.NewGuid(), //Important that we generate a unique guid for the template
                    AggressionLevel.Neutral,
                    AggressionLevel.Neutral,
                    AggressionLevel.Neutral
                );

                // TryAdd does not throw on an existing key; with freshly generated Guids both adds
                // go through.
                ClosePositionAlgoParams.TryAdd(smartTWAP.Guid, smartTWAP);
                ClosePositionAlgoParams.TryAdd(adaptiveChase.Guid, adaptiveChase);
            }
        }

        private void SetupDefaultMaxSlippageOptions() {
            // Any count other than four, whether 0 from a new object or 3 or 5 from the file,
            // replaces the whole list with the four defaults; a stored list of four is kept even
            // if its values differ from these.
            if (MaxSlippageOptions.Count != 4) {
                MaxSlippageOptions = new List<decimal>() { .01M, .005M, .001M, .0001M };
            }
        }

        /// <summary>
        /// Raised by EngineSettings_OnSettingsChanged with Instance as sender and empty EventArgs,
        /// so it carries none of the engine settings; handlers read what they need themselves.
        /// </summary>
        public event EventHandler OnSettingsChanged;

        /// <summary>
        /// Static because the static Instance getter subscribes it; it reads Instance, which is
        /// already set by the time the subscription is made.
        /// </summary>
        private static async Task EngineSettings_OnSettingsChanged(EngineSettingsDTO arg) {
            Instance.OnSettingsChanged?.Invoke(Instance, new EventArgs());
        }

        #endregion Methods

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Assigns through the ref and raises PropertyChanged only when the value differs by
        /// Equals; an equal value does neither. CallerMemberName supplies the calling property's
        /// name, so a call from the AcknowledgedOrdersOnCompletion setter raises with that name.
        /// </summary>
        public void RaisePropertyChanged<T>(
            ref T currentValue,
            T newValue,
            [CallerMemberName] string memberName = "") {
            if (currentValue.Equals(newValue)) return;
            currentValue = newValue;

            // A blank name, possible only when a caller passes one explicitly, still stores the
            // value but raises nothing.
            if (!string.IsNullOrWhiteSpace(memberName)) {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));
            }
        }

        #endregion INotifyPropertyChanged

        #region Engine Settings Dynamic Property Wrappers

        /// <summary>
        /// JsonIgnore keeps this and the other engine-backed properties out of the user settings
        /// file. The getter reads a fresh clone each time; the setter takes a clone, changes one
        /// field and passes the whole object to UpdateTo, so setting two of these properties in a
        /// row makes two separate clone-and-update rounds.
        /// </summary>
        [JsonIgnore]
        public string ApiKeyFilePath {
            get { return WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone().ApiKeyFilePath; }
            set {
                var newSettings = WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone();
                newSettings.ApiKeyFilePath = value;
                WinFormsServiceProvider.EngineSettingsService.UpdateTo(newSettings);
            }
        }

        [JsonIgnore]
        public int KeyExpiryNotificationWithinDays {
            get { return WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone().KeyExpiryNotificationWithinDays; }
            set {
                var newSettings = WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone();
                newSettings.KeyExpiryNotificationWithinDays = value;
                WinFormsServiceProvider.EngineSettingsService.UpdateTo(newSettings);
            }
        }

        [JsonIgnore]
        public List<string> RecentApiKeyFilePaths {
            get { return WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone().RecentApiKeyFilePaths; }
            set {
                var newSettings = WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone();
                newSettings.RecentApiKeyFilePaths = value;
                WinFormsServiceProvider.EngineSettingsService.UpdateTo(newSettings);
            }
        }

        [JsonIgnore]
        public bool ShowKeyExpiryNotification {
            get { return WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone().ShowKeyExpiryNotification; }
            set {
                var newSettings = WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone();
                newSettings.ShowKeyExpiryNotification = value;
                WinFormsServiceProvider.EngineSettingsService.UpdateTo(newSettings);
            }
        }

        [JsonIgnore]
        public string LastLoggedInUserEmail {
            get { return WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone().LastLoggedInUserEmail; }
            set {
                var newSettings = WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone();
                newSettings.LastLoggedInUserEmail = value;
                WinFormsServiceProvider.EngineSettingsService.UpdateTo(newSettings);
            }
        }

        [JsonIgnore]
        public DateTime LogsLastSent {
            get { return WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone().LogsLastSent; }
            set {
                var newSettings = WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone();
                newSettings.LogsLastSent = value;
                WinFormsServiceProvider.EngineSettingsService.UpdateTo(newSettings);
            }
        }

        [JsonIgnore]
        public string UserBaseCurrency {
            get { return WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone().UserBaseCurrency; }
            set {
                var newSettings = WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone();
                newSettings.UserBaseCurrency = value;
                WinFormsServiceProvider.EngineSettingsService.UpdateTo(newSettings);
            }
        }

        /// <summary>
        /// HideDust and DustLimit are separate engine fields, so changing both means two UpdateTo
        /// calls.
        /// </summary>
        [JsonIgnore]
        public bool HideDust
        {
            get { return WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone().HideDust; }
            set {
                var newSettings = WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone();
                newSettings.HideDust = value;
                WinFormsServiceProvider.EngineSettingsService.UpdateTo(newSettings);
            }
        }
        [JsonIgnore]
        public decimal DustLimit
        {
            get { return WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone().DustLimit; }
            set {
                var newSettings = WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone();
                newSettings.DustLimit = value;
                WinFormsServiceProvider.EngineSettingsService.UpdateTo(newSettings);
            }
        }
        #endregion Engine Settings Dynamic Property Wrappers

        #region Win Forms Properties

        /// <summary>
        /// These properties have no initializer, so when absent from the file they start at the
        /// type default: false, null, Guid.Empty or the enum's zero value.
        /// </summary>
        public bool WindowMaximised { get; set; }
        public bool WindowMinimised { get; set; }
        public string PanelDockStartupConfig { get; set; }
        public Guid LastLoadedApplicationLayoutTemplateId { get; set; }
        public bool PricingWidgetShowSelectAndExecute { get; set; }
        public QuantityInputOption QuantityInputView { get; set; }
        /// <summary>
        /// Nullable, so an absent value stays null rather than becoming zero.
        /// </summary>
        public decimal? FatFingerLimit { get; set; }
        public bool UserAcknowledgedCloseWithAutomationWarning { get; set; }

        /// <summary>
        /// Backing field for the one property here that raises PropertyChanged; it defaults to
        /// true.
        /// </summary>
        private bool _acknowledgedOrdersOnCompletion = true;

        public bool AcknowledgedOrdersOnCompletion {
            get => _acknowledgedOrdersOnCompletion;
            set => RaisePropertyChanged(ref _acknowledgedOrdersOnCompletion, value);
        }

        public bool PrivacyMode { get; set; }

        public bool ToastNotificationDoNotDisturb { get; set; }

        public bool ShowAllPositionsFromAccountDMA { get; set; }
        public bool FilterWatchlistOnExchangeDMA { get; set; }


        /// <summary>
        /// Set to Dark by the constructor, not by an initializer.
        /// </summary>
        public Theme SelectedTheme { get; set; }
        #endregion Win Forms Properties

        #region Telegram Properties

        /// Properties to allow any saved Telegram Credentials and details to be saved alongside the user settings.

        [JsonIgnore]
        public TelegramSettings TelegramSettings {
            // Stored with the engine settings through the same clone-and-update pattern, so it
            // never appears in the user settings file.
            get { return WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone().TelegramSettings; }
            set {
                var newSettings = WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone();
                newSettings.TelegramSettings = value;
                WinFormsServiceProvider.EngineSettingsService.UpdateTo(newSettings);
            }
        }

        /// <summary>
        /// JsonIgnore keeps these secrets out of the user settings JSON; they are read and written
        /// only through the engine settings.
        /// </summary>
        [JsonIgnore]
        public TelegramBotSecrets TelegramSecrets {
            get { return WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone().TelegramSecrets; }
            set {
                var newSettings = WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone();
                newSettings.TelegramSecrets = value;
                WinFormsServiceProvider.EngineSettingsService.UpdateTo(newSettings);
            }
        }

        #endregion Telegram Properties


        #region Methods

        /// <summary>
        /// Serializes the shared Instance rather than this, with indented formatting, and
        /// overwrites the settings file in full; JsonIgnore properties are left out, and none of
        /// the custom converters used in loading are passed.
        /// </summary>
        public void Save() {
            var jsonText = JsonConvert.SerializeObject(Instance, Formatting.Indented);
            File.WriteAllText(Statics.UserSettingsFilePath, jsonText);

            // Then reads the current engine settings and passes that clone unchanged to UpdateTo,
            // so the engine settings go through the same update path on every Save.
            var settings = WinFormsServiceProvider.EngineSettingsService.GetEngineSettingsClone();
            WinFormsServiceProvider.EngineSettingsService.UpdateTo(settings);
        }

        #endregion Methods
    }

    #region Converters

    /// <summary>
    /// Picks the concrete condition type from the JSON "Type" field. ReadJson buffers the whole
    /// object as a JToken, stores the discriminator in _currentObjectType, then hands a fresh
    /// reader over the same token to CustomCreationConverter, which calls Create and populates the
    /// result from the JSON.
    /// </summary>
    public class ConditionModelConverter : CustomCreationConverter<ConditionModelBase> {
        /// <summary>
        /// Set in ReadJson and read in Create within the same call, so the converter instance
        /// carries state between the two steps.
        /// </summary>
        private ConditionType _currentObjectType;

        public override object ReadJson(
            JsonReader reader,
            Type objectType,
            object existingValue,
            JsonSerializer serializer) {
            var jObject = JToken.ReadFrom(reader);
            // A missing "Type" key or a value that does not convert to ConditionType throws here;
            // inside Instance that fails the whole load and defaults are used.
            _currentObjectType = jObject["Type"].ToObject<ConditionType>();
            return base.ReadJson(jObject.CreateReader(), objectType, existingValue, serializer);
        }

        public override ConditionModelBase Create(Type objectType) {
            // Members assigned null here are filled from the JSON by the base converter's populate
            // step when present. Any other condition type throws NotSupportedException.
            return _currentObjectType switch
            {
                ConditionType.LastPrice => new LastPriceBasedConditionModel
                {
                    LastPriceParameters = null,
                    Instrument = null!
                },
                ConditionType.BBO => new BBOBasedConditionModel
                {
                    BBOPriceParameters = null,
                    Instrument = null!
                },
                ConditionType.TimeBased => new TimeBasedConditionModel() { Parameters = null },
                ConditionType.SweepPrice => new SweepPriceConditionModel()
                {
                    SweepPriceParameters = null,
                    Instrument = null!,
                },
                _ => throw new NotSupportedException()
            };
        }
    }

    /// <summary>
    /// Same two-step pattern, keyed on the "ActionType" field; only StartAlgo and PlaceOrder are
    /// recognised.
    /// </summary>
    public class ActionModelConverter : CustomCreationConverter<ActionModelBase> {
        private ActionType _currentObjectType;

        public override object ReadJson(
            JsonReader reader,
            Type objectType,
            object existingValue,
            JsonSerializer serializer) {
            var jObject = JToken.ReadFrom(reader);
            _currentObjectType = jObject["ActionType"].ToObject<ActionType>();
            return base.ReadJson(jObject.CreateReader(), objectType, existingValue, serializer);
        }

        public override ActionModelBase Create(Type objectType) {
            return _currentObjectType switch
            {
                ActionType.StartAlgo => new StartAlgoActionModel { Parameters = null },
                ActionType.PlaceOrder => new PlaceOrderActionModel { Parameters = null },
                _ => throw new NotSupportedException()
            };
        }
    }

    /// <summary>
    /// Same pattern keyed on "NotificationType", covering Telegram, Webhook and Toast; any other
    /// value throws NotSupportedException, which makes the Instance load fall back to defaults.
    /// </summary>
    public class NotificationModelConverter : CustomCreationConverter<NotificationModelBase> {
        private NotificationType _currentObjectType;

        public override object ReadJson(
            JsonReader reader,
            Type objectType,
            object existingValue,
            JsonSerializer serializer) {
            var jObject = JToken.ReadFrom(reader);
            _currentObjectType = jObject["NotificationType"].ToObject<NotificationType>();
            return base.ReadJson(jObject.CreateReader(), objectType, existingValue, serializer);
        }

        public override NotificationModelBase Create(Type objectType) {
            return _currentObjectType switch
            {
                NotificationType.Telegram => new TelegramNotificationModel { Parameters = null },
                NotificationType.Webhook => new WebhookNotificationModel { Parameters = null },
                NotificationType.Toast => new ToastNotificationModel { Parameters = null },
                _ => throw new NotSupportedException()
            };
        }
    }
}

#endregion Converters
