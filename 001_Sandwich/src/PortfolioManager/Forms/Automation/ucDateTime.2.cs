/*
 * Lets the user pick a day and a time of day together: the text box holds the time as HH:mm, the
 * date picker holds the day, and the combined value lives in _selectedDate. Pressing Enter in the
 * text box, leaving it, or changing the picker all run UpdateFromDateTime, which parses both
 * controls into one value. SetDateTime writes a value back into both controls. Back colors follow
 * the theme through a subscription that is removed when the control is disposed.
 */
#region

using Sandwich.Theming;
using MITEVEX.Engine.Logging;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class ucDateTime : UserControl
    {
        /// <summary>
        /// Null means there is no valid selection; SetDateTime leaves the controls showing whatever
        /// they last held in that case.
        /// </summary>
        private DateTime? _selectedDate;
        private Font _font = new Font("Segoe UI Semibold", 9f);

        public ucDateTime()
        {
            InitializeComponent();
            // _selectedDate is still null here, so this only records null and leaves the text box
            // and picker as the designer set them.
            SetDateTime(_selectedDate);

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Unsubscribing stops the static ThemeChanged event from holding this control and
            // calling SetColors after disposal.
            Disposed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            SetColors();
            txtTime.Font = _font;
            dtpDate.Font = _font;
        }

        private void SetColors()
        {
            BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            txtTime.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            dtpDate.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get => base.BackColor; set => base.BackColor = value; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? SelectedDate { get => _selectedDate; set => SetDateTime(value); }

        public bool ShowValuesWhenDisabled
        {
            get => _showValuesWhenDisabled;
            set
            {
                _showValuesWhenDisabled = value;

                dtpDate.ShowTextWhenDisabled = value;
            }
        }

        private bool _showValuesWhenDisabled = true;

        private bool _enabled = true;

        /// <summary>
        /// This hides Control.Enabled with new, so only callers typed as ucDateTime reach it; the
        /// UserControl itself stays enabled and only its three children change.
        /// </summary>
        public new bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                dtpDate.Enabled = value;
                txtTime.Enabled = value;
                swLabel1.Enabled = value;
                if (value)
                {
                    // Re-enabling rewrites the time text from _selectedDate, which restores text
                    // cleared while disabled; with a null selection the text stays as it is.
                    SetDateTime(_selectedDate);
                }

                if (!value && !_showValuesWhenDisabled)
                {
                    txtTime.Text = "";
                }
            }
        }

        /// <summary>
        /// Only the minute goes into the text, so if the picker's ValueChanged fires here and
        /// reparses, 14:37:52 comes back as 14:37:00. The text is written before the picker so that
        /// this reparse sees the new time.
        /// </summary>
        private void SetDateTime(DateTime? date)
        {
            _selectedDate = date;

            if (date == null)
            {
                return;
            }

            txtTime.Text = $"{date.Value:HH:mm}";

            dtpDate.Value = new DateTime(date.Value.Year, date.Value.Month, date.Value.Day);
        }

        private void txtTime_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar == (char)Keys.Enter)
                {
                  UpdateFromDateTime();
                }
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(txtTime_KeyPress));
            }
        }

        private void txtTime_Leave(object sender, EventArgs e)
        {
            try
            {
                UpdateFromDateTime();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(txtTime_Leave));
            }
        }

        private bool TryGetTextBoxTime(out DateTime date)
        {
            // The day comes from the picker at midnight and only the hour and minute come from the
            // text; for example, 5 Mar with "18:45" gives 5 Mar 18:45.
            date = dtpDate.Value.Date;

            // A bare hour is also accepted, so "09" means 09:00.
            if (!DateTime.TryParseExact(txtTime.Text, "HH:mm", null, System.Globalization.DateTimeStyles.None, out DateTime time) && 
                !DateTime.TryParseExact(txtTime.Text, "HH", null, System.Globalization.DateTimeStyles.None, out time))
            {
                return false;
            }

            date = date.AddHours(time.Hour).AddMinutes(time.Minute);

            return true;
        }

        private void UpdateFromDateTime()
        {
            if (!TryGetTextBoxTime(out DateTime date))
            {
                // Unparsable or empty text clears the selection to null, but the text and the
                // picker keep showing what they held.
                SetDateTime(null);

                return;
            }

            SetDateTime(date);
        }

        private void swDateTimePicker1_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                UpdateFromDateTime();
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(swDateTimePicker1_ValueChanged));
            }

        }

    }
}
