using MITEVEX.Engine.Credentials;
using MITEVEX.Models.Services;

namespace Sandwich.PortfolioManager.Forms.Debugging;

partial class frmGenerateAPIKeys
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
		btnGetEcdsaKeys = new Button();
		lblPublic = new Label();
		lblPrivate = new Label();
		txtPublic = new TextBox();
		txtPrivate = new TextBox();
		btnGetMldsaKeys = new Button();
		SuspendLayout();
		// 
		// btnGetEcdsaKeys
		// 
		btnGetEcdsaKeys.Location = new Point(46, 43);
		btnGetEcdsaKeys.Name = "btnGetEcdsaKeys";
		btnGetEcdsaKeys.Size = new Size(125, 24);
		btnGetEcdsaKeys.TabIndex = 0;
		btnGetEcdsaKeys.Text = "Create ECDSA Keys";
		btnGetEcdsaKeys.UseVisualStyleBackColor = true;
		btnGetEcdsaKeys.Click += btnGetEcdsaKeys_Click;
		// 
		// lblPublic
		// 
		lblPublic.AutoSize = true;
		lblPublic.Location = new Point(46, 96);
		lblPublic.Name = "lblPublic";
		lblPublic.Size = new Size(40, 15);
		lblPublic.TabIndex = 1;
		lblPublic.Text = "Public";
		// 
		// lblPrivate
		// 
		lblPrivate.AutoSize = true;
		lblPrivate.Location = new Point(46, 133);
		lblPrivate.Name = "lblPrivate";
		lblPrivate.Size = new Size(43, 15);
		lblPrivate.TabIndex = 2;
		lblPrivate.Text = "Private";
		// 
		// txtPublic
		// 
		txtPublic.Location = new Point(132, 88);
		txtPublic.Name = "txtPublic";
		txtPublic.Size = new Size(519, 23);
		txtPublic.TabIndex = 3;
		// 
		// txtPrivate
		// 
		txtPrivate.Location = new Point(132, 125);
		txtPrivate.Name = "txtPrivate";
		txtPrivate.Size = new Size(519, 23);
		txtPrivate.TabIndex = 4;
		// 
		// btnGetMldsaKeys
		// 
		btnGetMldsaKeys.Location = new Point(190, 43);
		btnGetMldsaKeys.Name = "btnGetMldsaKeys";
		btnGetMldsaKeys.Size = new Size(125, 24);
		btnGetMldsaKeys.TabIndex = 5;
		btnGetMldsaKeys.Text = "Create MLDSA Keys";
		btnGetMldsaKeys.UseVisualStyleBackColor = true;
		btnGetMldsaKeys.Click += btnGetMldsaKeys_Click;
		// 
		// frmGenerateAPIKeys
		// 
		AutoScaleDimensions = new SizeF(7F, 15F);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new Size(800, 450);
		Controls.Add(btnGetMldsaKeys);
		Controls.Add(txtPrivate);
		Controls.Add(txtPublic);
		Controls.Add(lblPrivate);
		Controls.Add(lblPublic);
		Controls.Add(btnGetEcdsaKeys);
		Name = "frmGenerateAPIKeys";
		Text = "frmGenerateAPIKeys";
		ResumeLayout(false);
		PerformLayout();
	}

	#endregion

	private Button btnGetEcdsaKeys;
	private Label lblPublic;
	private Label lblPrivate;
	private TextBox txtPublic;
	private TextBox txtPrivate;
	private Button btnGetMldsaKeys;
}
