namespace Sandwich.Sandbox
{
	partial class frmOrderBookTester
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

		private void InitializeComponent()
		{
			this.btnStart = new System.Windows.Forms.Button();
			this.btnReset = new System.Windows.Forms.Button();
			this.checkBoxLoaded = new System.Windows.Forms.CheckBox();
			this.dgvResults = new System.Windows.Forms.DataGridView();
			this.cmbExchange = new System.Windows.Forms.ComboBox();
			this.lblExchange = new System.Windows.Forms.Label();
			this.lblInstrument = new System.Windows.Forms.Label();
			this.cmbInstrument = new System.Windows.Forms.ComboBox();
			this.lblEIK = new System.Windows.Forms.Label();
			this.cmbEIK = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.dgvResults)).BeginInit();
			this.SuspendLayout();
			// 
			// btnStart
			// 
			this.btnStart.Location = new System.Drawing.Point(148, 22);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(75, 23);
			this.btnStart.TabIndex = 2;
			this.btnStart.Text = "Start";
			this.btnStart.UseVisualStyleBackColor = true;
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// btnReset
			// 
			this.btnReset.Location = new System.Drawing.Point(229, 23);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(75, 23);
			this.btnReset.TabIndex = 4;
			this.btnReset.Text = "Reset";
			this.btnReset.UseVisualStyleBackColor = true;
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// checkBoxLoaded
			// 
			this.checkBoxLoaded.AutoSize = true;
			this.checkBoxLoaded.Location = new System.Drawing.Point(12, 26);
			this.checkBoxLoaded.Name = "checkBoxLoaded";
			this.checkBoxLoaded.Size = new System.Drawing.Size(92, 19);
			this.checkBoxLoaded.TabIndex = 15;
			this.checkBoxLoaded.Text = "Data Loaded";
			this.checkBoxLoaded.UseVisualStyleBackColor = true;
			// 
			// dgvResults
			// 
			this.dgvResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dgvResults.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvResults.Location = new System.Drawing.Point(148, 61);
			this.dgvResults.Name = "dgvResults";
			this.dgvResults.RowTemplate.Height = 25;
			this.dgvResults.Size = new System.Drawing.Size(547, 225);
			this.dgvResults.TabIndex = 24;
			// 
			// cmbExchange
			// 
			this.cmbExchange.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cmbExchange.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cmbExchange.FormattingEnabled = true;
			this.cmbExchange.Location = new System.Drawing.Point(12, 81);
			this.cmbExchange.Name = "cmbExchange";
			this.cmbExchange.Size = new System.Drawing.Size(121, 23);
			this.cmbExchange.TabIndex = 25;
			// 
			// lblExchange
			// 
			this.lblExchange.AutoSize = true;
			this.lblExchange.Location = new System.Drawing.Point(12, 61);
			this.lblExchange.Name = "lblExchange";
			this.lblExchange.Size = new System.Drawing.Size(108, 15);
			this.lblExchange.TabIndex = 26;
			this.lblExchange.Text = "Selected Exchange:";
			// 
			// lblInstrument
			// 
			this.lblInstrument.AutoSize = true;
			this.lblInstrument.Location = new System.Drawing.Point(12, 121);
			this.lblInstrument.Name = "lblInstrument";
			this.lblInstrument.Size = new System.Drawing.Size(115, 15);
			this.lblInstrument.TabIndex = 28;
			this.lblInstrument.Text = "Selected Instrument:";
			// 
			// cmbInstrument
			// 
			this.cmbInstrument.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cmbInstrument.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cmbInstrument.FormattingEnabled = true;
			this.cmbInstrument.Location = new System.Drawing.Point(12, 141);
			this.cmbInstrument.Name = "cmbInstrument";
			this.cmbInstrument.Size = new System.Drawing.Size(121, 23);
			this.cmbInstrument.TabIndex = 27;
			// 
			// lblEIK
			// 
			this.lblEIK.AutoSize = true;
			this.lblEIK.Location = new System.Drawing.Point(12, 181);
			this.lblEIK.Name = "lblEIK";
			this.lblEIK.Size = new System.Drawing.Size(73, 15);
			this.lblEIK.TabIndex = 30;
			this.lblEIK.Text = "Selected EIK:";
			// 
			// cmbEIK
			// 
			this.cmbEIK.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cmbEIK.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cmbEIK.FormattingEnabled = true;
			this.cmbEIK.Location = new System.Drawing.Point(12, 201);
			this.cmbEIK.Name = "cmbEIK";
			this.cmbEIK.Size = new System.Drawing.Size(121, 23);
			this.cmbEIK.TabIndex = 29;
			// 
			// frmOrderBookTester
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(800, 450);
			this.Controls.Add(this.lblEIK);
			this.Controls.Add(this.cmbEIK);
			this.Controls.Add(this.lblInstrument);
			this.Controls.Add(this.cmbInstrument);
			this.Controls.Add(this.lblExchange);
			this.Controls.Add(this.cmbExchange);
			this.Controls.Add(this.dgvResults);
			this.Controls.Add(this.checkBoxLoaded);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.btnStart);
			this.Name = "frmOrderBookTester";
			this.Text = "frmOrderBookTester";
			this.Load += new System.EventHandler(this.frmOrderBookTester_Load);
			((System.ComponentModel.ISupportInitialize)(this.dgvResults)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Button btnReset;
		private System.Windows.Forms.CheckBox checkBoxLoaded;
		private System.Windows.Forms.DataGridView dgvResults;
		private System.Windows.Forms.ComboBox cmbExchange;
		private System.Windows.Forms.Label lblExchange;
		private System.Windows.Forms.Label lblInstrument;
		private System.Windows.Forms.ComboBox cmbInstrument;
		private System.Windows.Forms.Label lblEIK;
		private System.Windows.Forms.ComboBox cmbEIK;
	}
}
