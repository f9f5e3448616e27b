/*
 * Shows one trading position as a themed card. SetValues copies a position DTO into the labels,
 * pads the entry and mark prices to the same number of decimals, shrinks fonts until the text
 * fits, and positions the instrument label and exchange icon to the left of the side/leverage
 * panel. SetTheme colours the labels and runs from the constructor, from every ThemeChanged event
 * and at the end of SetValues; its side and ROI colours depend on the Position and _ROI that
 * SetValues stores. panel1's Paint handler draws the watermark at reduced opacity behind the card.
 */
using Newtonsoft.Json;
using MITEVEX.Core.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using System.Drawing;
using System.Drawing.Imaging;
using Sandwich.Theming;
using Sandwich.ServiceProviders;

namespace Sandwich.Forms.PnLCard
{
    public partial class ucPnlCard : UserControl
    {
        /// <summary>
        /// Set by SetValues; while it is null, SetTheme skips the side, ROI and exchange-icon
        /// styling.
        /// </summary>
        public SWPositionDTO Position;
        /// <summary>
        /// Held as a fraction: 0.1248 is shown as "+12.48 %".
        /// </summary>
        private decimal? _ROI = 0M;
        private bool? _showPnL;
        private Image _watermark = Properties.Resources.sandwich_visual_45_transparent;


        /// <summary>
        /// The getter reads an unset or null value as false, so SetPnLVisibility can safely call
        /// .Value. Each set moves the ROI labels at once.
        /// </summary>
        public bool? ShowUPnL
        {
            get => _showPnL ?? false;
            set { _showPnL = value; SetPnLVisibility(); }
        }

        /// <summary>
        /// Passes straight through to the large picture box on the left of the card.
        /// </summary>
        public Image Image
        {
            get
            {
                return pictureBox1.Image;
            }
            set
            {
                pictureBox1.Image = value;
            }
        }

        /// <summary>
        /// A value that is not a Bitmap is ignored and the previous watermark is kept. Otherwise a
        /// recoloured copy is stored, in a colour picked from the theme in force at the time of
        /// assignment.
        /// </summary>
        public Image Watermark
        {
            get { return _watermark; }
            set
            {
                if (value is not Bitmap btri)
                    return;

                Color color;
                if (UserSettings.Instance.SelectedTheme == Theme.Dark)
                {
                    color = Color.FromArgb(37, 86, 95);
                }
                else
                {
                    color = Color.FromArgb(255, 255, 255);
                }

                _watermark = ThemeIcons.ChangeColor(btri, color);
            }
        }
        
        /// <summary>
        /// InitializeComponent must run before SetTheme, which writes to the designer's controls.
        /// </summary>
        public ucPnlCard()
        {
            InitializeComponent();

            Watermark = Properties.Resources.sandwich_visual_45_transparent;

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            SetTheme();
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
           SetTheme();
        }

        /// <summary>
        /// Dark theme uses the logo resource as it is; any other theme uses a white-recoloured
        /// copy.
        /// </summary>
        private void SetTheme()
        {
            BackColor = ThemeColors.FRM_BackColor_DMA;

            pbSandwichLogoText.Image = UserSettings.Instance.SelectedTheme == Theme.Dark ? Properties.Resources.Sandwich__2_ : ThemeIcons.ChangeColor(Properties.Resources.Sandwich__2_, Color.White);

            lblInstrument.ForeColor = ThemeColors.LBL_PlainText;
            lblEntry.ForeColor = ThemeColors.LBL_PlainText;
            lblMark.ForeColor = ThemeColors.LBL_PlainText;
            lblEntryTitle.ForeColor = ThemeColors.LBL_SubText;
            lblMarkTitle.ForeColor = ThemeColors.LBL_SubText;

            lblROIHeading.ForeColor = ThemeColors.LBL_SubText;

            lblROIHeading.Text = $"ROI:";

            if (this.Position != null)
            {
                lblSideLeverage.ForeColor = this.Position.QuantityExchange < 0 ? ThemeColors.NegativeRed : ThemeColors.PositiveGreen;
                // The badge background is the side colour at alpha 20 of 255, giving a faint tint.
                pnlSideLeverage.BackColor = Color.FromArgb(20, lblSideLeverage.ForeColor);

                // A null _ROI makes this lifted comparison false, so it is coloured green.
                lblROIValue.ForeColor = this._ROI < 0 ? ThemeColors.NegativeRed : ThemeColors.PositiveGreen;
                lblUPnLQuote.ForeColor = lblROIValue.ForeColor;

                pbExchangeIcon.Image = ImageUtils.GetExchangeImage(Position.ExchangeName);
            }
        }

