/*
 * Loads, holds and saves one shared set of user preferences for the desktop client. The first read
 * of Instance takes a lock, parses the JSON settings file or falls back to a fresh object, drops
 * favourites with no instrument, repairs the pricing-widget increments, and starts forwarding
 * engine-settings change events. Some properties are stored directly in this object's file, while
 * those marked JsonIgnore read and write the shared EngineSettings object instead. Save writes
 * this object's file and then asks EngineSettings to save its own.
 */
#nullable enable

using Sandwich.PortfolioManager.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.Theming;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.TelegramBot;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using PricingWidgetIncrements = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetIncrements;
using PricingWidgetIncrement = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetIncrement;
using PricingWidgetIncrementType = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetIncrementType;

namespace Sandwich.Forms
{
    public sealed class UserSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static UserSettings _instance;

        /// <summary>
        /// A semaphore with a count of one acts as a lock, so only one thread can build the
        /// instance at a time.
        /// </summary>
        private static SemaphoreSlim _nullInstanceSemaphore = new SemaphoreSlim(1);

        public static UserSettings Instance
        {
            get
            {
                try
                {
                    // Fast path: once the instance exists, callers skip the semaphore entirely.
                    if (_instance == null)
                    {
                        _nullInstanceSemaphore.Wait();

                        try
                        {
                            // Checked again after the wait, so a thread that queued while another
                            // built the instance returns that one rather than loading the file a
                            // second time.
                            if (_instance == null)
                            {
                                try
                                {
                                    // With no settings file, parsing is skipped and the fresh
                                    // instance below is used.
                                    if (System.IO.File.Exists(Statics.UserSettingsFilePath))
                                    {
                                        // Every occurrence of "TalmeNia.Sandwich." in the file
                                        // text is replaced with "Sandwich." before parsing, and
                                        // the four custom converters are passed in so the members
                                        // they handle can be read.
                                        var savedInstance = Newtonsoft.Json.JsonConvert.DeserializeObject<UserSettings>(System.IO.File.ReadAllText(Statics.UserSettingsFilePath).Replace("TalmeNia.Sandwich.", "Sandwich."), new FormLayoutConfigConverter(), new ConditionModelConverter(), new ActionModelConverter(), new NotificationModelConverter());

                                        // DeserializeObject can yield null, for example for an
                                        // empty file or a JSON null, and that case falls through
                                        // to a new instance.
                                        if (savedInstance != null)
                                        {
                                            _instance = savedInstance;
                                            // Favourites whose Instrument is null are removed by
                                            // symbol and exchange name. ToList copies the matches
                                            // first, so RemoveFavourite does not change the
                                            // sequence being enumerated, and the null-conditionals
                                            // skip this when TradeSettings or Favourites is
                                            // missing.
                                            _instance.TradeSettings?.Favourites?.Where(x => x.Instrument == null)?.ToList()?.ForEach(x =>
                                            {
                                                _instance.TradeSettings.RemoveFavourite(x.SymbolSW, x.ExchangeName);
                                            });
                                        }
                                    }

                                    if (_instance == null)
                                    {
                                        //if still null then set to new instance.
                                        _instance = new UserSettings();
                                    }

                                    // Runs for both loaded and new instances, so the increment
                                    // list is repaired whichever path was taken.
                                    _instance.SetupDefaultsForPricingWidget();
                                }
                                catch (Exception ex)
                                {
                                    // Any failure in reading, parsing or cleanup discards what was
                                    // loaded. The file itself is left untouched here and is only
                                    // overwritten by the next Save.
                                    Loggers.Instance?.LoggerSync?.Error(ex);

                                    _instance = new UserSettings();
                                    _instance.SetupDefaultsForPricingWidget();

                                    Loggers.Instance?.LoggerSync?.Error("There was an exception when loading the User Settings File. The previous user settings are lost and new settings will be saved on the next update to the user settings file.");
                                }

                                //only subscribe this now after the user settings property has loaded the engine settings singleton,
                                //as we dont want to fire off settings changed on initial loading
                                EngineSettings.Instance.OnSettingsChanged += EngineSettings_OnSettingsChanged;
                            }
                        }
                        finally
                        {
                            // Released in finally so that an exception cannot leave the semaphore
                            // held and block every later caller forever.
                            _nullInstanceSemaphore.Release();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The getter never throws. If building failed before _instance was set, it
                    // returns whatever _instance holds, which may be null.
                    Loggers.Instance?.LoggerSync?.Error(ex);
                }

                return _instance;
            }
        }

        /// <summary>
        /// Sets values to a default if they are breaking or missing
        /// </summary>
        private void SetupDefaultsForPricingWidget()
        {
            // If two entries share a PricingWidgetIncrementValueMultiplier, the whole list is
            // cleared rather than trimmed. For example, multipliers [1, 1, 0.5] give 2 distinct
            // values against a count of 3, so the list is emptied and then refilled below.
            if (PricingWidgetIncrement.Select(x => x.PricingWidgetIncrementValueMultiplier).Distinct().Count() != PricingWidgetIncrement.Count)
            {
                //there are duplictes
                PricingWidgetIncrement.Clear();
            }

            // An empty list, whether empty from the file or just cleared, gets eight percentage
            // steps: 1, 0.5, 0.2 and 0.1, then their negatives in ascending magnitude.
            if (PricingWidgetIncrement.Count == 0)
            {
                //default values
                PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                {
                    PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                    PricingWidgetIncrementValue = 1
                });

                PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                {
                    PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                    PricingWidgetIncrementValue = 0.5m
                });

                PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                {
                    PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                    PricingWidgetIncrementValue = 0.2m
                });

                PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                {
                    PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                    PricingWidgetIncrementValue = 0.1m
                });

                PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                {
                    PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                    PricingWidgetIncrementValue = -0.1m
                });

                PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                {
                    PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                    PricingWidgetIncrementValue = -0.2m
                });

                PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                {
                    PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                    PricingWidgetIncrementValue = -0.5m
                });

                PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                {
                    PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                    PricingWidgetIncrementValue = -1
                });
            }
        }

        /// <summary>
        /// Within this class it is raised only by forwarding EngineSettings.OnSettingsChanged, with
        /// the singleton as sender.
        /// </summary>
        public event EventHandler? OnSettingsChanged;

        /// <summary>
        /// Raised only through RaisePropertyChanged, which in this class only the
        /// AcknowledgedOrdersOnCompletion setter calls.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Subscribed once, when the instance is first built, even if loading failed. It re-raises
        /// the engine's event to this object's listeners, passing the engine's EventArgs unchanged.
        /// </summary>
        private static void EngineSettings_OnSettingsChanged(object sender, EventArgs e)
        {
            if (Instance.OnSettingsChanged != null)
            {
                Instance.OnSettingsChanged(Instance, e);
            }
        }

        /// <summary>
        /// Raises the on property changed event, with the CallerMemberName set as the property.
        /// This is done in the setter of properties in this class, after the backing variable is updated.
        /// </summary>
        /// <typeparam name="T">The backing variables data type.</typeparam>
        /// <param name="currentValue">The data type of the backing variable for the property.</param>
        /// <param name="newValue">The data type of the new value being passed to the backing variable.</param>
        /// <param name="memberName">The CallerMemberName.</param>
        public void RaisePropertyChanged<T>(ref T currentValue, T newValue, [System.Runtime.CompilerServices.CallerMemberName] string memberName = "")
        {
            // An equal value returns before assignment, so setting a property to its current value
            // raises no event. Equals is called on the current value.
            if (currentValue.Equals(newValue)) return;//values are the same so we dont need to raise an event
            // The field is updated before the event fires, so handlers reading the property see
            // the new value.
            currentValue = newValue;
            // A blank member name still updates the field but raises nothing.
            if (!String.IsNullOrWhiteSpace(memberName))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));
            }
        }

        /// <summary>
        /// These JsonIgnore properties have no storage here. Reads and writes go straight to
        /// EngineSettings.Instance, and they are persisted by EngineSettings.Save, not by this
        /// object's JSON file.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string ApiKeyFilePath { get { return EngineSettings.Instance.ApiKeyFilePath; } set { EngineSettings.Instance.ApiKeyFilePath = value; } }
        [Newtonsoft.Json.JsonIgnore]
        public int KeyExpiryNotificationWithinDays { get { return EngineSettings.Instance.KeyExpiryNotificationWithinDays; } set { EngineSettings.Instance.KeyExpiryNotificationWithinDays = value; } }
        [Newtonsoft.Json.JsonIgnore]
        public List<string> RecentApiKeyFilePaths { get { return EngineSettings.Instance.RecentApiKeyFilePaths; } set { EngineSettings.Instance.RecentApiKeyFilePaths = value; } }
        [Newtonsoft.Json.JsonIgnore]
        public bool ShowKeyExpiryNotification { get { return EngineSettings.Instance.ShowKeyExpiryNotification; } set { EngineSettings.Instance.ShowKeyExpiryNotification = value; } }
        [Newtonsoft.Json.JsonIgnore]
        public string LastLoggedInUserEmail { get { return EngineSettings.Instance.LastLoggedInUserEmail; } set { EngineSettings.Instance.LastLoggedInUserEmail = value; } }
        [Newtonsoft.Json.JsonIgnore]
        public DateTime LogsLastSent { get { return EngineSettings.Instance.LogsLastSent; } set { EngineSettings.Instance.LogsLastSent = value; } }
        [Newtonsoft.Json.JsonIgnore]
        public string UserBaseCurrency { get { return EngineSettings.Instance.UserBaseCurrency; } set { EngineSettings.Instance.UserBaseCurrency = value; } }
        [Newtonsoft.Json.JsonIgnore]
        public bool HideDust { get { return EngineSettings.Instance.HideDust; } set { EngineSettings.Instance.HideDust = value; } }
        [Newtonsoft.Json.JsonIgnore]
        public decimal DustLimit { get { return EngineSettings.Instance.DustLimit; } set { EngineSettings.Instance.DustLimit = value; } }
        /// <summary>
        /// The plain auto-properties from here on are serialized into the user settings file, and
        /// their initializers give the values a fresh instance starts with.
        /// </summary>
        public Point WindowLocation { get; set; } = new Point(0, 0);
        public Size WindowSize { get; set; } = new Size(0, 0);
        public Dictionary<string, string> DefaultApiGroup { get; set; } = new Dictionary<string, string>();
        public bool WindowMaximised { get; set; }
        public bool WindowMinimised { get; set; }
        public string? PanelDockStartupConfig { get; set; }
        public List<ApplicationLayout> AvailableApplicationLayoutTemplates { get; set; } = new List<ApplicationLayout>();
        public Guid LastLoadedApplicationLayoutTemplateId { get; set; }
        public bool PricingWidgetShowSelectAndExecute { get; set; }
        public QuantityInputOption QuantityInputView { get; set; }
        public decimal? FatFingerLimit { get; set; }
        /// <summary>
        /// Backing field that starts as true. Unlike the auto-properties around it, the setter goes
        /// through RaisePropertyChanged, so binding listeners are told when it changes.
        /// </summary>
        private bool _acknowledgedOrdersOnCompletion = true;
        public bool AcknowledgedOrdersOnCompletion
        {
            get
            {
                return _acknowledgedOrdersOnCompletion;
            }

            set
            {
                RaisePropertyChanged(ref _acknowledgedOrdersOnCompletion, value);
            }
        }

        [Obsolete("We are migrating to the multiple ApplicationLayouts. This property will be removed in a future version of SW")]
        public List<FormLayoutSettings> FormLayoutSettings { get; set; } = new List<FormLayoutSettings>();
        public List<GridViewSettings> GridViewSettings { get; set; } = new List<GridViewSettings>();
        public TradeScreenSettings TradeSettings { get; set; } = new TradeScreenSettings();
        public bool PriceSelectorShowIncrementButtons { get; set; } = true;
        /// <summary>
        /// Checked and refilled by SetupDefaultsForPricingWidget every time the instance is built.
        /// </summary>
        public PricingWidgetIncrements PricingWidgetIncrement { get; set; } = new PricingWidgetIncrements();
        public decimal DefaultMaxSlippageForMarketOrders { get; set; } = 0.01m;
        public bool QuickFillButtonsIncrmement { get; set; } = true;
        public List<decimal> QuickTradeQuantities { get; set; } = new List<decimal>();
        public bool IsSimpleQuickTradingView { get; set; } = true;
        public string TradingViewCandleInterval { get; set; } = "30";
        public bool ShowConfirmationDMA { get; set; } = true;
        public bool ShowConfirmationQuickTrade { get; set; } = true;
        public bool ShowConfirmationCancelOrder { get; set; } = true;
        public bool ShowConfirmationAmendOrder { get; set; } = true;
        public bool ShowConfirmationCloseAtMarket { get; set; } = true;
        public bool OpenAlgoManagerOnCreate { get; set; } = true;
        public bool ShowFillNotifications { get; set; } = true;
        public int FillNotifationMaxCount { get; set; } = 3;
        public ToastNotifications.ToastPosition ToastPosition { get; set; } = ToastNotifications.ToastPosition.BottomRight;
        public ToastNotifications.ToastScreen ToastScreen { get; set; } = ToastNotifications.ToastScreen.MainSandwichScreen;
        public bool HotKeysEnabled { get; set; } = true;
        public bool PrivacyMode { get; set; }
        public bool ShowAllPositionsFromAccountDMA { get; set; }
        public bool FilterWatchlistOnExchangeDMA { get; set; }
        public Theme SelectedTheme { get; set; }
        public bool SafeShutDown { get; set; } = true;

        /// <summary>
        /// Telegram settings and secrets are also delegated to EngineSettings and left out of this
        /// object's JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public TelegramSettings TelegramSettings { get { return EngineSettings.Instance.TelegramSettings; } set { EngineSettings.Instance.TelegramSettings = value; } }
        [Newtonsoft.Json.JsonIgnore] public TelegramBotSecrets? TelegramSecrets { get { return EngineSettings.Instance.TelegramSecrets; } set { EngineSettings.Instance.TelegramSecrets = value; } }
        public bool CliRequireConfirmation { get; set; } = true;
        /// <summary>
        /// The set uses Alias's equality to drop duplicate entries, and the nullable element type
        /// allows null entries.
        /// </summary>
        public HashSet<Alias?> CliRegisteredAliases { get; set; } = new HashSet<Alias?>();

        /// <summary>
        /// Private, so code outside the class obtains the object only through Instance. A new
        /// instance created when no file loads starts on the dark theme.
        /// </summary>
        private UserSettings()
        {
            SelectedTheme = Theme.Dark;
        }

        public void Save()
        {
            // Serializes the singleton rather than this, with indented output. Reading Instance
            // here builds it first if it does not exist yet.
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(UserSettings.Instance, Newtonsoft.Json.Formatting.Indented);

            // Replaces the whole settings file with the new JSON.
            System.IO.File.WriteAllText(Statics.UserSettingsFilePath, json);

            // Runs after the user file is written, so if that write throws, the engine settings,
            // including the delegated properties, are not saved.
            EngineSettings.Instance.Save();
        }
    }
}
