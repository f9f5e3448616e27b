/*
 * Lets the user edit a table's grid settings and its widget's header text on a separate working
 * copy, then keep or drop the changes. The constructor builds a second table of the same runtime
 * type inside the form, and Load copies the original's settings into it. Save copies the working
 * copy's settings back to the original and writes the header text to the widget box. Cancel closes
 * without writing to either, so the original changes only on Save.
 */
using System.ComponentModel;
using Sandwich.ServiceProviders;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public class frmSwTableConfigurationForm : Form
    {
        private SupportTools.Utilities.ucWidgetBox _widgetBox;
        private IswTableUserControl _originalTable;
        private IswTableUserControl _workingTable;

        private IContainer components;
        private Panel pnlHeader;
        private Panel pnlTable;
        private swLabel swLblWidgetHeader;
        private swTextBox swTxtWidgetHeader;
        private swFormFooter swFormFooter1;

        public frmSwTableConfigurationForm(SupportTools.Utilities.ucWidgetBox widgetBox, IswTableUserControl table)
        {
            this.InitializeComponent();
            _widgetBox = widgetBox;
            swTxtWidgetHeader.Text = widgetBox.HeaderText;
            _originalTable = table;

            // Activator.CreateInstance needs the table's runtime type to have a public
            // parameterless constructor; without one it throws here and the form is never built.
            _workingTable = (IswTableUserControl)Activator.CreateInstance(table.GetType());
            // Only the Name is copied at this point; the rest of the settings arrive in the Load
            // handler, once the control is on the form.
            _workingTable.Control.Name = _originalTable.Control.Name;

            _workingTable.Control.Dock = DockStyle.Fill;
            pnlTable.Controls.Add(_workingTable.Control);

        }

        private async void frmSwTableConfigurationForm_Load(object sender, EventArgs e)
        {
            try
            {
                // The working copy takes every setting, display settings included.
                await _workingTable.SetDataGridViewSettings(_originalTable.GetDataGridViewSettings(), skipDisplaySettings: false);
            }
            catch (Exception ex)
            {
                try
                {

                    await WinFormsServiceProvider.Logger.Error_UI(ex, "frmSwTableConfigurationForm_Load");
                }
                catch (Exception ex2)
                {
                    // Logging shouldn't cause an exception
                }
            }
        }

        private async void swFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                // Settings are copied back before the header and the dialog result are set, so if
                // copying throws, the form stays open with DialogResult unset and the widget
                // header unchanged.
                await this._originalTable.SetDataGridViewSettings(_workingTable.GetDataGridViewSettings(), skipDisplaySettings: false);
                _widgetBox.HeaderText = swTxtWidgetHeader.Text;

                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "swFormFooter1_Accept");
                }
                catch (Exception ex2)
                {
                    // Logging shouldn't cause an exception
                }
            }
        }

        private void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it; nothing was written to the original
            // table or the widget box, so both keep their previous values.
            this.DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pnlHeader = new Panel();
            swLblWidgetHeader = new swLabel();
            swTxtWidgetHeader = new swTextBox();
            pnlTable = new Panel();
            swFormFooter1 = new swFormFooter();
            pnlHeader.SuspendLayout();
            SuspendLayout();
            // 
            // pnlHeader
            // 
            pnlHeader.Controls.Add(swLblWidgetHeader);
            pnlHeader.Controls.Add(swTxtWidgetHeader);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(0, 0);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Size = new Size(906, 80);
            pnlHeader.TabIndex = 0;
            // 
            // swLblWidgetHeader
            // 
            swLblWidgetHeader.AutoSize = true;
            swLblWidgetHeader.FontWeighting = swLabel.FontWeight.Default;
            swLblWidgetHeader.LabelType = swLabel.Type.SubHeading;
            swLblWidgetHeader.Location = new Point(12, 26);
            swLblWidgetHeader.Name = "swLblWidgetHeader";
            swLblWidgetHeader.Size = new Size(86, 15);
            swLblWidgetHeader.TabIndex = 0;
            swLblWidgetHeader.Text = "Widget Header";
            // 
            // swTxtWidgetHeader
            // 
            swTxtWidgetHeader.BorderStyle = swBorderStyle.UnderLine;
            swTxtWidgetHeader.Icon = "";
            swTxtWidgetHeader.IsError = false;
            swTxtWidgetHeader.Location = new Point(105, 12);
            swTxtWidgetHeader.Margin = new Padding(4, 3, 4, 3);
            swTxtWidgetHeader.MultiLine = false;
            swTxtWidgetHeader.Name = "swTxtWidgetHeader";
            swTxtWidgetHeader.Padding = new Padding(7, 19, 7, 3);
            swTxtWidgetHeader.PlaceHolderText = "";
            swTxtWidgetHeader.ReadOnly = false;
            swTxtWidgetHeader.ScrollBars = ScrollBars.None;
            swTxtWidgetHeader.ShowIcon = false;
            swTxtWidgetHeader.ShowPlaceHolderText = false;
            swTxtWidgetHeader.ShowTextAbove = true;
            swTxtWidgetHeader.ShowTextWhenDisabled = false;
            swTxtWidgetHeader.Size = new Size(250, 38);
            swTxtWidgetHeader.TabIndex = 1;
            swTxtWidgetHeader.TextAlignment = HorizontalAlignment.Left;
            swTxtWidgetHeader.UsePasswordChar = false;
            // 
            // pnlTable
            // 
            pnlTable.Dock = DockStyle.Fill;
            pnlTable.Location = new Point(0, 80);
            pnlTable.Name = "pnlTable";
            pnlTable.Size = new Size(906, 328);
            pnlTable.TabIndex = 1;
            // 
            // swFormFooter1
            // 
            swFormFooter1.AcceptButtonEnabled = true;
            swFormFooter1.AcceptButtonText = "Save";
            swFormFooter1.BackColor = Color.White;
            swFormFooter1.CancelButtonEnabled = true;
            swFormFooter1.CancelButtonText = "Cancel";
            swFormFooter1.Dock = DockStyle.Bottom;
            swFormFooter1.Location = new Point(0, 408);
            swFormFooter1.Margin = new Padding(4, 3, 4, 3);
            swFormFooter1.Name = "swFormFooter1";
            swFormFooter1.Padding = new Padding(0, 1, 0, 0);
            swFormFooter1.ShowSideBorders = false;
            swFormFooter1.ShowTopBorder = true;
            swFormFooter1.Size = new Size(906, 50);
            swFormFooter1.TabIndex = 0;
            swFormFooter1.Accept += swFormFooter1_Accept;
            swFormFooter1.Cancel += swFormFooter1_Cancel;
            // 
            // frmSwTableConfigurationForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(906, 458);
            Controls.Add(pnlTable);
            Controls.Add(swFormFooter1);
            Controls.Add(pnlHeader);
            Name = "frmSwTableConfigurationForm";
            Text = "frmSwTableConfigurationForm";
            Load += frmSwTableConfigurationForm_Load;
            pnlHeader.ResumeLayout(false);
            pnlHeader.PerformLayout();
            ResumeLayout(false);
        }
    }
}
