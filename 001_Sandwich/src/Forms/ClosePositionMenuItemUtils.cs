/*
 * Builds and updates the dropdown of a close-position menu item. AddClosePositionOptionsToMenuItem
 * clears the dropdown and adds a Market entry, one entry per saved algo template, a separator and
 * a settings entry. It then calls AddPercentageRadioButtonsToMI, which inserts a hosted row of
 * four percentage radio buttons at index 0. Close entries carry a ClosePositionAction in Tag and
 * raise the caller's close handler, while each radio button carries its fraction in Tag and raises
 * the caller's percentage handler. SelectCorrectRbtnBasedOnPercent and SetHoverRightText work on a
 * dropdown built this way, and the former depends on the radio row being at index 0.
 */
using System.ComponentModel;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.UIModels.PositionHelperModels;

namespace Sandwich.Forms;

public static class ClosePositionMenuItemUtils
{
    /// <summary>
    /// Selects the correct TablelayoutPanel of radiobuttons based on the currently selected percentage
    /// </summary>
    /// <param name="mi"></param>
    /// <param name="selectedPercent"></param>
    public static void SelectCorrectRbtnBasedOnPercent(ToolStripMenuItem mi, decimal selectedPercent)
    {
        // Only the first dropdown item is examined, which is where AddPercentageRadioButtonsToMI
        // inserts the radio row; any other layout makes the method return without changes.
        if ((mi.DropDownItems[0] as ToolStripControlHost) is not ToolStripControlHost host)
            return;
        if (host.Control as TableLayoutPanel is not TableLayoutPanel tbl)
            return;

        foreach (var ctrl in tbl.Controls)
        {
            if (ctrl is not RadioButton rbtn)
                continue;
            var obj = rbtn.Tag;
            // Matches on the decimal fraction stored in Tag. Decimal equality ignores trailing
            // zeros, so 0.50m matches the 50% button. A value with no matching button leaves every
            // button as it was, unlike the builder, which falls back to 100%.
            if (obj is decimal percent)
            {
                if (percent == selectedPercent)
                {
                    rbtn.Checked = true;
                }
            }
        }
    }

    public static void AddClosePositionOptionsToMenuItem(
        ToolStripMenuItem mi,
        EventHandler miCloseAt_Click,
        EventHandler closePercentageCallback,
        decimal currentlySelectedPercentage
    )
    {
        // Clearing first makes each call rebuild the list instead of appending a second copy of
        // every entry.
        mi.DropDownItems.Clear();
        mi.DropDownItems.Add(
            CreateCloseWithStrategyStrip("Market", ClosePositionActionType.Market, miCloseAt_Click)
        );

        // One entry per saved template, in the dictionary's enumeration order, each tagged with
        // that template's Guid.
        foreach (var algo in UserSettings.Instance.ClosePositionAlgoParams.Values)
        {
            mi.DropDownItems.Add(
                CreateCloseWithStrategyStrip(
                    algo.DisplayName,
                    ClosePositionActionType.Algo,
                    miCloseAt_Click,
                    algoGuid: algo.Guid
                )
            );
        }

        mi.DropDownItems.Add(new ToolStripSeparator());
        mi.DropDownItems.Add(CreateAddNewAlgo());
        // Called last, after every text entry exists, because it measures those entries to size
        // the radio row and inserts the row above them.
        AddPercentageRadioButtonsToMI(mi, closePercentageCallback, currentlySelectedPercentage);
    }

