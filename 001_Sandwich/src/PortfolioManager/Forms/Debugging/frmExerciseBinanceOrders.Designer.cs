namespace Sandwich.PortfolioManager.Forms.Debugging {
  partial class frmExerciseBinanceOrders {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      button1 = new System.Windows.Forms.Button();
      SuspendLayout();
      // 
      // button1
      // 
      button1.Location = new System.Drawing.Point(178, 79);
      button1.Name = "button1";
      button1.Size = new System.Drawing.Size(132, 23);
      button1.TabIndex = 0;
      button1.Text = "Batch all EIKs";
      button1.UseVisualStyleBackColor = true;
      button1.Click += new System.EventHandler(button1_Click);
      // 
      // frmExerciseBinanceOrders
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(800, 450);
      Controls.Add(button1);
      Name = "frmExerciseBinanceOrders";
      Text = "frmExerciseBinanceOrders";
      ResumeLayout(false);
    }

    private System.Windows.Forms.Button button1;
  }
}
