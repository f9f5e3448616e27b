using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.EngineModels;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// Hosts a header strip (title, Clear, expand/collapse) docked to the top, with a content panel
    /// filling the rest. Collapsing shrinks the whole control to the header's height.
    /// </summary>
    [DesignerAttribute(typeof(ContentPanelHostDesigner))]
    public class swCollapsablePanel : UserControl, IContentPanelHost
    {
        /// <summary>
        /// Height saved by CollapsePanel(true) and written back by CollapsePanel(false).
        /// </summary>
        private int _height;
        /// <summary>
        /// Both come from the last FilterChanged event. When _filterCount is above zero, a
        /// non-empty display string takes precedence over the count in the title.
        /// </summary>
        private int _filterCount = 0;
        private string _filterDisplayString = null;

        /// <summary>
        /// Label text on the left.
        /// </summary>
        private string _title;

        /// <summary>
        /// These hold the resting and hover colours so the MouseLeave handlers can restore the
        /// header and Clear label after a hover changes them.
        /// </summary>
        private Color _headerBackColour;
        private Color _headerForeColour;
        private Color _headerForeColour_MouseOver;
        private Color _headerClearButtonColour;
        private Color _headerClearButtonColour_MouseOver;


        private IContainer components = null;
        private Panel pnlHeader;
        private Label lblTitle;
        private Label lblExpandCollapse;
        private ContentPanel pnlContent;
        private Label lblClear;

        /// <summary>
        /// Gets or sets the background color for the control, so hide designer property.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get => base.BackColor; set => base.BackColor = value; }


        /// <summary>
        /// Flag for all external components to know whether this is collapsed or not.
        /// </summary>
        public bool IsCollapsed { get; set; } = false;


        /// <summary>
        /// Default implementation.
        /// </summary>
        public swCollapsablePanel()
        {
            InitializeComponent();

            // Restyles whenever the theme changes so the header and content colours follow the
            // active theme.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            SetupDefaultStyling();
        }

        /// <summary>
        /// This is an async void handler, so any exception that escapes would go to the UI
        /// synchronization context. Failures are logged here instead. The inner try keeps a failing
        /// logger from escaping as well.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetupDefaultStyling();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// sets the initial style/theme colours
        /// </summary>
        public void SetupDefaultStyling()
        {
            // Going through the T_ setters both paints the controls and stores the resting colours
            // that the hover handlers restore.
            this.T_HeaderBackColour = ThemeColors.QF_Container_HeaderBackColour;
            this.T_HeaderForeColour = ThemeColors.QF_Container_HeaderForeColour;
            this.T_HeaderForeColour_MouseOver = ThemeColors.QF_Container_HeaderForeColour_MouseOver;
            this.T_HeaderClearButtonColour = ThemeColors.QF_Container_HeaderClearButtonColour;
            this.T_HeaderClearButtonColour_MouseOver = ThemeColors.QF_Container_HeaderClearButtonColour_MouseOver;

            // The content panel uses the header's back colour, so header and content show as one
            // block.
            this.T_ContentBackColour = ThemeColors.QF_Container_HeaderBackColour;

            BackColor = ThemeColors.QF_Container_BackColour;
        }

        #region Getters / Setters
        //------------------------------------------

        /// <summary>
        /// Main back colour for the component.
        /// </summary>
        private Color T_HeaderBackColour
        {
            get
            {
                return pnlHeader.BackColor;
            }

            set
            {
                this._headerBackColour = pnlHeader.BackColor = value;
            }
        }

        /// <summary>
        /// Main fore colour for the component.
        /// </summary>
        private Color T_HeaderForeColour
        {
            get
            {
                return pnlHeader.ForeColor;
            }

            set
            {
                this._headerForeColour = pnlHeader.ForeColor = value;
            }
        }

        /// <summary>
        /// Title label.
        /// </summary>
        public Font T_HeaderTitleFont
        {
            get
            {
                return lblTitle.Font;
            }

            set
            {
                this.lblTitle.Font = value;
            }
        }
        /// <summary>
        /// Collapse expand button.
        /// </summary>
        public Font T_HeaderExpandCollapseFont
        {
            get
            {
                return lblExpandCollapse.Font;
            }

            set
            {
                this.lblExpandCollapse.Font = value;
            }
        }

        /// <summary>
        /// Colour of all the items on hover.
        /// </summary>
        private Color T_HeaderForeColour_MouseOver
        {
            get
            {
                return pnlHeader.ForeColor;
            }

            // Only stores the value. It reaches the screen when the mouse enters the title or the
            // expand/collapse label.
            set
            {
                this._headerForeColour_MouseOver = value;
            }
        }

        /// <summary>
        /// Clear filter button fore colour.
        /// </summary>
        private Color T_HeaderClearButtonColour
        {
            get
            {
                return lblClear.ForeColor;
            }

            set
            {
                this._headerClearButtonColour = lblClear.ForeColor = value;
            }
        }

        /// <summary>
        /// Clear filter button fore colour on mouse over.
        /// </summary>
        private Color T_HeaderClearButtonColour_MouseOver
        {
            get
            {
                return this._headerClearButtonColour_MouseOver;
            }

            set
            {
                this._headerClearButtonColour_MouseOver = value;
            }
        }

        /// <summary>
        /// Clear filter button font.
        /// </summary>
        public Font T_HeaderClearButtonFont
        {
            get
            {
                return lblClear.Font;
            }

            set
            {
                this.lblClear.Font = value;
            }
        }

        /// <summary>
        /// Content panel colours.
        /// </summary>
        private Color T_ContentBackColour
        {
            get
            {
                return pnlContent.BackColor;
            }

            set
            {
                pnlContent.BackColor = value;
            }
        }

        /// <summary>
        /// Content panel fore colour.
        /// </summary>
        private Color T_ContentForeColour
        {
            get
            {
                return pnlContent.ForeColor;
            }

            set
            {
                pnlContent.ForeColor = value;
            }
        }

        /// <summary>
        /// Title of filter/control, shown on the left
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                // Rebuilds the label so any filter count or display string suffix is kept after a
                // title change.
                _title = value;
                SetTitleText();
            }
        }

        public event EventHandler ContainerCollapsed;
        public Splitter Splitter { get; set; }

        #endregion

        #region UI Events and methods
        //-------------------------------------------

        /// <summary>
        /// Creates the Title string, giving primacy to the set filter names/values, followed by just the count, with the title string in front of either.
        /// </summary>
        private void SetTitleText()
        {
            // Standard straight-through Title...
            lblTitle.Text = _title;

            // Then if we have filters on, add the number of filters (if there's no display string)
            if (_filterCount > 0)
            {
                // With Title "Account" and three filters, this gives "Account (BTC, ETH)" when a
                // display string is set and "Account (3)" when it is not. With a count of 0, only
                // "Account" is shown.
                if (!string.IsNullOrEmpty(_filterDisplayString))
                {
                    lblTitle.Text += " (" + _filterDisplayString + ")";
                }
                else
                {
                    lblTitle.Text += $" ({_filterCount})";
                }
            }
        }

        /// <summary>
        /// Hooking up on Load rather than in the constructor picks up filter widgets the host adds
        /// to the content panel after construction. Filters added after Load are not hooked.
        /// </summary>
        private void QuickFilterContainer_Load(object sender, EventArgs e)
        {
            // Add event listeners to any IFitler based controls
            AttachToEvents(this.Controls);
        }

        /// <summary>
        /// Find filter widgets and attach to collapse its parent class..
        /// </summary>
        /// <param name="controls"></param>
        private void AttachToEvents(Control.ControlCollection controls)
        {
            // Recurses through the whole control tree, header labels included, so a filter nested
            // at any depth gets attached.
            foreach (Control ctrl in controls)
            {
                IFilter filter = ctrl as IFilter;
                if (filter != null)
                {
                    filter.FilterChanged += QuickFilter_FilterChanged;

                }
                if (ctrl.Controls.Count > 0)
                {
                    AttachToEvents(ctrl.Controls);
                }
            }
        }

        /// <summary>
        /// Update the Title widget with the current filter details
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QuickFilter_FilterChanged(object sender, FilterWidgetValueChangedEventArgs e)
        {
            // Both values are replaced by whichever filter raised the event. They are not summed
            // across filters.
            _filterCount = e.SelectionCount;  // Used for a 'generic' Title.
            _filterDisplayString = e.DisplayString;  // Used for a more 'detailed' Title...

            /// Make the 'Clear filters' button Visible/NotVisible.
            lblClear.Visible = _filterCount > 0;

            SetTitleText();
        }

        /// <summary>
        /// Content serialization lets the designer persist the controls placed inside the content
        /// panel.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ContentPanel ContentsPanel { get => pnlContent; }


        /// <summary>
        /// Check which of the 2 view is active, and toggle the visibility of the filters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void lblExpandCollapse_Click(object sender, EventArgs e)
        {
            try
            {
                // The content panel's visibility decides which way the toggle goes.
                if (pnlContent.Visible)
                {
                    this.CollapsePanel(true);
                }
                else
                {
                    this.CollapsePanel(false);
                }
            }
            catch (Exception ex)
            {

                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "lblExpandCollapse_Click");
                }
                catch (Exception)
                {
                }
            }
           
        }

        /// <summary>
        /// Toggle the pnlContent's visibilty
        /// </summary>
        /// <param name="collapse"></param>
        public void CollapsePanel(bool collapse)
        {
            if (collapse)
            {
                // The height must be saved before shrinking, or the header height would be saved
                // instead. For example, a 152 px control with a 25 px header collapses to 25, and
                // 152 is restored on expand.
                this._height = Height;
                int headerHeight = pnlHeader.Height;
                // Always use the header height when collapsed.
                this.Height = headerHeight;
                pnlContent.Visible = false;
                // ▽ offers expanding. △ offers collapsing.
                lblExpandCollapse.Text = "▽";
                IsCollapsed = true;
            }
            else
            {
                // Restore the height from before collapsing.
                this.Height = _height;
                pnlContent.Visible = true;
                lblExpandCollapse.Text = "△";
                IsCollapsed = false;
            }
            // Notify the parent container in the docked view that we have toggled the collapse panel for the splitter resize
            this.ContainerCollapsed?.Invoke(this, new EventArgs());
        }


        /// <summary>
        /// Uses recusion to find all IFilter controls within the pnlContents panel
        /// and removes the filter.
        /// </summary>
        /// <param name="controls"></param>
        public void ClearFilters(Control.ControlCollection controls)
        {
            /// set all widget filters to null
            foreach (Control ctrl in controls)
            {
                // Each IFilter clears itself. The title text is rebuilt only when a filter raises
                // FilterChanged.
                IFilter filter = ctrl as IFilter;
                if (filter != null)
                {
                    filter.Clear();
                }
                if (ctrl.Controls.Count > 0)
                {
                    ClearFilters(ctrl.Controls);
                }
            }

            /// Hide the Clear filters button.
            lblClear.Visible = false;
        }


        /// <summary>
        /// Hover effect of Collapse label
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblExpandCollapse_MouseEnter(object sender, EventArgs e)
        {
            // The title label shares these handlers, so hovering anywhere on the title or the
            // arrow highlights the whole header.
            this.pnlHeader.ForeColor = _headerForeColour_MouseOver;
        }

        /// <summary>
        /// Reset colors of the Collapse label
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblExpandCollapse_MouseLeave(object sender, EventArgs e)
        {
            this.pnlHeader.ForeColor = _headerForeColour;
        }

        /// <summary>
        /// Change color of Clear filters button on hover
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblClear_MouseEnter(object sender, EventArgs e)
        {
            // Hovering Clear also highlights the header, and leaving it restores both colours.
            this.lblClear.ForeColor = _headerClearButtonColour_MouseOver;
            this.pnlHeader.ForeColor = _headerForeColour_MouseOver;
        }

        /// <summary>
        /// Reset color of Clear filters buttom
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblClear_MouseLeave(object sender, EventArgs e)
        {
            this.lblClear.ForeColor = _headerClearButtonColour;
            this.pnlHeader.ForeColor = _headerForeColour;
        }

        private void lblClear_Click(object sender, EventArgs e)
        {
            // Starts from this.Controls, so the walk covers both the header and the content panel.
            ClearFilters(this.Controls);
        }

        #endregion

        #region Component Auto generated code
        //-----------------------------------------
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlHeader = new Panel();
            this.lblTitle = new Label();
            this.lblClear = new Label();
            this.lblExpandCollapse = new Label();
            this.pnlContent = new ContentPanel();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Controls.Add(this.lblClear);
            this.pnlHeader.Controls.Add(this.lblExpandCollapse);
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.ForeColor = Color.White;
            this.pnlHeader.Location = new Point(0, 0);
            this.pnlHeader.Margin = new Padding(0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new Size(244, 25);
            this.pnlHeader.TabIndex = 1;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoEllipsis = true;
            this.lblTitle.Dock = DockStyle.Fill;
            this.lblTitle.Font = new Font("Segoe UI Semibold", 10F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblTitle.Location = new Point(0, 0);
            this.lblTitle.Margin = new Padding(0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(184, 25);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Account";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.UseCompatibleTextRendering = true;
            this.lblTitle.Click += this.lblExpandCollapse_Click;
            this.lblTitle.MouseEnter += this.lblExpandCollapse_MouseEnter;
            this.lblTitle.MouseLeave += this.lblExpandCollapse_MouseLeave;
            // 
            // lblClear
            // 
            this.lblClear.Dock = DockStyle.Right;
            this.lblClear.Location = new Point(184, 0);
            this.lblClear.Name = "lblClear";
            this.lblClear.Size = new Size(40, 25);
            this.lblClear.TabIndex = 2;
            this.lblClear.Text = "Clear";
            this.lblClear.TextAlign = ContentAlignment.MiddleCenter;
            this.lblClear.Visible = false;
            this.lblClear.Click += this.lblClear_Click;
            this.lblClear.MouseEnter += this.lblClear_MouseEnter;
            this.lblClear.MouseLeave += this.lblClear_MouseLeave;
            // 
            // lblExpandCollapse
            // 
            this.lblExpandCollapse.Dock = DockStyle.Right;
            this.lblExpandCollapse.Font = new Font("Segoe UI Symbol", 10F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblExpandCollapse.Location = new Point(224, 0);
            this.lblExpandCollapse.Margin = new Padding(0);
            this.lblExpandCollapse.Name = "lblExpandCollapse";
            this.lblExpandCollapse.Size = new Size(20, 25);
            this.lblExpandCollapse.TabIndex = 1;
            this.lblExpandCollapse.Text = "△";
            this.lblExpandCollapse.TextAlign = ContentAlignment.MiddleCenter;
            this.lblExpandCollapse.Click += this.lblExpandCollapse_Click;
            this.lblExpandCollapse.MouseEnter += this.lblExpandCollapse_MouseEnter;
            this.lblExpandCollapse.MouseLeave += this.lblExpandCollapse_MouseLeave;
            // 
            // pnlContent
            // 
            this.pnlContent.Dock = DockStyle.Fill;
            this.pnlContent.Enabled = true;
            this.pnlContent.Location = new Point(0, 25);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new Size(244, 127);
            this.pnlContent.TabIndex = 2;
            // 
            // swCollapsablePanel
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlHeader);
            this.Name = "swCollapsablePanel";
            this.Size = new Size(244, 152);
            this.Load += this.QuickFilterContainer_Load;
            this.pnlHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        //------------------------------------------
        #endregion
    }
}
