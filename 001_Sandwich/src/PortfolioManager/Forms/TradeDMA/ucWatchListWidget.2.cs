/*
 * Wraps a DMA watch list grid under a header row holding an add-item button and an exchange-filter
 * toggle. The filter state lives in the grid's ExchangeFilter operator and is mirrored into user
 * settings. A click on the toggle flips the operator, swaps the icon and saves the setting, and a
 * settings change pushes the saved value back into the grid. The constructor subscribes to static
 * settings and theme events, which Dispose removes. Instrument clicks from the grid are re-raised,
 * and the public methods forward straight to the inner grid.
 */
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.Properties;
using Sandwich.Theming;
using MITEVEX.Engine;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;
using System.Security.Principal;


namespace Sandwich.PortfolioManager.Forms.TradeDMA;

public partial class ucWatchListWidget : UserControl, IDMASelection
{
    /// <summary>
    /// Raised with the inner grid as sender, not this widget.
    /// </summary>
    public event EventHandler<DisplayWatchListItem>? InstrumentClicked;

    #region Constructors

    public ucWatchListWidget()
    {
        InitializeComponent();

        // Applied before subscribing so the initial filter matches the saved setting even if no
        // change event ever fires.
        ApplyUserSettings();
        UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
        SetColors();

        // These are static events, so the control stays referenced by them until Dispose
        // unsubscribes.
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }

    private void Instance_OnSettingsChanged(object? sender, EventArgs e)
    {
        // Failures are logged here rather than thrown back into whatever raised the settings
        // change.
        try
        {
            ApplyUserSettings();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_OnSettingsChanged");
        }
    }

    private void ApplyUserSettings()
    {
        SetFilter(UserSettings.Instance.FilterWatchlistOnExchangeDMA);
    }

    /// <summary>
    /// Keeps the icon and the grid's filter operator in step. Invalidate forces a repaint so the
    /// indicator dot drawn in btnFilter_Paint follows the new state.
    /// </summary>
    private void SetFilter(bool filter)
    {
        if (filter)
        {
            btnFilter.Image = ThemeIcons.ChangeColor(Resources.FilterChecked, ThemeIcons.GetColor(ThemeIconTypes.ButtonOption2Enabled));
            ucWatchlist1.ExchangeFilter.FilterOperator = FilterOperator.Equals;
        }
        else
        {
            btnFilter.Image = ThemeIcons.ChangeColor(Resources.FilterNonChecked, ThemeIcons.GetColor(ThemeIconTypes.ButtonOption2Enabled));
            ucWatchlist1.ExchangeFilter.FilterOperator = FilterOperator.NoFilter;
        }

        btnFilter.Invalidate();
    }

    private void SetColors()
    {
        this.BackColor = ThemeColors.WB_BackColor;
        tpnlHeader.BackColor = ThemeColors.WB_BackColor;
    }

    private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
    {
        try
        {
            SetColors();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
        }
    }

    public DataGridViewSettings GetDataGridViewSettings()
    {
        return ucWatchlist1.GetDataGridViewSettings();
    }

    public Task SetDataGridViewSettings(DataGridViewSettings dataGridViewSetting, bool skipDisplaySettings)
    {
        return ucWatchlist1.SetDataGridViewSettings(dataGridViewSetting, skipDisplaySettings);
    }

    #endregion Constructors

    private void swWatchListTable1_InstrumentClicked(object sender, DisplayWatchListItem e)
    {
        try
        {
            // An exception thrown by a subscriber is logged and not propagated to the grid.
            InstrumentClicked?.Invoke(sender, e);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "swWatchListTable1_InstrumentClicked");
        }
    }

    #region Public Methods

    public Task SelectNewAccount(SandwichManager_Account account, ExchangeName? exchangeName = null)
    {
        return ucWatchlist1.SelectNewAccount(account, exchangeName);
    }

    public Task SelectNewInstrument(SWInstrument_Display instrument)
    {
        return ucWatchlist1.SelectNewInstrument(instrument);
    }

    #endregion Public Methods

    private void btnAddFavourite_Click(object sender, EventArgs e)
    {
        try
        {
            // Shown modally and disposed once closed. The dialog result is not read.
            using (var frm = new frmAddWatchlistItem())
            {
                frm.ShowDialog();
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnAddFavourite_Click");
        }
    }

    private void btnFilter_Click(object sender, EventArgs e)
    {
        try
        {
            // The grid's operator is the source of truth. If it is Equals, filter is true, so
            // SetFilter(false) sets NoFilter and false is saved.
            var filter = ucWatchlist1.ExchangeFilter.FilterOperator == FilterOperator.Equals;
            SetFilter(!filter);
            UserSettings.Instance.FilterWatchlistOnExchangeDMA = !filter;
            UserSettings.Instance.Save();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnFilter_Click");
        }
    }

    private void btnFilter_Paint(object sender, PaintEventArgs e)
    {
        try
        {
            // If the sender is not a Button, nothing is drawn.
            var button = sender as Button;

            if (button == null)
                return;

            // The dot appears only while filtering is on.
            if (ucWatchlist1.ExchangeFilter.FilterOperator == FilterOperator.NoFilter)
                return;

            // Draws a 2x2 dot inset 5 pixels from the bottom-right corner. On the 16x16 button it
            // sits at (11, 11).
            e.Graphics.FillEllipse(new SolidBrush(ThemeColors.LBL_ActiveLinkColor), new Rectangle(button.Width - 5, button.Height - 5, 2, 2));
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnFilter_Paint");
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Unsubscribing first stops the static events from calling back into a control that is
        // being disposed.
        UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
        ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
