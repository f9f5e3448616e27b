namespace Sandwich.SupportTools.Utilities;

partial class frmInputBox
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInputBox));
        this.ucFormFooter1 = new Sandwich.CustomControls.swFormFooter();
        this.ucTxtInputValue = new Sandwich.CustomControls.swTextBox();
        this.lblTitle = new Sandwich.CustomControls.swLabel();
        this.SuspendLayout();
        // 
        // ucFormFooter1
        // 
        this.ucFormFooter1.AcceptButtonEnabled = true;
        this.ucFormFooter1.AcceptButtonText = "Accept";
        this.ucFormFooter1.BackColor = System.Drawing.Color.White;
        this.ucFormFooter1.CancelButtonEnabled = true;
        this.ucFormFooter1.CancelButtonText = "Cancel";
        this.ucFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.ucFormFooter1.Location = new System.Drawing.Point(0, 125);
        this.ucFormFooter1.Name = "ucFormFooter1";
        this.ucFormFooter1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
        this.ucFormFooter1.ShowSideBorders = false;
        this.ucFormFooter1.ShowTopBorder = true;
        this.ucFormFooter1.Size = new System.Drawing.Size(313, 45);
        this.ucFormFooter1.TabIndex = 2;
        this.ucFormFooter1.Accept += new System.EventHandler(this.btnProceed_Click);
        this.ucFormFooter1.Cancel += new System.EventHandler(this.btnClose_Click);
        // 
        // ucTxtInputValue
        // 
        this.ucTxtInputValue.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.ucTxtInputValue.Icon = "🏷";
        this.ucTxtInputValue.IsError = false;
        this.ucTxtInputValue.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
        this.ucTxtInputValue.Location = new System.Drawing.Point(32, 53);
        this.ucTxtInputValue.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.ucTxtInputValue.MultiLine = false;
        this.ucTxtInputValue.Name = "ucTxtInputValue";
        this.ucTxtInputValue.Padding = new System.Windows.Forms.Padding(31, 19, 7, 3);
        this.ucTxtInputValue.PlaceHolderText = "Placeholder Text";
        this.ucTxtInputValue.ShowIcon = true;
        this.ucTxtInputValue.ShowPlaceHolderText = true;
        this.ucTxtInputValue.ShowTextAbove = true;
        this.ucTxtInputValue.ShowTextWhenDisabled = false;
        this.ucTxtInputValue.Size = new System.Drawing.Size(250, 38);
        this.ucTxtInputValue.TabIndex = 1;
        this.ucTxtInputValue.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
        this.ucTxtInputValue.UsePasswordChar = false;
        this.ucTxtInputValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmInputBox_KeyPress);
        // 
        // lblTitle
        // 
        this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
        this.lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
        this.lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
        this.lblTitle.Location = new System.Drawing.Point(0, 0);
        this.lblTitle.Name = "lblTitle";
        this.lblTitle.Size = new System.Drawing.Size(313, 35);
        this.lblTitle.TabIndex = 0;
        this.lblTitle.Text = "Title";
        this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // frmInputBox
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        this.ClientSize = new System.Drawing.Size(313, 170);
        this.Controls.Add(this.ucFormFooter1);
        this.Controls.Add(this.ucTxtInputValue);
        this.Controls.Add(this.lblTitle);
        this.ForeColor = System.Drawing.Color.FromArgb(44, 75, 133);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "frmInputBox";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Sandwich";
        this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmInputBox_KeyPress);
        this.ResumeLayout(false);
    }

    #endregion

    private Sandwich.CustomControls.swLabel lblTitle;
    private Sandwich.CustomControls.swTextBox ucTxtInputValue;
    private Sandwich.CustomControls.swFormFooter ucFormFooter1;
}
