/*
 * A flat, borderless button that shows either a normal image or a "selected" image and never
 * displays text. Assigning A_ImageNormal also derives the selected image: a Bitmap is recolored
 * with the theme's active link color, and any other image is reused unchanged. Toggling Selected
 * swaps the displayed Image between the two.
 */
using Sandwich.Theming;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView {
    [DefaultEvent(nameof(Click))]
    public class swTableControllerButton : Button {
        Image _imageNormal;

        public Image A_ImageNormal {
            get => _imageNormal;
            set { _imageNormal = value; Image = value; if (value is not Bitmap) { A_ImageSelected = value; } else { A_ImageSelected = ((Bitmap)value).ChangeColor(ThemeColors.LBL_ActiveLinkColor); } }
        }
        public Image A_ImageSelected {
            get;
            private set;
        }
        bool _selected = false;
        public bool Selected {
            get => _selected;
            // If A_ImageNormal was never assigned, both images are null, so the button shows no
            // image.
            set { _selected = value; Image = _selected ? A_ImageSelected : A_ImageNormal; }
        }
        public string Title { get; set; } = "Title not set";
        public Control LinkedControl { get; set; } = null;

        /// <summary>
        /// Any caption assigned through Text is discarded, and reads always return an empty string.
        /// </summary>
        public override string Text { get => ""; set => base.Text = ""; }

        public swTableControllerButton() {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
        }

        /// <summary>
        /// Setting the border, hover and pressed colors to the back color keeps the button's look
        /// unchanged when hovered or pressed.
        /// </summary>
        public void SetBackColor(Color color) {
            BackColor = color;

            FlatAppearance.BorderColor = color;
            FlatAppearance.MouseOverBackColor = color;
            FlatAppearance.MouseDownBackColor = color;
        }

        protected override void OnClick(EventArgs e) {
            // Resets the border to the back color before Click handlers run.
            FlatAppearance.BorderColor = BackColor;

            base.OnClick(e);
        }
    }
}
