namespace Sandwich.PortfolioManager.Forms.Algos
{
	partial class frmAlgoInsights
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAlgoInsights));
			this.ucAlgoInsights1 = new ucAlgoInsights();
			this.SuspendLayout();
			// 
			// ucAlgoInsights1
			// 
			this.ucAlgoInsights1.BackColor = System.Drawing.Color.FromArgb(11, 24, 26);
			this.ucAlgoInsights1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucAlgoInsights1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.ucAlgoInsights1.LastTouched = new System.DateTime(2024, 2, 21, 15, 38, 27, 430);
			this.ucAlgoInsights1.Location = new System.Drawing.Point(0, 0);
			this.ucAlgoInsights1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.ucAlgoInsights1.Name = "ucAlgoInsights1";
			this.ucAlgoInsights1.ShowPopOut = false;
			this.ucAlgoInsights1.Size = new System.Drawing.Size(955, 781);
			this.ucAlgoInsights1.TabIndex = 0;
			// 
			// frmAlgoInsights
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(955, 781);
			this.Controls.Add(this.ucAlgoInsights1);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmAlgoInsights";
			this.Text = "Algo Insights";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAlgoInsights_FormClosing);
			this.Load += new System.EventHandler(this.frmAlgoInsights_Load);
			this.ResumeLayout(false);
		}

		#endregion

		private ucAlgoInsights ucAlgoInsights1;
	}
}
