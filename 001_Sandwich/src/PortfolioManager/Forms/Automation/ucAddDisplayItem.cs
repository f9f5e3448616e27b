/*
 * A WinForms user control that lists automation conditions or actions as labels in a one-column
 * TableLayoutPanel, with a link below them that asks the host to add one. Labels sit in even rows,
 * separated by 20-pixel rows on which the cell painter writes "and", and the link sits in the row
 * after the last label. Each label is held twice, in a dictionary by LabelGuid and in a list for
 * display order, and every add or remove keeps both, the row styles and the row count in step. The
 * control edits nothing by itself: the link click and a label's edit or remove request are raised
 * as events, and the host calls back with AddCondition, EditAction and similar methods, with
 * ItemsUpdated reporting each change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Sandwich.Theming;
using Sandwich.ServiceProviders;
using WeifenLuo.WinFormsUI;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class ucAddDisplayItem : UserControl
    {
        /// <summary>
        /// Labels keyed by their LabelGuid, used for the edit lookups and the MaxItems count; every
        /// entry is also in _labelOrder.
        /// </summary>
        private Dictionary<Guid, swAutomationLabel> _labels = new Dictionary<Guid, swAutomationLabel>();
        /// <summary>
        /// The same labels in the order they were added; this list, not the dictionary, decides row
        /// positions and the order GetItems returns.
        /// </summary>
        private readonly List<swAutomationLabel> _labelOrder = new List<swAutomationLabel>();

        public event EventHandler AddClicked;
        public event EventHandler<EditItemEventArgs> EditClicked;
        public event EventHandler RemoveClicked;
        /// <summary>
        /// Raised after every add, remove and successful edit, so bulk calls raise it once per
        /// item.
        /// </summary>
        public event EventHandler ItemsUpdated;

        /// <summary>
        /// Through a ucAddDisplayItem reference this stands in for Control.Enabled: the control
        /// itself is not disabled; the add link is hidden and each label's EditMode follows the
        /// value.
        /// </summary>
        public bool Enabled
        {
            get => this._enabled;
            set
            {
                this._enabled = value;
                this.SetEnabled(value);
            }
        }
        private bool _enabled = true;

        /// <summary>
        /// Null means no limit; the link text is refreshed only when a label is added or removed,
        /// not when this is set.
        /// </summary>
        public int? MaxItems { get; set; }

        public ucAddDisplayItem()
        {
            InitializeComponent();
            // Leaves one AutoSize row style for the link's single row, so RowStyles has one entry
            // per row; RemoveLabel relies on that when it removes styles by RowCount.
            this.tableLayoutPanel1.RowStyles.Clear();
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle()
            {
                SizeType = SizeType.AutoSize,
                Height = 40
            });
            this.SetTheme();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        public List<object> GetItems()
        {
            // Data objects in display order, conditions and actions alike.
            return _labelOrder.Select(x => x.DataObject).ToList();
        }

        public Dictionary<Guid, AutomationAction_Display> GetActions()
        {
            // Keyed by LabelGuid; labels whose DataObject is not an AutomationAction_Display are
            // left out, and the order follows the dictionary, not the display.
            var actionDictionary = new Dictionary<Guid, AutomationAction_Display>();

            foreach (var kvp in this._labels)
            {
                var action = kvp.Value.DataObject as AutomationAction_Display;

                if (action == null) { continue; }

                actionDictionary.Add(kvp.Key, action);
            }

            return actionDictionary;
        }

        private void SetTheme()
        {
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            // The handler is async void, so every exception is caught here; the inner catch
            // swallows a failing logger too, since no caller can catch what leaves an async void
            // method. The other handlers follow the same pattern.
            try
            {
                this.SetTheme();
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
        /// Returns false, raising no event, when the list is at MaxItems or already holds a label
        /// with the same LabelGuid.
        /// </summary>
        public bool AddCondition(AutomationCondition_Display conditionDisplay)
        {
            var lbl = new swAutomationConditionLabel(conditionDisplay);
            return this.AddLabel(lbl);
        }

        public bool BulkAddConditions(IEnumerable<AutomationCondition_Display> conditions)
        {
            // The Select is lazy, so each label is built only as BulkAddLabels reaches it.
            var labels = conditions.Select(x => new swAutomationConditionLabel(x));
            return this.BulkAddLabels(labels);
        }

        public bool AddAction(AutomationAction_Display actionDisplay)
        {
            var lbl = new swAutomationActionLabel(actionDisplay);
            return this.AddLabel(lbl);
        }

        public bool BulkAddActions(IEnumerable<AutomationAction_Display> actions)
        {
            var labels = actions.Select(x => new swAutomationActionLabel(x));
            return this.BulkAddLabels(labels);
        }

        public void EditCondition(Guid labelGuid, AutomationCondition_Display conditionDisplay)
        {
            if (!this._labels.TryGetValue(labelGuid, out var lbl))
            {
                // An unknown guid is taken as a new item; MaxItems can still refuse it, and that
                // result is dropped.
                this.AddCondition(conditionDisplay);
                return;
            }

            // A guid that belongs to an action label is ignored without any event; EditAction
            // likewise ignores condition labels.
            if (lbl is swAutomationConditionLabel condLabel)
            {
                condLabel.EditLabel(conditionDisplay);
                this.ItemsUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public void EditAction(Guid labelGuid, AutomationAction_Display actionDisplay)
        {
            if (!this._labels.TryGetValue(labelGuid, out var lbl))
            {
                this.AddAction(actionDisplay);
                return;
            }

            if (lbl is swAutomationActionLabel actionLabel)
            {
                actionLabel.EditLabel(actionDisplay);
                this.ItemsUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// EditAction raises ItemsUpdated for each item it edits or adds and one more follows here,
        /// so three edited actions give four events and an empty dictionary still gives one.
        /// </summary>
        public void BulkEditActions(Dictionary<Guid, AutomationAction_Display> actions)
        {
            foreach (var kvp in actions)
            {
                this.EditAction(kvp.Key, kvp.Value);
            }
            this.ItemsUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void ClearItems()
        {
            PaintUtils.SetRedrawOff(this.tableLayoutPanel1);
            // RemoveLabel removes from _labels, so the loop runs over a copy: .NET Framework's
            // Dictionary, unlike .NET 9's, ends an enumeration that a Remove interrupts.
            foreach (var lbl in _labels.Values.ToList())
            {
                this.RemoveLabel(lbl);
            }
            PaintUtils.SetRedrawOn(this.tableLayoutPanel1);
            PaintUtils.ForceRedraw(this.tableLayoutPanel1);
        }

        private bool AddLabel(swAutomationLabel lbl)
        {
            // Counts labels already present: with MaxItems 3 and 3 labels, 3 <= 3 refuses the
            // fourth.
            if (this.MaxItems != null && this.MaxItems.Value <= this._labels.Count)
            {
                return false;
            }

            if (this._labels.ContainsKey(lbl.LabelGuid))
            {
                return false;
            }

            this._labels.Add(lbl.LabelGuid, lbl);
            this._labelOrder.Add(lbl);
            // Matches the new label to the current Enabled value, since SetEnabled only reached
            // labels that existed when it ran.
            lbl.EditMode = this._enabled;
            lbl.Parent = this.tableLayoutPanel1;
            lbl.EditItem += this.Lbl_EditItem;
            lbl.RemoveItem += this.Lbl_RemoveItem;

            // Each label adds two rows, an Absolute 20-pixel row and an AutoSize row, so n labels
            // give RowCount 2n+1 with one style per row.
            this.tableLayoutPanel1.RowCount++;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle()
            {
                SizeType = SizeType.Absolute,
                Height = 20
            });
            this.tableLayoutPanel1.RowCount++;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle()
            {
                SizeType = SizeType.AutoSize,
                Height = 40
            });
            // Moves the label and the link into their rows; setting Parent alone leaves placement
            // to the panel.
            this.SetLabelPositions();
            this.UpdateAddLabelText();

            this.ItemsUpdated?.Invoke(this, EventArgs.Empty);
            return true;
        }

        private bool BulkAddLabels(IEnumerable<swAutomationLabel> labels)
        {
            // Redraw is held off for the whole batch so the panel repaints once at the end instead
            // of per added row.
            PaintUtils.SetRedrawOff(this.tableLayoutPanel1);
            bool result = true;
            foreach (var lbl in labels)
            {
                // & rather than && so every label is still tried after one is refused; false if
                // any was refused, true for an empty sequence.
                result &= this.AddLabel(lbl);
            }
            PaintUtils.SetRedrawOn(this.tableLayoutPanel1);
            PaintUtils.ForceRedraw(this.tableLayoutPanel1);
            this.Invalidate();

            return result;
        }

        private void RemoveLabel(swAutomationLabel lbl)
        {
            // remove the cell row and end cell row again
            this.tableLayoutPanel1.RowStyles.RemoveAt(this.tableLayoutPanel1.RowCount - 1);
            this.tableLayoutPanel1.RowCount--;
            this.tableLayoutPanel1.RowStyles.RemoveAt(this.tableLayoutPanel1.RowCount - 1);
            this.tableLayoutPanel1.RowCount--;
            // Whichever label goes, the last two rows are removed; SetLabelPositions then repacks
            // the rest from row 0, so no gap remains.
            this._labels.Remove(lbl.LabelGuid);
            this._labelOrder.Remove(lbl);
            this.SetLabelPositions();
            this.UpdateAddLabelText();
            this.ItemsUpdated?.Invoke(this, EventArgs.Empty);
            // Disposed last, after ItemsUpdated has fired.
            lbl.Dispose();
        }

        private void SetLabelPositions()
        {
            var i = 0;
            foreach (var lbl in this._labelOrder)
            {
                // The k-th label in _labelOrder goes to row 2k; the odd rows between labels carry
                // the "and" text.
                this.tableLayoutPanel1.SetCellPosition(lbl, new TableLayoutPanelCellPosition(0, i));
                i += 2;
            }
            // With n labels this is row 2n-1, an Absolute 20 row; e.g. 2 labels sit in rows 0 and
            // 2 and the link in row 3. Display order is the order the labels were added in.
            this.tableLayoutPanel1.SetCellPosition(this.lblAddItem, new TableLayoutPanelCellPosition(0, i - 1));
            this.tableLayoutPanel1.Invalidate();
        }

        private void SetEnabled(bool enabled)
        {
            // Hiding the link removes the only way to raise AddClicked from the UI.
            this.lblAddItem.Visible = enabled;
            foreach (var lbl in this._labels.Values)
            {
                lbl.EditMode = enabled;
            }
        }

        private void UpdateAddLabelText()
        {
            // Same test as in AddLabel, so the text switches exactly when further adds would be
            // refused.
            if (this.MaxItems != null && this.MaxItems.Value <= this._labels.Count)
            {
                this.lblAddItem.Text = "Max items reached";
            }
            else
            {
                this.lblAddItem.Text = "Click to add";
            }
        }

        private async void Lbl_RemoveItem(object sender, EventArgs e)
        {
            try
            {
                if (sender is not swAutomationLabel lbl)
                {
                    return;
                }

                // Removal comes first, so RemoveClicked handlers get a sender already out of both
                // collections, reported through ItemsUpdated and disposed.
                this.RemoveLabel(lbl);
                this.RemoveClicked?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "Lbl_RemoveItem");
                }
                catch (Exception)
                {
                }
                
            }
        }

        private async void Lbl_EditItem(object sender, EventArgs e)
        {
            try
            {
                if (sender is not swAutomationLabel lbl)
                {
                    return;
                }

                // Nothing changes here; the guid lets the host hand the edited item back through
                // EditCondition or EditAction, which update that label.
                this.EditClicked?.Invoke(sender, new EditItemEventArgs(lbl.LabelGuid, lbl.DataObject));
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "Lbl_EditItem");
                }
                catch (Exception)
                {
                }
                
            }
        }

        private async void lblAddItem_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Fires whatever the link text says; at MaxItems it is AddLabel that refuses the
                // item.
                this.AddClicked?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "lblAddItem_LinkClicked");
                }
                catch (Exception)
                {
                }
                
            }
        }

        private async void tableLayoutPanel1_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            try
            {
                if (sender is not TableLayoutPanel panel)
                {
                    return;
                }

                // Skips the link's row: with n labels RowCount is 2n+1 and the link sits at 2n-1,
                // which is RowCount-2.
                if (e.Row == panel.RowCount - 2)
                {
                    return;
                }

                // Even rows hold labels or the last empty AutoSize row, so only odd rows between
                // two labels remain; e.g. 3 labels give RowCount 7, labels in 0, 2 and 4, link in
                // 5, and "and" in rows 1 and 3.
                if (e.Row % 2 == 0)
                {
                    return;
                }

                // The 20-pixel inset matches the link's left margin.
                var bounds = new Rectangle(e.CellBounds.Left + 20, e.CellBounds.Top, e.CellBounds.Width - 20, e.CellBounds.Height);
                TextRenderer.DrawText(e.Graphics, "and", new Font("Segoe UI Semibold", 9), bounds,
                        ThemeColors.PlainTextGray, TextFormatFlags.VerticalCenter);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "tableLayoutPanel1_CellPaint");
                }
                catch (Exception)
                {
                }
                
            }
        }
    }

    /// <summary>
    /// Carries the LabelGuid and DataObject of the label whose edit was requested.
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
