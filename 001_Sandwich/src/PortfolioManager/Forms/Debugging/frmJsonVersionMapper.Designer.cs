using MITEVEX.Core.Utilities;
using System;
using System.Text.Json;

namespace Sandwich.PortfolioManager.Forms.Debugging;

partial class frmJsonVersionMapper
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
		panel1 = new Panel();
		panel2 = new Panel();
		panel3 = new Panel();
		splitter1 = new Splitter();
		panel4 = new Panel();
		btnConvertAlgo = new Button();
		label1 = new Label();
		label2 = new Label();
		label3 = new Label();
		rtbInput = new RichTextBox();
		rtbExpectedOutput = new RichTextBox();
		rtbOutput = new RichTextBox();
		panel1.SuspendLayout();
		panel2.SuspendLayout();
		panel3.SuspendLayout();
		panel4.SuspendLayout();
		SuspendLayout();
		// 
		// panel1
		// 
		panel1.Controls.Add(rtbInput);
		panel1.Dock = DockStyle.Left;
		panel1.Location = new Point(0, 69);
		panel1.Name = "panel1";
		panel1.Size = new Size(266, 381);
		panel1.TabIndex = 0;
		// 
		// panel2
		// 
		panel2.Controls.Add(rtbExpectedOutput);
		panel2.Dock = DockStyle.Left;
		panel2.Location = new Point(266, 69);
		panel2.Name = "panel2";
		panel2.Size = new Size(274, 381);
		panel2.TabIndex = 1;
		// 
		// panel3
		// 
		panel3.Controls.Add(rtbOutput);
		panel3.Controls.Add(splitter1);
		panel3.Dock = DockStyle.Fill;
		panel3.Location = new Point(540, 69);
		panel3.Name = "panel3";
		panel3.Size = new Size(260, 381);
		panel3.TabIndex = 2;
		// 
		// splitter1
		// 
		splitter1.Location = new Point(0, 0);
		splitter1.Name = "splitter1";
		splitter1.Size = new Size(3, 381);
		splitter1.TabIndex = 0;
		splitter1.TabStop = false;
		// 
		// panel4
		// 
		panel4.Controls.Add(label3);
		panel4.Controls.Add(label2);
		panel4.Controls.Add(label1);
		panel4.Controls.Add(btnConvertAlgo);
		panel4.Dock = DockStyle.Top;
		panel4.Location = new Point(0, 0);
		panel4.Name = "panel4";
		panel4.Size = new Size(800, 69);
		panel4.TabIndex = 3;
		// 
		// btnConvertAlgo
		// 
		btnConvertAlgo.Location = new Point(12, 12);
		btnConvertAlgo.Name = "btnConvertAlgo";
		btnConvertAlgo.Size = new Size(137, 23);
		btnConvertAlgo.TabIndex = 0;
		btnConvertAlgo.Text = "Convert Algo File Json";
		btnConvertAlgo.UseVisualStyleBackColor = true;
		btnConvertAlgo.Click += btnConvertAlgo_Click;
		// 
		// label1
		// 
		label1.AutoSize = true;
		label1.Location = new Point(12, 42);
		label1.Name = "label1";
		label1.Size = new Size(61, 15);
		label1.TabIndex = 1;
		label1.Text = "Input Json";
		// 
		// label2
		// 
		label2.AutoSize = true;
		label2.Location = new Point(277, 42);
		label2.Name = "label2";
		label2.Size = new Size(122, 15);
		label2.TabIndex = 2;
		label2.Text = "Expected Output Json";
		// 
		// label3
		// 
		label3.AutoSize = true;
		label3.Location = new Point(558, 42);
		label3.Name = "label3";
		label3.Size = new Size(129, 15);
		label3.TabIndex = 3;
		label3.Text = "Converted Output Json";
		// 
		// rtbInput
		// 
		rtbInput.Dock = DockStyle.Fill;
		rtbInput.Location = new Point(0, 0);
		rtbInput.Name = "rtbInput";
		rtbInput.Size = new Size(266, 381);
		rtbInput.TabIndex = 0;
		rtbInput.Text = "";
		// 
		// rtbExpectedOutput
		// 
		rtbExpectedOutput.Dock = DockStyle.Fill;
		rtbExpectedOutput.Location = new Point(0, 0);
		rtbExpectedOutput.Name = "rtbExpectedOutput";
		rtbExpectedOutput.Size = new Size(274, 381);
		rtbExpectedOutput.TabIndex = 1;
		rtbExpectedOutput.Text = "";
		// 
		// rtbOutput
		// 
		rtbOutput.Dock = DockStyle.Fill;
		rtbOutput.Location = new Point(3, 0);
		rtbOutput.Name = "rtbOutput";
		rtbOutput.Size = new Size(257, 381);
		rtbOutput.TabIndex = 1;
		rtbOutput.Text = "";
		// 
		// frmJsonVersionMapper
		// 
		AutoScaleDimensions = new SizeF(7F, 15F);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new Size(800, 450);
		Controls.Add(panel3);
		Controls.Add(panel2);
		Controls.Add(panel1);
		Controls.Add(panel4);
		Name = "frmJsonVersionMapper";
		Text = "frmJsonVersionMapper";
		panel1.ResumeLayout(false);
		panel2.ResumeLayout(false);
		panel3.ResumeLayout(false);
		panel4.ResumeLayout(false);
		panel4.PerformLayout();
		ResumeLayout(false);
	}

	#endregion

	private Panel panel1;
	private Panel panel2;
	private Panel panel3;
	private Splitter splitter1;
	private RichTextBox rtbInput;
	private RichTextBox rtbExpectedOutput;
	private RichTextBox rtbOutput;
	private Panel panel4;
	private Label label3;
	private Label label2;
	private Label label1;
	private Button btnConvertAlgo;
}
