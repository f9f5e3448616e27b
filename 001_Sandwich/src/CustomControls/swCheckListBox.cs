/*
 * A CheckedListBox that changes an item's check state only through this class's SetItemChecked or
 * a click on the square at the left of an item. OnItemCheck reverts any other change unless the
 * private authorize flag is set, and both of those paths set the flag around the base call. Items
 * are drawn by hand with check-mark glyphs, theme colors and an optional control border. Fore
 * color, back color and font reads always return fixed theme values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    using Sandwich.ServiceProviders;
    using Sandwich.Theming;

    public class swCheckListBox : CheckedListBox
    {
        /// <summary>
        /// The border is drawn over the whole control on every item draw, and the setter repaints.
        /// </summary>
        private bool _showBorder;
        public bool ShowBorder
        {
            get
            {
                return _showBorder;
            }
            set
            {
                _showBorder = value;
                Invalidate();
            }
        }

        /// <summary>
        /// While this flag is false, OnItemCheck throws away every proposed state change.
        /// </summary>
        private bool _authorizeCheck;

        /// <summary>
        /// Only getters are overridden, so assignments go to the base while reads keep returning
        /// the theme color.
        /// </summary>
        public override Color ForeColor
        {
            get { return ThemeColors.CLB_ForeColor1; }
        }

        public override Color BackColor
        {
            get { return ThemeColors.CLB_NonSelectionBackColor1; }
        }

        /// <summary>
        /// A new Segoe UI 9 instance is returned on every read.
        /// </summary>
        public override Font Font
        {
            get { return new Font("Segoe UI", 9); }
        }

        public swCheckListBox()
        {
            DoubleBuffered = true;
        }

        /// <summary>
        /// This hides the base method rather than overriding it. A call made through a
        /// CheckedListBox reference reaches the base version without the flag, and OnItemCheck then
        /// reverts it.
        /// </summary>
        public void SetItemChecked(int index, bool value)
        {
            _authorizeCheck = true;
            base.SetItemChecked(index, value);
            _authorizeCheck = false;
        }

        /// <summary>
        /// The selected or unselected theme fill is painted over the default background before the
        /// border and the item are drawn.
        /// </summary>
        protected override async void OnDrawItem(DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();

                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    using (SolidBrush b = new SolidBrush(ThemeColors.CLB_SelectionBackColor1))
                        e.Graphics.FillRectangle(b, e.Bounds);
                }
                else
                {
                    using (SolidBrush b = new SolidBrush(ThemeColors.CLB_NonSelectionBackColor1))
                        e.Graphics.FillRectangle(b, e.Bounds);
                }

                using (Graphics g = e.Graphics)
                {
                    var bounds = e.Bounds;
                    var borderBounds = new Rectangle(0, 0, Width - 1, Height - 1);

                    if (_showBorder)
                        g.DrawRectangle(new Pen(ThemeColors.CLB_BorderColor1), borderBounds);

                    // The glyph box is a square the height of the item. The name starts 5 px after
                    // it and fills the rest of the width.
                    Rectangle chkBoxBounds = new Rectangle(bounds.X, bounds.Y, bounds.Height, bounds.Height);
                    Rectangle nameBounds = new Rectangle(bounds.X + chkBoxBounds.Width + 5, bounds.Y, bounds.Width - (chkBoxBounds.Width + 5), bounds.Height);

                    string itemCheckMark = GetItemChecked(e.Index) ? "☑" : "☐";
                    Font itemCheckMarkFont = new Font("Segoe UI Symbol", 12);

                    Size itemCheckMarkSize = TextRenderer.MeasureText(itemCheckMark, itemCheckMarkFont);
                    // The glyph is centered on the measured text height, then moved 1 px up.
                    chkBoxBounds.Y = chkBoxBounds.Y + (chkBoxBounds.Height - itemCheckMarkSize.Height) / 2 - 1;

                    TextRenderer.DrawText(g, itemCheckMark, itemCheckMarkFont, chkBoxBounds, ForeColor, TextFormatFlags.NoPadding | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    TextRenderer.DrawText(g, Items[e.Index].ToString(), new Font("Segoe UI", 9), nameBounds, ForeColor, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The base handler runs first, so ItemCheck subscribers still see the proposed NewValue
        /// even when it is reverted afterwards.
        /// </summary>
        protected override async void OnItemCheck(ItemCheckEventArgs ice)
        {
            // This is to ensure that the CheckBox stays as primary selection mechanism
            try
            {
                base.OnItemCheck(ice);

                if (!_authorizeCheck)
                    ice.NewValue = ice.CurrentValue;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// A hit is tested against each item rectangle cut to a square of its height. For an item
        /// 200 wide and 18 high, only the leftmost 18 px toggle it. A hit returns before
        /// base.OnMouseDown, so the selection and the MouseDown event are left alone. A click
        /// anywhere else goes to the base handler, and any check it attempts is reverted by
        /// OnItemCheck.
        /// </summary>
        protected override async void OnMouseDown(MouseEventArgs e)
        {
            // Prevent OnItemCheck from overwriting when the CheckMark is clicked after name

            // See which item was clicked:
            try
            {
                // See where the mouse was clicked.
                Point p = this.PointToClient(Cursor.Position);

                // Now see if the point is over any of the items in the list.
                for (int i = 0; i < this.Items.Count; i++)
                {
                    // The pointer position comes from Cursor.Position mapped to client
                    // coordinates, not from the event arguments.
                    Rectangle itemRect = this.GetItemRectangle(i);
                    itemRect.Width = itemRect.Height;
                    if (itemRect.Contains(p))
                    {
                        // The user clicked item i.
                        _authorizeCheck = true;
                        var newState = !GetItemChecked(i);
                        SetItemChecked(i, newState);
                        _authorizeCheck = false;
                        return;
                    }
                }

                // The user did not click any item.
                base.OnMouseDown(e);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
    }
}