    private static void AddPercentageRadioButtonsToMI(ToolStripMenuItem mi, EventHandler closePercentageCallback, decimal currentlySelectedPercentage)
    {
        var tpnl = new TableLayoutPanel
        {
            RowCount = 1,
            ColumnCount = 4
        };
        // Column and row percentages
        tpnl.RowStyles.Clear();
        tpnl.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
        tpnl.ColumnStyles.Clear();
        tpnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
        tpnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
        tpnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
        tpnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));

        // Each button's Tag is its fraction of the position as a decimal, which is the value
        // SelectCorrectRbtnBasedOnPercent compares against.
        var rbtn_25 = new swRadioButton()
        {
            Text = "25%",
            Parent = tpnl,
            Tag = .25m,
            ButtonStyle = swRadioButton.RadioButtonStyle.Blank,
            TextAlign = ContentAlignment.MiddleCenter,
            Dock = DockStyle.Fill,
            Margin = new Padding(0),
            MinimumSize = new Size(0, 0),
        };
        var rbtn_50 = new swRadioButton()
        {
            Text = "50%",
            Parent = tpnl,
            Tag = .5m,
            ButtonStyle = swRadioButton.RadioButtonStyle.Blank,
            TextAlign = ContentAlignment.MiddleCenter,
            Dock = DockStyle.Fill,
            Margin = new Padding(0),
            MinimumSize = new Size(0, 0),
        };
        var rbtn_75 = new swRadioButton()
        {
            Text = "75%",
            Parent = tpnl,
            Tag = .75m,
            ButtonStyle = swRadioButton.RadioButtonStyle.Blank,
            TextAlign = ContentAlignment.MiddleCenter,
            Dock = DockStyle.Fill,
            Margin = new Padding(0),
            MinimumSize = new Size(0, 0),
        };
        var rbtn_100 = new swRadioButton()
        {
            Text = "100%",
            Parent = tpnl,
            Tag = 1.0m,
            ButtonStyle = swRadioButton.RadioButtonStyle.Blank,
            TextAlign = ContentAlignment.MiddleCenter,
            Dock = DockStyle.Fill,
            Margin = new Padding(0),
            MinimumSize = new Size(0, 0),
        };

        // The hover colour is the selected menu-item colour shifted by -30 on the dark theme and
        // +30 otherwise, so hovering looks different from the unshifted checked colour set below.
        var brightness = UserSettings.Instance.SelectedTheme == Theme.Dark ? -30 : 30;
        rbtn_100.HoverColor = rbtn_75.HoverColor = rbtn_50.HoverColor = rbtn_25.HoverColor = ThemeColors.ShiftColor(
            ThemeColors.CMS_MenuItemSelected,
            brightness
        );
        rbtn_100.BackColor = rbtn_75.BackColor = rbtn_50.BackColor = rbtn_25.BackColor = ThemeColors.DGV_BackColor;
        rbtn_100.CheckedColor = rbtn_75.CheckedColor = rbtn_50.CheckedColor = rbtn_25.CheckedColor = ThemeColors.CMS_MenuItemSelected;
        rbtn_100.CheckedForeColor = rbtn_75.CheckedForeColor = rbtn_50.CheckedForeColor = rbtn_25.CheckedForeColor = ThemeColors.CMS_ForeColor;

        // Any value other than .25, .5 or .75 checks the 100% button; for example, 0.3m or 0m both
        // fall to the default branch.
        switch (currentlySelectedPercentage)
        {
            case .25m:
                rbtn_25.Checked = true;
                break;
            case .5m:
                rbtn_50.Checked = true;
                break;
            case .75m:
                rbtn_75.Checked = true;
                break;
            default:
                rbtn_100.Checked = true;
                break;
        }

        // attach click events
        rbtn_25.Click += closePercentageCallback;
        rbtn_50.Click += closePercentageCallback;
        rbtn_75.Click += closePercentageCallback;
        rbtn_100.Click += closePercentageCallback;

        // Set cells
        tpnl.SetCellPosition(rbtn_25, new TableLayoutPanelCellPosition(0, 0));
        tpnl.SetCellPosition(rbtn_50, new TableLayoutPanelCellPosition(1, 0));
        tpnl.SetCellPosition(rbtn_75, new TableLayoutPanelCellPosition(2, 0));
        tpnl.SetCellPosition(rbtn_100, new TableLayoutPanelCellPosition(3, 0));

        tpnl.Dock = DockStyle.Fill;
        tpnl.Padding = new Padding(1);

        tpnl.Paint += Tpnl_Paint;

        var host = new ToolStripControlHost(tpnl)
        {
            AutoSize = false,
            Height = 30,
            Padding = new Padding(3),
        };

        // Inserting at index 0 places the row above the Market entry, the position
        // SelectCorrectRbtnBasedOnPercent reads.
        mi.DropDownItems.Insert(0, host);

        // Calculate the widest item (excluding hosts)
        int maxWidth = 0;
        // Hosts, including the row just inserted, are skipped so that only text entries count. If
        // the widest text measures 120 px, the row gets the 150 px minimum; if it measures 210 px,
        // the row gets 210.
        foreach (ToolStripItem item in mi.DropDownItems)
        {
            // Skip hosts
            if (item is ToolStripControlHost)
                continue;

            int width = TextRenderer.MeasureText(item.Text, item.Font).Width;
            if (width > maxWidth)
                maxWidth = width;
        }

        // Set the host width to match the widest item
        host.Width = Math.Max(maxWidth, 150);
        tpnl.BackColor = ThemeColors.FRM_BackColor;
    }

    private static void Tpnl_Paint(object sender, PaintEventArgs e)
    {
        if (sender is not TableLayoutPanel tbl)
            return;
        // Width and height are reduced by one because DrawRectangle's outline spans from x to x +
        // width inclusive; without this, the right and bottom edges would fall outside the panel
        // and be clipped.
        e.Graphics.DrawRectangle(new Pen(ThemeColors.CMS_MenuItemSelected), new Rectangle(0, 0, tbl.Width - 1, tbl.Height - 1));
    }

    private static swToolStripMenuItem CreateCloseWithStrategyStrip(
        string text,
        ClosePositionActionType closeAction,
        EventHandler miCloseAt_Click,
        Guid? algoGuid = null
    )
    {
        var ret = new swToolStripMenuItem() { Text = text };
        ret.Click += miCloseAt_Click;
        ret.Checked = true;
        // Tag identifies the entry's action: Market entries get a null Guid, and algo entries get
        // their template's Guid.
        ret.Tag = new ClosePositionAction(0, closeAction, algoGuid);
        return ret;
    }

    private static swToolStripMenuItem CreateAddNewAlgo()
    {
        swToolStripMenuItem ret = new swToolStripMenuItem()
        {
            Text = "Manage Algo Templates",
            Image = ThemeIcons.ChangeColor(Properties.Resources.gear, ThemeColors.CMS_ForeColor),
        };
        ret.Click += MiAddNew_Click;
        return ret;
    }

    public static void SetHoverRightText(ToolStripMenuItem mi, string text)
    {
        // Only swToolStripMenuItem entries are updated, including the settings entry; the radio
        // host and the separator are skipped.
        foreach(ToolStripItem item in mi.DropDownItems)
        {
            if (item is swToolStripMenuItem smi)
            {
                smi.RightTextSelected = text;
            }
        }
    }

    /// <summary>
    /// As an async void event handler, any exception leaving it could not be caught by the caller.
    /// For that reason, both a failure in the dialog and a failure while logging it are caught
    /// here.
    /// </summary>
    private static async void MiAddNew_Click(object sender, EventArgs e)
    {
        try
        {

            // The modal dialog opens on the algo defaults view, and the using declaration disposes
            // it once ShowDialog returns.
            using var frm = new frmUserSettings(WinFormsServiceProvider.CredentialsManager.SignedInUser, UserSettingsView.AlgoDefaults);
            frm.ShowDialog();
        }
        catch(Exception ex)
        {
            try
            {

                await WinFormsServiceProvider.Logger.Error_UI(ex, "MiAddNew_Click");
            }
            catch(Exception) { }
        }
    }
}
