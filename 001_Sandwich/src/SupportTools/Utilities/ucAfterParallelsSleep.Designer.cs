using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;

namespace Sandwich.SupportTools.Utilities
{
    partial class ucAfterParallelsSleep
    {
        private IContainer components;

        private swLabel label1;
        private swLabel label2;
        private swLabel label3;
        private swLabel label4;
        private swLabel label5;
        private swLabel label6;
        private swButton btnReload;
        private swButton btnClose;
        private PictureBox pictureBox1;

        private void InitializeComponent()
        {
            this.label1 = new swLabel();
            this.pictureBox1 = new PictureBox();
            this.label2 = new swLabel();
            this.label3 = new swLabel();
            this.btnReload = new swButton();
            this.btnClose = new swButton();
            this.label4 = new swLabel();
            this.label5 = new swLabel();
            this.label6 = new swLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();

            // label1
            this.label1.Dock = DockStyle.Top;
            this.label1.ForeColor = Color.FromArgb(41, 57, 85);
            this.label1.Location = new Point(20, 71);
            this.label1.Name = "label1";
            this.label1.Size = new Size(300, 52);
            this.label1.TabIndex = 0;
            this.label1.Text = "Sandwich is running on Parallels and the clock time in Parallels is incorrect. Your accounts have unloaded from the app.";
            this.label1.TextAlign = ContentAlignment.TopCenter;

            // pictureBox1
            this.pictureBox1.Image = global::Sandwich.Properties.Resources.Loading;
            this.pictureBox1.Location = new Point(43, 20);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(32, 32);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;

            // label2
            this.label2.Dock = DockStyle.Top;
            this.label2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = Color.FromArgb(41, 57, 85);
            this.label2.Location = new Point(20, 123);
            this.label2.Name = "label2";
            this.label2.Size = new Size(300, 54);
            this.label2.TabIndex = 3;
            this.label2.Text = "This happens right after your Mac wakes up from sleep. To prevent this from happening in future, close Sandwich before you sleep your Mac.";
            this.label2.TextAlign = ContentAlignment.TopCenter;

            // label3
            this.label3.Dock = DockStyle.Top;
            this.label3.ForeColor = Color.FromArgb(41, 57, 85);
            this.label3.Location = new Point(20, 177);
            this.label3.Name = "label3";
            this.label3.Size = new Size(300, 43);
            this.label3.TabIndex = 4;
            this.label3.Text = "Sandwich now needs to wait for Parallels to sync the time before you can reload your accounts.";
            this.label3.TextAlign = ContentAlignment.TopCenter;

            // btnReload
            this.btnReload.BackColor = Color.White;
            this.btnReload.Dock = DockStyle.Top;
            this.btnReload.Enabled = false;
            this.btnReload.FlatAppearance.BorderColor = Color.FromArgb(41, 57, 85);
            this.btnReload.FlatStyle = FlatStyle.Flat;
            this.btnReload.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnReload.ForeColor = Color.FromArgb(64, 64, 64);
            this.btnReload.Location = new Point(20, 312);
            this.btnReload.Name = "btnReload";
            this.btnReload.Size = new Size(300, 40);
            this.btnReload.TabIndex = 5;
            this.btnReload.Text = "Waiting...";
            this.btnReload.UseVisualStyleBackColor = false;
            this.btnReload.Click += btnReload_Click;

            // btnClose
            this.btnClose.BackColor = Color.White;
            this.btnClose.Dock = DockStyle.Bottom;
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.ForeColor = Color.FromArgb(41, 57, 85);
            this.btnClose.Location = new Point(20, 368);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(300, 40);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "Close Sandwich";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += btnClose_Click;

            // label4
            this.label4.Dock = DockStyle.Top;
            this.label4.Font = new Font("Segoe UI Semibold", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = Color.FromArgb(41, 57, 85);
            this.label4.Location = new Point(20, 20);
            this.label4.Name = "label4";
            this.label4.Size = new Size(300, 51);
            this.label4.TabIndex = 7;
            this.label4.Text = "Parallels Timestamp";
            this.label4.TextAlign = ContentAlignment.TopCenter;

            // label5
            this.label5.Dock = DockStyle.Top;
            this.label5.ForeColor = Color.FromArgb(41, 57, 85);
            this.label5.Location = new Point(20, 220);
            this.label5.Name = "label5";
            this.label5.Size = new Size(300, 40);
            this.label5.TabIndex = 8;
            this.label5.Text = "If Parallels does not sync the time, you will have to sync it manually or worst case, reboot Parallels.";
            this.label5.TextAlign = ContentAlignment.TopCenter;

            // label6
            this.label6.Dock = DockStyle.Top;
            this.label6.ForeColor = Color.FromArgb(41, 57, 85);
            this.label6.Location = new Point(20, 260);
            this.label6.Name = "label6";
            this.label6.Size = new Size(300, 52);
            this.label6.TabIndex = 9;
            this.label6.Text = "An incorrect PC time is unfortunately not a Sandwich problem and as much as we'd like to help, it is outside our control if Parallels adjusts your PC time.";
            this.label6.TextAlign = ContentAlignment.TopCenter;

            // ucAfterParallelsSleep
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(240, 240, 240);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.btnReload);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label4);
            this.Name = "ucAfterParallelsSleep";
            this.Padding = new Padding(20);
            this.Size = new Size(340, 428);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
