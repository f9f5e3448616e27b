using MITEVEX.Engine.Credentials;
using System.Collections.Concurrent;
using System.Net.Http.Json;
using System.Text.Json;

namespace Sandwich.PortfolioManager.Forms.Debugging;

partial class frmHistoricalTransactions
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
		button1 = new Button();
		panel1 = new Panel();
		tabControl1 = new TabControl();
		Fills = new TabPage();
		Orders = new TabPage();
		dataGridView1 = new DataGridView();
		panel1.SuspendLayout();
		tabControl1.SuspendLayout();
		Fills.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
		SuspendLayout();
		// 
		// button1
		// 
		button1.Location = new Point(326, 32);
		button1.Name = "button1";
		button1.Size = new Size(75, 23);
		button1.TabIndex = 0;
		button1.Text = "Go";
		button1.UseVisualStyleBackColor = true;
		button1.Click += button1_Click;
		// 
		// panel1
		// 
		panel1.Controls.Add(button1);
		panel1.Dock = DockStyle.Top;
		panel1.Location = new Point(0, 0);
		panel1.Name = "panel1";
		panel1.Size = new Size(1244, 77);
		panel1.TabIndex = 1;
		// 
		// tabControl1
		// 
		tabControl1.Controls.Add(Fills);
		tabControl1.Controls.Add(Orders);
		tabControl1.Dock = DockStyle.Fill;
		tabControl1.Location = new Point(0, 77);
		tabControl1.Name = "tabControl1";
		tabControl1.SelectedIndex = 0;
		tabControl1.Size = new Size(1244, 448);
		tabControl1.TabIndex = 2;
		// 
		// Fills
		// 
		Fills.Controls.Add(dataGridView1);
		Fills.Location = new Point(4, 24);
		Fills.Name = "Fills";
		Fills.Padding = new Padding(3);
		Fills.Size = new Size(1236, 420);
		Fills.TabIndex = 0;
		Fills.Text = "Fills";
		Fills.UseVisualStyleBackColor = true;
		// 
		// Orders
		// 
		Orders.Location = new Point(4, 24);
		Orders.Name = "Orders";
		Orders.Padding = new Padding(3);
		Orders.Size = new Size(1236, 420);
		Orders.TabIndex = 1;
		Orders.Text = "Orders";
		Orders.UseVisualStyleBackColor = true;
		// 
		// dataGridView1
		// 
		dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		dataGridView1.Dock = DockStyle.Fill;
		dataGridView1.Location = new Point(3, 3);
		dataGridView1.Name = "dataGridView1";
		dataGridView1.Size = new Size(1230, 414);
		dataGridView1.TabIndex = 0;
		// 
		// frmHistoricalTransactions
		// 
		AutoScaleDimensions = new SizeF(7F, 15F);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new Size(1244, 525);
		Controls.Add(tabControl1);
		Controls.Add(panel1);
		Name = "frmHistoricalTransactions";
		Text = "frmHistoricalTransactions";
		panel1.ResumeLayout(false);
		tabControl1.ResumeLayout(false);
		Fills.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
		ResumeLayout(false);
	}

	#endregion

	private Button button1;
	private Panel panel1;
	private TabControl tabControl1;
	private TabPage Fills;
	private TabPage Orders;
	private DataGridView dataGridView1;
}
