/*
 * Shows a profit-and-loss card for one position and lets the user pick its background picture from
 * a strip of three thumbnails that scrolls over a list of fifteen images. The card can then be
 * saved as a PNG file, copied to the clipboard or passed on to sharing links. Two fields drive the
 * selection: _selectedPanel is the visible slot and _scrollIndex is the offset of the first slot,
 * so the card shows _pepes[_scrollIndex + _selectedPanel - 1]. Scrolling calls
 * PopulateSelectionImages and then SelectionChanged, and SetTheme (run on load and on every theme
 * change) recolours the form and also ends in SelectionChanged.
 */
using Newtonsoft.Json;
using Sandwich.Properties;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Private;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Sandwich.Forms.PnLCard
{
    public partial class frmPnLCard : Form
    {
        /// <summary>
        /// One-based visible slot, matching the "1" to "3" Tag strings on the thumbnails.
        /// </summary>
        private int _selectedPanel = 1;
        /// <summary>
        /// Ranges from 0 to _pepes.Count - 3, which is 12 with fifteen images.
        /// </summary>
        private int _scrollIndex = 0;
        /// <summary>
        /// List order is strip order; the first three entries match the images the designer puts in
        /// the three thumbnails.
        /// </summary>
        private List<System.Drawing.Image> _pepes = new List<System.Drawing.Image>() { Resources.pepe1, Resources.pepe2, Resources.pepe3, Resources.pepe4, Resources.pepe5, Resources.pepe6, Resources.pepe7, Resources.pepe8, Resources.pepe9, Resources.pepe10, Resources.pepe11, Resources.pepe12, Resources.pepe13, Resources.pepe14, Resources.pepe15 };
        public frmPnLCard(SWPositionDTO position)
        {
            InitializeComponent();
            // Double buffering with user painting reduces flicker from the custom Paint handlers.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            UpdateStyles();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Unsubscribing on Disposed keeps the theme event from calling into a disposed form.
            Disposed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            ucPnlCard1.SetValues(position);
            pnlSelection.MouseWheel += PnlSelection_MouseWheel;
        }

        /// <summary>
        /// Routes through the click handlers so their bounds checks also apply to wheel scrolling;
        /// a negative delta scrolls down.
        /// </summary>
        private void PnlSelection_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta < 0) btnDown_Click(sender, new EventArgs());
            else btnUp_Click(sender, new EventArgs());
        }        

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            SetTheme();
        }

        /// <summary>
        /// SelectionChanged is called here because the highlight colour of the selected thumbnail
        /// depends on the current theme.
        /// </summary>
        private void SetTheme()
        {
            pnlPnLCard.BackColor = ThemeColors.DGV_BackColor;            
            pnlSelection.BackColor = ThemeColors.DGV_BackColor;
            BackColor = ThemeColors.FRM_BackColor_DMA;

            SelectionChanged();

            pbxIcon.Image = UserSettings.Instance.SelectedTheme == Theme.Dark ? Resources.x_logo_black : Resources.x_logo_white;
        }

        /// <summary>
        /// Every thumbnail is first reset to the base colour and then only the selected one is
        /// highlighted. For example, slot 2 with scroll 4 highlights pictureBox2 and shows index 5,
        /// pepe6.
        /// </summary>
        private void SelectionChanged()
        {
            pictureBox1.BackColor = ThemeColors.DGV_BackColor;
            pictureBox2.BackColor = ThemeColors.DGV_BackColor;
            pictureBox3.BackColor = ThemeColors.DGV_BackColor;

            // After scrolling, _selectedPanel can fall outside 1 to 3 when the chosen image has
            // left the view; then no thumbnail is highlighted, but the card keeps its image.
            switch (_selectedPanel)
            {
                case 1:
                    pictureBox1.BackColor = ThemeColors.FRM_BackColor_DMA;
                    break;
                case 2:
                    pictureBox2.BackColor = ThemeColors.FRM_BackColor_DMA;
                    break;
                case 3:
                    pictureBox3.BackColor = ThemeColors.FRM_BackColor_DMA;
                    break;
            }

            if (ucPnlCard1.Image != _pepes[_selectedPanel + _scrollIndex - 1])
            {
                ucPnlCard1.Image = _pepes[_selectedPanel + _scrollIndex - 1];
            }
        }

        private void frmPnLCard_Load(object sender, EventArgs e)
        {
            SetTheme();
        }

        /// <summary>
        /// The button has no text, so an arrow glyph is drawn in a small box near the centre. For a
        /// 160 by 32 button the box starts at (75, 8) and is 12 by 15.
        /// </summary>
        private void btnUp_Paint(object sender, PaintEventArgs e)
        {
            if (sender is Button button)
            {
                Rectangle bounds = new Rectangle(0, 0, button.Width, button.Height);
                string text = "▲";

                Rectangle textRect = new Rectangle(bounds.Width / 2 - 5, bounds.Height / 2 - 8, 12, 15);
                TextRenderer.DrawText(e.Graphics, text, button.Font, textRect, button.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.Right);
            }
        }

        private void btnDown_Paint(object sender, PaintEventArgs e)
        {
            if (sender is Button button)
            {
                Rectangle bounds = new Rectangle(0, 0, button.Width, button.Height);
                string text = "▼";

                Rectangle textRect = new Rectangle(bounds.Width / 2 - 5, bounds.Height / 2 - 8, 12, 15);
                TextRenderer.DrawText(e.Graphics, text, button.Font, textRect, button.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.Right);
            }
        }

        private void OnSelectionClick(object sender, EventArgs e)
        {
            if (sender is Control control)
            {
                // Tags must hold integer text, because int.Parse throws on anything else.
                if (control.Tag == null) return;

                int newValue = int.Parse(control.Tag.ToString());
                if (_selectedPanel != newValue)
                {
                    _selectedPanel = newValue;
                    SelectionChanged();
                }
            }
        }

        /// <summary>
        /// The scroll and the slot move in opposite directions, so their sum and the chosen image
        /// stay the same. Scroll 1 with slot 2 shows index 2; after this it is scroll 0 with slot
        /// 3, still index 2.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            if (_scrollIndex > 0)
            {
                _scrollIndex--;
                _selectedPanel++;
                PopulateSelectionImages();
                SelectionChanged();
            }
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            // The upper bound keeps _scrollIndex + 2 within the list, at most 14.
            if (_scrollIndex < _pepes.Count - 3)
            {
                _scrollIndex++;
                _selectedPanel--;
                PopulateSelectionImages();
                SelectionChanged();
            }
        }

        /// <summary>
        /// Must run before SelectionChanged so the highlight and the thumbnails agree.
        /// </summary>
        private void PopulateSelectionImages()
        {
            pictureBox1.Image = _pepes[_scrollIndex + 0];
            pictureBox2.Image = _pepes[_scrollIndex + 1];
            pictureBox3.Image = _pepes[_scrollIndex + 2];
        }

        /// <summary>
        /// async void handler: exceptions are caught and logged here, and a failure while logging
        /// is swallowed. The default name ends with the date as yyyyMMdd; a null Position leaves
        /// the symbol part empty.
        /// </summary>
        private async void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    // Set filter options.
                    saveFileDialog.Filter = "PNG files (*.png)|*.png";
                    saveFileDialog.Title = "Save UserControl as PNG";
                    saveFileDialog.DefaultExt = "png";

                    // Set initial file name with the current date.
                    string symbolName = ucPnlCard1.Position?.SymbolExchange;
                    saveFileDialog.FileName = $"SandwichPnL-{symbolName}-{DateTime.Now:yyyyMMdd}";

                    // Set the AddExtension property to true to automatically append the extension to the file name.
                    saveFileDialog.AddExtension = true;

                    // Show the dialog and check if the user clicked OK.
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        // Get the selected file path.
                        string filePath = saveFileDialog.FileName;

                        // Layout and repaint are forced so DrawToBitmap captures the card's
                        // current values and image.
                        ucPnlCard1.PerformLayout();
                        ucPnlCard1.Refresh();

                        // Render the UserControl to a Bitmap.
                        using (Bitmap bitmap = new Bitmap(ucPnlCard1.Width, ucPnlCard1.Height))
                        {
                            ucPnlCard1.DrawToBitmap(bitmap, new Rectangle(0, 0, ucPnlCard1.Width, ucPnlCard1.Height));

                            // Save the Bitmap as a PNG file.
                            bitmap.Save(filePath, System.Drawing.Imaging.ImageFormat.Png);
                            bitmap.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnSave_Click");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The card is copied to the clipboard first so it can be pasted into the post that the
        /// shell opens in the default browser.
        /// </summary>
        private void pbxIcon_Click(object sender, EventArgs e)
        {
            CopyToClipBoard();
            string text = "";
            string url = $"https://x.com/intent/tweet?text={Uri.EscapeDataString(text)}";

            ProcessStartInfo psi = new ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true
            };

            Process.Start(psi);
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            CopyToClipBoard();
        }

        /// <summary>
        /// Renders the card at its current on-screen size; the using block disposes the bitmap
        /// after Clipboard.SetImage.
        /// </summary>
        private void CopyToClipBoard()
        {
            using (Bitmap bitmap = new Bitmap(ucPnlCard1.Width, ucPnlCard1.Height))
            {
                ucPnlCard1.DrawToBitmap(bitmap, new Rectangle(0, 0, ucPnlCard1.Width, ucPnlCard1.Height));
                Clipboard.SetImage(bitmap);
            }
        }

        private void OnPaintForBorder(object sender, PaintEventArgs e)
        {
            if (sender is not PictureBox pictureBox) return;
            Color color = ThemeColors.BTN_BorderColor1;
            int penThickness = 1;
            using (Pen pen = new Pen(color, penThickness))
            {
                // Width and height are reduced by 1 because DrawRectangle also paints the right
                // and bottom edge pixels.
                e.Graphics.DrawRectangle(pen, new Rectangle(0, 0, pictureBox.Width - 1, pictureBox.Height - 1));
            }
        }

        private void swRoundPictureBox1_Click(object sender, EventArgs e)
        {
            string text = "Hello, this is a draft message.";
            string url = $"https://web.telegram.org/?start={Uri.EscapeDataString(text)}";

            // The link is opened through cmd's start command with no console window shown.
            ProcessStartInfo psi = new ProcessStartInfo("cmd", $"/c start {url}")
            {
                CreateNoWindow = true
            };

            Process.Start(psi);
        }

        private void swToggle1_CheckedChanged(object sender, EventArgs e)
        {
            ucPnlCard1.ShowUPnL = swToggle1.Checked;
        }

        /// <summary>
        /// Draws a one-pixel vertical divider on the right edge that fades in towards the middle
        /// and out again. At height 399 the top part covers y 1 to 200 and the bottom part covers y
        /// 199 to 397, so they overlap at the centre.
        /// </summary>
        private void pnlPnLCard_Paint(object sender, PaintEventArgs e)
        {
            if (sender is not Panel panel) return;

            Graphics g = e.Graphics;
            Rectangle r1 = new Rectangle(panel.Width - 1, 1, 1, panel.Height / 2 + 1);
            using (var lgb1 = new LinearGradientBrush(new Point(r1.Left, r1.Top), new Point(r1.Left, r1.Bottom), panel.BackColor, ThemeColors.TXT_UnderlineColor))
            {
                g.FillRectangle(lgb1, r1);
            }

            Rectangle r2 = new Rectangle(panel.Width - 1, panel.Height / 2, 1, panel.Height / 2);
            using (var lgb2 = new LinearGradientBrush(new Point(r2.Left, r2.Top), new Point(r2.Left, r2.Bottom), ThemeColors.TXT_UnderlineColor, panel.BackColor))
            {
                g.FillRectangle(lgb2, r2);
            }
        }
    }
}
