using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#pragma warning disable WFO5001

namespace Sandwich.PortfolioManager.Forms.Algos
{
    partial class frmAlgoInsights
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAlgoInsights));
            ucAlgoInsights1 = new ucAlgoInsights();
            SuspendLayout();
            // 
            // ucAlgoInsights1
            // 
            ucAlgoInsights1.BackColor = Color.FromArgb(11, 24, 26);
            ucAlgoInsights1.Dock = DockStyle.Fill;
            ucAlgoInsights1.Font = new Font("Segoe UI", 9F);
            ucAlgoInsights1.LastTouched = new DateTime(2024, 2, 21, 15, 38, 27, 430);
            ucAlgoInsights1.Location = new Point(0, 0);
            ucAlgoInsights1.Margin = new Padding(4, 3, 4, 3);
            ucAlgoInsights1.Name = "ucAlgoInsights1";
            ucAlgoInsights1.ShowPopOut = false;
            ucAlgoInsights1.Size = new Size(955, 781);
            ucAlgoInsights1.TabIndex = 0;
            // 
            // frmAlgoInsights
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(955, 781);
            Controls.Add(ucAlgoInsights1);
            Font = new Font("Segoe UI", 9F);
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            Name = "frmAlgoInsights";
            Text = "Algo Insights";
            FormClosing += frmAlgoInsights_FormClosing;
            Load += frmAlgoInsights_Load;
            ResumeLayout(false);
        }

        #endregion
        private ucAlgoInsights ucAlgoInsights1;
    }
}
