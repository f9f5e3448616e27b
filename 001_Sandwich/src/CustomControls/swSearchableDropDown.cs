using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sandwich.Theming;
using MITEVEX.Engine.Logging;

namespace Sandwich.CustomControls
{
    public class swSearchableDropDown : swButton
    {
        /// <summary>
        /// Raised after the popup has closed and SelectedItem has been updated, passing on the same
        /// event args the inner list raised.
        /// </summary>
        public event EventHandler<ObjectEventArgs> SelectionChanged;

        /// <summary>
        /// Popup menu that holds the searchable list as its only item; its Visible state drives
        /// both the button style and the arrow glyph.
        /// </summary>
        ContextMenuStrip _cms = new ContextMenuStrip();
        ToolStripControlHost _host;
        ucSearchableListBox _searchableControl = new ucSearchableListBox();
        /// <summary>
        /// Set when the popup closes while the cursor is over this button, so the same click that
        /// closed the popup does not reopen it in OnClick.
        /// </summary>
        bool _wasOpen;
        object _selectedItem;

        /// <summary>
        /// The currently selected item.
        /// </summary>
        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                // A null item shows as empty text; any other item shows its ToString().
                this.Text = (_selectedItem == null) ? string.Empty : _selectedItem.ToString();
            }
        }

        /// <summary>
        /// The items that will populate the dropdown.
        /// </summary>
        public List<object> Items
        {
            get { return _searchableControl.ListBoxItems; }
            set
            {
                _searchableControl.ListBoxItems = value;
                // The popup height follows the list's height, so it is recalculated whenever the
                // items are replaced.
                SetHeight();
            }
        }

        public swSearchableDropDown()
        {
            // InitializeComponent sets Size, which runs OnResize before _host is assigned below;
            // OnResize returns early in that case.
            InitializeComponent();

            ThemeCMS.ApplyToolstripTheme(_cms, ThemeStyleOption.StyleOptionOne);

            TextAlign = ContentAlignment.MiddleLeft;
            _cms.Closed += cms_Closed;
            _cms.Opened += _cms_Opened;
            _cms.VisibleChanged += _cms_VisibleChanged;

            // Wrapping the list in a ToolStripControlHost lets an ordinary control sit inside the
            // ContextMenuStrip.
            _host = new ToolStripControlHost(_searchableControl);

            _host.Padding = new Padding(0);
            _host.Margin = new Padding(0);
            _cms.ShowCheckMargin = false;
            _cms.ShowImageMargin = false;
            _cms.Padding = new Padding(0);
            _cms.Margin = new Padding(0);
            // With AutoSize off on the host and the menu, the widths and heights set here, in
            // OnClick and in SetHeight are kept rather than recomputed from content.
            _host.AutoSize = false;
            _host.Width = Width;
            _searchableControl.Width = Width;

            _cms.Items.Add(_host);
            _cms.AutoSize = false;
            _searchableControl.SelectionChanged += _searchableControl_SelectionChanged;
        }


        private void _cms_Opened(object sender, EventArgs e)
        {
            try
            {
                // Focus goes to the search box as soon as the popup opens, so typing goes straight
                // into the search.
                _searchableControl.SearchBox.Focus();
            }
            catch (Exception ex)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(_cms_Opened));
            }
        }

        private void _cms_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                // The button uses StyleOptionTwo while the popup is shown and StyleOptionOne
                // otherwise.
                Style = _cms.Visible ? ThemeStyleOption.StyleOptionTwo : ThemeStyleOption.StyleOptionOne;
            }
            catch (Exception ex)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(_cms_VisibleChanged));
            }
        }
        private void _searchableControl_SelectionChanged(object sender, ObjectEventArgs e)
        {
            try
            {
                // The popup is closed before the selection is stored and forwarded, so subscribers
                // see it already closed.
                _cms.Close();
                SelectedItem = e.Item;
                SelectionChanged?.Invoke(this, e);
            }
            catch(Exception ex)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(_searchableControl_SelectionChanged));
            }
        }

        private void cms_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            try
            {
                // Records whether the cursor is inside the button when the popup closes; OnClick
                // reads this flag right afterwards.
                _wasOpen = this.ClientRectangle.Contains(this.PointToClient(Cursor.Position));
                // The search box is cleared on every close, whether from a selection or a click
                // elsewhere.
                _searchableControl.ClearSearchBox();
            }
            catch (Exception ex)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(cms_Closed));
            }
        }

        /// <summary>
        /// Clears only the inner list; SelectedItem and the button text are left as they are.
        /// </summary>
        public void Clear()
        {
            _searchableControl.Clear();
        }
        protected override void OnClick(EventArgs e)
        {
            try
            {
                base.OnClick(e);

                // A click that only closed the popup is consumed here and the flag is reset, so
                // the following click opens it again.
                if (_wasOpen)
                {
                    _wasOpen = false;
                    return;
                }

                
                _cms.Width = Width;
                // The host and list are 10 px narrower than the popup, for example 419 px inside a
                // 429 px wide button.
                _host.Width = _searchableControl.Width = Width - 10;
                // The popup opens directly below the button, at its bottom-left corner in screen
                // coordinates.
                _cms.Show(this.PointToScreen(new Point(0, this.Height)));
                // Repaints so the arrow changes to the open glyph.
                Invalidate();
            }
            catch (Exception ex)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnClick));
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            try
            {
                base.OnPaint(pevent);
                Graphics g = pevent.Graphics;
                Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
                // The up arrow shows while the popup is visible and the down arrow while it is
                // closed.
                string text = (_cms.Visible) ? "▲" : "▼";
                Font font = new Font(this.Font.FontFamily, 9);

                Color foreColor = ForeColor;

                // The arrow sits in a 30 px strip at the right edge; with Width 429, rect.Width is
                // 428, so the strip spans x 398 to 428.
                Rectangle arrowRect = new Rectangle(rect.Width - 30, rect.Y, 30, rect.Height);
                TextRenderer.DrawText(g, text, font, arrowRect, foreColor, 
                    TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.Right);
            }
            catch(Exception ex)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnPaint));
            }
        }

        protected override void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);

                if (_host == null)
                    return;

                // Here the list and host take the full width; OnClick narrows them by 10 px again
                // each time the popup is shown.
                _searchableControl.Width = Width;
                _host.Width = Width;
            }
            catch (Exception ex)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnResize));
            }
        }

        private void SetHeight()
        {
            // The popup is 10 px taller and the host 5 px taller than the list, so a 200 px list
            // gives 210 and 205.
            _cms.Height = _searchableControl.Height+ 10;
            _host.Height = _searchableControl.Height + 5;
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; everything else is left to the base
            // class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // swSearchableDropDown
            // 
            this.Name = "swSearchableDropDown";
            this.Size = new System.Drawing.Size(429, 85);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
