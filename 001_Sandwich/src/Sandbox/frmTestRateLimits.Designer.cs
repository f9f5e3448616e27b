namespace Sandwich.Sandbox;

partial class frmTestRateLimits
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
        this.btnConstruct = new System.Windows.Forms.Button();
        this.btnGetSnapshot = new System.Windows.Forms.Button();
        this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
        this.btnUpdateAvailable = new System.Windows.Forms.Button();
        this.textBox1 = new System.Windows.Forms.TextBox();
        this.btnEnqueue = new System.Windows.Forms.Button();
        this.textBox2 = new System.Windows.Forms.TextBox();
        this.textBox3 = new System.Windows.Forms.TextBox();
        this.SuspendLayout();
        // 
        // btnConstruct
        // 
        this.btnConstruct.Location = new System.Drawing.Point(89, 53);
        this.btnConstruct.Name = "btnConstruct";
        this.btnConstruct.Size = new System.Drawing.Size(75, 23);
        this.btnConstruct.TabIndex = 0;
        this.btnConstruct.Text = "Construct";
        this.btnConstruct.UseVisualStyleBackColor = true;
        this.btnConstruct.Click += new System.EventHandler(this.btnConstruct_Click);
        // 
        // btnGetSnapshot
        // 
        this.btnGetSnapshot.Location = new System.Drawing.Point(272, 53);
        this.btnGetSnapshot.Name = "btnGetSnapshot";
        this.btnGetSnapshot.Size = new System.Drawing.Size(89, 23);
        this.btnGetSnapshot.TabIndex = 1;
        this.btnGetSnapshot.Text = "GetSnapshot";
        this.btnGetSnapshot.UseVisualStyleBackColor = true;
        this.btnGetSnapshot.Click += new System.EventHandler(this.btnGetSnapshot_Click);
        // 
        // propertyGrid1
        // 
        this.propertyGrid1.HelpVisible = false;
        this.propertyGrid1.Location = new System.Drawing.Point(590, 23);
        this.propertyGrid1.Name = "propertyGrid1";
        this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
        this.propertyGrid1.Size = new System.Drawing.Size(397, 279);
        this.propertyGrid1.TabIndex = 2;
        this.propertyGrid1.ToolbarVisible = false;
        // 
        // btnUpdateAvailable
        // 
        this.btnUpdateAvailable.Location = new System.Drawing.Point(95, 136);
        this.btnUpdateAvailable.Name = "btnUpdateAvailable";
        this.btnUpdateAvailable.Size = new System.Drawing.Size(132, 23);
        this.btnUpdateAvailable.TabIndex = 3;
        this.btnUpdateAvailable.Text = "Update Available";
        this.btnUpdateAvailable.UseVisualStyleBackColor = true;
        this.btnUpdateAvailable.Click += new System.EventHandler(this.btnUpdateAvailable_Click);
        // 
        // textBox1
        // 
        this.textBox1.Location = new System.Drawing.Point(261, 137);
        this.textBox1.Name = "textBox1";
        this.textBox1.Size = new System.Drawing.Size(100, 23);
        this.textBox1.TabIndex = 4;
        // 
        // btnEnqueue
        // 
        this.btnEnqueue.Location = new System.Drawing.Point(91, 213);
        this.btnEnqueue.Name = "btnEnqueue";
        this.btnEnqueue.Size = new System.Drawing.Size(75, 23);
        this.btnEnqueue.TabIndex = 5;
        this.btnEnqueue.Text = "Enqueue";
        this.btnEnqueue.UseVisualStyleBackColor = true;
        this.btnEnqueue.Click += new System.EventHandler(this.btnEnqueue_Click);
        // 
        // textBox2
        // 
        this.textBox2.Location = new System.Drawing.Point(261, 213);
        this.textBox2.Name = "textBox2";
        this.textBox2.Size = new System.Drawing.Size(100, 23);
        this.textBox2.TabIndex = 6;
        // 
        // textBox3
        // 
        this.textBox3.Location = new System.Drawing.Point(590, 349);
        this.textBox3.Multiline = true;
        this.textBox3.Name = "textBox3";
        this.textBox3.Size = new System.Drawing.Size(397, 157);
        this.textBox3.TabIndex = 7;
        // 
        // frmTestRateLimits
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1088, 550);
        this.Controls.Add(this.textBox3);
        this.Controls.Add(this.textBox2);
        this.Controls.Add(this.btnEnqueue);
        this.Controls.Add(this.textBox1);
        this.Controls.Add(this.btnUpdateAvailable);
        this.Controls.Add(this.propertyGrid1);
        this.Controls.Add(this.btnGetSnapshot);
        this.Controls.Add(this.btnConstruct);
        this.Name = "frmTestRateLimits";
        this.Text = "frmTestRateLimits";
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private System.Windows.Forms.Button btnConstruct;
    private System.Windows.Forms.Button btnGetSnapshot;
    private System.Windows.Forms.PropertyGrid propertyGrid1;
    private System.Windows.Forms.Button btnUpdateAvailable;
    private System.Windows.Forms.TextBox textBox1;
    private System.Windows.Forms.Button btnEnqueue;
    private System.Windows.Forms.TextBox textBox2;
    private System.Windows.Forms.TextBox textBox3;
}
