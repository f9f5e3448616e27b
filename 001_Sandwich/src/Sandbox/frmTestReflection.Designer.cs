namespace Sandwich.Sandbox
{
	partial class frmTestReflection
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.btnTypedHelper = new System.Windows.Forms.Button();
			this.btnUntypedHelper = new System.Windows.Forms.Button();
			this.btnNaiveRefl = new System.Windows.Forms.Button();
			this.btnManual = new System.Windows.Forms.Button();
			this.btnCachedRefl = new System.Windows.Forms.Button();
			this.btnDelegateHelper = new System.Windows.Forms.Button();
			this.btnSetup = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label0 = new System.Windows.Forms.Label();
			this.btnSerializer = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.btnR = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.btnExtensionMethod = new System.Windows.Forms.Button();
			this.label9 = new System.Windows.Forms.Label();
			this.btnTypedRH2 = new System.Windows.Forms.Button();
			this.label10 = new System.Windows.Forms.Label();
			this.btnRecords = new System.Windows.Forms.Button();
			this.label11 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnTypedHelper
			// 
			this.btnTypedHelper.Location = new System.Drawing.Point(163, 243);
			this.btnTypedHelper.Name = "btnTypedHelper";
			this.btnTypedHelper.Size = new System.Drawing.Size(208, 23);
			this.btnTypedHelper.TabIndex = 0;
			this.btnTypedHelper.Text = "Typed Reflection Helper";
			this.btnTypedHelper.UseVisualStyleBackColor = true;
			this.btnTypedHelper.Click += new System.EventHandler(this.btnTypedHelper_Click);
			// 
			// btnUntypedHelper
			// 
			this.btnUntypedHelper.Location = new System.Drawing.Point(163, 203);
			this.btnUntypedHelper.Name = "btnUntypedHelper";
			this.btnUntypedHelper.Size = new System.Drawing.Size(208, 23);
			this.btnUntypedHelper.TabIndex = 1;
			this.btnUntypedHelper.Text = "Untyped Reflection Helper";
			this.btnUntypedHelper.UseVisualStyleBackColor = true;
			this.btnUntypedHelper.Click += new System.EventHandler(this.btnUntypedHelper_Click);
			// 
			// btnNaiveRefl
			// 
			this.btnNaiveRefl.Location = new System.Drawing.Point(163, 83);
			this.btnNaiveRefl.Name = "btnNaiveRefl";
			this.btnNaiveRefl.Size = new System.Drawing.Size(208, 23);
			this.btnNaiveRefl.TabIndex = 2;
			this.btnNaiveRefl.Text = "Naive Reflection";
			this.btnNaiveRefl.UseVisualStyleBackColor = true;
			this.btnNaiveRefl.Click += new System.EventHandler(this.btnNaiveRefl_Click);
			// 
			// btnManual
			// 
			this.btnManual.Location = new System.Drawing.Point(163, 163);
			this.btnManual.Name = "btnManual";
			this.btnManual.Size = new System.Drawing.Size(208, 23);
			this.btnManual.TabIndex = 3;
			this.btnManual.Text = "Manually Setting Properties";
			this.btnManual.UseVisualStyleBackColor = true;
			this.btnManual.Click += new System.EventHandler(this.btnManual_Click);
			// 
			// btnCachedRefl
			// 
			this.btnCachedRefl.Location = new System.Drawing.Point(163, 123);
			this.btnCachedRefl.Name = "btnCachedRefl";
			this.btnCachedRefl.Size = new System.Drawing.Size(208, 23);
			this.btnCachedRefl.TabIndex = 4;
			this.btnCachedRefl.Text = "Cached Reflection";
			this.btnCachedRefl.UseVisualStyleBackColor = true;
			this.btnCachedRefl.Click += new System.EventHandler(this.btnCachedRefl_Click);
			// 
			// btnDelegateHelper
			// 
			this.btnDelegateHelper.Location = new System.Drawing.Point(163, 285);
			this.btnDelegateHelper.Name = "btnDelegateHelper";
			this.btnDelegateHelper.Size = new System.Drawing.Size(208, 23);
			this.btnDelegateHelper.TabIndex = 5;
			this.btnDelegateHelper.Text = "Delegate Reflection Helper";
			this.btnDelegateHelper.UseVisualStyleBackColor = true;
			this.btnDelegateHelper.Click += new System.EventHandler(this.btnDelegateHelper_Click);
			// 
			// btnSetup
			// 
			this.btnSetup.Location = new System.Drawing.Point(163, 12);
			this.btnSetup.Name = "btnSetup";
			this.btnSetup.Size = new System.Drawing.Size(75, 23);
			this.btnSetup.TabIndex = 6;
			this.btnSetup.Text = "Setup";
			this.btnSetup.UseVisualStyleBackColor = true;
			this.btnSetup.Click += new System.EventHandler(this.btnSetup_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(415, 86);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(38, 15);
			this.label1.TabIndex = 7;
			this.label1.Text = "label1";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(415, 127);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(38, 15);
			this.label2.TabIndex = 8;
			this.label2.Text = "label2";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(415, 167);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(38, 15);
			this.label3.TabIndex = 9;
			this.label3.Text = "label3";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(415, 207);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(38, 15);
			this.label4.TabIndex = 10;
			this.label4.Text = "label4";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(415, 247);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(38, 15);
			this.label5.TabIndex = 11;
			this.label5.Text = "label5";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(415, 289);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(38, 15);
			this.label6.TabIndex = 12;
			this.label6.Text = "label6";
			// 
			// label0
			// 
			this.label0.AutoSize = true;
			this.label0.Location = new System.Drawing.Point(415, 49);
			this.label0.Name = "label0";
			this.label0.Size = new System.Drawing.Size(105, 15);
			this.label0.TabIndex = 13;
			this.label0.Text = "Time taken (in ms)";
			// 
			// btnSerializer
			// 
			this.btnSerializer.Location = new System.Drawing.Point(163, 326);
			this.btnSerializer.Name = "btnSerializer";
			this.btnSerializer.Size = new System.Drawing.Size(208, 23);
			this.btnSerializer.TabIndex = 14;
			this.btnSerializer.Text = "Serializing Reflection Helper";
			this.btnSerializer.UseVisualStyleBackColor = true;
			this.btnSerializer.Click += new System.EventHandler(this.btnSerializer_Click);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(415, 330);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(38, 15);
			this.label7.TabIndex = 15;
			this.label7.Text = "label7";
			// 
			// btnR
			// 
			this.btnR.Location = new System.Drawing.Point(163, 367);
			this.btnR.Name = "btnR";
			this.btnR.Size = new System.Drawing.Size(208, 23);
			this.btnR.TabIndex = 16;
			this.btnR.Text = "The R";
			this.btnR.UseVisualStyleBackColor = true;
			this.btnR.Click += new System.EventHandler(this.btnR_Click);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(415, 371);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(38, 15);
			this.label8.TabIndex = 17;
			this.label8.Text = "label8";
			// 
			// btnExtensionMethod
			// 
			this.btnExtensionMethod.Location = new System.Drawing.Point(163, 411);
			this.btnExtensionMethod.Name = "btnExtensionMethod";
			this.btnExtensionMethod.Size = new System.Drawing.Size(208, 23);
			this.btnExtensionMethod.TabIndex = 18;
			this.btnExtensionMethod.Text = "ExtensionMethod";
			this.btnExtensionMethod.UseVisualStyleBackColor = true;
			this.btnExtensionMethod.Click += new System.EventHandler(this.btnExtensionMethod_Click);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(415, 419);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(38, 15);
			this.label9.TabIndex = 19;
			this.label9.Text = "label9";
			// 
			// btnTypedRH2
			// 
			this.btnTypedRH2.Location = new System.Drawing.Point(163, 454);
			this.btnTypedRH2.Name = "btnTypedRH2";
			this.btnTypedRH2.Size = new System.Drawing.Size(208, 23);
			this.btnTypedRH2.TabIndex = 20;
			this.btnTypedRH2.Text = "TypedReflectionHelper2";
			this.btnTypedRH2.UseVisualStyleBackColor = true;
			this.btnTypedRH2.Click += new System.EventHandler(this.btnTypedRH2_Click);
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(409, 458);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(44, 15);
			this.label10.TabIndex = 21;
			this.label10.Text = "label10";
			// 
			// btnRecords
			// 
			this.btnRecords.Location = new System.Drawing.Point(163, 498);
			this.btnRecords.Name = "btnRecords";
			this.btnRecords.Size = new System.Drawing.Size(208, 23);
			this.btnRecords.TabIndex = 22;
			this.btnRecords.Text = "records with { }";
			this.btnRecords.UseVisualStyleBackColor = true;
			this.btnRecords.Click += new System.EventHandler(this.btnRecords_Click);
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(415, 502);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(44, 15);
			this.label11.TabIndex = 23;
			this.label11.Text = "label11";
			// 
			// frmTestReflection
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(800, 549);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.btnRecords);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.btnTypedRH2);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.btnExtensionMethod);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.btnR);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.btnSerializer);
			this.Controls.Add(this.label0);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnSetup);
			this.Controls.Add(this.btnDelegateHelper);
			this.Controls.Add(this.btnCachedRefl);
			this.Controls.Add(this.btnManual);
			this.Controls.Add(this.btnNaiveRefl);
			this.Controls.Add(this.btnUntypedHelper);
			this.Controls.Add(this.btnTypedHelper);
			this.Name = "frmTestReflection";
			this.Text = "frmTestReflection";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button btnTypedHelper;
		private System.Windows.Forms.Button btnUntypedHelper;
		private System.Windows.Forms.Button btnNaiveRefl;
		private System.Windows.Forms.Button btnManual;
		private System.Windows.Forms.Button btnCachedRefl;
		private System.Windows.Forms.Button btnDelegateHelper;
		private System.Windows.Forms.Button btnSetup;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label0;
		private System.Windows.Forms.Button btnSerializer;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button btnR;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button btnExtensionMethod;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Button btnTypedRH2;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Button btnRecords;
		private System.Windows.Forms.Label label11;
	}
}
