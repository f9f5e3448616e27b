/*
 * Debugging form that computes portfolio risk from the service provider's risk manager and shows
 * it in four grids. The 1-day block binds results and contributors under the "1-day VaR" label,
 * and the 5-day block does the same under "5-day VaR". Each click clears every grid, then fills
 * the 1-day grids and then the 5-day grids, awaiting one call at a time. Any exception ends the
 * run and is sent to the UI error logger.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.RiskManagement;
using Sandwich.ServiceProviders;
using System;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Debugging
{
    public class frmRiskManager : Form
    {
        private System.ComponentModel.IContainer components;

        public frmRiskManager()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler is async void, so nothing awaits it, and any exception it lets escape would
        /// go unobserved; the outer catch prevents that.
        /// </summary>
        private async void btnRun_Click(object sender, EventArgs e)
        {
            try
            {
                // Clearing every grid first keeps a null result or a failed call from leaving rows
                // from an earlier click on screen.
                dgv1dResults.DataSource = null;
                dgv1dContributors.DataSource = null;
                dgv5dResults.DataSource =null;
                dgv5dContributors.DataSource =null;

                // Both calls pass 0.95, and the second argument matches the labels: 1 here and 5
                // below.
                var result1d = await WinFormsServiceProvider.RiskManager.GetPortfolioRisk(0.95, 1);

                // 1d Results
                if (result1d != null)
                {
                    // The single result is wrapped in a one-item list so the grid shows its public
                    // properties as the columns of one row.
                    dgv1dResults.DataSource = new System.Collections.Generic.List<PortfolioRiskResult> { result1d };
                    // 1d Contributors
                    var contribs1d = new System.Collections.Generic.List<RiskContributors>();
                    // Each dictionary entry becomes one row, for example a key "X" with value 1.2
                    // gives Asset X and VaRContribution 1.2; an empty dictionary gives an empty
                    // grid.
                    foreach (var kvp in result1d.VaRContributions)
                    {
                        contribs1d.Add(new RiskContributors { Asset = kvp.Key, VaRContribution = kvp.Value });
                    }
                    dgv1dContributors.DataSource = contribs1d;
                }

                // This call starts only after the 1-day grids are filled; if the 1-day call
                // throws, the 5-day grids stay cleared.
                var result5d = await WinFormsServiceProvider.RiskManager.GetPortfolioRisk(0.95, 5);

                // 5d Results
                if (result5d != null)
                {
                    dgv5dResults.DataSource = new System.Collections.Generic.List<PortfolioRiskResult> { result5d };
                    // 5d Contributors
                    var contribs5d = new System.Collections.Generic.List<RiskContributors>();
                    foreach (var kvp in result5d.VaRContributions)
                    {
                        contribs5d.Add(new RiskContributors { Asset = kvp.Key, VaRContribution = kvp.Value });
                    }
                    dgv5dContributors.DataSource = contribs5d;
                }
            }
            catch (Exception ex)
            {
                // The inner catch discards any failure of the logger itself, so the handler never
                // throws.
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "btnRun_Click"); } catch (Exception) { }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.btnRun = new System.Windows.Forms.Button();
            this.dgv1dResults = new System.Windows.Forms.DataGridView();
            this.dgv1dContributors = new System.Windows.Forms.DataGridView();
            this.dgv5dResults = new System.Windows.Forms.DataGridView();
            this.dgv5dContributors = new System.Windows.Forms.DataGridView();
            this.lbl5day = new System.Windows.Forms.Label();
            this.lbl1day = new System.Windows.Forms.Label();

            ((System.ComponentModel.ISupportInitialize)(this.dgv1dResults)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv1dContributors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv5dResults)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv5dContributors)).BeginInit();
            this.SuspendLayout();

            // btnRun
            this.btnRun.Location = new System.Drawing.Point(35, 12);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(75, 23);
            this.btnRun.TabIndex = 0;
            this.btnRun.Text = "Run VaR";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);

            // dgv1dResults
            this.dgv1dResults.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.dgv1dResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv1dResults.Location = new System.Drawing.Point(35, 72);
            this.dgv1dResults.Name = "dgv1dResults";
            this.dgv1dResults.Size = new System.Drawing.Size(475, 150);
            this.dgv1dResults.TabIndex = 1;

            // dgv1dContributors
            this.dgv1dContributors.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.dgv1dContributors.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv1dContributors.Location = new System.Drawing.Point(516, 72);
            this.dgv1dContributors.Name = "dgv1dContributors";
            this.dgv1dContributors.Size = new System.Drawing.Size(258, 150);
            this.dgv1dContributors.TabIndex = 2;

            // dgv5dResults
            this.dgv5dResults.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.dgv5dResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv5dResults.Location = new System.Drawing.Point(35, 258);
            this.dgv5dResults.Name = "dgv5dResults";
            this.dgv5dResults.Size = new System.Drawing.Size(475, 150);
            this.dgv5dResults.TabIndex = 3;

            // dgv5dContributors
            this.dgv5dContributors.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.dgv5dContributors.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv5dContributors.Location = new System.Drawing.Point(516, 258);
            this.dgv5dContributors.Name = "dgv5dContributors";
            this.dgv5dContributors.Size = new System.Drawing.Size(258, 150);
            this.dgv5dContributors.TabIndex = 4;

            // lbl5day
            this.lbl5day.AutoSize = true;
            this.lbl5day.Location = new System.Drawing.Point(35, 240);
            this.lbl5day.Name = "lbl5day";
            this.lbl5day.Size = new System.Drawing.Size(59, 15);
            this.lbl5day.TabIndex = 5;
            this.lbl5day.Text = "5-day VaR";

            // lbl1day
            this.lbl1day.AutoSize = true;
            this.lbl1day.Location = new System.Drawing.Point(35, 54);
            this.lbl1day.Name = "lbl1day";
            this.lbl1day.Size = new System.Drawing.Size(59, 15);
            this.lbl1day.TabIndex = 6;
            this.lbl1day.Text = "1-day VaR";

            // frmRiskManager
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.lbl1day);
            this.Controls.Add(this.lbl5day);
            this.Controls.Add(this.dgv5dContributors);
            this.Controls.Add(this.dgv5dResults);
            this.Controls.Add(this.dgv1dContributors);
            this.Controls.Add(this.dgv1dResults);
            this.Controls.Add(this.btnRun);
            this.Name = "frmRiskManager";
            this.Text = "frmRiskManager";

            ((System.ComponentModel.ISupportInitialize)(this.dgv1dResults)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv1dContributors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv5dResults)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv5dContributors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.DataGridView dgv1dResults;
        private System.Windows.Forms.DataGridView dgv5dResults;
        private System.Windows.Forms.DataGridView dgv1dContributors;
        private System.Windows.Forms.DataGridView dgv5dContributors;
        private System.Windows.Forms.Label lbl5day;
        private System.Windows.Forms.Label lbl1day;
    }
}
