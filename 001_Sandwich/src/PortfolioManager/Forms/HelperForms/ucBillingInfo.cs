using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.HelperForms;

/// <summary>
/// The billing update shown over the terms of service: the account's credit balance and the
/// amount due, as the web service reports them when the control is shown.
/// </summary>
public class ucBillingInfo : UserControl
{
    private readonly Label lblTitle = new() { Dock = DockStyle.Top, Height = 40, Text = "Billing", Font = new Font("Segoe UI", 14F, FontStyle.Bold) };
    private readonly Label lblDetails = new() { Dock = DockStyle.Fill, Padding = new Padding(12) };

    public ucBillingInfo()
    {
        Controls.Add(lblDetails);
        Controls.Add(lblTitle);
        VisibleChanged += async (s, e) =>
        {
            if (!Visible || !WinFormsServiceProvider.Initialized)
                return;
            lblTitle.ForeColor = lblDetails.ForeColor = ThemeColors.TXT_ForeColor;
            var credits = await WinFormsServiceProvider.SW_WebService.GetAvailableCredits();
            var amountDue = await WinFormsServiceProvider.SW_WebService.GetMinimumAmountDue();
            lblDetails.Text = $"Credit balance: {credits?.CurrentCreditBalance ?? 0}{Environment.NewLine}Amount due: {amountDue ?? 0:0.00} USD";
        };
    }
}
