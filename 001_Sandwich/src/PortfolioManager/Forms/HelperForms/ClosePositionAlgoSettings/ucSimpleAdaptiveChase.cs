/*
 * Lets the user edit the three aggression levels of an adaptive-chase close-position
 * configuration. The constructor stores the configuration it is given. On Load, each dropdown is
 * filled with the non-override AggressionLevel values and set to the saved level, or to Neutral.
 * TryGetGetAlgoParams reads the three selections back into a new configuration object, which keeps
 * the Guid of the loaded one.
 */
using Sandwich.CustomControls;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Enums;
using static Sandwich.ServiceProviders.WinFormsServiceProvider;

namespace Sandwich.PortfolioManager.Forms.HelperForms.ClosePositionAlgoSettings
{
    public partial class ucSimpleAdaptiveChase : Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.ucAlgoControlBase, IGetSimpleAlgoParams
    {
        private ClosePositionWithAdaptiveChaseConfiguration _params;
        public ucSimpleAdaptiveChase(ClosePositionWithAlgoConfiguration prms)
        {
            InitializeComponent();
            // Sets the base class's parameter object to AdaptiveChaseParams, whose property names
            // serve as the label tags below.
            _executionAlgoParameters = new AdaptiveChaseParams();

            // Tags are assigned before SetInfoLabels is handed the panel's controls, which include
            // these three labels.
            lblInfoOrderbookLevel.Tag = nameof(AdaptiveChaseParams.ChaseDistance);
            lblInfoMinClipSize.Tag = nameof(AdaptiveChaseParams.MinOrderSize);
            lblInfoMaxClipSize.Tag = nameof(AdaptiveChaseParams.MaxOrderSize);

            var toolTip = CreateNewInfoToolTip();
            SetInfoLabels(this.tpnlAdvanced.Controls, toolTip);


            // Direct cast: prms must be null or a ClosePositionWithAdaptiveChaseConfiguration,
            // otherwise InvalidCastException is thrown; null leads SetUpAlgoParameters to the
            // Neutral defaults.
            _params = (ClosePositionWithAdaptiveChaseConfiguration)prms;
        }

        private async void ucSimpleAdaptiveChase_Load(object sender, EventArgs e)
        {

            try
            {
                SetUpAlgoParameters();
            }
            catch (Exception ex)
            {
                // Logging failures are swallowed so no exception leaves this async void handler.
                try
                {
                    await Logger.Error_UI(ex, "ucSimpleAdaptiveChase_Load");
                }
                catch (Exception)
                {

                }
            }
        }

              private void SetUpAlgoParameters()
        {
            //AggressionLevel
            foreach (AggressionLevel item in AggressionLevelExtensions.GetNonOverideValues())
            {
                // All three dropdowns get the same value list, so any level can be picked for
                // chase distance, min and max clip size.
                cmbOrderbookLevel.Add(item);
                cmbMaxClipSize.Add(item);
                cmbMinClipSize.Add(item);
            }

            if (_params != null)
            {

                cmbOrderbookLevel.SelectItem(_params.ChaseAggressionLevel);
                cmbMaxClipSize.SelectItem(_params.MaxSizeAggressionLevel);
                cmbMinClipSize.SelectItem(_params.MinSizeAggressionLevel);
            }
            else
            {
                // With no saved configuration, all three levels default to Neutral.
                cmbOrderbookLevel.SelectItem(AggressionLevel.Neutral);
                cmbMaxClipSize.SelectItem( AggressionLevel.Neutral);
                cmbMinClipSize.SelectItem(AggressionLevel.Neutral);
            }
        }



