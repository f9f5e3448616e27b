/*
 * Lays out the Swarm ticket in a TableLayoutPanel with four columns and eight rows. The clip-count
 * label and the slider sit at the top, followed by the clip-size edit label, the randomness
 * dropdown and a panel holding the reduce-only label and toggle. The preview visual spans the last
 * three rows. Dispose releases the components container before the base class.
 */
namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    partial class ucSwarm : ucAlgoControlBase, Engine.Algos.Execution.IAlgoTrading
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
            this.tpnlSwarm = new System.Windows.Forms.TableLayoutPanel();
            this.lblOrderSize = new Sandwich.CustomControls.swEditLabel();
            this.lblInfoClipSize = new Sandwich.CustomControls.swInfoLabel();
            this.lblInfoNumClips = new Sandwich.CustomControls.swInfoLabel();
            this.lblNumOrders = new Sandwich.CustomControls.swEditLabel();
            this.sldNumOrders = new Sandwich.CustomControls.swSlider();
            this.lblInfoSizeJitter = new Sandwich.CustomControls.swInfoLabel();
            this.cmbSizeRandomness = new Sandwich.CustomControls.swDropDownMenu();
            this.ucSwarmVisual1 = new ucSwarmVisual();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblReduceOnly = new Sandwich.CustomControls.swInfoLabel();
            this.tglReduceOnly = new Sandwich.CustomControls.swToggle();
            this.tpnlSwarm.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnlSwarm
            // 
            this.tpnlSwarm.ColumnCount = 4;
            this.tpnlSwarm.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 75F));
            this.tpnlSwarm.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlSwarm.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tpnlSwarm.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.tpnlSwarm.Controls.Add(this.panel3, 0, 4);
			this.tpnlSwarm.Controls.Add(this.lblOrderSize, 1, 2);
            this.tpnlSwarm.Controls.Add(this.lblInfoClipSize, 0, 2);
            this.tpnlSwarm.Controls.Add(this.lblInfoNumClips, 0, 0);
            this.tpnlSwarm.Controls.Add(this.lblNumOrders, 3, 0);
            this.tpnlSwarm.Controls.Add(this.sldNumOrders, 0, 1);
            this.tpnlSwarm.Controls.Add(this.lblInfoSizeJitter, 0, 3);
            this.tpnlSwarm.Controls.Add(this.cmbSizeRandomness, 3, 3);
            this.tpnlSwarm.Controls.Add(this.ucSwarmVisual1, 0, 5);
            this.tpnlSwarm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpnlSwarm.Location = new System.Drawing.Point(0, 0);
            this.tpnlSwarm.Name = "tpnlSwarm";
            this.tpnlSwarm.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tpnlSwarm.RowCount = 8;
            this.tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tpnlSwarm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlSwarm.Size = new System.Drawing.Size(334, 314);
            this.tpnlSwarm.TabIndex = 7;
            // 
            // lblOrderSize
            // 
            this.lblOrderSize.AlwaysShowPencil = true;
            this.tpnlSwarm.SetColumnSpan(this.lblOrderSize, 3);
            this.lblOrderSize.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblOrderSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblOrderSize.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOrderSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblOrderSize.HideInPrivacyMode = false;
            this.lblOrderSize.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblOrderSize.Location = new System.Drawing.Point(98, 55);
            this.lblOrderSize.Name = "lblOrderSize";
            this.lblOrderSize.PrivacyModeReplacementText = "***";
            this.lblOrderSize.Size = new System.Drawing.Size(213, 30);
            this.lblOrderSize.TabIndex = 105;
            this.lblOrderSize.Text = "≈0USD";
            this.lblOrderSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblOrderSize.WidgetLabelFontSize = 15F;
            this.lblOrderSize.Click += new System.EventHandler(this.lblOrderSize_Click);
            // 
            // lblInfoClipSize
            // 
            this.lblInfoClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoClipSize.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoClipSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoClipSize.HideInPrivacyMode = false;
            this.lblInfoClipSize.InfoText = null;
            this.lblInfoClipSize.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoClipSize.Location = new System.Drawing.Point(23, 55);
            this.lblInfoClipSize.Name = "lblInfoClipSize";
            this.lblInfoClipSize.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoClipSize.PrivacyModeReplacementText = "***";
            this.lblInfoClipSize.Size = new System.Drawing.Size(69, 30);
            this.lblInfoClipSize.TabIndex = 90;
            this.lblInfoClipSize.Text = "Clip Size";
            this.lblInfoClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoClipSize.WidgetLabelFontSize = 15F;
            // 
            // lblInfoNumClips
            // 
            this.tpnlSwarm.SetColumnSpan(this.lblInfoNumClips, 3);
            this.lblInfoNumClips.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoNumClips.Font = new System.Drawing.Font("Segoe UI", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoNumClips.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblInfoNumClips.HideInPrivacyMode = false;
            this.lblInfoNumClips.InfoText = null;
            this.lblInfoNumClips.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoNumClips.Location = new System.Drawing.Point(23, 0);
            this.lblInfoNumClips.Name = "lblInfoNumClips";
            this.lblInfoNumClips.PrivacyModeReplacementText = "***";
            this.lblInfoNumClips.Size = new System.Drawing.Size(129, 25);
            this.lblInfoNumClips.TabIndex = 85;
            this.lblInfoNumClips.Text = "Number of Clips";
            this.lblInfoNumClips.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoNumClips.WidgetLabelFontSize = 15F;
            // 
            // lblNumOrders
            // 
            this.lblNumOrders.AlwaysShowPencil = true;
            this.lblNumOrders.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblNumOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblNumOrders.Font = new System.Drawing.Font("Segoe UI", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNumOrders.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblNumOrders.HideInPrivacyMode = false;
            this.lblNumOrders.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblNumOrders.Location = new System.Drawing.Point(158, 0);
            this.lblNumOrders.Name = "lblNumOrders";
            this.lblNumOrders.PrivacyModeReplacementText = "***";
            this.lblNumOrders.Size = new System.Drawing.Size(153, 25);
            this.lblNumOrders.TabIndex = 87;
            this.lblNumOrders.Text = "2";
            this.lblNumOrders.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblNumOrders.WidgetLabelFontSize = 15F;
            this.lblNumOrders.Click += new System.EventHandler(this.lblNumOrders_Click);
            // 
            // sldNumOrders
            // 
            this.tpnlSwarm.SetColumnSpan(this.sldNumOrders, 4);
            this.sldNumOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sldNumOrders.FillSlider = true;
            this.sldNumOrders.GripDiameter = 12F;
            this.sldNumOrders.IncrementSize = 1;
            this.sldNumOrders.Location = new System.Drawing.Point(23, 28);
            this.sldNumOrders.MaxValue = 20;
            this.sldNumOrders.MinValue = 2;
            this.sldNumOrders.Name = "sldNumOrders";
            this.sldNumOrders.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            this.sldNumOrders.ShowButtons = true;
            this.sldNumOrders.Size = new System.Drawing.Size(288, 24);
            this.sldNumOrders.SliderHeight = 4F;
            this.sldNumOrders.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.sldNumOrders.TabIndex = 89;
            this.sldNumOrders.Value = 2;
            this.sldNumOrders.ValueChanged += new System.EventHandler<Sandwich.CustomControls.SliderEventArgs>(this.sldNumOrders_ValueChanged);
            // 
            // lblInfoSizeJitter
            // 
            this.tpnlSwarm.SetColumnSpan(this.lblInfoSizeJitter, 3);
            this.lblInfoSizeJitter.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoSizeJitter.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoSizeJitter.HideInPrivacyMode = false;
            this.lblInfoSizeJitter.InfoText = null;
            this.lblInfoSizeJitter.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblInfoSizeJitter.Location = new System.Drawing.Point(23, 85);
            this.lblInfoSizeJitter.Name = "lblInfoSizeJitter";
            this.lblInfoSizeJitter.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblInfoSizeJitter.PrivacyModeReplacementText = "***";
            this.lblInfoSizeJitter.Size = new System.Drawing.Size(115, 30);
            this.lblInfoSizeJitter.TabIndex = 106;
            this.lblInfoSizeJitter.Text = "Size Randomness";
            this.lblInfoSizeJitter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoSizeJitter.WidgetLabelFontSize = 15F;
            // 
            // cmbSizeRandomness
            // 
            this.cmbSizeRandomness.AllowEmptyDropDownOpen = false;
            this.cmbSizeRandomness.AllowSingleItemDrop = true;
            this.cmbSizeRandomness.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbSizeRandomness.DisplayMember = null;
            this.cmbSizeRandomness.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbSizeRandomness.DropDownOpen = false;
            this.cmbSizeRandomness.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbSizeRandomness.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.cmbSizeRandomness.HasSubItems = false;
            this.cmbSizeRandomness.HighlightSelectedItem = true;
            this.cmbSizeRandomness.IsError = false;
            this.cmbSizeRandomness.IsSelected = false;
            this.cmbSizeRandomness.Location = new System.Drawing.Point(175, 88);
            this.cmbSizeRandomness.Margin = new System.Windows.Forms.Padding(20, 3, 4, 3);
            this.cmbSizeRandomness.Name = "cmbSizeRandomness";
            this.cmbSizeRandomness.Renderer = null;
            this.cmbSizeRandomness.SelectedItem = null;
            this.cmbSizeRandomness.Size = new System.Drawing.Size(135, 24);
            this.cmbSizeRandomness.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbSizeRandomness.TabIndex = 107;
            this.cmbSizeRandomness.UseVisualStyleBackColor = false;
            this.cmbSizeRandomness.SelectedItemChanged += new System.EventHandler(this.cmbSizeRandomness_SelectedItemChanged);
            // 
            // ucSwarmVisual1
            // 
            this.tpnlSwarm.SetColumnSpan(this.ucSwarmVisual1, 4);
            this.ucSwarmVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucSwarmVisual1.Location = new System.Drawing.Point(23, 153);
            this.ucSwarmVisual1.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.ucSwarmVisual1.Name = "ucSwarmVisual1";
            this.ucSwarmVisual1.NumberOfOrders = 1;
            this.ucSwarmVisual1.Randomness = Engine.Algos.Execution.RandomnessLevel.None;
            this.tpnlSwarm.SetRowSpan(this.ucSwarmVisual1, 3);
			this.ucSwarmVisual1.Size = new System.Drawing.Size(288, 153);
			this.ucSwarmVisual1.TabIndex = 109;
			// 
			// panel3
			// 
			this.tpnlSwarm.SetColumnSpan(this.panel3, 3);
			this.panel3.Controls.Add(this.lblReduceOnly);
			this.panel3.Controls.Add(this.tglReduceOnly);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(23, 118);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(129, 24);
			this.panel3.TabIndex = 129;
			// 
			// lblReduceOnly
			// 
			this.lblReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblReduceOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
			this.lblReduceOnly.HideInPrivacyMode = false;
			this.lblReduceOnly.InfoText = null;
			this.lblReduceOnly.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
			this.lblReduceOnly.Location = new System.Drawing.Point(0, 0);
			this.lblReduceOnly.Name = "lblReduceOnly";
			this.lblReduceOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
			this.lblReduceOnly.PrivacyModeReplacementText = "***";
			this.lblReduceOnly.Size = new System.Drawing.Size(91, 24);
			this.lblReduceOnly.TabIndex = 80;
			this.lblReduceOnly.Text = "Reduce Only";
			this.lblReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblReduceOnly.WidgetLabelFontSize = 15F;
			// 
			// tglReduceOnly
			// 
			this.tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.tglReduceOnly.Checked = false;
			this.tglReduceOnly.Dock = System.Windows.Forms.DockStyle.Right;
			this.tglReduceOnly.Font = new System.Drawing.Font("Segoe UI", 9F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tglReduceOnly.Location = new System.Drawing.Point(91, 0);
			this.tglReduceOnly.Margin = new System.Windows.Forms.Padding(0);
			this.tglReduceOnly.Name = "tglReduceOnly";
			this.tglReduceOnly.Size = new System.Drawing.Size(38, 24);
			this.tglReduceOnly.TabIndex = 117;
			this.tglReduceOnly.Text = null;
			// 
			// ucSwarm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tpnlSwarm);
			this.Name = "ucSwarm";
			this.Size = new System.Drawing.Size(334, 314);
			this.tpnlSwarm.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		#endregion
		private System.Windows.Forms.TableLayoutPanel tpnlSwarm;
		private Sandwich.CustomControls.swEditLabel lblOrderSize;
		private Sandwich.CustomControls.swInfoLabel lblInfoClipSize;
        private Sandwich.CustomControls.swInfoLabel lblInfoNumClips;
        private Sandwich.CustomControls.swEditLabel lblNumOrders;
        /// <summary>
        /// The designer range runs from 2 to 20 and starts at 2, which matches the initial "2" text
        /// of lblNumOrders.
        /// </summary>
        private Sandwich.CustomControls.swSlider sldNumOrders;
        private Sandwich.CustomControls.swInfoLabel lblInfoSizeJitter;
        private Sandwich.CustomControls.swDropDownMenu cmbSizeRandomness;
        /// <summary>
        /// The designer sets NumberOfOrders to 1 while the slider starts at 2; the preview follows
        /// the slider only once UpdateOrderSize runs.
        /// </summary>
        private ucSwarmVisual ucSwarmVisual1;
		private System.Windows.Forms.Panel panel3;
		private Sandwich.CustomControls.swInfoLabel lblReduceOnly;
		/// <summary>
		/// ConstructExecutionAlgoParameters reads Enabled and Checked together, so disabling the
		/// toggle turns reduce-only off.
		/// </summary>
		private Sandwich.CustomControls.swToggle tglReduceOnly;
	}
}
