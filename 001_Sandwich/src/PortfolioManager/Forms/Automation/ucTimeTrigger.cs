/*
 * Lets the user set when an automation condition fires, either as a delay from now in minutes or
 * hours or as an absolute date and time, with the Start in / Start at radio pair choosing which
 * input is enabled. The constructor seeds both inputs with a point 30 minutes ahead.
 * TryGetCondition reads the active input and wraps the result as UTC in a TimeBasedConditionModel.
 * SetCondition loads a saved model back into the absolute-date input.
 */
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.Theming;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.Automation;
public partial class ucTimeTrigger : UserControl, ICondition
{
    /// <summary>
    /// Shared default offset: 30 in the minutes box and a start date 30 minutes after construction.
    /// </summary>
    readonly TimeSpan _defaultTimeSpan = new TimeSpan(0, 30, 0);
    public ucTimeTrigger()
    {
        InitializeComponent();
        // The units are registered as currencies, and TryGetCondition matches these exact strings
        // to pick minutes or hours.
        nvcStartIn.AddCurrencyAndTypeToDictionary("mins", CurrencyType.UserCurrency);
        nvcStartIn.AddCurrencyAndTypeToDictionary("hrs", CurrencyType.UserCurrency);
        nvcStartIn.SelectNewCurrency("mins");
        nvcStartIn.Value = Convert.ToDecimal(_defaultTimeSpan.TotalMinutes);
        var date = DateTime.Now.Add(_defaultTimeSpan);
        ucDateTime1.SelectedDate = date;
        SetTheme();
    }
    void SetTheme()
    {
        this.BackColor = ThemeColors.FRM_BackColor;        
        nvcStartIn.PaddingFillColour = ThemeColors.FTR_SeparatorLineColor;
        nvcStartIn.BackColor = ThemeColors.OB_RowColor2;
        nvcStartIn.ForeColor = ThemeColors.NVC_NumbrColor;
        nvcStartIn.Invalidate();
    }

    public bool TryGetCondition(out ConditionModelBase conditionModel, out string errorMessage)
    {
        errorMessage = String.Empty;
        conditionModel = null;

        DateTime dateTime;

        //Start at
        if (rbtnStartAt.Checked == true)
        {
            var selectedDate = ucDateTime1.SelectedDate;

            if (selectedDate is null)
            {
                errorMessage = "Could not get date or time. \r\n\r\nPlease check your formatting";
                return false;
            }

            dateTime = selectedDate.Value;
        }
        else
        {
            var value = nvcStartIn.CurrentTextBoxValue;
            if (value is null)
            {
                errorMessage = "Could not get date or time. \r\n\r\nPlease check your formatting";
                return false;
            }

            var times = Convert.ToInt32(value);

            TimeSpan timeSpan;
            // Example: 2 with "hrs" gives the current time plus two hours.
            if (nvcStartIn.SelectedCurrency == "mins")
                timeSpan = TimeSpan.FromMinutes(times);
            else if (nvcStartIn.SelectedCurrency == "hrs")
                timeSpan = TimeSpan.FromHours(times);
            else
            {
                errorMessage = "Could not get date or time. \r\n\r\nPlease check your formatting";
                return false;
            }

            // The delay is measured from when this method runs, not from when the control was
            // shown.
            dateTime = DateTime.Now;
            dateTime = dateTime.Add(timeSpan);
        }

        // The condition is stored in UTC, and SetCondition turns it back to local time with
        // ToLocalTime.
        var utcTime = dateTime.ToUniversalTime();

        conditionModel = new TimeBasedConditionModel()
        {
            Parameters = new TimeConditionParameters()
            {
                ConditionTimeUtc = utcTime
            }
        };

        return true;
    }


    public Task SetCondition(ConditionModelBase modelBase)
    {
        var timeModel = modelBase as TimeBasedConditionModel;

        if (timeModel is null)
            return Task.CompletedTask;

        // Only the instant is stored, so a loaded condition always reopens in Start at mode, and
        // the handler below enables the date input.
        rbtnStartAt.Checked = true;
        ucDateTime1.SelectedDate = timeModel.Parameters.ConditionTimeUtc.ToLocalTime();

        return Task.CompletedTask;
    }

    async void rbtnStartAt_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            ucDateTime1.Enabled = rbtnStartAt.Checked;
            nvcStartIn.Enabled = !rbtnStartAt.Checked;
        }
        catch (Exception ex)
        {
            // Logging failures are swallowed, because an exception escaping an async void handler
            // would crash the UI thread.
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "rbtnStartAt_CheckedChanged");
            }
            catch (Exception) { }
        }
    }
}