        // Function to hide the UPnL label. 
        private void SetPnLVisibility()
        {
            // With the quote line visible, the ROI heading and value sit 5 pixels higher (80/95
            // instead of 85/100).
            lblUPnLQuote.Visible = this.ShowUPnL.Value;

            if (lblUPnLQuote.Visible)
            {
                lblROIValue.Top = 95;
                lblROIHeading.Top = 80;
            }
            else
            {
                lblROIValue.Top = 100;
                lblROIHeading.Top = 85;
            }
        }

        /// <summary>
        /// A new ColorMatrix is the identity, so setting Matrix33 scales only alpha: with alpha
        /// 0.1, a pixel of alpha 200 becomes 20. The caller owns the returned bitmap and must
        /// dispose it.
        /// </summary>
        public static Image AdjustAlpha(Image image, float alpha)
        {
            // Create a new bitmap with the same size as the original image
            Bitmap newImage = new Bitmap(image.Width, image.Height);

            // Get the graphics object from the new bitmap
            using (Graphics g = Graphics.FromImage(newImage))
            {
                // Create a matrix to set the alpha value
                ColorMatrix matrix = new ColorMatrix();
                matrix.Matrix33 = alpha;

                // Create an ImageAttributes object to apply the matrix to the image
                using ImageAttributes attributes = new ImageAttributes();
                attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                // Draw the image onto the new bitmap with the new alpha value
                g.DrawImage(image, new Rectangle(0, 0, newImage.Width, newImage.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }

            // Return the image with the new alpha value
            return newImage;
        }

        public async Task SetValues(SWPositionDTO position)
        {
            try
            {
                this.Position = position;
                // A zero quantity counts as Buy.
                var side = this.Position.QuantityExchange < 0 ? "Sell" : "Buy";
                this._ROI = position.ROIExchange;

                // Math.Round rounds half to even, so leverage 20.4 shows "Buy | 20x" and 20.5 also
                // shows 20x.
                lblSideLeverage.Text = position.Leverage.HasValue ? side + " | " + Math.Round(position.Leverage.Value) + "x" : side;
                // 0.12484 × 100 = 12.484, which rounds to 12.48. A null ROI throws
                // InvalidOperationException from .Value; the catch below handles it.
                lblROIValue.Text = $@"{(_ROI < 0 ? "" : "+")}{NumberUtils.ToNiceNumber(Math.Round(_ROI.Value * 100, 2))} %";
                lblInstrument.Text = Position.SymbolExchange.Replace("_", "-");

                var lblEntryPricePlaces = NumberUtils.RoundToSignificantPlaces(Position.EntryPriceQuoteCurrency, 5);
                string lblEntryPriceRounded = NumberUtils.ToNiceNumber(lblEntryPricePlaces);
                lblEntry.Text = lblEntryPriceRounded;

                // A missing mark price throws InvalidOperationException here.
                var lblMarkPricePlaces = NumberUtils.RoundToSignificantPlaces(Position.MarkPriceQuoteCurrency.Value, 5);
                string lblMarkPriceRounded = NumberUtils.ToNiceNumber(lblMarkPricePlaces);
                lblMark.Text = lblMarkPriceRounded;

                // The places are counted on the rounded numbers, not on the label text. If entry
                // is 1.2345 (4 places) and mark is 1.23 (2), diff is 2 and the mark text becomes
                // "1.2300". A point is added first when the text has none.
                var entryDecimalPlaces = GetDecimalPlaces(lblEntryPricePlaces);
                var markDecimalPlaces = GetDecimalPlaces(lblMarkPricePlaces);
                var diff = entryDecimalPlaces - markDecimalPlaces;

                if (diff > 0)
                {
                    for (int i = 0; i < diff; i++)
                    {
                        if (!lblMark.Text.Contains("."))
                        {
                            lblMark.Text += ".";
                        }
                        lblMark.Text += "0";
                    }
                }

                if (diff < 0)
                {
                    for (int i = 0; i < -diff; i++)
                    {
                        if (!lblEntry.Text.Contains("."))
                        {
                            lblEntry.Text += ".";
                        }
                        lblEntry.Text += "0";
                    }
                }

                if (Position.UnrealisedPnLQuoteCurrency != null)
                    lblUPnLQuote.Text = $@"{Math.Round(Position.UnrealisedPnLQuoteCurrency.Value, 2)} {Position.QuoteCurrency}";

                // Check if the width of the string exceeds the width of the label
                while (TextRenderer.MeasureText(lblInstrument.Text, lblInstrument.Font).Width > 130)
                {
                    // Reduce the font size until the width of the string fits within the label
                    lblInstrument.Font = new Font(lblInstrument.Font.FontFamily, lblInstrument.Font.Size - 1, FontStyle.Bold);
                }

                // The label is resized to its text, with its right edge 3 pixels left of the side
                // panel. Example: panel left 437 and text width 63 give label left 371. With zero
                // padding, the 16-pixel icon then lands at 354.
                int textWidth = TextRenderer.MeasureText(lblInstrument.Text, lblInstrument.Font).Width;

                lblInstrument.Width = textWidth;
                lblInstrument.Left = pnlSideLeverage.Left - textWidth - 3;

                pbExchangeIcon.Left = lblInstrument.Right - textWidth - lblInstrument.Padding.Right - pbExchangeIcon.Width - 1;

                // Centres the heading on the measured ROI text: a value label at 265, width 260,
                // has its centre at 395; a 120-pixel text then puts the heading at 335.
                lblROIHeading.Left = lblROIValue.Left + lblROIValue.Width / 2 - TextRenderer.MeasureText(lblROIValue.Text, lblROIValue.Font).Width / 2;

                // Runs after Position and _ROI are updated, so the colours match the new position.
                SetPnLVisibility();

                SetTheme();

                // Each pass lowers the font by one point until the text fits the 100-pixel label.
                while (TextRenderer.MeasureText(lblEntry.Text, lblEntry.Font).Width > lblEntry.Width)
                    lblEntry.Font = new Font(lblEntry.Font.FontFamily, lblEntry.Font.Size - 1, FontStyle.Bold);
                while (TextRenderer.MeasureText(lblMark.Text, lblMark.Font).Width > lblMark.Width)
                    lblMark.Font = new Font(lblMark.Font.FontFamily, lblMark.Font.Size - 1, FontStyle.Bold);

                this.Invalidate();
            }
            catch (DivideByZeroException ex)
            {
                // A missing field ends up here or in the next handler. Prices and ROI show "-" and
                // the event is logged as info, while the instrument and side labels keep their
                // last text.
                SetDefaultLabels();
                await WinFormsServiceProvider.Logger.Info($"Not all the information required for the pnl card has been received from the exchange");
            }
            catch (InvalidOperationException ex)
            {
                SetDefaultLabels();
                await WinFormsServiceProvider.Logger.Info($"Not all the information required for the pnl card has been received from the exchange");
            }
            catch (Exception ex)
            {
                // Wrapped so that a failure in the logger itself is swallowed rather than escaping
                // the async method.
                try
                {
                    SetDefaultLabels();
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception innerEx)
                {
                }
            }
        }

        private void SetDefaultLabels()
        {
            lblEntry.Text = "-";
            lblMark.Text = "-";
            lblROIValue.Text = "-";
            lblUPnLQuote.Text = "-";
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            // A faded copy is built on every paint and disposed afterwards: 10% opacity in dark
            // theme, 30% otherwise. It is stretched over the whole control.
            using var watermark = AdjustAlpha(_watermark,  UserSettings.Instance.SelectedTheme == Theme.Dark ? 0.1f : 0.3f);
            e.Graphics.DrawImage(watermark, new Rectangle(0, 0, this.Width, this.Height));
        }

        /// <summary>
        /// Multiplies by 10 until no fraction is left: 70930.8 becomes 709308 after one step, so
        /// the result is 1. Trailing zeros are not counted (1.50 gives 1), and zero gives 0.
        /// </summary>
        private int GetDecimalPlaces(decimal number)
        {
            var exponent = 0;
            while (number % 1 != 0)
            {
                number *= 10;
                exponent++;
            }
            return exponent;
        }
    }
}
