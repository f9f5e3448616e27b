/*
 * A WinForms control for choosing when a time-based automation condition fires: either at an
 * absolute date and time, or after a delay in minutes or hours from now. The constructor seeds
 * both inputs from a 30-minute default. The delay box gets 30 "mins" and the date picker gets now
 * plus 30 minutes. TryGetCondition reads whichever radio button is checked and returns a
 * TimeBasedConditionModel holding a UTC time. SetCondition loads a saved model back into the
 * absolute-date mode.
 */
using MITEVEX.Engine.Automations;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Automation
{
	public class ucTimeTrigger : UserControl, ICondition
	{
		/// <summary>
		/// Default delay that seeds both the delay box and the date picker.
		/// </summary>
		private TimeSpan _defaultTimeSpan = new TimeSpan(0, 30, 0);
		public ucTimeTrigger()
		{
			InitializeComponent();

			// These two unit names are the only units TryGetCondition converts; any other selected
			// unit makes it fail.
			nvcStartIn.AddCurrencyAndTypeToDictionary("mins", MITEVEX.Engine.Exchanges.CurrencyType.Standard);
			nvcStartIn.AddCurrencyAndTypeToDictionary("hrs", MITEVEX.Engine.Exchanges.CurrencyType.Standard);
			nvcStartIn.SelectNewCurrency("mins");
			nvcStartIn.Value = Convert.ToDecimal(_defaultTimeSpan.TotalMinutes);

			var newTime = DateTime.Now.Add(_defaultTimeSpan);
			ucDateTime1.SelectedDate = newTime;

			SetTheme();
		}

		private void SetTheme()
		{
			this.BackColor = Theming.ThemeColors.FRM_BackColor;

			nvcStartIn.PaddingFillColour = Theming.ThemeColors.FTR_SeparatorLineColor;
			nvcStartIn.BackColor = Theming.ThemeColors.OB_RowColor2;
			nvcStartIn.ForeColor = Theming.ThemeColors.NVC_NumbrColor;
			nvcStartIn.Invalidate();
		}

		public bool TryGetCondition(out ConditionModel conditionModel, out string errorMessage)
		{
			errorMessage = string.Empty;
			conditionModel = new TimeBasedConditionModel();

			DateTime conditionTime;

			if (rbtnStartAt.Checked)
			{
				if (!ucDateTime1.SelectedDate.HasValue)
				{
					errorMessage = "Could not get date or time. \r\n\r\nPlease check your formatting";
					return false;
				}

				conditionTime = ucDateTime1.SelectedDate.Value;
				// Local date-picker time is stored as UTC, so the condition does not depend on the
				// machine's time zone later.
				conditionTime = conditionTime.ToUniversalTime();
			}
			else
			{
				if (!nvcStartIn.CurrentTextBoxValue.HasValue)
				{
					errorMessage = "Could not get date or time. \r\n\r\nPlease check your formatting";
					return false;
				}

				// A fractional entry is rounded to a whole number, with halves going to the even
				// neighbour, so 2.5 mins becomes 2 minutes.
				var minOrHrs = Convert.ToInt32(nvcStartIn.CurrentTextBoxValue);
				TimeSpan newTimeSpan = new TimeSpan();
				if (nvcStartIn.SelectedCurrency == "mins")
				{
					newTimeSpan = TimeSpan.FromMinutes(minOrHrs);

				}
				else if (nvcStartIn.SelectedCurrency == "hrs")
				{
					newTimeSpan = TimeSpan.FromHours(minOrHrs);
				}
				else
				{
					errorMessage = "Could not get date or time. \r\n\r\nPlease check your formatting";
					return false;
				}

				// The delay counts from the moment TryGetCondition runs, not from when it was
				// typed. For example, 90 mins requested at 14:00 local gives 15:30 local, which is
				// then converted to UTC.
				conditionTime = DateTime.Now;
				conditionTime = conditionTime.Add(newTimeSpan);
				conditionTime = conditionTime.ToUniversalTime();
			}

			((TimeBasedConditionModel)conditionModel).ConditionTimeUtc = conditionTime;

			return true;
		}

		public async System.Threading.Tasks.Task SetCondition(ConditionModel model)
		{
			var timeBasedModel = model as TimeBasedConditionModel;
			if (timeBasedModel == null)
				return;

			// A saved condition always reopens in Start at mode, with its UTC time shown as local
			// time.
			rbtnStartAt.Checked = true;
			ucDateTime1.SelectedDate = timeBasedModel.ConditionTimeUtc.ToLocalTime();
		}

		/// <summary>
		/// Only Start at has this handler wired. It enables the date picker when that button is
		/// checked and the delay box otherwise.
		/// </summary>
		private void rbtnStartAt_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				ucDateTime1.Enabled = rbtnStartAt.Checked;
				nvcStartIn.Enabled = !rbtnStartAt.Checked;
			}
			catch (Exception ex)
			{
				MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "rbtnStartAt_CheckedChanged");
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			tpnlTimetrigger = new TableLayoutPanel();
			ucDateTime1 = new ucDateTime();
			rbtnStartAt = new Sandwich.CustomControls.swRadioButton();
			rbtnStartIn = new Sandwich.CustomControls.swRadioButton();
			nvcStartIn = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
			tpnlTimetrigger.SuspendLayout();
			SuspendLayout();
			// tpnlTimetrigger
			tpnlTimetrigger.ColumnCount = 3;
			tpnlTimetrigger.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 75F));
			tpnlTimetrigger.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 150F));
			tpnlTimetrigger.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
			tpnlTimetrigger.Controls.Add(ucDateTime1, 1, 1);
			tpnlTimetrigger.Controls.Add(rbtnStartAt, 0, 1);
			tpnlTimetrigger.Controls.Add(rbtnStartIn, 0, 0);
			tpnlTimetrigger.Controls.Add(nvcStartIn, 1, 0);
			tpnlTimetrigger.Dock = DockStyle.Bottom;
			tpnlTimetrigger.Location = new System.Drawing.Point(0, 30);
			tpnlTimetrigger.Margin = new Padding(2);
			tpnlTimetrigger.Name = "tpnlTimetrigger";
			tpnlTimetrigger.Padding = new Padding(20, 0, 20, 0);
			tpnlTimetrigger.RowCount = 3;
			tpnlTimetrigger.RowStyles.Add(new RowStyle(SizeType.Percent, 45F));
			tpnlTimetrigger.RowStyles.Add(new RowStyle(SizeType.Absolute, 100F));
			tpnlTimetrigger.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
			tpnlTimetrigger.Size = new System.Drawing.Size(550, 122);
			tpnlTimetrigger.TabIndex = 114;
			// ucDateTime1
			tpnlTimetrigger.SetColumnSpan(ucDateTime1, 2);
			ucDateTime1.Dock = DockStyle.Fill;
			ucDateTime1.Enabled = false;
			ucDateTime1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			ucDateTime1.Location = new System.Drawing.Point(98, 48);
			ucDateTime1.Name = "ucDateTime1";
			ucDateTime1.Padding = new Padding(0, 2, 0, 0);
			ucDateTime1.ShowValuesWhenDisabled = true;
			ucDateTime1.Size = new System.Drawing.Size(429, 51);
			ucDateTime1.TabIndex = 3;
			// rbtnStartAt
			rbtnStartAt.Appearance = Appearance.Button;
			rbtnStartAt.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
			rbtnStartAt.Dock = DockStyle.Fill;
			rbtnStartAt.FontBold = false;
			rbtnStartAt.FontSize = 9F;
			rbtnStartAt.Location = new System.Drawing.Point(23, 48);
			rbtnStartAt.MinimumSize = new System.Drawing.Size(0, 21);
			rbtnStartAt.Name = "rbtnStartAt";
			rbtnStartAt.OverrideTheme = false;
			rbtnStartAt.Padding = new Padding(0, 0, 0, 14);
			rbtnStartAt.Size = new System.Drawing.Size(69, 51);
			rbtnStartAt.TabIndex = 2;
			rbtnStartAt.Text = "Start at";
			rbtnStartAt.UseVisualStyleBackColor = true;
			rbtnStartAt.CheckedChanged += rbtnStartAt_CheckedChanged;
			// rbtnStartIn
			rbtnStartIn.Appearance = Appearance.Button;
			rbtnStartIn.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
			rbtnStartIn.Checked = true;
			rbtnStartIn.Dock = DockStyle.Fill;
			rbtnStartIn.FontBold = false;
			rbtnStartIn.FontSize = 9F;
			rbtnStartIn.Location = new System.Drawing.Point(23, 3);
			rbtnStartIn.MinimumSize = new System.Drawing.Size(0, 21);
			rbtnStartIn.Name = "rbtnStartIn";
			rbtnStartIn.OverrideTheme = false;
			rbtnStartIn.Size = new System.Drawing.Size(69, 39);
			rbtnStartIn.TabIndex = 1;
			rbtnStartIn.TabStop = true;
			rbtnStartIn.Text = "Start in";
			rbtnStartIn.UseVisualStyleBackColor = true;
			// nvcStartIn
			nvcStartIn.AllowZeroValue = false;
			nvcStartIn.BackColor = Color.FromArgb(15, 35, 38);
			nvcStartIn.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
			nvcStartIn.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
			nvcStartIn.Dock = DockStyle.Fill;
			nvcStartIn.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
			nvcStartIn.HideOnMouseClickOffControl = false;
			nvcStartIn.HighlightCurrency = false;
			nvcStartIn.HighlightOnFocus = false;
			nvcStartIn.IncrementDecrementWidth = 20;
			nvcStartIn.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
			nvcStartIn.IsApproxomateValue = false;
			nvcStartIn.IsDefaultQuantityUnit = false;
			nvcStartIn.IsEditData = false;
			nvcStartIn.Location = new System.Drawing.Point(99, 2);
			nvcStartIn.Margin = new Padding(4, 2, 5, 2);
			nvcStartIn.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
			nvcStartIn.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
			nvcStartIn.Name = "nvcStartIn";
			nvcStartIn.Padding = new Padding(1);
			nvcStartIn.PaddingFillColour = Color.FromArgb(19, 54, 59);
			nvcStartIn.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.ReadFromUserSettings;
			nvcStartIn.SelectedCurrency = null;
			nvcStartIn.ShowAcceptButton = false;
			nvcStartIn.ShowIncrementButtons = true;
			nvcStartIn.Size = new System.Drawing.Size(141, 41);
			nvcStartIn.TabIndex = 4;
			nvcStartIn.TextAlignment = HorizontalAlignment.Left;
			nvcStartIn.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
			nvcStartIn.ValidateOnValueChange = true;
			nvcStartIn.Value = new decimal(new int[] { 0, 0, 0, 0 });
			nvcStartIn.ValueSelectionWidgetEnabled = false;
			nvcStartIn.ValueType = MITEVEX.Engine.Exchanges.CurrencyType.Standard;
			// ucTimeTrigger
			AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSize = true;
			Controls.Add(tpnlTimetrigger);
			Name = "ucTimeTrigger";
			Padding = new Padding(0, 30, 0, 0);
			Size = new System.Drawing.Size(550, 170);
			tpnlTimetrigger.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private TableLayoutPanel tpnlTimetrigger;
		private ucDateTime ucDateTime1;
		private CustomControls.swRadioButton rbtnStartAt;
		private CustomControls.swRadioButton rbtnStartIn;
		private HelperForms.NumericValueControl.NumericValueControl nvcStartIn;
	}
}
