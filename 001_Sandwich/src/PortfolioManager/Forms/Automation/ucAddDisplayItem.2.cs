/*
 * Keeps an ordered list of automation condition and action labels in a one-column
 * TableLayoutPanel, with a "Click to add" link after the last label and an "and" painted in each
 * gap between labels. Hosts add or update items through AddCondition, AddAction, EditCondition and
 * EditAction. Label clicks come back out as EditClicked and RemoveClicked, and the link raises
 * AddClicked. Each label is stored in a guid-keyed dictionary for lookup and in a list for display
 * order. Every add or remove changes RowCount by two, then SetLabelPositions and
 * UpdateAddLabelText re-lay the rows and reset the link text.
 */
using Sandwich.CustomControls;
using Sandwich.Theming;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Values;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public class ucAddDisplayItem : UserControl
    {
        private IContainer? components;
        private TableLayoutPanel tableLayoutPanel1;
        private swLinkLabel lblAddItem;
        public event EventHandler? AddClicked;
        public event EventHandler<EditItemEventArgs>? EditClicked;
        public event EventHandler? RemoveClicked;

        /// <summary>
        /// Setting this hides or shows the add link and switches EditMode on every current label;
        /// AddLabel copies the stored value into labels added later.
        /// </summary>
        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                SetEnabled(value);
            }
        }

        /// <summary>
        /// Null means no limit; once the label count reaches the value, AddLabel drops new labels
        /// and the link reads "Max items reached".
        /// </summary>
        public int? MaxItems { get; set; }

        /// <summary>
        /// Used for guid lookup in edits and for duplicate checks; _labelOrder holds the same
        /// labels in insertion order, which drives row positions and GetItems.
        /// </summary>
        private Dictionary<Guid, swAutomationLabel> _labels = new();
        private readonly List<swAutomationLabel> _labelOrder = new();
        private bool _enabled = true;

        public ucAddDisplayItem()
        {
            InitializeComponent();

            // Replaces the designer's row style with an AutoSize one so RowStyles stays one-to-one
            // with the designer's RowCount of 1; RemoveLabel relies on this when it removes styles
            // by RowCount from the end.
            tableLayoutPanel1.RowStyles.Clear();
            tableLayoutPanel1.RowStyles.Add(new RowStyle { Height = 40, SizeType = SizeType.AutoSize });

            SetTheme();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        public List<object> GetItems()
        {
            // Returns each label's DataObject in the order the labels were added.
            return _labelOrder.Select(x => x.DataObject).ToList();
        }

        private void SetTheme()
        {
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            // Errors from re-theming are logged here rather than thrown back to whatever raised
            // ThemeChanged.
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }

        public void AddCondition(AutomationCondition_Display conditionDisplay)
        {
            AddLabel(new swAutomationConditionLabel(conditionDisplay));
        }
        public void AddAction(AutomationAction_Display actionDisplay)
        {
            AddLabel(new swAutomationActionLabel(actionDisplay));
        }

        public void EditCondition(Guid labelGuid, AutomationCondition_Display conditionDisplay)
        {
            // An unknown guid adds the display as a new condition, still subject to MaxItems; a
            // guid that belongs to an action label fails the type check below and nothing changes.
            if (!_labels.TryGetValue(labelGuid, out var lbl))
            {
                AddCondition(conditionDisplay);
                return;
            }

            if (lbl as swAutomationConditionLabel is { } lblCondition)
            {
                lblCondition.EditLabel(conditionDisplay);
            }
        }
        public void EditAction(Guid labelGuid, AutomationAction_Display actionDisplay)
        {
            // Mirrors EditCondition: an unknown guid adds a new action, and a guid that belongs to
            // a condition label is ignored.
            if (!_labels.TryGetValue(labelGuid, out var lbl))
            {
                AddAction(actionDisplay);
                return;
            }

            if (lbl as swAutomationActionLabel is { } lblAction)
            {
                lblAction.EditLabel(actionDisplay);
            }
        }

        public void ClearItems()
        {
            // Copies the values first because RemoveLabel removes entries from _labels during the
            // loop.
            foreach (var lbl in _labels.Values.ToList())
            {
                RemoveLabel(lbl);
            }
        }

        private void AddLabel(swAutomationLabel lbl)
        {
            // Example: with MaxItems 3 and three labels, 3 <= 3, so the label is dropped without
            // notice; a duplicate LabelGuid is dropped the same way.
            if (MaxItems != null && MaxItems.Value <= _labels.Count)
            {
                return;
            }

            if (_labels.ContainsKey(lbl.LabelGuid))
            {
                return;
            }

            _labels.Add(lbl.LabelGuid, lbl);
            _labelOrder.Add(lbl);
            lbl.EditMode = _enabled;
            lbl.Parent = tableLayoutPanel1;
            lbl.EditItem += Lbl_EditItem;
            lbl.RemoveItem += Lbl_RemoveItem;
            // Each label adds two rows: a 20-pixel Absolute row for the "and" gap and an AutoSize
            // row, so with n labels RowCount is 2n+1.
            tableLayoutPanel1.RowCount++;
            tableLayoutPanel1.RowStyles.Add(new RowStyle { Height = 20, SizeType = SizeType.Absolute });
            tableLayoutPanel1.RowCount++;
            tableLayoutPanel1.RowStyles.Add(new RowStyle { Height = 40, SizeType = SizeType.AutoSize });

            SetLabelPositions();
            UpdateAddLabelText();
        }

        private void RemoveLabel(swAutomationLabel lbl)
        {
            // Drops the last two rows rather than the label's own rows; every pair has the same
            // styles, so SetLabelPositions then repacks the remaining labels with no gap.
            tableLayoutPanel1.RowStyles.RemoveAt(tableLayoutPanel1.RowCount - 1);
            tableLayoutPanel1.RowCount--;
            tableLayoutPanel1.RowStyles.RemoveAt(tableLayoutPanel1.RowCount - 1);
            tableLayoutPanel1.RowCount--;
            _labels.Remove(lbl.LabelGuid);
            _labelOrder.Remove(lbl);

            SetLabelPositions();
            UpdateAddLabelText();

            // The label is disposed only after the layout is updated, and Lbl_RemoveItem still
            // passes it as sender to RemoveClicked.
            lbl.Dispose();
        }

        /// <summary>
        /// Note: this also works when labels have been deleted (at its current state), there are no gaps left
        /// The new index will simply be set, and is not increased until there is a new gap with another deleted label or elements are added
        /// </summary>
        private void SetLabelPositions()
        {
            // Labels go to even rows 0, 2, 4 and so on, and the link goes to row 2n-1, just after
            // the last label. Example: two labels land in rows 0 and 2, and the link goes in row 3
            // of five. With no labels, i stays 0 and the link is given row -1.
            var i = 0;
            foreach (var lbl in _labelOrder)
            {
                tableLayoutPanel1.SetCellPosition(lbl, new TableLayoutPanelCellPosition(0, i));
                i += 2;
            }

            tableLayoutPanel1.SetCellPosition(lblAddItem, new TableLayoutPanelCellPosition(0, i - 1));
            tableLayoutPanel1.Invalidate();
        }

        private void SetEnabled(bool enabled)
        {
            lblAddItem.Visible = enabled;
            foreach (var lbl in _labels.Values)
            {
                lbl.EditMode = enabled;
            }
        }

        private void UpdateAddLabelText()
        {
            if (MaxItems != null && MaxItems.Value <= _labels.Count)
            {
                lblAddItem.Text = "Max items reached";
            }
            else
            {
                lblAddItem.Text = "Click to add";
            }
        }

        private void Lbl_RemoveItem(object? sender, EventArgs e)
        {
            try
            {
                if (sender as swAutomationLabel is not { } lbl)
                {
                    return;
                }

                RemoveLabel(lbl);
                // Raised after removal, so GetItems called from a handler no longer includes this
                // label.
                RemoveClicked?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Lbl_RemoveItem));
            }
        }

        private void Lbl_EditItem(object? sender, EventArgs e)
        {
            try
            {
                if (sender as swAutomationLabel is not { } lbl)
                {
                    return;
                }

                // Passes the guid so a handler can send the edited display back through
                // EditCondition or EditAction to this same label.
                EditClicked?.Invoke(sender, new EditItemEventArgs(lbl.LabelGuid, lbl.DataObject));
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Lbl_EditItem));
            }
        }

        private void lblAddItem_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                AddClicked?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(lblAddItem_LinkClicked));
            }
        }

        private void tableLayoutPanel1_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            try
            {
                if (sender as TableLayoutPanel is not { } control)
                {
                    return;
                }

                // Row RowCount-2 holds the add link (row 2n-1), so no "and" is drawn behind it,
                // and even rows hold labels. Example: with three labels, RowCount is 7 and "and"
                // appears only in rows 1 and 3.
                if (e.Row == control.RowCount - 2)
                {
                    return;
                }

                if (e.Row % 2 == 0)
                {
                    return;
                }

                // The 20-pixel indent matches the add link's left margin.
                var rect = new Rectangle(e.CellBounds.Left + 20, e.CellBounds.Top,
                                        e.CellBounds.Width - 20, e.CellBounds.Height);
                TextRenderer.DrawText(e.Graphics, "and",
                    new Font("Segoe UI Semibold", 9),
                    rect, ThemeColors.PlainTextGray,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(tableLayoutPanel1_CellPaint));
            }
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a single full-width column with the add link in cell (0,0), docked to fill with a
        /// 20-pixel left margin, and wires the link click and cell painting handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblAddItem = new swLinkLabel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblAddItem, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(402, 20);
            this.tableLayoutPanel1.TabIndex = 1;
            this.tableLayoutPanel1.CellPaint += new System.Windows.Forms.TableLayoutCellPaintEventHandler(this.tableLayoutPanel1_CellPaint);
            // 
            // lblAddItem
            // 
            this.lblAddItem.AutoSize = true;
            this.lblAddItem.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.lblAddItem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAddItem.HideInPrivacyMode = false;
            this.lblAddItem.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblAddItem.Location = new System.Drawing.Point(20, 0);
            this.lblAddItem.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblAddItem.MinimumSize = new System.Drawing.Size(0, 20);
            this.lblAddItem.Name = "lblAddItem";
            this.lblAddItem.PrivacyModeReplacementText = "***";
            this.lblAddItem.Size = new System.Drawing.Size(382, 20);
            this.lblAddItem.TabIndex = 0;
            this.lblAddItem.TabStop = true;
            this.lblAddItem.Text = "Click to add";
            this.lblAddItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAddItem.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblAddItem_LinkClicked);
            // 
            // ucAddDisplayItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ucAddDisplayItem";
            this.Size = new System.Drawing.Size(402, 239);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

    /// <summary>
    /// Carries the clicked label's guid and its DataObject to EditClicked handlers.
    /// </summary>
    public class EditItemEventArgs : EventArgs
    {
        public EditItemEventArgs(Guid labelGuid, object item)
        {
            LabelGuid = labelGuid;
            Item = item;
        }

        public object Item { get; private set; }
        public Guid LabelGuid { get; private set; }
    }
}