        public bool TryGetGetAlgoParams(string name, out ClosePositionWithAlgoConfiguration prms)
        {
            prms = null;
            // Arguments go in the order chase, min, max. The casts need every dropdown to hold a
            // selection, which Load provides. A new configuration (_params null) gets a fresh
            // Guid, while an edited one reuses _params.Guid.
            prms = new ClosePositionWithAdaptiveChaseConfiguration(MITEVEX.Models.EngineModels.Algos.Execution.ExecutionAlgoName.AdaptiveChase, name, _params?.Guid ?? Guid.NewGuid(), (AggressionLevel)cmbOrderbookLevel.SelectedItem, (AggressionLevel)cmbMinClipSize.SelectedItem, (AggressionLevel)cmbMaxClipSize.SelectedItem);
            // There is no failure path; the result is true whenever the casts succeed.
            return true;
        }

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
            tpnlAdvanced = new System.Windows.Forms.TableLayoutPanel();
            cmbMaxClipSize = new swDropDownMenu();
            cmbMinClipSize = new swDropDownMenu();
            cmbOrderbookLevel = new swDropDownMenu();
            lblInfoMaxClipSize = new Sandwich.CustomControls.swInfoLabel();
            lblInfoMinClipSize = new Sandwich.CustomControls.swInfoLabel();
            lblInfoOrderbookLevel = new Sandwich.CustomControls.swInfoLabel();
            tpnlAdvanced.SuspendLayout();
            SuspendLayout();
            // 
            // tpnlAdvanced
            // 
            tpnlAdvanced.ColumnCount = 1;
            tpnlAdvanced.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 225F));
            tpnlAdvanced.Controls.Add(cmbMaxClipSize, 0, 5);
            tpnlAdvanced.Controls.Add(cmbMinClipSize, 0, 3);
            tpnlAdvanced.Controls.Add(cmbOrderbookLevel, 0, 1);
            tpnlAdvanced.Controls.Add(lblInfoMaxClipSize, 0, 4);
            tpnlAdvanced.Controls.Add(lblInfoMinClipSize, 0, 2);
            tpnlAdvanced.Controls.Add(lblInfoOrderbookLevel, 0, 0);
            tpnlAdvanced.Dock = System.Windows.Forms.DockStyle.Top;
            tpnlAdvanced.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            tpnlAdvanced.Location = new System.Drawing.Point(0, 0);
            tpnlAdvanced.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            tpnlAdvanced.Name = "tpnlAdvanced";
            tpnlAdvanced.RowCount = 7;
            tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 32F));
            tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 32F));
            tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 32F));
            tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tpnlAdvanced.Size = new System.Drawing.Size(265, 193);
            tpnlAdvanced.TabIndex = 114;
            // 
            // cmbMaxClipSize
            // 
            cmbMaxClipSize.AllowEmptyDropDownOpen = false;
            cmbMaxClipSize.AllowSingleItemDrop = true;
            cmbMaxClipSize.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            cmbMaxClipSize.DisplayMember = null;
            cmbMaxClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            cmbMaxClipSize.DropDownOpen = false;
            cmbMaxClipSize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            cmbMaxClipSize.ForeColor = System.Drawing.Color.Gainsboro;
            cmbMaxClipSize.HasSubItems = false;
            cmbMaxClipSize.HighlightSelectedItem = true;
            cmbMaxClipSize.IsError = false;
            cmbMaxClipSize.IsSelected = false;
            cmbMaxClipSize.Location = new System.Drawing.Point(4, 127);
            cmbMaxClipSize.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            cmbMaxClipSize.Name = "cmbMaxClipSize";
            cmbMaxClipSize.Renderer = null;
            cmbMaxClipSize.SelectedItem = null;
            cmbMaxClipSize.Size = new System.Drawing.Size(257, 26);
            cmbMaxClipSize.StyleOption = ThemeStyleOption.StyleOptionFour;
            cmbMaxClipSize.TabIndex = 132;
            cmbMaxClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            cmbMaxClipSize.UseVisualStyleBackColor = false;
            // 
            // cmbMinClipSize
            // 
            cmbMinClipSize.AllowEmptyDropDownOpen = false;
            cmbMinClipSize.AllowSingleItemDrop = true;
            cmbMinClipSize.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            cmbMinClipSize.DisplayMember = null;
            cmbMinClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            cmbMinClipSize.DropDownOpen = false;
            cmbMinClipSize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            cmbMinClipSize.ForeColor = System.Drawing.Color.Gainsboro;
            cmbMinClipSize.HasSubItems = false;
            cmbMinClipSize.HighlightSelectedItem = true;
            cmbMinClipSize.IsError = false;
            cmbMinClipSize.IsSelected = false;
            cmbMinClipSize.Location = new System.Drawing.Point(4, 75);
            cmbMinClipSize.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            cmbMinClipSize.Name = "cmbMinClipSize";
            cmbMinClipSize.Renderer = null;
            cmbMinClipSize.SelectedItem = null;
            cmbMinClipSize.Size = new System.Drawing.Size(257, 26);
            cmbMinClipSize.StyleOption = ThemeStyleOption.StyleOptionFour;
            cmbMinClipSize.TabIndex = 131;
            cmbMinClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            cmbMinClipSize.UseVisualStyleBackColor = false;
            // 
            // cmbOrderbookLevel
            // 
            cmbOrderbookLevel.AllowEmptyDropDownOpen = false;
            cmbOrderbookLevel.AllowSingleItemDrop = true;
            cmbOrderbookLevel.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            cmbOrderbookLevel.DisplayMember = null;
            cmbOrderbookLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            cmbOrderbookLevel.DropDownOpen = false;
            cmbOrderbookLevel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            cmbOrderbookLevel.ForeColor = System.Drawing.Color.Gainsboro;
            cmbOrderbookLevel.HasSubItems = false;
            cmbOrderbookLevel.HighlightSelectedItem = true;
            cmbOrderbookLevel.IsError = false;
            cmbOrderbookLevel.IsSelected = false;
            cmbOrderbookLevel.Location = new System.Drawing.Point(4, 23);
            cmbOrderbookLevel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            cmbOrderbookLevel.Name = "cmbOrderbookLevel";
            cmbOrderbookLevel.Renderer = null;
            cmbOrderbookLevel.SelectedItem = null;
            cmbOrderbookLevel.Size = new System.Drawing.Size(257, 26);
            cmbOrderbookLevel.StyleOption = ThemeStyleOption.StyleOptionFour;
            cmbOrderbookLevel.TabIndex = 130;
            cmbOrderbookLevel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            cmbOrderbookLevel.UseVisualStyleBackColor = false;
            // 
            // lblInfoMaxClipSize
            // 
            lblInfoMaxClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoMaxClipSize.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoMaxClipSize.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblInfoMaxClipSize.HideInPrivacyMode = false;
            lblInfoMaxClipSize.InfoText = null;
            lblInfoMaxClipSize.LabelType = swLabel.Type.DMASub;
            lblInfoMaxClipSize.Location = new System.Drawing.Point(0, 104);
            lblInfoMaxClipSize.Margin = new System.Windows.Forms.Padding(0);
            lblInfoMaxClipSize.Name = "lblInfoMaxClipSize";
            lblInfoMaxClipSize.PrivacyModeReplacementText = "***";
            lblInfoMaxClipSize.Size = new System.Drawing.Size(265, 20);
            lblInfoMaxClipSize.TabIndex = 110;
            lblInfoMaxClipSize.Text = "Max Clip Size";
            lblInfoMaxClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoMaxClipSize.WidgetLabelFontSize = 15F;
            // 
            // lblInfoMinClipSize
            // 
            lblInfoMinClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoMinClipSize.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoMinClipSize.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblInfoMinClipSize.HideInPrivacyMode = false;
            lblInfoMinClipSize.InfoText = null;
            lblInfoMinClipSize.LabelType = swLabel.Type.DMASub;
            lblInfoMinClipSize.Location = new System.Drawing.Point(0, 52);
            lblInfoMinClipSize.Margin = new System.Windows.Forms.Padding(0);
            lblInfoMinClipSize.Name = "lblInfoMinClipSize";
            lblInfoMinClipSize.PrivacyModeReplacementText = "***";
            lblInfoMinClipSize.Size = new System.Drawing.Size(265, 20);
            lblInfoMinClipSize.TabIndex = 109;
            lblInfoMinClipSize.Text = "Min Clip Size";
            lblInfoMinClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoMinClipSize.WidgetLabelFontSize = 15F;
            // 
            // lblInfoOrderbookLevel
            // 
            lblInfoOrderbookLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoOrderbookLevel.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoOrderbookLevel.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblInfoOrderbookLevel.HideInPrivacyMode = false;
            lblInfoOrderbookLevel.InfoText = null;
            lblInfoOrderbookLevel.LabelType = swLabel.Type.DMASub;
            lblInfoOrderbookLevel.Location = new System.Drawing.Point(0, 0);
            lblInfoOrderbookLevel.Margin = new System.Windows.Forms.Padding(0);
            lblInfoOrderbookLevel.Name = "lblInfoOrderbookLevel";
            lblInfoOrderbookLevel.PrivacyModeReplacementText = "***";
            lblInfoOrderbookLevel.Size = new System.Drawing.Size(265, 20);
            lblInfoOrderbookLevel.TabIndex = 108;
            lblInfoOrderbookLevel.Text = "Reference Price / Chase Distance";
            lblInfoOrderbookLevel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoOrderbookLevel.WidgetLabelFontSize = 15F;
            // 
            // ucSimpleAdaptiveChase
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tpnlAdvanced);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Name = "ucSimpleAdaptiveChase";
            Size = new System.Drawing.Size(265, 185);
            Load += ucSimpleAdaptiveChase_Load;
            tpnlAdvanced.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion



        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tpnlAdvanced;
        private swDropDownMenu cmbMaxClipSize;
        private swDropDownMenu cmbMinClipSize;
        private swDropDownMenu cmbOrderbookLevel;
        private swInfoLabel lblInfoMaxClipSize;
        private swInfoLabel lblInfoMinClipSize;
        private swInfoLabel lblInfoOrderbookLevel;
    }
}
