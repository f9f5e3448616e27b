/*
 * Edits one optional date and time by splitting it between a free-text time box and a date picker.
 * SetDateTime writes the time as HH:mm into the box and the date part into the picker. Pressing
 * Enter in the box, leaving it, or changing the picker date parses the text again and joins it to
 * the picker's date. If the time cannot be parsed, the stored value becomes null, but both
 * controls keep showing what they last held.
 */
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System.ComponentModel;
using System.Globalization;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class ucDateTime : UserControl
    {
        public ucDateTime()
        {
            InitializeComponent();
            // _selectedDate is still null here, so this only stores null and leaves the controls
            // at their designer defaults.
            SetDateTime(_selectedDate);

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Dropping the handler on dispose keeps theme changes from reaching a disposed
            // control.
            Disposed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            SetColors();

            txtTime.Font = _font;
            dtpDate.Font = _font;
        }

        #region Properties
        private Font _font = new("Segoe UI Semibold", 9f);

        private bool _showValuesWhenDisabled = true;

        private bool _enabled = true;

        #region Proprties With Pre or Post Code

        /// <summary>
        /// Converts value between string and datetime for textbox and also sets datetimepicker
        /// </summary>
        private DateTime? _selectedDate;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? SelectedDate
        {
            get { return _selectedDate; }
            set { SetDateTime(value); }
        }

        public bool ShowValuesWhenDisabled
        {
            get { return _showValuesWhenDisabled; }
            set { _showValuesWhenDisabled = value; dtpDate.ShowTextWhenDisabled = value; }
        }

        /// <summary>
        /// Sets enabled state of control
        /// </summary>
        public new bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                dtpDate.Enabled = value;
                txtTime.Enabled = value;
                swLabel1.Enabled = value;
                // Re-enabling writes the stored value back, which restores time text that may have
                // been blanked when the control was disabled.
                if (value)
                {
                    SetDateTime(_selectedDate);
                }

                // Only the time box is blanked; whether the picker shows its date while disabled
                // is set through ShowTextWhenDisabled.
                if (!value && !_showValuesWhenDisabled)
                {
                    txtTime.Text = "";
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }
        #endregion
        #endregion

        #region Events
        private void SetColors()
        {
            BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            txtTime.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            dtpDate.BackColor= ThemeColors.AlgoMetrics_BlockBackColor;
        }

        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                // Logging failures are swallowed so that an exception never escapes this async
                // void handler.
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        #region Logic
        private void SetDateTime(DateTime? date)
        {
            _selectedDate = date;
            // A null value returns before touching the controls, so the last shown time and date
            // stay visible.
            if (!date.HasValue)
            {
                return;
            }

            // The text is written before the picker because a picker change can fire ValueChanged,
            // which parses this text again; the new time must already be in place.
            txtTime.Text = $"{date.Value:HH:mm}";
            dtpDate.Value = new DateTime(date.Value.Year, date.Value.Month, date.Value.Day);
        }

        private async void txtTime_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Only Enter commits the typed time; other keys just edit the text.
                if (e.KeyChar == '\r')
                {
                    UpdateFromDateTime();
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private async void txtTime_Leave(object sender, EventArgs e)
        {
            try
            {
                UpdateFromDateTime();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private bool TryGetTextBoxTime(out DateTime date)
        {
            date = dtpDate.Value.Date;
            // Accepts "HH:mm" or "HH" under the current culture. For example, "14:30" on a picker
            // date of 5 March gives 5 March 14:30, and "07" gives 07:00. Seconds are always zero.
            if (DateTime.TryParseExact(txtTime.Text, "HH:mm", null, DateTimeStyles.None, out DateTime time) ||
                DateTime.TryParseExact(txtTime.Text, "HH", null, DateTimeStyles.None, out time))
            {
                date = date.AddHours(time.Hour).AddMinutes(time.Minute);
                return true;
            }
            else
            {
                return false;
            }
        }

        private void UpdateFromDateTime()
        {
            // A time that fails to parse turns the whole value null, even when the picker holds a
            // date.
            if (!TryGetTextBoxTime(out DateTime date))
            {
                SetDateTime(null);
                return;
            }

            SetDateTime(date);
        }

        private async void swDateTimePicker1_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                UpdateFromDateTime();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }
        #endregion
        #endregion
    }
}
