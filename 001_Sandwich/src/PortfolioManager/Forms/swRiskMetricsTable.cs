/*
 * Shows risk metric rows from DOM_RiskMetrics in a grid with eleven fixed columns, refreshed
 * through a signalling buffer. On Load the buffer is subscribed to DOM_RiskMetrics display-list
 * updates. Each time the buffer runs, action pulls the whole current list and hands it to the
 * grid, but only while the control is visible. Becoming visible enqueues a signal so a hidden
 * table catches up at once. A settings-change handler resets the dust filter band and reprocesses
 * the grid, and Dispose unhooks the settings event, the DOM subscription and the buffer.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;

using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.ServiceProviders;
using Sandwich.Forms;
using Sandwich.Theming;
using System.Collections.Generic;
using System.ComponentModel;
using LiveChartsCore.SkiaSharpView.WinForms;
using System;
using System.Threading.Tasks;
using MITEVEX.Models.Logging;
using SkiaSharp;
using LiveChartsCore.SkiaSharpView;

namespace Sandwich.PortfolioManager.Forms
{
    public class swRiskMetricsTable : UserControl, IswTable
    {
        /// <summary>
        /// Its bounds are set only in Instance_OnSettingsChanged, so until settings change they
        /// keep whatever a new FilterBy starts with.
        /// </summary>
        public FilterBy HideDustFilter { get; } = new FilterBy();

        /// <summary>
        /// EmptyBufferType carries no data, so an enqueue only signals that action should run;
        /// action then fetches the current list itself.
        /// </summary>
        SWSingleActionBuffer<EmptyBufferType> _notionalRiskMetricBuffer;

        public swDataGridView<DisplayNotionalRiskMetric> _dgv;

        private IContainer components;

        public swRiskMetricsTable() : base()
        {
            // The grid and the buffer must exist before InitializeComponent, because it assigns
            // Name and the Name setter writes to both.
            _dgv = new swDataGridView<DisplayNotionalRiskMetric>(this);
            _notionalRiskMetricBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(action, 200,name: "swRiskMetricTableBuffer");
            InitializeComponent();
            // The handler is removed again in Dispose.
            UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
            // Columns are set up after InitializeComponent, so the grid already carries its final
            // name when it receives them.
            SetupDisplayColumns();
        }
        

        /// <summary>
        /// Records that a refresh was skipped while the control was hidden; it is cleared again on
        /// the next visible run.
        /// </summary>
        bool _dataCleared;
        /// <summary>
        /// Runs on each buffer signal. While hidden, the first call sets _dataCleared and later
        /// calls return at once, so a hidden grid is never refreshed. The first visible call resets
        /// the flag and loads the full list from DOM_RiskMetrics.
        /// </summary>
        async Task action(EmptyBufferType empty)
        {
            try
            {
                if (!Visible && _dataCleared)
                {
                    return;
                }
                if (!Visible && !_dataCleared)
                {
                    _dataCleared = true;
                    return;
                }
                _dataCleared = false;
                await _dgv.UpdateUnderlyingDataList(DOM_RiskMetrics.Instance.GetDisplayList());
            }
            catch (ObjectDisposedException)
            {
                // The counter is never reset, so a warning is requested at 5, 10, 15 and so on.
                _objectDisposedExceptionCounter++;
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                // Any other failure is shown to the user through AppFeedback and is not rethrown
                // into the buffer.
                await WinFormsServiceProvider.SWFunnel.AppFeedback(ex.Message, MITEVEX.Models.Logging.LoggerLevel.Error);
            }
        }

        /// <summary>
        /// Counts ObjectDisposedExceptions caught in action over the control's lifetime.
        /// </summary>
        int _objectDisposedExceptionCounter;

        /// <summary>
        /// Fires for every settings change, not only dust changes. Because the method is async
        /// void, everything is caught here, including logging failures.
        /// </summary>
        private async void Instance_OnSettingsChanged(object sender, System.EventArgs e)
        {
            try
            {
                // The filter band is symmetric around zero: a DustLimit of 10 gives Value -10 and
                // Value2 10.
                HideDustFilter.Value = UserSettings.Instance.DustLimit * -1;
                HideDustFilter.Value2 = UserSettings.Instance.DustLimit;

                await _dgv.ProcessUpdate(true, true, true);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(Instance_OnSettingsChanged));
                }
                catch { }
            }
        }

        /// <summary>
        /// Passes through to the grid's own column list, so changes made here act on the grid
        /// directly.
        /// </summary>
        public BindingList<DisplayColumn> DisplayColumns
        {
            get
            {
                return _dgv.DisplayColumns;
            }
        }

        /// <summary>
        /// Hidden from the designer and from its serialization, so the self-reference is never
        /// written into designer code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control Table => this;


        /// <summary>
        /// Exposes the typed grid through its interface only.
        /// </summary>
        public IswDataGridView DataGrid => _dgv;

        /// <summary>
        /// Hides Control.Name. Within this class, plain Name uses this version, including the
        /// assignment in InitializeComponent.
        /// </summary>
        public new string Name
        {
            get
            {
                // Returns the grid's name, not base.Name: after setting "X" this returns
                // "X_UnderlyingGrid".
                return _dgv.Name;
            }

            set
            {
                base.Name = value;
                _dgv.Name = (value + "_UnderlyingGrid");
                // With the name set in InitializeComponent, the buffer becomes
                // "swTable_swExposuresTable_RiskMetrics".
                _notionalRiskMetricBuffer.Name = $"swTable_{value}_RiskMetrics";

            }
        }
        /// <summary>
        /// Builds eleven columns and hands them to the grid in one call. Each column binds by
        /// reflection to a DisplayNotionalRiskMetric property named as a string, so a renamed
        /// property gives GetProperty a null binding with no compile error.
        /// </summary>
        private void SetupDisplayColumns()
        {
            List<DisplayColumn> diplayCols = new List<DisplayColumn>();
            // Left-aligned text column, and one of the columns the user can group by.
            DisplayColumn _accountName = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayNotionalRiskMetric).GetProperty("AccountName"),
                ColumnHeader = "ACC. Name",
                AllowGroupBy = true,
                ColumnIndex = 0,
                ColumnWidth = 106,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
            };
            diplayCols.Add(_accountName);

            DisplayColumn _exchangeName = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayNotionalRiskMetric).GetProperty("ExchangeName"),
                ColumnHeader = "Exchange",
                AllowGroupBy = true,
                ColumnIndex = 1,
                ColumnWidth = 106,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,

            };
            // Adds an icon prefix to the exchange cell, taken from the ExchangeName value through
            // ImageUtils.GetExchangeImage.
            Affix.AddImageAffix(AffixType.Prefix,
                _exchangeName,
                DisplayColumnAffixType.Image,
                typeof(DisplayNotionalRiskMetric).GetProperty("ExchangeName"),
                true,
                ImageUtils.GetExchangeImage,
                "Icon",
                true);
            diplayCols.Add(_exchangeName);

            // This is a leverage figure, so it gets no currency suffix.
            DisplayColumn _CustomLeverage = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayNotionalRiskMetric).GetProperty("CustomLeverageNumber"),
                ColumnHeader = "Leverage",
                AllowGroupBy = true,
                ColumnIndex = 2,
                ColumnWidth = 90,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_SelectedFormat = ColumnFormatting.TwoDecimals,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen
            };
            diplayCols.Add(_CustomLeverage);
            // From here on, money columns have HideInPrivacyMode set and show zero as blank, so a
            // zero balance and a hidden value can look alike.
            DisplayColumn _DerivativeNotional = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayNotionalRiskMetric).GetProperty("DerivativeNotional"),
                ColumnHeader = "Derivative Value (User)",
                AllowGroupBy = true,
                ColumnIndex = 3,
                ColumnWidth = 130,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_SelectedFormat = ColumnFormatting.ZeroDecimals,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                DisplayZeroValuesAsBlank = true,
            };
            // Appends the row's UserCurrency as a coloured text suffix. The same suffix is added
            // to each money column that follows, except the ratio and leverage columns.
            Affix.AddTextAffix(AffixType.Suffix,
                _DerivativeNotional,
                DisplayColumnAffixType.Text,
                typeof(DisplayNotionalRiskMetric).GetProperty("UserCurrency"),
                null,
                true,
                CustomDataGridViewCommon.GetCurrencySuffixFontColour,
                "Currency",
                true);
            diplayCols.Add(_DerivativeNotional);
            // DefaultFormat is N2, and ColumnFormatting_SelectedFormat is set as well.
            DisplayColumn _UPnL = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayNotionalRiskMetric).GetProperty("UPnL"),
                ColumnHeader = "UPnL (User)",
                AllowGroupBy = true,
                ColumnIndex = 4,
                ColumnWidth = 70,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                DefaultFormat = "N2",
                ColumnFormatting_SelectedFormat = ColumnFormatting.ZeroDecimals,
                ColumnFormatting_AllowUserToSetFormat = true,
                HideInPrivacyMode = true,
                DisplayZeroValuesAsBlank = true
            };
            Affix.AddTextAffix(AffixType.Suffix,
                 _UPnL,
                 DisplayColumnAffixType.Text,
                 typeof(DisplayNotionalRiskMetric).GetProperty("UserCurrency"),
                 null,
                 true,
                 CustomDataGridViewCommon.GetCurrencySuffixFontColour,
                 "Currency",
                 true);
            diplayCols.Add(_UPnL);
            // The spot, stable and fiat balance columns share identical settings and differ only
            // in the bound property and the header.
            DisplayColumn _SpotWalletBalance = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayNotionalRiskMetric).GetProperty("SpotWalletBalance"),
                ColumnHeader = "Spot Balance (User)",
                AllowGroupBy = true,
                ColumnIndex = 5,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_SelectedFormat = ColumnFormatting.ZeroDecimals,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                DisplayZeroValuesAsBlank = true,
            };
            Affix.AddTextAffix(AffixType.Suffix,
                             _SpotWalletBalance,
                             DisplayColumnAffixType.Text,
                             typeof(DisplayNotionalRiskMetric).GetProperty("UserCurrency"),
                             null,
                             true,
                             CustomDataGridViewCommon.GetCurrencySuffixFontColour,
                             "Currency",
                             true);
            diplayCols.Add(_SpotWalletBalance);
            DisplayColumn _StableCoinWalletBalance = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayNotionalRiskMetric).GetProperty("StableCoinWalletBalance"),
                ColumnHeader = "Stable Balance (User)",
                AllowGroupBy = true,
                ColumnIndex = 6,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_SelectedFormat = ColumnFormatting.ZeroDecimals,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                DisplayZeroValuesAsBlank = true,
            };
            Affix.AddTextAffix(AffixType.Suffix,
                             _StableCoinWalletBalance,
                             DisplayColumnAffixType.Text,
                             typeof(DisplayNotionalRiskMetric).GetProperty("UserCurrency"),
                             null,
                             true,
                             CustomDataGridViewCommon.GetCurrencySuffixFontColour,
                             "Currency",
                             true);
            diplayCols.Add(_StableCoinWalletBalance);
            DisplayColumn _FiatWalletBalance = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayNotionalRiskMetric).GetProperty("FiatWalletBalance"),
                ColumnHeader = "Fiat Balance (User)",
                AllowGroupBy = true,
                ColumnIndex = 7,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_SelectedFormat = ColumnFormatting.ZeroDecimals,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                DisplayZeroValuesAsBlank = true
            };
            Affix.AddTextAffix(AffixType.Suffix,
                             _FiatWalletBalance,
                             DisplayColumnAffixType.Text,
                             typeof(DisplayNotionalRiskMetric).GetProperty("UserCurrency"),
                             null,
                             true,
                             CustomDataGridViewCommon.GetCurrencySuffixFontColour,
                             "Currency",
                             true);
            diplayCols.Add(_FiatWalletBalance);
            // Uses the P2 format with user formatting turned off, so a value of 0.0525 displays as
            // 5.25 percent, and it gets no currency suffix.
            DisplayColumn _CrossMarginRatio = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayNotionalRiskMetric).GetProperty("CrossMarginRatio"),
                ColumnHeader = "Cross Margin Ratio (User)",
                AllowGroupBy = true,
                ColumnIndex = 7,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DefaultFormat = "P2",
                ColumnFormatting_AllowUserToSetFormat = false,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                DisplayZeroValuesAsBlank = true,
            };
            diplayCols.Add(_CrossMarginRatio);
            // A money column like the balances, with the currency suffix and zero-decimal
            // formatting.
            DisplayColumn _crossMaintenanceMargin = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayNotionalRiskMetric).GetProperty("CrossMaintenanceMargin"),
                ColumnHeader = "Cross Maintenance Margin (User)",
                AllowGroupBy = true,
                ColumnIndex = 7,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_SelectedFormat = ColumnFormatting.ZeroDecimals,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                DisplayZeroValuesAsBlank = true,
            };
            Affix.AddTextAffix(AffixType.Suffix,
                                _crossMaintenanceMargin,
                                DisplayColumnAffixType.Text,
                                typeof(DisplayNotionalRiskMetric).GetProperty("UserCurrency"),
                                null,
                                true,
                                CustomDataGridViewCommon.GetCurrencySuffixFontColour,
                                "Currency",
                                true);
            diplayCols.Add(_crossMaintenanceMargin);
            // Two-decimal leverage figure with no currency suffix.
            DisplayColumn _CrossAccountLeverage = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayNotionalRiskMetric).GetProperty("CrossAccountLeverage"),
                ColumnHeader = "Cross Account Leverage (User)",
                AllowGroupBy = true,
                ColumnIndex = 7,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_SelectedFormat = ColumnFormatting.TwoDecimals,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                DisplayZeroValuesAsBlank = true,
            };
            diplayCols.Add(_CrossAccountLeverage);
            // All columns are passed together after the list is fully built.
            _dgv.SetDisplayColumns(diplayCols);
        }

        /// <summary>
        /// The DOM subscription is made on Load, not in the constructor, so no refresh signals
        /// arrive before the control has loaded.
        /// </summary>
        private async void swRiskMetricsTable_LoadAsync(object sender, System.EventArgs e)
        {
            try
            {
                // Subscribes the buffer itself, so each display-list update from DOM_RiskMetrics
                // becomes a buffer signal that runs action.
                DOM_RiskMetrics.Instance.SubscribeToDisplayListUpdated(_notionalRiskMetricBuffer);
            }
            catch (System.Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(swRiskMetricsTable_LoadAsync));
                }
                catch { }

            }
        }

        /// <summary>
        /// Only components depends on disposing. The settings handler, the DOM subscription and the
        /// buffer are released on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            Sandwich.Forms.UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
            // Uses the buffer's Id to remove this table from DOM_RiskMetrics before the buffer is
            // disposed.
            DOM_RiskMetrics.Instance.UnSubscribeToAutomationReadyStateChanged(_notionalRiskMetricBuffer.Id);
            WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_notionalRiskMetricBuffer);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only becoming visible enqueues a signal, so data that changed while the table was hidden
        /// is loaded straight away.
        /// </summary>
        private async void swRiskMetricTable_VisibleChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (Visible)
                {
                    await _notionalRiskMetricBuffer.Enqueue(EmptyBufferType.Empty);
                }

            }
            catch (System.Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(swRiskMetricTable_VisibleChanged));
                }
                catch { }
                
            }
        }

        /// <summary>
        /// Sets the name through the hiding Name setter, which also names the grid and the buffer.
        /// It then wires Load and VisibleChanged, the two handlers that drive subscription and
        /// catch-up refreshes.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "swExposuresTable";
            Load += swRiskMetricsTable_LoadAsync;
            VisibleChanged += swRiskMetricTable_VisibleChanged;
            ResumeLayout(false);
        }
    }
}
