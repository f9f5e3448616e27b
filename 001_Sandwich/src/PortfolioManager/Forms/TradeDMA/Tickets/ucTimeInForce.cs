/*
 * A ticket control for choosing an order's time in force from the values the selected instrument
 * supports. When a new instrument arrives, the dropdown is refilled with that instrument's
 * supported values, keeping the current choice if it is still offered and otherwise taking the
 * first one. A change of the dropdown's selection raises TimeInForceChanged, and so does setting
 * the TimeInForce property. The back color follows the theme, and the theme subscription is
 * removed on dispose.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public partial class ucTimeInForce : ucTicketBase, IDMASelection
    {
        public ucTimeInForce()
        {
            InitializeComponent();

            Sandwich.Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            SetColors();
        }


        #region UI Appearance
        public ContentAlignment LabelTextAlignment { get => lblDropDownHeader.TextAlign; set => lblDropDownHeader.TextAlign = value; }
        public int LabelHeight { get => lblDropDownHeader.Height; set => lblDropDownHeader.Height = value; }

        public swBorderStyle ButtonBorderStyle { get => ddmTIF.BorderStyle; set => ddmTIF.BorderStyle = value; }
        public Font ButtonFont { get => ddmTIF.Font; set => ddmTIF.Font = value; }


        #endregion

        /// <summary>
        /// The getter falls back to default(TimeInForce) when nothing, or an item of another type,
        /// is selected. The setter raises TimeInForceChanged itself after assigning the selection.
        /// </summary>
        public TimeInForce TimeInForce { get => ddmTIF.SelectedItem is TimeInForce tif ? tif : default(TimeInForce); set { ddmTIF.SelectedItem = value; TimeInForceChanged?.Invoke(this, new EventArgs()); } }

        private void SetColors()
        {
            this.BackColor = Sandwich.Theming.ThemeColors.FRM_BackColor;
        }

        /// <summary>
        /// Being async void, this handler must not let exceptions escape, so errors are logged and
        /// a failure of the logger is swallowed too.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged");
                }
                catch (Exception) { }
            }
        }

        #region dropdown stuff
        public int DropDownHeight { get => ddmTIF.Height; set => ddmTIF.Height = value; }

        #endregion

        #region IDMASelection

        public override async Task SelectNewInstrument(SWInstrument_Display instrument)
        {            
            if (!MustSelectNewInstrument(instrument))
                return;

            _selectedInstrument = instrument;

            SetAvailableTIF(instrument);
        }

        private void SetAvailableTIF(SWInstrument_Display selectedInstrument)
        {
            // Instrument selection can arrive off the UI thread, so the whole method is re-run on
            // the control's thread through Invoke.
            if (ddmTIF.InvokeRequired)
            {
                ddmTIF.Invoke(new Action(() => SetAvailableTIF(selectedInstrument)));
                return;
            }

            if (selectedInstrument == null)
                return;

            // With nothing selected yet, DAY is the value kept if the new instrument supports it.
            TimeInForce currentTIF = TimeInForce.DAY;
            if (ddmTIF.SelectedItem is TimeInForce currentTIFInSelect)
            {
                currentTIF = currentTIFInSelect;
            }

            ddmTIF.SelectedItem = null;
            ddmTIF.Clear();
            var availableTIFS = selectedInstrument.SupportedTimeInForce;
            foreach (var availableType in availableTIFS)
            {
                ddmTIF.Add(availableType);
            }

            // Example: GTC was selected and the new instrument offers DAY and IOC, so GTC is
            // dropped and the first listed value, DAY, is selected. If the list is empty, First
            // throws InvalidOperationException.
            if (availableTIFS.Contains(currentTIF))
                ddmTIF.SelectedItem = currentTIF;
            else
            {
                ddmTIF.SelectedItem = availableTIFS.First();
            }

        }
        #endregion


        #region Form events
        private async void ddmTIF_SelectedItemChanged(object? sender, EventArgs e)
        {
            try
            {
                TimeInForceChanged?.Invoke(this, new EventArgs());
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ddmTIF_SelectedItemChanged");
                }
                catch (Exception) { }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ThemeChanged is a static event, so without this the subscription would keep the
                // control reachable and call SetColors after disposal.
                Sandwich.Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public event EventHandler? TimeInForceChanged;
        #endregion
    }
}
