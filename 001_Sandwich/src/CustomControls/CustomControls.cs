/*
 * Provides three WinForms controls and an event-args type. swToggle draws a pill-shaped switch
 * with a caption from cached rectangles: every setting that changes geometry rebuilds them in
 * SetToggleRectangles, and OnPaint only reads them. swToolStripMenuItem keeps its own enabled,
 * padding and image state. When it is checked and has RightText, its right-hand 30 pixels act as a
 * second click target. ucSearchableListBox keeps the unfiltered items, refills its inner list from
 * them whenever the search text or the items change, sizes itself to the result, and reports
 * clicked items through SelectionChanged. The event overrides catch exceptions and pass them to
 * the UI logger; a failure while logging is dropped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Security.Policy;
using System.Windows.Forms;
using Sandwich.Theming;
using Sandwich.ServiceProviders;

namespace Sandwich.CustomControls
{
    /// <summary>
    /// Hover is a hit test against the whole switch-and-caption block, and a click toggles only
    /// while the pointer is inside that block.
    /// </summary>
    public class swToggle : UserControl
    {
        private IContainer components = null;

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so designer files never
        /// store a back colour for this control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        /// Places the switch-and-caption block inside the padded area. The rectangles are rebuilt
        /// before Invalidate because OnPaint only reads them.
        /// </summary>
        [DefaultValue(ContentAlignment.TopLeft)]
        [Localizable(true)]
        public ContentAlignment Alignment
        {
            get { return _alignment; }
            set
            {
                _alignment = value;
                SetToggleRectangles();
                Invalidate();
            }
        }
        
        /// <summary>
        /// Kept in _enabled rather than base.Enabled, so the control still receives mouse events
        /// and each handler tests the flag itself. Clearing hover on disable keeps the grip from
        /// staying in its hover colour.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                if (!_enabled)
                {
                    _mouseEnter = false;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Only the rectangles are rebuilt here; no Invalidate call follows.
        /// </summary>
        public new Padding Padding
        {
            get { return base.Padding; }
            set
            {
                base.Padding = value;
                SetToggleRectangles();
            }
        }

        /// <summary>
        /// Shown to the designer and read back as an empty string instead of null, while layout and
        /// drawing use the raw _text field.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return _text ?? string.Empty; }
            set
            {
                _text = value;
                SetToggleRectangles();
                Invalidate();
            }
        }
        /// <summary>
        /// Assigning the current value returns early, so CheckedChanged fires only on a real
        /// change. The rectangles are rebuilt before the event because the grip position depends on
        /// the state.
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                {
                    return;
                }
                _checked = value;
                SetToggleRectangles();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
                Invalidate();
            }
        }

        public event EventHandler CheckedChanged;

        private ContentAlignment _alignment = ContentAlignment.TopLeft;
        public bool _enabled = true;
        private string _text;
        private bool _checked = false;
        /// <summary>
        /// True while the pointer is inside _controlRect. It selects the grip colour and gates
        /// toggling in OnClick.
        /// </summary>
        private bool _mouseEnter = false;

        /// <summary>
        /// _controlRect is the whole block; the bar, end circles, grip and caption rectangles are
        /// all placed relative to it.
        /// </summary>
        private Rectangle _controlRect;
        private Rectangle _toggleRect;
        private Rectangle _barRect;
        private Rectangle _leftRect;
        private Rectangle _rightRect;
        private Rectangle _textRect;

        public swToggle()
        {
            InitializeComponent();

            // Every mouse move calls Invalidate, so painting goes through a back buffer.
            DoubleBuffered = true;

            // The first layout uses the 30x20 size from InitializeComponent and an empty caption.
            SetToggleRectangles();
        }

        /// <summary>
        /// Rebuilds every drawing rectangle. Example with text measuring 40x15: rowHeight is 15 and
        /// blockWidth is 65. The checked grip x is left + 65 - 15 - 40 = left + 10, with a top offset
        /// of (15 - 12) / 2 = 1. The bar starts at left + 7 with width 10. The text starts at left +
        /// 10 + 12 + 5 = left + 27.
        /// </summary>
        private void SetToggleRectangles()
        {
            // The inner area is one pixel narrower and shorter than the padded client area.
            // Example: 30x20 with no padding gives a rectangle at 0,0 of 29x19.
            Rectangle innerRect = new(Padding.Left, Padding.Top, Width - (Padding.Left + Padding.Right + 1), Height - (Padding.Top + Padding.Bottom + 1));

            Rectangle selectedRect;
            Size textSize = TextRenderer.MeasureText(_text, Font);
            // The row is never shorter than the 12-pixel grip; taller text makes the row taller,
            // and the grip and end circles are centred vertically in it.
            int rowHeight = Math.Max(textSize.Height, 12);
            int gripDiameter = 12;
            int textWidth = textSize.Width;
            int blockWidth = 25 + textWidth;
            // The centre and right or bottom cases go negative when the block is larger than the
            // inner area. Example: inner width 29 and block 65 give a centred offset of (29 - 65)
            // / 2 = -18, so the block starts left of the padding.
            switch (_alignment)
            {
                case ContentAlignment.TopLeft:
                    selectedRect = new(innerRect.Left, innerRect.Top, blockWidth, rowHeight);
                    break;
                case ContentAlignment.TopCenter:
                    selectedRect = new(innerRect.Left + ((innerRect.Width - blockWidth) / 2), innerRect.Top, blockWidth, rowHeight);
                    break;
                case ContentAlignment.TopRight:
                    selectedRect = new(innerRect.Left + innerRect.Width - blockWidth, innerRect.Top, blockWidth, rowHeight);
                    break;
                case ContentAlignment.MiddleLeft:
                    selectedRect = new(innerRect.Left, innerRect.Top + ((innerRect.Height - rowHeight) / 2), blockWidth, rowHeight);
                    break;
                case ContentAlignment.MiddleCenter:
                    selectedRect = new(innerRect.Left + ((innerRect.Width - blockWidth) / 2), innerRect.Top + ((innerRect.Height - rowHeight) / 2), blockWidth, rowHeight);
                    break;
                case ContentAlignment.MiddleRight:
                    selectedRect = new(innerRect.Left + innerRect.Width - blockWidth, innerRect.Top + ((innerRect.Height - rowHeight) / 2), blockWidth, rowHeight);
                    break;
                case ContentAlignment.BottomLeft:
                    selectedRect = new(innerRect.Left, innerRect.Top + innerRect.Height - rowHeight, blockWidth, rowHeight);
                    break;
                case ContentAlignment.BottomCenter:
                    selectedRect = new(innerRect.Left + ((innerRect.Width - blockWidth) / 2), innerRect.Top + innerRect.Height - rowHeight, blockWidth, rowHeight);
                    break;
                case ContentAlignment.BottomRight:
                    selectedRect = new(innerRect.Left + innerRect.Width - blockWidth, innerRect.Top + innerRect.Height - rowHeight, blockWidth, rowHeight);
                    break;
                // Any value outside the nine named alignments puts the block at the control origin
                // and ignores padding.
                default:
                    selectedRect = new(0, 0, blockWidth, rowHeight);
                    break;
            }
            _controlRect = selectedRect;

            int x;
            if (_checked)
            {
                x = _controlRect.Left + _controlRect.Width - rowHeight - textWidth;
                _toggleRect = new(x, _controlRect.Top + ((rowHeight - gripDiameter) / 2), gripDiameter, gripDiameter);
            }
            else
            {
                x = _controlRect.Left + 1;
                _toggleRect = new(x, _controlRect.Top + ((rowHeight - gripDiameter) / 2), gripDiameter, gripDiameter);
            }

            // The end circles are 2 pixels wider than the grip, so the unchecked grip at left + 1
            // leaves a 1-pixel rim of bar colour around it.
            int endCircleDiameter = gripDiameter + 2;

            _leftRect = new(_controlRect.Left, _controlRect.Top + ((rowHeight - endCircleDiameter) / 2), endCircleDiameter, endCircleDiameter);
            _rightRect = new(_controlRect.Left + _controlRect.Width - rowHeight - textWidth, _controlRect.Top + ((rowHeight - endCircleDiameter) / 2), endCircleDiameter, endCircleDiameter);
            // The bar starts half a row in and is as wide as the distance between the left edges
            // of the two end circles, so the circles cap both of its ends.
            _barRect = new(_controlRect.Left + (rowHeight / 2), _controlRect.Top + ((rowHeight - endCircleDiameter) / 2), _controlRect.Width - rowHeight - textWidth, endCircleDiameter);
            // The caption follows the bar and grip widths plus a 5-pixel gap and takes the full
            // row height.
            _textRect = new(_controlRect.Left + _barRect.Width + _toggleRect.Width + 5, _controlRect.Top, textWidth, _controlRect.Height);
        }

        /// <summary>
        /// Draws the bar, both end circles, the grip and then the caption, all from the cached
        /// rectangles; no layout happens here. Exceptions are logged instead of leaving the paint
        /// cycle.
        /// </summary>
        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);

                Graphics g = e.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                Color barColor = Checked ? ThemeColors.TGL_BarHighlightColor : ThemeColors.TGL_BarColor;
                g.FillRectangle(new SolidBrush(barColor), _barRect);
                e.Graphics.FillEllipse(new SolidBrush(barColor), _leftRect);
                e.Graphics.FillEllipse(new SolidBrush(barColor), _rightRect);

                Color gripColor = Checked ? ThemeColors.TGL_GripHitColor : ThemeColors.TGL_GripColor;
                // Hover overrides the state, so a hovered unchecked toggle shows the same grip
                // colour as a checked one.
                gripColor = _mouseEnter ? ThemeColors.TGL_GripHitColor : gripColor;

                // An alpha of 20 out of 255 draws the grip almost transparent while disabled.
                if (!_enabled)
                {
                    barColor = Color.FromArgb(20, barColor);
                    gripColor = Color.FromArgb(20, gripColor);
                }
                
                g.FillEllipse(new SolidBrush(gripColor), _toggleRect);

                // _textRect is as wide as the text measured in SetToggleRectangles and as tall as
                // the row. The alignment flags below place the caption within it, and EndEllipsis
                // trims any text that does not fit.
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding;

                switch (Alignment)
                {
                    case ContentAlignment.TopLeft:
                        flags |= TextFormatFlags.Top | TextFormatFlags.Left;
                        break;
                    case ContentAlignment.TopCenter:
                        flags |= TextFormatFlags.Top | TextFormatFlags.HorizontalCenter;
                        break;
                    case ContentAlignment.TopRight:
                        flags |= TextFormatFlags.Top | TextFormatFlags.Right;
                        break;
                    case ContentAlignment.MiddleLeft:
                        flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
                        break;
                    case ContentAlignment.MiddleCenter:
                        flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
                        break;
                    case ContentAlignment.MiddleRight:
                        flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
                        break;
                    case ContentAlignment.BottomLeft:
                        flags |= TextFormatFlags.Bottom | TextFormatFlags.Left;
                        break;
                    case ContentAlignment.BottomCenter:
                        flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                        break;
                    case ContentAlignment.BottomRight:
                        flags |= TextFormatFlags.Bottom | TextFormatFlags.Right;
                        break;
                }

                Color textColor = _enabled ? ThemeColors.TGL_TextColor : ThemeColors.DisabledGray;
                TextRenderer.DrawText(g, _text, Font, _textRect, textColor, flags);
            }
            catch (Exception x)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(x, "OnPaint");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// base.OnClick runs first, so Click handlers still fire while the toggle is disabled or
        /// the pointer is outside the block; only the state change is gated.
        /// </summary>
        protected override async void OnClick(EventArgs e)
        {
            try
            {
                base.OnClick(e);

                if (!_enabled)
                {
                    return;
                }

                if (_mouseEnter)
                {
                    Checked = !Checked;
                }
            }
            catch (Exception x)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(x, "OnClick");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Rechecks hover on every move and repaints each time, which is what updates the grip
        /// colour as the pointer crosses the block edge.
        /// </summary>
        protected override async void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);

                if (!_enabled)
                {
                    return;
                }

                _mouseEnter = _controlRect.Contains(e.Location);
                Invalidate();
            }
            catch (Exception x)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(x, "OnMouseMove");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Clears hover when the pointer leaves. While disabled this is skipped, because the
        /// Enabled setter already cleared it.
        /// </summary>
        protected override async void OnMouseLeave(EventArgs e)
        {
            try
            {
                base.OnMouseLeave(e);

                if (!_enabled)
                {
                    return;
                }

                _mouseEnter = false;
                Invalidate();
            }
            catch (Exception x)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(x, "OnMouseLeave");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Recomputes the rectangles for the new size, so the centre, right and bottom alignments
        /// follow the control edges.
        /// </summary>
        protected override async void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);
                SetToggleRectangles();
            }
            catch (Exception x)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(x, "OnResize");
                }
                catch (Exception)
                {
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "swToggle";
            Size = new Size(30, 20);
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Menu item whose enabled flag, padding and image live in its own fields as well as, for
    /// enabled and padding, in the base item.
    /// </summary>
    public class swToolStripMenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// Holds the image for the enabled state. The Image setter stores only here and never sets
        /// the base image.
        /// </summary>
        private Image _image;
        /// <summary>
        /// Auto-property override: the value stays in this object and is not passed to the base
        /// TextAlign.
        /// </summary>
        public override ContentAlignment TextAlign { get; set; } = ContentAlignment.MiddleLeft;
        private bool _enabled = true;
        /// <summary>
        /// Defaults to 5 pixels top and bottom. The base padding is set only when Padding is
        /// assigned.
        /// </summary>
        private Padding _padding = new(0, 5, 0, 5);

        public swToolStripMenuItem()
        { }

        public swToolStripMenuItem(string Text)
        : base(Text)
        { }

        /// <summary>
        /// A non-empty RightText on a checked item turns on the right-edge click zone in OnClick.
        /// </summary>
        public string RightText { get; set; }
        public string RightTextSelected { get; set; }
        public event EventHandler RightTextClick;
        /// <summary>
        /// Also stored in _enabled so that Image can pick the disabled picture without reading the
        /// base state.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
                base.Enabled = _enabled;
            }
        }
        public override Padding Padding
        {
            get { return _padding; }
            set
            {
                _padding = value;
                base.Padding = value;
            }
        }
        public bool CentreImage { get; set; } = false;
        public Image ImageDisabled { get; set; }
        /// <summary>
        /// Returns ImageDisabled while disabled, which is null unless one was assigned.
        /// </summary>
        public override Image Image
        {
            get
            {
                if (!_enabled)
                {
                    return ImageDisabled;
                }

                return _image;
            }
            set
            {
                _image = value;
            }
        }
        /// <summary>
        /// A normal click happens unless the item is checked, has RightText and has an owner. In
        /// that case the cursor, converted to the owner's client coordinates, decides: for a
        /// 200-pixel-wide item, x 180 is past 170 and raises RightTextClick instead of Click, while
        /// x 160 gives a normal click.
        /// </summary>
        protected override async void OnClick(EventArgs e)
        {
            try
            {
                if (!Checked)
                {
                    base.OnClick(e);
                    return;
                }
                
                if (string.IsNullOrEmpty(RightText))
                {
                    base.OnClick(e);
                    return;
                }

                if (Owner == null)
                {
                    base.OnClick(e);
                    return;
                }

                if (Owner.PointToClient(Cursor.Position).X > Width - 30)
                {
                    RightTextClick?.Invoke(this, e);
                    return;
                }

                base.OnClick(e);
            }
            catch (Exception x)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(x, "OnClick");
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// Search box stacked over a list. _originalItems is the source, and listBox1 always shows a
    /// filtered copy of it.
    /// </summary>
    public class ucSearchableListBox : UserControl
    {
        private IContainer components = null;
        private Panel panel1;
        private swListBox listBox1;
        private Panel pnlSearch;
        private TextBox txtSearch;
        private Label lblSearch;
        private Button btnCancelSearch;

        /// <summary>
        /// Hidden from designer serialization, so form designer files do not store a height;
        /// UpdateHeight sets it at run time.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new int Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }

        /// <summary>
        /// Hidden from designer serialization like Height.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new int Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        public Control SearchBox
        {
            get { return txtSearch; }
        }

        /// <summary>
        /// The size UpdateHeight and the drop-down gave it. Mono lays a drop-down out from its hosted
        /// control's preferred size, which would otherwise shrink the list to nothing.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize) => Size;

        /// <summary>
        /// Raised on a mouse click with the clicked object. Hover selection changes do not raise
        /// it.
        /// </summary>
        public event EventHandler<ObjectEventArgs> SelectionChanged;
        /// <summary>
        /// SetListBoxItems and ListBoxItems store the caller's list reference itself, so later
        /// edits to that list show up at the next refilter.
        /// </summary>
        private List<object> _originalItems = new List<object>();

        public ucSearchableListBox()
        {
            InitializeComponent();
            listBox1.BorderStyle = BorderStyle.None;
            // ItemHeight 30 replaces the designer's 15 and is the row height UpdateHeight
            // multiplies by.
            listBox1.ItemHeight = 30;
            // The empty start shows the "(none)" row and sizes the control for one row.
            AddFilteredItemsToList();
        }

        public void Clear()
        {
            // Replaces the list instead of clearing it, so a list a caller passed in is not
            // emptied. The refill ignores any search text that is still in the box.
            _originalItems = new List<object>();
            listBox1.Items.Clear();
            AddFilteredItemsToList();
        }

        public void ClearSearchBox()
        {
            // Setting the text raises TextChanged, which hides the cancel button and refills the
            // list.
            txtSearch.Text = string.Empty;
        }

        public void SetListBoxItems(List<object> items)
        {
            _originalItems = items;
            // Refilters with the current search text, so an active filter stays applied to the new
            // items.
            AddFilteredItemsToList(txtSearch.Text);
        }

        public List<object> ListBoxItems
        {
            get { return _originalItems; }

            set
            {
                _originalItems = value;
                AddFilteredItemsToList(txtSearch.Text);
            }
        }

        /// <summary>
        /// The cancel button is visible only while there is search text. Each change refilters the
        /// whole source list.
        /// </summary>
        private async void textBox1_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtSearch.Text))
                {
                    btnCancelSearch.Visible = false;
                }
                else
                {
                    btnCancelSearch.Visible = true;
                }
                AddFilteredItemsToList(txtSearch.Text);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "textBox1_TextChanged");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Keeps items whose ToString contains the filter, ignoring case. The box upper-cases what
        /// is typed, so the filter is lowered here: typing "E" gives "e", which keeps "Beef" and
        /// drops "Ham". An empty result adds a disabled "(none)" row, so the list never shows zero
        /// rows.
        /// </summary>
        private void AddFilteredItemsToList(string filter = "")
        {
            listBox1.Items.Clear();
            // Re-enabled first because an earlier empty result leaves the list disabled.
            listBox1.Enabled = true;
            
            if(filter == "")
            {
                foreach (var item in _originalItems)
                {
                    listBox1.Items.Add(item);
                }
            }
            else
            {
                string filterLower = filter.ToLower();
                foreach (var item in _originalItems)
                {
                    if (item.ToString().ToLower().Contains(filterLower))
                    {
                        listBox1.Items.Add(item);
                    }
                }
            }
            
            if (listBox1.Items.Count == 0)
            {
                listBox1.Items.Add("(none)");
                listBox1.Enabled = false;
            }

            UpdateHeight();
        }

        /// <summary>
        /// Height is the row count times ItemHeight plus the search panel, capped at 400. Example:
        /// 5 rows at 30 plus the 46-pixel panel give 196, and 20 rows give 646, which is capped to
        /// 400. An unchanged height returns early so no resize is raised.
        /// </summary>
        private void UpdateHeight()
        {
            int numOfItems = listBox1.Items.Count;
            int height = numOfItems * listBox1.ItemHeight + panel1.Height;

            int newHeight = Math.Min(400, height);
            if(Height == newHeight)
            {
                return;
            }
            Height = newHeight;
        }

        /// <summary>
        /// Selects the row under the pointer so the highlight follows the mouse. IndexFromPoint
        /// returns -1 away from the items, and the range check skips that case.
        /// </summary>
        private async void listBox1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                int index = listBox1.IndexFromPoint(e.Location);
                if (index >= 0 && index < listBox1.Items.Count)
                {
                    listBox1.SelectedIndex = index;
                }
            }
            catch (Exception x)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(x, "listBox1_MouseMove");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The item comes from the click position, not from SelectedIndex.
        /// </summary>
        private async void listBox1_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                int index = listBox1.IndexFromPoint(e.Location);
                if (index >= 0 && index < listBox1.Items.Count)
                {
                    object item = listBox1.Items[index];
                    SelectionChanged?.Invoke(this, new ObjectEventArgs(item));
                }
            }
            catch (Exception x)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(x, "listBox1_MouseClick");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Clearing goes through TextChanged, which hides this button and restores the full list.
        /// </summary>
        private async void btnCancelSearch_Click(object sender, EventArgs e)
        {
            try
            {
                txtSearch.Clear();
            }
            catch (Exception x)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(x, "btnCancelSearch_Click");
                }
                catch (Exception)
                {
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// listBox1 is added before panel1, so panel1 docks to the top first and the list fills the
        /// space that remains.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new Panel();
            pnlSearch = new Panel();
            txtSearch = new TextBox();
            lblSearch = new Label();
            btnCancelSearch = new Button();
            listBox1 = new swListBox();
            panel1.SuspendLayout();
            pnlSearch.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(pnlSearch);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(8, 10, 10, 10);
            panel1.Size = new Size(205, 46);
            panel1.TabIndex = 0;
            // 
            // pnlSearch
            // 
            pnlSearch.BackColor = Color.White;
            pnlSearch.Controls.Add(txtSearch);
            pnlSearch.Controls.Add(lblSearch);
            pnlSearch.Controls.Add(btnCancelSearch);
            pnlSearch.Dock = DockStyle.Fill;
            pnlSearch.Location = new Point(8, 10);
            pnlSearch.Margin = new Padding(4, 3, 4, 3);
            pnlSearch.Name = "pnlSearch";
            pnlSearch.Padding = new Padding(0, 2, 0, 2);
            pnlSearch.Size = new Size(187, 26);
            pnlSearch.TabIndex = 2;
            // 
            // txtSearch
            // 
            txtSearch.BackColor = Color.White;
            txtSearch.BorderStyle = BorderStyle.None;
            txtSearch.CharacterCasing = CharacterCasing.Upper;
            txtSearch.Dock = DockStyle.Fill;
            txtSearch.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            txtSearch.ForeColor = Color.FromArgb(64, 64, 64);
            txtSearch.Location = new Point(37, 2);
            txtSearch.Margin = new Padding(4, 3, 4, 3);
            txtSearch.Name = "txtSearch";
            txtSearch.Size = new Size(112, 18);
            txtSearch.TabIndex = 0;
            txtSearch.TextChanged += textBox1_TextChanged;
            // 
            // lblSearch
            // 
            lblSearch.Dock = DockStyle.Left;
            lblSearch.Image = Sandwich.Properties.Resources.Search;
            lblSearch.Location = new Point(0, 2);
            lblSearch.Margin = new Padding(4, 0, 4, 0);
            lblSearch.Name = "lblSearch";
            lblSearch.Size = new Size(37, 22);
            lblSearch.TabIndex = 2;
            // 
            // btnCancelSearch
            // 
            btnCancelSearch.Dock = DockStyle.Right;
            btnCancelSearch.FlatAppearance.BorderSize = 0;
            btnCancelSearch.FlatStyle = FlatStyle.Flat;
            btnCancelSearch.Image = Sandwich.Properties.Resources.Close;
            btnCancelSearch.Location = new Point(149, 2);
            btnCancelSearch.Margin = new Padding(4, 3, 4, 3);
            btnCancelSearch.Name = "btnCancelSearch";
            btnCancelSearch.Size = new Size(38, 22);
            btnCancelSearch.TabIndex = 1;
            btnCancelSearch.UseVisualStyleBackColor = true;
            btnCancelSearch.Visible = false;
            btnCancelSearch.Click += btnCancelSearch_Click;
            // 
            // listBox1
            // 
            listBox1.Dock = DockStyle.Fill;
            listBox1.DrawMode = DrawMode.OwnerDrawFixed;
            listBox1.FormattingEnabled = true;
            listBox1.ItemHeight = 15;
            listBox1.Location = new Point(0, 46);
            listBox1.Name = "listBox1";
            listBox1.ShowBorder = false;
            listBox1.Size = new Size(205, 389);
            listBox1.Style = ThemeStyleOption.StyleOptionTwo;
            listBox1.TabIndex = 1;
            listBox1.MouseClick += listBox1_MouseClick;
            listBox1.MouseMove += listBox1_MouseMove;
            // 
            // ucSearchableListBox
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(listBox1);
            Controls.Add(panel1);
            Name = "ucSearchableListBox";
            Size = new Size(205, 435);
            panel1.ResumeLayout(false);
            pnlSearch.ResumeLayout(false);
            pnlSearch.PerformLayout();
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Carries one object, which is set only in the constructor.
    /// </summary>
    public class ObjectEventArgs : EventArgs
    {
        public object Item { get; private set; }

        public ObjectEventArgs(object obj)
        {
            Item = obj;
        }
    }
}
