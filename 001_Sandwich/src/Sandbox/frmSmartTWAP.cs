/*
 * Drives a Smart TWAP preview by pushing a quantity box and two sliders into the visual control's
 * Quantity, Deviation and TotalMinutes. Each handler catches and logs its own exceptions, so a bad
 * value does not escape the UI event.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using Sandwich.CustomControls;
using Sandwich.Theming;
using Sandwich.Utilities;
using System;
using System.Windows.Forms;
using static Sandwich.Theming.ThemeColors;

namespace Sandwich.Sandbox;

public partial class frmSmartTWAP : Form
{
    public frmSmartTWAP()
    {
        InitializeComponent();

        this.BackColor = ThemeColors.WB_BackColor;
    }


    private void swSlider1_ValueChanged(object sender, SliderEventArgs e)
    {
        try
        {
            // The cast makes this a decimal division, so the designer's 0–10 slider range maps to
            // 0–0.10; for example, 5 gives 0.05.
            this.ucSmarttwapVisual1.Deviation = (decimal)this.swSlider1.Value / 100;

        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(swSlider1_ValueChanged));
        }

    }

    private void ucExchangeQuantity_TextBoxTextChanged(object sender, EventArgs e)
    {
        try
        {
            // Text that does not parse leaves the visual's last quantity in place.
            if (!this.ucExchangeQuantity.CurrentTextBoxValue.HasValue)
            {
                return;
            }
            this.ucSmarttwapVisual1.Quantity = this.ucExchangeQuantity.CurrentTextBoxValue.Value;

        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ucExchangeQuantity_TextBoxTextChanged));
        }
    }

    private void swSlider2_ValueChanged(object sender, SliderEventArgs e)
    {
        try
        {
            // Minutes come straight from the slider, 5 to 720 in steps of 5.
            this.ucSmarttwapVisual1.TotalMinutes = this.swSlider2.Value;

        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(swSlider2_ValueChanged));
        }
    }
}
