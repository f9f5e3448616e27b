using Sandwich.Theming;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    [Designer(typeof(ContentPanelHostDesigner))]
    public partial class swTableController : UserControl, IContentPanelHost
    {
        #region Private Members

        private TableSplitter _splitter;
        private int? _previousWidth;
        private swTableControllerButton _lastSelectedAI;
        private TableProperties _ats = new TableProperties();

        #endregion

        #region Properties

        /// <summary>
        /// The pnlContents control where the content of the Action Items is displayed
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ContentPanel ContentsPanel => pnlContent;

        /// <summary>
        /// Bound table control that this swTableController applies to
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IswTable Table { get; set; }

        /// <summary>
        /// The FilterControl that displays the various filters
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control FilterControl { get; set; }

        /// <summary>
        /// The ToolTip for the Action Item section
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolTip ToolTip => toolTip1;

        /// <summary>
        /// Is the control currently collapsed
        /// </summary>
        public bool IsCollapsed;

        #endregion

        #region Constructor and Dispose

        /// <summary>
        /// Constructor
        /// </summary>
        public swTableController()
        {
            InitializeComponent();
        }

        #endregion

        #region Setup

        /// <summary>
        /// Sets up the swTableController with an object containing the parameters to display and layout the
        /// swTableController
        /// </summary>
        /// <param name="ats">TableProperties object that contains the various properties</param>
        public void SetUp(TableProperties ats)
        {
            _ats = ats;

            if (!DesignMode)
            {
                // The splitter is created only on the first call and is parented to this control's
                // container, so Parent must already be set by then. Later calls reuse it and only
                // fix its position in the z-order.
                if (_splitter is null)
                {
                    _splitter = new TableSplitter(ats);
                    _splitter.Width = _ats.SplitterExpandWidth;
                    _splitter.Parent = Parent;
                    _splitter.BringToFront();
                }
                else
                {
                    Control parent = Parent;
                    if (parent != null)
                    {
                        int index = parent.Controls.IndexOf(this);
                        // Putting the splitter at this control's index keeps it beside this
                        // control in the docking order, which is how a Splitter picks the control
                        // it resizes.
                        parent.Controls.SetChildIndex(_splitter, index);
                    }
                }
                _splitter.BackColor = _ats.SplitterBodyColor;
            }

            pnlHeaderButton.Height = _ats.HeaderHeight;
            pnlHeaderText.Height = _ats.HeaderHeight;
            lblHeader.Text = _ats.HeaderText;
            lblHeader.Font = _ats.HeaderFont;
            lblHeader.ForeColor = _ats.HeaderForeColor;
            pnlTitle.BackColor = _ats.BodyColor;

            pnlTitle.Height = _ats.ActionItemHeight;
            pnlTitle.Padding = new Padding(5, 0, 0, 0);
            lblTitle.BackColor = Color.Empty;
            lblTitle.ForeColor = _ats.ActionItemForeColor;
            lblTitle.Font = _ats.ActionItemFont;
            lblTitle.Text = "";

            btnFilter.Visible = _ats.FilterVisible;
            if (FilterControl != null)
            {
                btnFilter.LinkedControl = FilterControl;
            }
            // The settings panel is created once and reused on later SetUp calls. The check below
            // rebinds it when Table has changed since then.
            if (btnCustomise.LinkedControl is null)
            {
                btnCustomise.LinkedControl = new swTableSettings(Table);
            }

            if (btnCustomise.LinkedControl is swTableSettings settings &&
                settings.Table != Table)
            {
                settings.Table = Table;
            }

            if (FilterControl != null)
            {
                if (FilterControl is swFilterCollectionPanel filterPnl)
                {
                    // Removing before adding keeps the handler attached only once, however often
                    // SetUp runs.
                    filterPnl.FilterChanged -= FilterPnl_FilterChanged;
                    filterPnl.FilterChanged += FilterPnl_FilterChanged;
                }
            }

            SetActionItemHeights(pnlContent.Controls);

            pnlCol1.Width = _ats.ActionItemWidth;

            pnlHeaderButton.BackColor = _ats.HeaderBackColor;
            pnlHeaderText.BackColor = _ats.HeaderBackColor;
            pnlContent.BackColor = _ats.ActionItemBackColor;
            pnlFixedContent.BackColor = _ats.ActionItemBackColor;
            pnlBody.BackColor = _ats.BodyColor;
            if (!DesignMode)
            {
                // The control always starts collapsed after SetUp, outside the designer.
                Collapse();
                HookUpActionItems(pnlContent.Controls);
            }

            pnlBody.Padding = new Padding(_ats.BodyPadding, 0, _ats.BodyPadding, _ats.BodyPadding);
            pnlHeaderText.Padding = new Padding(5,0,0,0);

            // The hamburger is shown only when some button, at any depth, can fill the body.
            // Otherwise expanding would show an empty body.
            btnHamburger.Visible = ActionItemsHavePanels(pnlContent.Controls);
            // A top-docked control at the back of the z-order docks first, so the fixed buttons
            // stay above any other item in pnlContent.
            pnlFixedContent.SendToBack();
        }


        /// <summary>
        /// Returns true if any button in the tree, nested panels included, has a LinkedControl.
        /// </summary>
        private bool ActionItemsHavePanels(ControlCollection controls)
        {
            bool haveControl = false;
            foreach (var control in controls)
            {
                if (control is swTableControllerButton ai)
                {
                    haveControl = haveControl || ai.LinkedControl != null;
                }
                else if (control is Panel panel)
                {
                    haveControl = ActionItemsHavePanels(panel.Controls) || haveControl;
                }
            }
            return haveControl;
        }

        private async void FilterPnl_FilterChanged(object sender, EventArgs e)
        {
            try
            {
                // Repainting the filter button redraws the active-filter dot in btnFilter_Paint.
                btnFilter.Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    // A failure to log is swallowed so this async void handler never throws on the
                    // UI thread.
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "FilterPnl_FilterChanged");
                }
                catch(Exception)
                {

                }
            }
        }
        #endregion

        #region General

        /// <summary>
        /// Hooks up the Action Item click event to any existing and new Action Item that are published to the UI
        /// </summary>
        /// <param name="controls"></param>
        public void HookUpActionItems(ControlCollection controls)
        {
            foreach (var control in controls)
            {
                if (control is swTableControllerButton ai)
                {
                    ai.Click -= ActionItem_Click;
                    ai.Click += ActionItem_Click;
                }
                else if (control is Panel panel)
                {
                    HookUpActionItems(panel.Controls);

                }
            }
        }


        /// <summary>
        /// Sets the height of any Action Item and its panels according to the values in TableProperties
        /// </summary>
        /// <param name="controls"></param>
        private void SetActionItemHeights(ControlCollection controls)
        {
            foreach (var control in controls)
            {
                if (control is swTableControllerButton ai)
                {
                    ai.Height = _ats.ActionItemHeight;
                }
                else if (control is Panel panel)
                {
                    SetActionItemHeights(panel.Controls);
                }
            }
        }

        /// <summary>
        /// The Action Item Buttons clicke event handler. This event handles the expanding and collapsing of the body when the 
        /// Action Item is currently selected as well as switching the Panel that is displayed in the body
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ActionItem_Click(object sender, EventArgs e)
        {
            if (sender is not swTableControllerButton ai)
            {
                return;
            }
            // Column picker and copy act at once and never expand or select a panel.
            if(ai == btnColumnPicker)
            {
                Table.DataGrid.ShowColumnPicker();
                return;
            }
            else if (ai == btnCopyAll)
            {
                Table.DataGrid.CopyAllToClipBoard();
                return;
            }
            // Buttons without a LinkedControl do nothing beyond this point.
            if (ai.LinkedControl is not null)
            {
                if (IsCollapsed)
                {
                    // Remembered so that Expand shows the clicked button instead of the first one
                    // with a panel.
                    _lastSelectedAI = ai;
                    Expand();
                }
                else
                {
                    // Clicking the already selected button collapses the body.
                    if (ai.Selected)
                    {
                        Collapse();
                    }
                    else
                    {
                        SelectAI(ai);
                    }
                }
            }
        }

        /// <summary>
        /// Display the content associated with the Action Item control clicked bye the user in the Body ccontrol or the default from TableProperties
        /// </summary>
        /// <param name="ai"></param>
        private void SelectAI(swTableControllerButton ai)
        {
            // A null or already selected button leaves the body as it is, so the same control is
            // never added twice.
            if (ai?.Selected == false)
            {
                // Clearing first keeps at most one linked control in the body.
                ClearBodyOfControls();
                ai.Selected = true;
                ai.SetBackColor(pnlBody.BackColor);
                pnlBody.Controls.Add(ai.LinkedControl);
                ai.LinkedControl.Dock = DockStyle.Fill;
                lblTitle.Text = ai.Title;
            }
        }

        /// <summary>
        /// The Hamburger button'c click event handler. Determines if the Action Item button panel is currently
        /// expanded. If it is then it collapses the Action Panel otherwise it expands it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHamburger_Click(object sender, EventArgs e)
        {
            if (IsCollapsed)
            {
                Expand();
            }
            else
            {
                // Only the hamburger stores the width. Collapsing by any other path leaves the
                // last stored width for Expand to restore.
                _previousWidth = Width;
                Collapse();
            }
        }

        /// <summary>
        /// Collapse the swTableController control to only show the Action Item buttons panel.
        /// </summary>
        public void Collapse()
        {
            Width = pnlCol1.Width;
            IsCollapsed = true;
            if (_splitter is not null)
            {
                // With MinSize 0 and the splitter disabled, the user cannot drag the collapsed
                // panel open.
                _splitter.MinSize = 0;
                _splitter.Enabled = false;
                _splitter.Width = _ats.SplitterCollapseWidth;
                _splitter.Invalidate();
            }
            _lastSelectedAI = null;
            // Records the selected button before ClearBodyOfControls unselects it, so the next
            // Expand reopens the same panel.
            _lastSelectedAI = GetSelectedActionItem(pnlContent.Controls);
            ClearBodyOfControls();
        }

        private swTableControllerButton GetSelectedActionItem(ControlCollection controls)
        {
            foreach (var control in controls)
            {
                if (control is swTableControllerButton ai)
                {
                    if (!ai.Selected)
                    {
                        continue;
                    }
                    return ai;
                }
                else if (control is Panel panel)
                {
                    swTableControllerButton found = GetSelectedActionItem(panel.Controls);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes all the controls that are added to the body control panel
        /// </summary>
        private void ClearBodyOfControls()
        {
            lblTitle.Text = "";
            UnselectAllActionItems(pnlContent.Controls);
            ControlCollection coll = pnlBody.Controls;
            // The controls are copied first because clearing Parent removes each one from
            // pnlBody.Controls, which would break a live enumeration. They are detached, not
            // disposed, so the linked controls can be shown again.
            List<Control> ctrls = new List<Control>();
            foreach (var ctrl in coll)
            {
                Control c = ctrl as Control;
                if (c != null)
                {
                    ctrls.Add(c);
                }
            }
            foreach (Control c in ctrls)
            {
                c.Parent = null;
            }
        }

        /// <summary>
        /// Clear the Selected flag from any ActionItem
        /// </summary>
        /// <param name="controls"></param>
        private void UnselectAllActionItems(ControlCollection controls)
        {
            foreach (var control in controls)
            {
                if (control is swTableControllerButton ai)
                {
                    if (ai.Selected)
                    {
                        ai.Selected = false;
                        // Color.Empty undoes the body-coloured highlight that SelectAI applies.
                        ai.SetBackColor(Color.Empty);
                    }
                }
                else if (control is Panel panel)
                {
                    UnselectAllActionItems(panel.Controls);
                }
            }
        }

        /// <summary>
        /// Expands the swTableController to include the body panel
        /// </summary>
        public void Expand()
        {
            // Without a stored width, the body gets the splitter minimum. For example,
            // SplitterMinSize 200 and pnlCol1.Width 36 give 236.
            Width = _previousWidth ?? _ats.SplitterMinSize + pnlCol1.Width;
            IsCollapsed = false;
            if (_splitter is not null)
            {
                _splitter.MinSize = _ats.SplitterMinSize;
                _splitter.Enabled = true;
                _splitter.Width = _ats.SplitterExpandWidth;
                _splitter.Invalidate();
            }
            // The selection is chosen in this order: the remembered button, then the first visible
            // button with a LinkedControl. If neither exists, SelectAI receives null and the body
            // stays empty.
            if (_lastSelectedAI is not null)
            {
                SelectAI(_lastSelectedAI);
                // Cleared so that a later Expand does not reuse a stale choice.
                _lastSelectedAI = null;
            }
            else
            {
                swTableControllerButton selectedAI = FindFirstAIWithControls(pnlContent.Controls);
                SelectAI(selectedAI);
            }

        }

        private swTableControllerButton FindFirstAIWithControls(ControlCollection controls)
        {
            foreach (var control in controls)
            {
                if (control is swTableControllerButton ai)
                {
                    if (ai.LinkedControl != null && ai.Visible == true)
                    {
                        return ai;
                    }
                }
                else if (control is Panel panel)
                {
                    swTableControllerButton found = FindFirstAIWithControls(panel.Controls);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }


        #endregion  

        /// <summary>
        /// The swTableController button's paint event used to indicate if there are any filters active in the 
        /// bound table control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnFilter_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // The dot is drawn only when at least one non-hidden filter has an operator other
                // than NoFilter. Table must be set before this button paints.
                if (Table.DataGrid.Filters.Where(x => x.HiddenFilter == false &&
                                           x.FilterOperator != FilterOperator.NoFilter).Count() == 0)
                {
                    return;
                }

                Button btn = (Button)sender;
                Graphics g = e.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                Rectangle rect = new Rectangle(0, 0, btn.Width, btn.Height);
                int dotSize = 6;
                // The dot sits right of and below the centre. On a 36x40 button with dotSize 6,
                // the rectangle is x = 15 + 7 = 22 and y = 17 + 4 = 21.
                Rectangle dotRect = new Rectangle(rect.X + (rect.Width - dotSize) / 2 + 7, rect.Y + (rect.Height - dotSize) / 2 + 4, dotSize, dotSize);
                g.FillEllipse(new SolidBrush(ThemeColors.LBL_ActiveLinkColor), dotRect);
            }
            catch (Exception ex)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "btnFilter_Paint");
                }
                catch (Exception)
                {

                }
            }
        }

        private void btnHamburger_BackColorChanged(object sender, EventArgs e)
        {
            // Matching the border to the back colour keeps the flat button's border invisible.
            btnHamburger.FlatAppearance.BorderColor = btnHamburger.BackColor;
        }

    }
}
