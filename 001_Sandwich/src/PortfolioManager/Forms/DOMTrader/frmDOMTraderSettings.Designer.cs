namespace Sandwich.PortfolioManager.Forms.DOMTrader
{
    partial class frmDOMTraderSettings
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDOMTraderSettings));
            this.pnlInner = new System.Windows.Forms.Panel();
            this.pnlScaleDistribution = new System.Windows.Forms.Panel();
            this.lblScaleDistributionDescription = new Sandwich.CustomControls.swLabel();
            this.lblScaleDistribution = new Sandwich.CustomControls.swLabel();
            this.pnlScaleDistributionHolder = new System.Windows.Forms.Panel();
            this.ddmDistribution = new Sandwich.CustomControls.swDropDownMenu();
            this.pnlUpdateSpeed = new System.Windows.Forms.Panel();
            this.lblUpdateSpeedDescription = new Sandwich.CustomControls.swLabel();
            this.lblUpdateSpeed = new Sandwich.CustomControls.swLabel();
            this.pnlUpdateSpeedHolder = new System.Windows.Forms.Panel();
            this.ddmUpdateSpeed = new Sandwich.CustomControls.swDropDownMenu();
            this.pnlGrouping = new System.Windows.Forms.Panel();
            this.lblGroupingDescription = new Sandwich.CustomControls.swLabel();
            this.lblGrouping = new Sandwich.CustomControls.swLabel();
            this.pnlUserCurrencyHolder = new System.Windows.Forms.Panel();
            this.ddmGrouping = new Sandwich.CustomControls.swDropDownMenu();
            this.pnlVolumeProfilePeriod = new System.Windows.Forms.Panel();
            this.lblVolumeProfilePeriodDescription = new Sandwich.CustomControls.swLabel();
            this.lblVolumeProfilePeriod = new Sandwich.CustomControls.swLabel();
            this.pnlVolumeProfilePeriodHolder = new System.Windows.Forms.Panel();
            this.ddmVolumeProfilePeriod = new Sandwich.CustomControls.swDropDownMenu();
            this.pnlShowVWAP = new System.Windows.Forms.Panel();
            this.lblShowVWAPDescription = new Sandwich.CustomControls.swLabel();
            this.lblShowVWAP = new Sandwich.CustomControls.swLabel();
            this.tglShowVWAP = new Sandwich.CustomControls.swToggle();
            this.pnlShowVolumeColumns = new System.Windows.Forms.Panel();
            this.lblShowVolumeColumnsDescription = new Sandwich.CustomControls.swLabel();
            this.lblShowVolumeColumns = new Sandwich.CustomControls.swLabel();
            this.tglShowVolumeColumns = new Sandwich.CustomControls.swToggle();
            this.pnlShowAlgoOrders = new System.Windows.Forms.Panel();
            this.lblShowAlgoOrdersDescription = new Sandwich.CustomControls.swLabel();
            this.lblShowAlgoOrders = new Sandwich.CustomControls.swLabel();
            this.tglShowAlgoOrders = new Sandwich.CustomControls.swToggle();
            this.pnlAbbreviateQuantity = new System.Windows.Forms.Panel();
            this.lblAbbreviateQuantityDescription = new Sandwich.CustomControls.swLabel();
            this.lblAbbreviateQuantity = new Sandwich.CustomControls.swLabel();
            this.tglAbbreviateQuantity = new Sandwich.CustomControls.swToggle();
            this.pnlShowQuantitiesInLotSize = new System.Windows.Forms.Panel();
            this.lblShowQuantitiesInLotSizeDescription = new Sandwich.CustomControls.swLabel();
            this.lblShowQuantitiesInLotSize = new Sandwich.CustomControls.swLabel();
            this.tglShowQuantitiesInLotSize = new Sandwich.CustomControls.swToggle();
            this.pnlLocked = new System.Windows.Forms.Panel();
            this.lblLockedDescription = new Sandwich.CustomControls.swLabel();
            this.lblLocked = new Sandwich.CustomControls.swLabel();
            this.tglLocked = new Sandwich.CustomControls.swToggle();
            this.ucFooter = new Sandwich.CustomControls.swFormFooter();
            this.pnlOuter = new System.Windows.Forms.Panel();
            this.pnlInner.SuspendLayout();
            this.pnlScaleDistribution.SuspendLayout();
            this.pnlScaleDistributionHolder.SuspendLayout();
            this.pnlUpdateSpeed.SuspendLayout();
            this.pnlUpdateSpeedHolder.SuspendLayout();
            this.pnlGrouping.SuspendLayout();
            this.pnlUserCurrencyHolder.SuspendLayout();
            this.pnlVolumeProfilePeriod.SuspendLayout();
            this.pnlVolumeProfilePeriodHolder.SuspendLayout();
            this.pnlShowVWAP.SuspendLayout();
            this.pnlShowVolumeColumns.SuspendLayout();
            this.pnlShowAlgoOrders.SuspendLayout();
            this.pnlAbbreviateQuantity.SuspendLayout();
            this.pnlShowQuantitiesInLotSize.SuspendLayout();
            this.pnlLocked.SuspendLayout();
            this.pnlOuter.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlInner
            // 
            this.pnlInner.Controls.Add(this.pnlScaleDistribution);
            this.pnlInner.Controls.Add(this.pnlUpdateSpeed);
            this.pnlInner.Controls.Add(this.pnlGrouping);
            this.pnlInner.Controls.Add(this.pnlVolumeProfilePeriod);
            this.pnlInner.Controls.Add(this.pnlShowVWAP);
            this.pnlInner.Controls.Add(this.pnlShowVolumeColumns);
            this.pnlInner.Controls.Add(this.pnlShowAlgoOrders);
            this.pnlInner.Controls.Add(this.pnlAbbreviateQuantity);
            this.pnlInner.Controls.Add(this.pnlShowQuantitiesInLotSize);
            this.pnlInner.Controls.Add(this.pnlLocked);
            this.pnlInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlInner.Location = new System.Drawing.Point(4, 4);
            this.pnlInner.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlInner.Name = "pnlInner";
            this.pnlInner.Padding = new System.Windows.Forms.Padding(25, 0, 25, 0);
            this.pnlInner.Size = new System.Drawing.Size(558, 633);
            this.pnlInner.TabIndex = 64;
            // 
            // pnlScaleDistribution
            // 
            this.pnlScaleDistribution.Controls.Add(this.lblScaleDistributionDescription);
            this.pnlScaleDistribution.Controls.Add(this.lblScaleDistribution);
            this.pnlScaleDistribution.Controls.Add(this.pnlScaleDistributionHolder);
            this.pnlScaleDistribution.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlScaleDistribution.Location = new System.Drawing.Point(25, 630);
            this.pnlScaleDistribution.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlScaleDistribution.Name = "pnlScaleDistribution";
            this.pnlScaleDistribution.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlScaleDistribution.Size = new System.Drawing.Size(508, 70);
            this.pnlScaleDistribution.TabIndex = 73;
            this.pnlScaleDistribution.Visible = false;
            this.pnlScaleDistribution.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblScaleDistributionDescription
            // 
            this.lblScaleDistributionDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblScaleDistributionDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblScaleDistributionDescription.HideInPrivacyMode = false;
            this.lblScaleDistributionDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblScaleDistributionDescription.Location = new System.Drawing.Point(0, 32);
            this.lblScaleDistributionDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblScaleDistributionDescription.Name = "lblScaleDistributionDescription";
            this.lblScaleDistributionDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblScaleDistributionDescription.PrivacyModeReplacementText = "***";
            this.lblScaleDistributionDescription.Size = new System.Drawing.Size(338, 37);
            this.lblScaleDistributionDescription.TabIndex = 69;
            this.lblScaleDistributionDescription.Text = "Set the distribution of orders that will be placed if placing multiple orders\r\n";
            this.lblScaleDistributionDescription.WidgetLabelFontSize = 15F;
            // 
            // lblScaleDistribution
            // 
            this.lblScaleDistribution.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblScaleDistribution.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblScaleDistribution.HideInPrivacyMode = false;
            this.lblScaleDistribution.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblScaleDistribution.Location = new System.Drawing.Point(0, 0);
            this.lblScaleDistribution.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblScaleDistribution.Name = "lblScaleDistribution";
            this.lblScaleDistribution.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblScaleDistribution.PrivacyModeReplacementText = "***";
            this.lblScaleDistribution.Size = new System.Drawing.Size(338, 32);
            this.lblScaleDistribution.TabIndex = 60;
            this.lblScaleDistribution.Text = "Scale Distribution";
            this.lblScaleDistribution.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblScaleDistribution.WidgetLabelFontSize = 15F;
            // 
            // pnlScaleDistributionHolder
            // 
            this.pnlScaleDistributionHolder.Controls.Add(this.ddmDistribution);
            this.pnlScaleDistributionHolder.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlScaleDistributionHolder.Location = new System.Drawing.Point(338, 0);
            this.pnlScaleDistributionHolder.Name = "pnlScaleDistributionHolder";
            this.pnlScaleDistributionHolder.Padding = new System.Windows.Forms.Padding(50, 17, 0, 17);
            this.pnlScaleDistributionHolder.Size = new System.Drawing.Size(170, 69);
            this.pnlScaleDistributionHolder.TabIndex = 81;
            // 
            // ddmDistribution
            // 
            this.ddmDistribution.AllowEmptyDropDownOpen = false;
            this.ddmDistribution.AllowSingleItemDrop = true;
            this.ddmDistribution.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.ddmDistribution.DisplayMember = null;
            this.ddmDistribution.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ddmDistribution.DropDownOpen = false;
            this.ddmDistribution.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ddmDistribution.ForeColor = System.Drawing.Color.Gainsboro;
            this.ddmDistribution.HasSubItems = false;
            this.ddmDistribution.HighlightSelectedItem = true;
            this.ddmDistribution.IsError = false;
            this.ddmDistribution.IsSelected = false;
            this.ddmDistribution.Location = new System.Drawing.Point(50, 17);
            this.ddmDistribution.Margin = new System.Windows.Forms.Padding(0);
            this.ddmDistribution.Name = "ddmDistribution";
            this.ddmDistribution.Renderer = null;
            this.ddmDistribution.SelectedItem = null;
            this.ddmDistribution.Size = new System.Drawing.Size(120, 35);
            this.ddmDistribution.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.ddmDistribution.TabIndex = 62;
            this.ddmDistribution.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ddmDistribution.UseVisualStyleBackColor = false;
            // 
            // pnlUpdateSpeed
            // 
            this.pnlUpdateSpeed.Controls.Add(this.lblUpdateSpeedDescription);
            this.pnlUpdateSpeed.Controls.Add(this.lblUpdateSpeed);
            this.pnlUpdateSpeed.Controls.Add(this.pnlUpdateSpeedHolder);
            this.pnlUpdateSpeed.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlUpdateSpeed.Location = new System.Drawing.Point(25, 560);
            this.pnlUpdateSpeed.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlUpdateSpeed.Name = "pnlUpdateSpeed";
            this.pnlUpdateSpeed.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlUpdateSpeed.Size = new System.Drawing.Size(508, 70);
            this.pnlUpdateSpeed.TabIndex = 74;
            // 
            // lblUpdateSpeedDescription
            // 
            this.lblUpdateSpeedDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUpdateSpeedDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblUpdateSpeedDescription.HideInPrivacyMode = false;
            this.lblUpdateSpeedDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblUpdateSpeedDescription.Location = new System.Drawing.Point(0, 32);
            this.lblUpdateSpeedDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUpdateSpeedDescription.Name = "lblUpdateSpeedDescription";
            this.lblUpdateSpeedDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblUpdateSpeedDescription.PrivacyModeReplacementText = "***";
            this.lblUpdateSpeedDescription.Size = new System.Drawing.Size(338, 37);
            this.lblUpdateSpeedDescription.TabIndex = 69;
            this.lblUpdateSpeedDescription.Text = "Set how quickly the DOM updates (in milliseconds), giving you more time to process the information";
            this.lblUpdateSpeedDescription.WidgetLabelFontSize = 15F;
            // 
            // lblUpdateSpeed
            // 
            this.lblUpdateSpeed.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblUpdateSpeed.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblUpdateSpeed.HideInPrivacyMode = false;
            this.lblUpdateSpeed.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblUpdateSpeed.Location = new System.Drawing.Point(0, 0);
            this.lblUpdateSpeed.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUpdateSpeed.Name = "lblUpdateSpeed";
            this.lblUpdateSpeed.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblUpdateSpeed.PrivacyModeReplacementText = "***";
            this.lblUpdateSpeed.Size = new System.Drawing.Size(338, 32);
            this.lblUpdateSpeed.TabIndex = 60;
            this.lblUpdateSpeed.Text = "Update Speed";
            this.lblUpdateSpeed.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblUpdateSpeed.WidgetLabelFontSize = 15F;
            // 
            // pnlUpdateSpeedHolder
            // 
            this.pnlUpdateSpeedHolder.Controls.Add(this.ddmUpdateSpeed);
            this.pnlUpdateSpeedHolder.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlUpdateSpeedHolder.Location = new System.Drawing.Point(338, 0);
            this.pnlUpdateSpeedHolder.Name = "pnlUpdateSpeedHolder";
            this.pnlUpdateSpeedHolder.Padding = new System.Windows.Forms.Padding(50, 17, 0, 17);
            this.pnlUpdateSpeedHolder.Size = new System.Drawing.Size(170, 69);
            this.pnlUpdateSpeedHolder.TabIndex = 81;
            // 
            // ddmUpdateSpeed
            // 
            this.ddmUpdateSpeed.AllowEmptyDropDownOpen = false;
            this.ddmUpdateSpeed.AllowSingleItemDrop = true;
            this.ddmUpdateSpeed.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.ddmUpdateSpeed.DisplayMember = null;
            this.ddmUpdateSpeed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ddmUpdateSpeed.DropDownOpen = false;
            this.ddmUpdateSpeed.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ddmUpdateSpeed.ForeColor = System.Drawing.Color.Gainsboro;
            this.ddmUpdateSpeed.HasSubItems = false;
            this.ddmUpdateSpeed.HighlightSelectedItem = true;
            this.ddmUpdateSpeed.IsError = false;
            this.ddmUpdateSpeed.IsSelected = false;
            this.ddmUpdateSpeed.Location = new System.Drawing.Point(50, 17);
            this.ddmUpdateSpeed.Margin = new System.Windows.Forms.Padding(0);
            this.ddmUpdateSpeed.Name = "ddmUpdateSpeed";
            this.ddmUpdateSpeed.Renderer = null;
            this.ddmUpdateSpeed.SelectedItem = null;
            this.ddmUpdateSpeed.Size = new System.Drawing.Size(120, 35);
            this.ddmUpdateSpeed.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.ddmUpdateSpeed.TabIndex = 62;
            this.ddmUpdateSpeed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ddmUpdateSpeed.UseVisualStyleBackColor = false;
            // 
            // pnlGrouping
            // 
            this.pnlGrouping.Controls.Add(this.lblGroupingDescription);
            this.pnlGrouping.Controls.Add(this.lblGrouping);
            this.pnlGrouping.Controls.Add(this.pnlUserCurrencyHolder);
            this.pnlGrouping.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlGrouping.Location = new System.Drawing.Point(25, 490);
            this.pnlGrouping.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlGrouping.Name = "pnlGrouping";
            this.pnlGrouping.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlGrouping.Size = new System.Drawing.Size(508, 70);
            this.pnlGrouping.TabIndex = 72;
            this.pnlGrouping.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblGroupingDescription
            // 
            this.lblGroupingDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblGroupingDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblGroupingDescription.HideInPrivacyMode = false;
            this.lblGroupingDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblGroupingDescription.Location = new System.Drawing.Point(0, 32);
            this.lblGroupingDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblGroupingDescription.Name = "lblGroupingDescription";
            this.lblGroupingDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblGroupingDescription.PrivacyModeReplacementText = "***";
            this.lblGroupingDescription.Size = new System.Drawing.Size(338, 37);
            this.lblGroupingDescription.TabIndex = 69;
            this.lblGroupingDescription.Text = "Group DOM to easily place orders at the correct level\r\n";
            this.lblGroupingDescription.WidgetLabelFontSize = 15F;
            // 
            // lblGrouping
            // 
            this.lblGrouping.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblGrouping.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblGrouping.HideInPrivacyMode = false;
            this.lblGrouping.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblGrouping.Location = new System.Drawing.Point(0, 0);
            this.lblGrouping.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblGrouping.Name = "lblGrouping";
            this.lblGrouping.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblGrouping.PrivacyModeReplacementText = "***";
            this.lblGrouping.Size = new System.Drawing.Size(338, 32);
            this.lblGrouping.TabIndex = 60;
            this.lblGrouping.Text = "Grouping";
            this.lblGrouping.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblGrouping.WidgetLabelFontSize = 15F;
            // 
            // pnlUserCurrencyHolder
            // 
            this.pnlUserCurrencyHolder.Controls.Add(this.ddmGrouping);
            this.pnlUserCurrencyHolder.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlUserCurrencyHolder.Location = new System.Drawing.Point(338, 0);
            this.pnlUserCurrencyHolder.Name = "pnlUserCurrencyHolder";
            this.pnlUserCurrencyHolder.Padding = new System.Windows.Forms.Padding(50, 17, 0, 17);
            this.pnlUserCurrencyHolder.Size = new System.Drawing.Size(170, 69);
            this.pnlUserCurrencyHolder.TabIndex = 81;
            // 
            // ddmGrouping
            // 
            this.ddmGrouping.AllowEmptyDropDownOpen = false;
            this.ddmGrouping.AllowSingleItemDrop = true;
            this.ddmGrouping.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.ddmGrouping.DisplayMember = null;
            this.ddmGrouping.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ddmGrouping.DropDownOpen = false;
            this.ddmGrouping.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ddmGrouping.ForeColor = System.Drawing.Color.Gainsboro;
            this.ddmGrouping.HasSubItems = false;
            this.ddmGrouping.HighlightSelectedItem = true;
            this.ddmGrouping.IsError = false;
            this.ddmGrouping.IsSelected = false;
            this.ddmGrouping.Location = new System.Drawing.Point(50, 17);
            this.ddmGrouping.Margin = new System.Windows.Forms.Padding(0);
            this.ddmGrouping.Name = "ddmGrouping";
            this.ddmGrouping.Renderer = null;
            this.ddmGrouping.SelectedItem = null;
            this.ddmGrouping.Size = new System.Drawing.Size(120, 35);
            this.ddmGrouping.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.ddmGrouping.TabIndex = 62;
            this.ddmGrouping.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ddmGrouping.UseVisualStyleBackColor = false;
            // 
            // pnlVolumeProfilePeriod
            // 
            this.pnlVolumeProfilePeriod.Controls.Add(this.lblVolumeProfilePeriodDescription);
            this.pnlVolumeProfilePeriod.Controls.Add(this.lblVolumeProfilePeriod);
            this.pnlVolumeProfilePeriod.Controls.Add(this.pnlVolumeProfilePeriodHolder);
            this.pnlVolumeProfilePeriod.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlVolumeProfilePeriod.Location = new System.Drawing.Point(25, 420);
            this.pnlVolumeProfilePeriod.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlVolumeProfilePeriod.Name = "pnlVolumeProfilePeriod";
            this.pnlVolumeProfilePeriod.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlVolumeProfilePeriod.Size = new System.Drawing.Size(508, 70);
            this.pnlVolumeProfilePeriod.TabIndex = 80;
            this.pnlVolumeProfilePeriod.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblVolumeProfilePeriodDescription
            // 
            this.lblVolumeProfilePeriodDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblVolumeProfilePeriodDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblVolumeProfilePeriodDescription.HideInPrivacyMode = false;
            this.lblVolumeProfilePeriodDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblVolumeProfilePeriodDescription.Location = new System.Drawing.Point(0, 32);
            this.lblVolumeProfilePeriodDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblVolumeProfilePeriodDescription.Name = "lblVolumeProfilePeriodDescription";
            this.lblVolumeProfilePeriodDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblVolumeProfilePeriodDescription.PrivacyModeReplacementText = "***";
            this.lblVolumeProfilePeriodDescription.Size = new System.Drawing.Size(338, 37);
            this.lblVolumeProfilePeriodDescription.TabIndex = 69;
            this.lblVolumeProfilePeriodDescription.Text = "Set the rolling period for which the volume profile will be calculated";
            this.lblVolumeProfilePeriodDescription.WidgetLabelFontSize = 15F;
            // 
            // lblVolumeProfilePeriod
            // 
            this.lblVolumeProfilePeriod.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblVolumeProfilePeriod.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblVolumeProfilePeriod.HideInPrivacyMode = false;
            this.lblVolumeProfilePeriod.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblVolumeProfilePeriod.Location = new System.Drawing.Point(0, 0);
            this.lblVolumeProfilePeriod.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblVolumeProfilePeriod.Name = "lblVolumeProfilePeriod";
            this.lblVolumeProfilePeriod.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblVolumeProfilePeriod.PrivacyModeReplacementText = "***";
            this.lblVolumeProfilePeriod.Size = new System.Drawing.Size(338, 32);
            this.lblVolumeProfilePeriod.TabIndex = 60;
            this.lblVolumeProfilePeriod.Text = "Volume Profile Period";
            this.lblVolumeProfilePeriod.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblVolumeProfilePeriod.WidgetLabelFontSize = 15F;
            // 
            // pnlVolumeProfilePeriodHolder
            // 
            this.pnlVolumeProfilePeriodHolder.Controls.Add(this.ddmVolumeProfilePeriod);
            this.pnlVolumeProfilePeriodHolder.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlVolumeProfilePeriodHolder.Location = new System.Drawing.Point(338, 0);
            this.pnlVolumeProfilePeriodHolder.Name = "pnlVolumeProfilePeriodHolder";
            this.pnlVolumeProfilePeriodHolder.Padding = new System.Windows.Forms.Padding(50, 17, 0, 17);
            this.pnlVolumeProfilePeriodHolder.Size = new System.Drawing.Size(170, 69);
            this.pnlVolumeProfilePeriodHolder.TabIndex = 81;
            // 
            // ddmVolumeProfilePeriod
            // 
            this.ddmVolumeProfilePeriod.AllowEmptyDropDownOpen = false;
            this.ddmVolumeProfilePeriod.AllowSingleItemDrop = true;
            this.ddmVolumeProfilePeriod.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.ddmVolumeProfilePeriod.DisplayMember = null;
            this.ddmVolumeProfilePeriod.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ddmVolumeProfilePeriod.DropDownOpen = false;
            this.ddmVolumeProfilePeriod.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ddmVolumeProfilePeriod.ForeColor = System.Drawing.Color.Gainsboro;
            this.ddmVolumeProfilePeriod.HasSubItems = false;
            this.ddmVolumeProfilePeriod.HighlightSelectedItem = true;
            this.ddmVolumeProfilePeriod.IsError = false;
            this.ddmVolumeProfilePeriod.IsSelected = false;
            this.ddmVolumeProfilePeriod.Location = new System.Drawing.Point(50, 17);
            this.ddmVolumeProfilePeriod.Margin = new System.Windows.Forms.Padding(0);
            this.ddmVolumeProfilePeriod.Name = "ddmVolumeProfilePeriod";
            this.ddmVolumeProfilePeriod.Renderer = null;
            this.ddmVolumeProfilePeriod.SelectedItem = null;
            this.ddmVolumeProfilePeriod.Size = new System.Drawing.Size(120, 35);
            this.ddmVolumeProfilePeriod.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.ddmVolumeProfilePeriod.TabIndex = 62;
            this.ddmVolumeProfilePeriod.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ddmVolumeProfilePeriod.UseVisualStyleBackColor = false;
            // 
            // pnlShowVWAP
            // 
            this.pnlShowVWAP.Controls.Add(this.lblShowVWAPDescription);
            this.pnlShowVWAP.Controls.Add(this.lblShowVWAP);
            this.pnlShowVWAP.Controls.Add(this.tglShowVWAP);
            this.pnlShowVWAP.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlShowVWAP.Location = new System.Drawing.Point(25, 350);
            this.pnlShowVWAP.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlShowVWAP.Name = "pnlShowVWAP";
            this.pnlShowVWAP.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlShowVWAP.Size = new System.Drawing.Size(508, 70);
            this.pnlShowVWAP.TabIndex = 79;
            this.pnlShowVWAP.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblShowVWAPDescription
            // 
            this.lblShowVWAPDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblShowVWAPDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblShowVWAPDescription.HideInPrivacyMode = false;
            this.lblShowVWAPDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblShowVWAPDescription.Location = new System.Drawing.Point(0, 32);
            this.lblShowVWAPDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblShowVWAPDescription.Name = "lblShowVWAPDescription";
            this.lblShowVWAPDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblShowVWAPDescription.PrivacyModeReplacementText = "***";
            this.lblShowVWAPDescription.Size = new System.Drawing.Size(338, 37);
            this.lblShowVWAPDescription.TabIndex = 78;
            this.lblShowVWAPDescription.Text = "The price column will show the VWAP of the session";
            this.lblShowVWAPDescription.WidgetLabelFontSize = 15F;
            // 
            // lblShowVWAP
            // 
            this.lblShowVWAP.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblShowVWAP.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblShowVWAP.HideInPrivacyMode = false;
            this.lblShowVWAP.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblShowVWAP.Location = new System.Drawing.Point(0, 0);
            this.lblShowVWAP.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblShowVWAP.Name = "lblShowVWAP";
            this.lblShowVWAP.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblShowVWAP.PrivacyModeReplacementText = "***";
            this.lblShowVWAP.Size = new System.Drawing.Size(338, 32);
            this.lblShowVWAP.TabIndex = 66;
            this.lblShowVWAP.Text = "Show VWAP";
            this.lblShowVWAP.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblShowVWAP.WidgetLabelFontSize = 15F;
            // 
            // tglShowVWAP
            // 
            this.tglShowVWAP.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            this.tglShowVWAP.Checked = false;
            this.tglShowVWAP.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglShowVWAP.Location = new System.Drawing.Point(338, 0);
            this.tglShowVWAP.Name = "tglShowVWAP";
            this.tglShowVWAP.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.tglShowVWAP.Size = new System.Drawing.Size(170, 69);
            this.tglShowVWAP.TabIndex = 77;
            this.tglShowVWAP.Text = null;
            // 
            // pnlShowVolumeColumns
            // 
            this.pnlShowVolumeColumns.Controls.Add(this.lblShowVolumeColumnsDescription);
            this.pnlShowVolumeColumns.Controls.Add(this.lblShowVolumeColumns);
            this.pnlShowVolumeColumns.Controls.Add(this.tglShowVolumeColumns);
            this.pnlShowVolumeColumns.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlShowVolumeColumns.Location = new System.Drawing.Point(25, 280);
            this.pnlShowVolumeColumns.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlShowVolumeColumns.Name = "pnlShowVolumeColumns";
            this.pnlShowVolumeColumns.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlShowVolumeColumns.Size = new System.Drawing.Size(508, 70);
            this.pnlShowVolumeColumns.TabIndex = 78;
            this.pnlShowVolumeColumns.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblShowVolumeColumnsDescription
            // 
            this.lblShowVolumeColumnsDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblShowVolumeColumnsDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblShowVolumeColumnsDescription.HideInPrivacyMode = false;
            this.lblShowVolumeColumnsDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblShowVolumeColumnsDescription.Location = new System.Drawing.Point(0, 32);
            this.lblShowVolumeColumnsDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblShowVolumeColumnsDescription.Name = "lblShowVolumeColumnsDescription";
            this.lblShowVolumeColumnsDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblShowVolumeColumnsDescription.PrivacyModeReplacementText = "***";
            this.lblShowVolumeColumnsDescription.Size = new System.Drawing.Size(338, 37);
            this.lblShowVolumeColumnsDescription.TabIndex = 78;
            this.lblShowVolumeColumnsDescription.Text = "Show columns for amounts bought and sold";
            this.lblShowVolumeColumnsDescription.WidgetLabelFontSize = 15F;
            // 
            // lblShowVolumeColumns
            // 
            this.lblShowVolumeColumns.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblShowVolumeColumns.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblShowVolumeColumns.HideInPrivacyMode = false;
            this.lblShowVolumeColumns.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblShowVolumeColumns.Location = new System.Drawing.Point(0, 0);
            this.lblShowVolumeColumns.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblShowVolumeColumns.Name = "lblShowVolumeColumns";
            this.lblShowVolumeColumns.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblShowVolumeColumns.PrivacyModeReplacementText = "***";
            this.lblShowVolumeColumns.Size = new System.Drawing.Size(338, 32);
            this.lblShowVolumeColumns.TabIndex = 66;
            this.lblShowVolumeColumns.Text = "Show Volume Columns";
            this.lblShowVolumeColumns.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblShowVolumeColumns.WidgetLabelFontSize = 15F;
            // 
            // tglShowVolumeColumns
            // 
            this.tglShowVolumeColumns.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            this.tglShowVolumeColumns.Checked = false;
            this.tglShowVolumeColumns.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglShowVolumeColumns.Location = new System.Drawing.Point(338, 0);
            this.tglShowVolumeColumns.Name = "tglShowVolumeColumns";
            this.tglShowVolumeColumns.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.tglShowVolumeColumns.Size = new System.Drawing.Size(170, 69);
            this.tglShowVolumeColumns.TabIndex = 77;
            this.tglShowVolumeColumns.Text = null;
            // 
            // pnlShowAlgoOrders
            // 
            this.pnlShowAlgoOrders.Controls.Add(this.lblShowAlgoOrdersDescription);
            this.pnlShowAlgoOrders.Controls.Add(this.lblShowAlgoOrders);
            this.pnlShowAlgoOrders.Controls.Add(this.tglShowAlgoOrders);
            this.pnlShowAlgoOrders.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlShowAlgoOrders.Location = new System.Drawing.Point(25, 210);
            this.pnlShowAlgoOrders.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlShowAlgoOrders.Name = "pnlShowAlgoOrders";
            this.pnlShowAlgoOrders.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlShowAlgoOrders.Size = new System.Drawing.Size(508, 70);
            this.pnlShowAlgoOrders.TabIndex = 77;
            this.pnlShowAlgoOrders.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblShowAlgoOrdersDescription
            // 
            this.lblShowAlgoOrdersDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblShowAlgoOrdersDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblShowAlgoOrdersDescription.HideInPrivacyMode = false;
            this.lblShowAlgoOrdersDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblShowAlgoOrdersDescription.Location = new System.Drawing.Point(0, 32);
            this.lblShowAlgoOrdersDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblShowAlgoOrdersDescription.Name = "lblShowAlgoOrdersDescription";
            this.lblShowAlgoOrdersDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblShowAlgoOrdersDescription.PrivacyModeReplacementText = "***";
            this.lblShowAlgoOrdersDescription.Size = new System.Drawing.Size(338, 37);
            this.lblShowAlgoOrdersDescription.TabIndex = 78;
            this.lblShowAlgoOrdersDescription.Text = "You will not be able to edit or cancel algo orders regardless of this setting";
            this.lblShowAlgoOrdersDescription.WidgetLabelFontSize = 15F;
            // 
            // lblShowAlgoOrders
            // 
            this.lblShowAlgoOrders.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblShowAlgoOrders.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblShowAlgoOrders.HideInPrivacyMode = false;
            this.lblShowAlgoOrders.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblShowAlgoOrders.Location = new System.Drawing.Point(0, 0);
            this.lblShowAlgoOrders.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblShowAlgoOrders.Name = "lblShowAlgoOrders";
            this.lblShowAlgoOrders.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblShowAlgoOrders.PrivacyModeReplacementText = "***";
            this.lblShowAlgoOrders.Size = new System.Drawing.Size(338, 32);
            this.lblShowAlgoOrders.TabIndex = 66;
            this.lblShowAlgoOrders.Text = "Show Algo Orders";
            this.lblShowAlgoOrders.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblShowAlgoOrders.WidgetLabelFontSize = 15F;
            // 
            // tglShowAlgoOrders
            // 
            this.tglShowAlgoOrders.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            this.tglShowAlgoOrders.Checked = false;
            this.tglShowAlgoOrders.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglShowAlgoOrders.Location = new System.Drawing.Point(338, 0);
            this.tglShowAlgoOrders.Name = "tglShowAlgoOrders";
            this.tglShowAlgoOrders.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.tglShowAlgoOrders.Size = new System.Drawing.Size(170, 69);
            this.tglShowAlgoOrders.TabIndex = 77;
            this.tglShowAlgoOrders.Text = null;
            // 
            // pnlAbbreviateQuantity
            // 
            this.pnlAbbreviateQuantity.Controls.Add(this.lblAbbreviateQuantityDescription);
            this.pnlAbbreviateQuantity.Controls.Add(this.lblAbbreviateQuantity);
            this.pnlAbbreviateQuantity.Controls.Add(this.tglAbbreviateQuantity);
            this.pnlAbbreviateQuantity.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAbbreviateQuantity.Location = new System.Drawing.Point(25, 140);
            this.pnlAbbreviateQuantity.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlAbbreviateQuantity.Name = "pnlAbbreviateQuantity";
            this.pnlAbbreviateQuantity.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlAbbreviateQuantity.Size = new System.Drawing.Size(508, 70);
            this.pnlAbbreviateQuantity.TabIndex = 75;
            this.pnlAbbreviateQuantity.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblAbbreviateQuantityDescription
            // 
            this.lblAbbreviateQuantityDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAbbreviateQuantityDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblAbbreviateQuantityDescription.HideInPrivacyMode = false;
            this.lblAbbreviateQuantityDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblAbbreviateQuantityDescription.Location = new System.Drawing.Point(0, 32);
            this.lblAbbreviateQuantityDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAbbreviateQuantityDescription.Name = "lblAbbreviateQuantityDescription";
            this.lblAbbreviateQuantityDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblAbbreviateQuantityDescription.PrivacyModeReplacementText = "***";
            this.lblAbbreviateQuantityDescription.Size = new System.Drawing.Size(338, 37);
            this.lblAbbreviateQuantityDescription.TabIndex = 78;
            this.lblAbbreviateQuantityDescription.Text = "Abbreviate quantities such that 1,000 will be shown as 1k etc.";
            this.lblAbbreviateQuantityDescription.WidgetLabelFontSize = 15F;
            // 
            // lblAbbreviateQuantity
            // 
            this.lblAbbreviateQuantity.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblAbbreviateQuantity.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblAbbreviateQuantity.HideInPrivacyMode = false;
            this.lblAbbreviateQuantity.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblAbbreviateQuantity.Location = new System.Drawing.Point(0, 0);
            this.lblAbbreviateQuantity.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAbbreviateQuantity.Name = "lblAbbreviateQuantity";
            this.lblAbbreviateQuantity.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblAbbreviateQuantity.PrivacyModeReplacementText = "***";
            this.lblAbbreviateQuantity.Size = new System.Drawing.Size(338, 32);
            this.lblAbbreviateQuantity.TabIndex = 66;
            this.lblAbbreviateQuantity.Text = "Abbreviate Quantities";
            this.lblAbbreviateQuantity.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblAbbreviateQuantity.WidgetLabelFontSize = 15F;
            // 
            // tglAbbreviateQuantity
            // 
            this.tglAbbreviateQuantity.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            this.tglAbbreviateQuantity.Checked = false;
            this.tglAbbreviateQuantity.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglAbbreviateQuantity.Location = new System.Drawing.Point(338, 0);
            this.tglAbbreviateQuantity.Name = "tglAbbreviateQuantity";
            this.tglAbbreviateQuantity.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.tglAbbreviateQuantity.Size = new System.Drawing.Size(170, 69);
            this.tglAbbreviateQuantity.TabIndex = 77;
            this.tglAbbreviateQuantity.Text = null;
            // 
            // pnlShowQuantitiesInLotSize
            // 
            this.pnlShowQuantitiesInLotSize.Controls.Add(this.lblShowQuantitiesInLotSizeDescription);
            this.pnlShowQuantitiesInLotSize.Controls.Add(this.lblShowQuantitiesInLotSize);
            this.pnlShowQuantitiesInLotSize.Controls.Add(this.tglShowQuantitiesInLotSize);
            this.pnlShowQuantitiesInLotSize.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlShowQuantitiesInLotSize.Location = new System.Drawing.Point(25, 70);
            this.pnlShowQuantitiesInLotSize.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlShowQuantitiesInLotSize.Name = "pnlShowQuantitiesInLotSize";
            this.pnlShowQuantitiesInLotSize.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlShowQuantitiesInLotSize.Size = new System.Drawing.Size(508, 70);
            this.pnlShowQuantitiesInLotSize.TabIndex = 76;
            this.pnlShowQuantitiesInLotSize.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblShowQuantitiesInLotSizeDescription
            // 
            this.lblShowQuantitiesInLotSizeDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblShowQuantitiesInLotSizeDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblShowQuantitiesInLotSizeDescription.HideInPrivacyMode = false;
            this.lblShowQuantitiesInLotSizeDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblShowQuantitiesInLotSizeDescription.Location = new System.Drawing.Point(0, 32);
            this.lblShowQuantitiesInLotSizeDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblShowQuantitiesInLotSizeDescription.Name = "lblShowQuantitiesInLotSizeDescription";
            this.lblShowQuantitiesInLotSizeDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblShowQuantitiesInLotSizeDescription.PrivacyModeReplacementText = "***";
            this.lblShowQuantitiesInLotSizeDescription.Size = new System.Drawing.Size(338, 37);
            this.lblShowQuantitiesInLotSizeDescription.TabIndex = 78;
            this.lblShowQuantitiesInLotSizeDescription.Text = "All quantities will be shown with respect to the chosen lot size";
            this.lblShowQuantitiesInLotSizeDescription.WidgetLabelFontSize = 15F;
            // 
            // lblShowQuantitiesInLotSize
            // 
            this.lblShowQuantitiesInLotSize.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblShowQuantitiesInLotSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblShowQuantitiesInLotSize.HideInPrivacyMode = false;
            this.lblShowQuantitiesInLotSize.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblShowQuantitiesInLotSize.Location = new System.Drawing.Point(0, 0);
            this.lblShowQuantitiesInLotSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblShowQuantitiesInLotSize.Name = "lblShowQuantitiesInLotSize";
            this.lblShowQuantitiesInLotSize.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblShowQuantitiesInLotSize.PrivacyModeReplacementText = "***";
            this.lblShowQuantitiesInLotSize.Size = new System.Drawing.Size(338, 32);
            this.lblShowQuantitiesInLotSize.TabIndex = 66;
            this.lblShowQuantitiesInLotSize.Text = "Show Quantities in Lot Size";
            this.lblShowQuantitiesInLotSize.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblShowQuantitiesInLotSize.WidgetLabelFontSize = 15F;
            // 
            // tglShowQuantitiesInLotSize
            // 
            this.tglShowQuantitiesInLotSize.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            this.tglShowQuantitiesInLotSize.Checked = false;
            this.tglShowQuantitiesInLotSize.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglShowQuantitiesInLotSize.Location = new System.Drawing.Point(338, 0);
            this.tglShowQuantitiesInLotSize.Name = "tglShowQuantitiesInLotSize";
            this.tglShowQuantitiesInLotSize.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.tglShowQuantitiesInLotSize.Size = new System.Drawing.Size(170, 69);
            this.tglShowQuantitiesInLotSize.TabIndex = 77;
            this.tglShowQuantitiesInLotSize.Text = null;
            // 
            // pnlLocked
            // 
            this.pnlLocked.Controls.Add(this.lblLockedDescription);
            this.pnlLocked.Controls.Add(this.lblLocked);
            this.pnlLocked.Controls.Add(this.tglLocked);
            this.pnlLocked.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlLocked.Location = new System.Drawing.Point(25, 0);
            this.pnlLocked.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlLocked.Name = "pnlLocked";
            this.pnlLocked.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlLocked.Size = new System.Drawing.Size(508, 70);
            this.pnlLocked.TabIndex = 67;
            this.pnlLocked.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblLockedDescription
            // 
            this.lblLockedDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLockedDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblLockedDescription.HideInPrivacyMode = false;
            this.lblLockedDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblLockedDescription.Location = new System.Drawing.Point(0, 32);
            this.lblLockedDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLockedDescription.Name = "lblLockedDescription";
            this.lblLockedDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblLockedDescription.PrivacyModeReplacementText = "***";
            this.lblLockedDescription.Size = new System.Drawing.Size(338, 37);
            this.lblLockedDescription.TabIndex = 78;
            this.lblLockedDescription.Text = "Lock view to mid price of orderbook ";
            this.lblLockedDescription.WidgetLabelFontSize = 15F;
            // 
            // lblLocked
            // 
            this.lblLocked.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblLocked.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblLocked.HideInPrivacyMode = false;
            this.lblLocked.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblLocked.Location = new System.Drawing.Point(0, 0);
            this.lblLocked.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLocked.Name = "lblLocked";
            this.lblLocked.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblLocked.PrivacyModeReplacementText = "***";
            this.lblLocked.Size = new System.Drawing.Size(338, 32);
            this.lblLocked.TabIndex = 66;
            this.lblLocked.Text = "Lock to Mid Price";
            this.lblLocked.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblLocked.WidgetLabelFontSize = 15F;
            // 
            // tglLocked
            // 
            this.tglLocked.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            this.tglLocked.Checked = false;
            this.tglLocked.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglLocked.Location = new System.Drawing.Point(338, 0);
            this.tglLocked.Name = "tglLocked";
            this.tglLocked.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.tglLocked.Size = new System.Drawing.Size(170, 69);
            this.tglLocked.TabIndex = 77;
            this.tglLocked.Text = null;
            // 
            // ucFooter
            // 
            this.ucFooter.AcceptButtonEnabled = true;
            this.ucFooter.AcceptButtonText = "Apply";
            this.ucFooter.BackColor = System.Drawing.Color.White;
            this.ucFooter.CancelButtonEnabled = true;
            this.ucFooter.CancelButtonText = "Close";
            this.ucFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ucFooter.Location = new System.Drawing.Point(0, 641);
            this.ucFooter.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucFooter.Name = "ucFooter";
            this.ucFooter.ShowSideBorders = false;
            this.ucFooter.ShowTopBorder = false;
            this.ucFooter.Size = new System.Drawing.Size(566, 51);
            this.ucFooter.TabIndex = 65;
            this.ucFooter.Accept += new System.EventHandler(this.ucFooter_Accept);
            this.ucFooter.Cancel += new System.EventHandler(this.ucFooter_Cancel);
            // 
            // pnlOuter
            // 
            this.pnlOuter.Controls.Add(this.pnlInner);
            this.pnlOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOuter.Location = new System.Drawing.Point(0, 0);
            this.pnlOuter.Name = "pnlOuter";
            this.pnlOuter.Padding = new System.Windows.Forms.Padding(4);
            this.pnlOuter.Size = new System.Drawing.Size(566, 641);
            this.pnlOuter.TabIndex = 66;
            // 
            // frmDOMTraderSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(566, 692);
            this.Controls.Add(this.pnlOuter);
            this.Controls.Add(this.ucFooter);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDOMTraderSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DOM Settings";
            this.pnlInner.ResumeLayout(false);
            this.pnlScaleDistribution.ResumeLayout(false);
            this.pnlScaleDistributionHolder.ResumeLayout(false);
            this.pnlUpdateSpeed.ResumeLayout(false);
            this.pnlUpdateSpeedHolder.ResumeLayout(false);
            this.pnlGrouping.ResumeLayout(false);
            this.pnlUserCurrencyHolder.ResumeLayout(false);
            this.pnlVolumeProfilePeriod.ResumeLayout(false);
            this.pnlVolumeProfilePeriodHolder.ResumeLayout(false);
            this.pnlShowVWAP.ResumeLayout(false);
            this.pnlShowVolumeColumns.ResumeLayout(false);
            this.pnlShowAlgoOrders.ResumeLayout(false);
            this.pnlAbbreviateQuantity.ResumeLayout(false);
            this.pnlShowQuantitiesInLotSize.ResumeLayout(false);
            this.pnlLocked.ResumeLayout(false);
            this.pnlOuter.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlInner;
        private System.Windows.Forms.Panel pnlLocked;
        private Sandwich.CustomControls.swLabel lblLockedDescription;
        private Sandwich.CustomControls.swLabel lblLocked;
        private Sandwich.CustomControls.swToggle tglLocked;
        private System.Windows.Forms.Panel pnlGrouping;
        private Sandwich.CustomControls.swLabel lblGroupingDescription;
        private Sandwich.CustomControls.swLabel lblGrouping;
        private System.Windows.Forms.Panel pnlUserCurrencyHolder;
        private System.Windows.Forms.Panel pnlScaleDistribution;
        private Sandwich.CustomControls.swLabel lblScaleDistributionDescription;
        private Sandwich.CustomControls.swLabel lblScaleDistribution;
        private System.Windows.Forms.Panel pnlScaleDistributionHolder;
        private Sandwich.CustomControls.swFormFooter ucFooter;
        private Sandwich.CustomControls.swDropDownMenu ddmDistribution;
        private Sandwich.CustomControls.swDropDownMenu ddmGrouping;
        private System.Windows.Forms.Panel pnlOuter;
        private System.Windows.Forms.Panel pnlUpdateSpeed;
        private Sandwich.CustomControls.swLabel lblUpdateSpeedDescription;
        private Sandwich.CustomControls.swLabel lblUpdateSpeed;
        private System.Windows.Forms.Panel pnlUpdateSpeedHolder;
        private Sandwich.CustomControls.swDropDownMenu ddmUpdateSpeed;
        private System.Windows.Forms.Panel pnlAbbreviateQuantity;
        private Sandwich.CustomControls.swLabel lblAbbreviateQuantityDescription;
        private Sandwich.CustomControls.swLabel lblAbbreviateQuantity;
        private Sandwich.CustomControls.swToggle tglAbbreviateQuantity;
        private System.Windows.Forms.Panel pnlShowQuantitiesInLotSize;
        private Sandwich.CustomControls.swLabel lblShowQuantitiesInLotSizeDescription;
        private Sandwich.CustomControls.swLabel lblShowQuantitiesInLotSize;
        private Sandwich.CustomControls.swToggle tglShowQuantitiesInLotSize;
        private System.Windows.Forms.Panel pnlShowAlgoOrders;
        private Sandwich.CustomControls.swLabel lblShowAlgoOrdersDescription;
        private Sandwich.CustomControls.swLabel lblShowAlgoOrders;
        private Sandwich.CustomControls.swToggle tglShowAlgoOrders;
        private System.Windows.Forms.Panel pnlShowVolumeColumns;
        private Sandwich.CustomControls.swLabel lblShowVolumeColumnsDescription;
        private Sandwich.CustomControls.swLabel lblShowVolumeColumns;
        private Sandwich.CustomControls.swToggle tglShowVolumeColumns;
        private System.Windows.Forms.Panel pnlShowVWAP;
        private Sandwich.CustomControls.swLabel lblShowVWAPDescription;
        private Sandwich.CustomControls.swLabel lblShowVWAP;
        private Sandwich.CustomControls.swToggle tglShowVWAP;
        private System.Windows.Forms.Panel pnlVolumeProfilePeriod;
        private Sandwich.CustomControls.swLabel lblVolumeProfilePeriodDescription;
        private Sandwich.CustomControls.swLabel lblVolumeProfilePeriod;
        private System.Windows.Forms.Panel pnlVolumeProfilePeriodHolder;
        private Sandwich.CustomControls.swDropDownMenu ddmVolumeProfilePeriod;
    }
}
