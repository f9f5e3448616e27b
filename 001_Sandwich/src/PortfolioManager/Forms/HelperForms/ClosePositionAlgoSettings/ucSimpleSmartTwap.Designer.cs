using System;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using MITEVEX.Models.DTO;
using MITEVEX.Models.UIModels;

namespace Sandwich.PortfolioManager.Forms.HelperForms.ClosePositionAlgoSettings
{
    partial class ucSimpleSmartTwap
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.sldDeviation = new Sandwich.CustomControls.swSlider();
            this.lblDeviation = new Sandwich.CustomControls.swLabel();
            this.lblInfoDeviation = new Sandwich.CustomControls.swInfoLabel();
            this.sldTotalTimespan = new Sandwich.CustomControls.swSlider();
            this.lblTotalTimespan = new Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.swEditLabel();
            this.lblInfoTotalTimespan = new Sandwich.CustomControls.swInfoLabel();
            this.ucSmartTWAPVisual1 = new Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.ucSmartTWAPVisual();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.sldDeviation, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblDeviation, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblInfoDeviation, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.sldTotalTimespan, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblTotalTimespan, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblInfoTotalTimespan, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.ucSmartTWAPVisual1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(331, 394);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // sldDeviation
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.sldDeviation, 2);
            this.sldDeviation.Dock = System.Windows.Forms.DockStyle.Top;
            this.sldDeviation.FillSlider = true;
            this.sldDeviation.GripDiameter = 12F;
            this.sldDeviation.IncrementSize = 1;
            this.sldDeviation.Location = new System.Drawing.Point(4, 367);
            this.sldDeviation.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.sldDeviation.MaxValue = 10;
            this.sldDeviation.MinValue = 0;
            this.sldDeviation.Name = "sldDeviation";
            this.sldDeviation.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            this.sldDeviation.ShowButtons = true;
            this.sldDeviation.Size = new System.Drawing.Size(323, 24);
            this.sldDeviation.SliderHeight = 4F;
            this.sldDeviation.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.sldDeviation.TabIndex = 113;
            this.sldDeviation.Value = 5;
            this.sldDeviation.ValueChanged += new System.EventHandler<CustomControls.SliderEventArgs>(this.sldAggression_ValueChanged);
            // 
            // lblDeviation
            // 
            this.lblDeviation.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDeviation.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblDeviation.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblDeviation.HideInPrivacyMode = false;
            this.lblDeviation.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            this.lblDeviation.Location = new System.Drawing.Point(169, 334);
            this.lblDeviation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDeviation.Name = "lblDeviation";
            this.lblDeviation.PrivacyModeReplacementText = "***";
            this.lblDeviation.Size = new System.Drawing.Size(158, 30);
            this.lblDeviation.TabIndex = 112;
            this.lblDeviation.Text = "5%";
            this.lblDeviation.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblDeviation.WidgetLabelFontSize = 15F;
            // 
            // lblInfoDeviation
            // 
            this.lblInfoDeviation.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblInfoDeviation.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblInfoDeviation.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoDeviation.HideInPrivacyMode = false;
            this.lblInfoDeviation.InfoText = null;
            this.lblInfoDeviation.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblInfoDeviation.Location = new System.Drawing.Point(4, 334);
            this.lblInfoDeviation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoDeviation.Name = "lblInfoDeviation";
            this.lblInfoDeviation.PrivacyModeReplacementText = "***";
            this.lblInfoDeviation.Size = new System.Drawing.Size(157, 30);
            this.lblInfoDeviation.TabIndex = 111;
            this.lblInfoDeviation.Text = "Deviation";
            this.lblInfoDeviation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoDeviation.WidgetLabelFontSize = 15F;
            // 
            // sldTotalTimespan
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.sldTotalTimespan, 2);
            this.sldTotalTimespan.Dock = System.Windows.Forms.DockStyle.Top;
            this.sldTotalTimespan.FillSlider = true;
            this.sldTotalTimespan.GripDiameter = 12F;
            this.sldTotalTimespan.IncrementSize = 5;
            this.sldTotalTimespan.Location = new System.Drawing.Point(4, 307);
            this.sldTotalTimespan.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.sldTotalTimespan.MaxValue = 720;
            this.sldTotalTimespan.MinValue = 5;
            this.sldTotalTimespan.Name = "sldTotalTimespan";
            this.sldTotalTimespan.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            this.sldTotalTimespan.ShowButtons = true;
            this.sldTotalTimespan.Size = new System.Drawing.Size(323, 24);
            this.sldTotalTimespan.SliderHeight = 4F;
            this.sldTotalTimespan.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.sldTotalTimespan.TabIndex = 110;
            this.sldTotalTimespan.Value = 5;
            this.sldTotalTimespan.ValueChanged += new System.EventHandler<CustomControls.SliderEventArgs>(this.sldTotalTimespan_ValueChanged);
            // 
            // lblTotalTimespan
            // 
            this.lblTotalTimespan.AlwaysShowPencil = true;
            this.lblTotalTimespan.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblTotalTimespan.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTotalTimespan.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblTotalTimespan.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblTotalTimespan.HideInPrivacyMode = false;
            this.lblTotalTimespan.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            this.lblTotalTimespan.Location = new System.Drawing.Point(169, 274);
            this.lblTotalTimespan.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTotalTimespan.Name = "lblTotalTimespan";
            this.lblTotalTimespan.PrivacyModeReplacementText = "***";
            this.lblTotalTimespan.Size = new System.Drawing.Size(158, 30);
            this.lblTotalTimespan.TabIndex = 109;
            this.lblTotalTimespan.Text = "5m";
            this.lblTotalTimespan.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblTotalTimespan.WidgetLabelFontSize = 15F;
            this.lblTotalTimespan.Click += new System.EventHandler(this.lblTotalTimespan_Click);
            // 
            // lblInfoTotalTimespan
            // 
            this.lblInfoTotalTimespan.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblInfoTotalTimespan.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblInfoTotalTimespan.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoTotalTimespan.HideInPrivacyMode = false;
            this.lblInfoTotalTimespan.InfoText = null;
            this.lblInfoTotalTimespan.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblInfoTotalTimespan.Location = new System.Drawing.Point(4, 274);
            this.lblInfoTotalTimespan.Margin = new System.Windows.Forms.Padding(4, 0, 4, 3);
            this.lblInfoTotalTimespan.Name = "lblInfoTotalTimespan";
            this.lblInfoTotalTimespan.PrivacyModeReplacementText = "***";
            this.lblInfoTotalTimespan.Size = new System.Drawing.Size(157, 27);
            this.lblInfoTotalTimespan.TabIndex = 108;
            this.lblInfoTotalTimespan.Text = "Total Timespan";
            this.lblInfoTotalTimespan.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoTotalTimespan.WidgetLabelFontSize = 15F;
            // 
            // ucSmartTWAPVisual1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.ucSmartTWAPVisual1, 2);
            this.ucSmartTWAPVisual1.Deviation = 0.05m;
            this.ucSmartTWAPVisual1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucSmartTWAPVisual1.Location = new System.Drawing.Point(4, 3);
            this.ucSmartTWAPVisual1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 7);
            this.ucSmartTWAPVisual1.Name = "ucSmartTWAPVisual1";
            this.ucSmartTWAPVisual1.Quantity = 0m;
            this.ucSmartTWAPVisual1.Size = new System.Drawing.Size(323, 264);
            this.ucSmartTWAPVisual1.Stage = MITEVEX.Models.UIModels.SmartTWAPInfoStage.Live;
            this.ucSmartTWAPVisual1.TabIndex = 106;
            this.ucSmartTWAPVisual1.TotalMinutes = 5;
            this.ucSmartTWAPVisual1.Load += new System.EventHandler(this.ucSmartTWAPVisual1_Load);
            // 
            // ucSimpleSmartTwap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ucSimpleSmartTwap";
            this.Size = new System.Drawing.Size(331, 394);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private TableLayoutPanel tableLayoutPanel1;
        private NumericValueControl.NumericValueControl numericValueControl1;
        private ucSmartTWAPVisual ucSmartTWAPVisual1;
        private swSlider sldTotalTimespan;
        private swInfoLabel lblInfoTotalTimespan;
        private swEditLabel lblTotalTimespan;
        private swInfoLabel lblInfoDeviation;
        private swLabel lblDeviation;
        private swSlider sldDeviation;
    }
}
