/*
 * A user control that edits SmartTWAP settings for closing a position, using two sliders: total
 * time in minutes and deviation in percent. Each slider handler mirrors its value into a label and
 * into the preview control. TryGetGetAlgoParams checks the slider values and builds a
 * configuration from them. The constructor keeps the incoming configuration, and its values are
 * written into the sliders once the preview control loads. Handler exceptions are logged, and any
 * failure while logging is swallowed.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.UIModels;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using System.Windows.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Utilities;

namespace Sandwich.PortfolioManager.Forms.HelperForms.ClosePositionAlgoSettings
{
    public partial class ucSimpleSmartTwap : ucAlgoControlBase, IGetSimpleAlgoParams
    {
        public ucSimpleSmartTwap(ClosePositionWithAlgoConfiguration prms)
        {
            InitializeComponent();
            _executionAlgoParameters = new SmartTWAPParams();

            // The tags hold configuration property names and are assigned before SetInfoLabels is
            // called on the table's controls.
            lblInfoTotalTimespan.Tag = nameof(ClosePositionWithTWAPConfiguration.TotalTimeSpanInSeconds);
            lblInfoDeviation.Tag = nameof(SmartTWAPParams.DeviationPercent);

            var toolTip = CreateNewInfoToolTip();
            SetInfoLabels(tableLayoutPanel1.Controls, toolTip);
            // An explicit cast: a non-null configuration of another type throws
            // InvalidCastException, while null stays null and is handled later by the null checks.
            _params = (ClosePositionWithTWAPConfiguration) prms;
        }

        private ClosePositionWithTWAPConfiguration _params;

        /// <summary>
        /// Callback passed to EditTimeLabelControl. Null or zero input is ignored. Any other minute
        /// value is rounded by Convert.ToInt32 (banker's rounding, so 6.5 becomes 6 and 7.5 becomes
        /// 8) and handed to the slider's OverrideMaxToSetValue.
        /// </summary>
        private Task SetTotalTimespan(decimal? newValue)
        {
            if (!newValue.HasValue)
            {
                return Task.CompletedTask;
            }

            if (newValue.Value == 0)
            {
                return Task.CompletedTask;
            }

            var newInt = Convert.ToInt32(newValue.Value);
            sldTotalTimespan.OverrideMaxToSetValue(newInt);
            return Task.CompletedTask;
        }

        private async void lblTotalTimespan_Click(object sender, EventArgs e)
        {
            try
            {
                // Passes the current minute value and SetTotalTimespan as the callback that
                // receives the edited value.
                EditTimeLabelControl(lblTotalTimespan, sldTotalTimespan.Value, SetTotalTimespan, false, false, true);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(lblTotalTimespan_Click));
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        private async void sldTotalTimespan_ValueChanged(object sender, CustomControls.SliderEventArgs e)
        {
            try
            {
                var val = e.Value;
                // The slider value is in minutes, so 90 becomes a TimeSpan of 1 h 30 min before
                // formatting.
                lblTotalTimespan.Text = GetTimeStringFromSpan(TimeSpan.FromMinutes(val));
                ucSmartTWAPVisual1.TotalMinutes = val;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(sldTotalTimespan_ValueChanged));
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        private async void sldAggression_ValueChanged(object sender, CustomControls.SliderEventArgs e)
        {
            try
            {
                // The slider's range is 0–10, so a value of 5 becomes 0.05m, which P0 shows as
                // "5%". The preview receives the fraction, not the whole number.
                var val = e.Value / 100m;
                lblDeviation.Text = val.ToString("P0");
                ucSmartTWAPVisual1.Deviation = val;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(sldAggression_ValueChanged));
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        public bool TryGetGetAlgoParams(string name, out ClosePositionWithAlgoConfiguration prms)
        {
            prms = null;
            // These checks repeat the designer's slider bounds. For example, 30 minutes with the
            // deviation slider at 3 gives a deviation of 0.03 and 1800 seconds. An existing
            // configuration keeps its Guid; without one, a new Guid is created.
            var minute = sldTotalTimespan.Value;
            var deviation = sldDeviation.Value / 100m;
            if (minute < 5)
            {
                return false;
            }

            if (deviation < 0 || deviation > 0.10m)
            {
                return false;
            }

            prms = new ClosePositionWithTWAPConfiguration(ExecutionAlgoName.SmartTWAP, name,
                _params?.Guid ?? Guid.NewGuid(), deviation, minute * 60);
            return true;
        }

        private async void ucSmartTWAPVisual1_Load(object sender, EventArgs e)
        {
            try
            {
                if (_params != null)
                {
                    // Converts seconds to minutes and the fraction to a percent, truncating: 150 s
                    // becomes 2 minutes, and 0.07 becomes 7.
                    sldTotalTimespan.Value = (int) (_params.TotalTimeSpanInSeconds / 60m);
                    sldDeviation.Value = (int) (_params.Deviation * 100m);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucSmartTWAPVisual1_Load));

                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
    }
}
