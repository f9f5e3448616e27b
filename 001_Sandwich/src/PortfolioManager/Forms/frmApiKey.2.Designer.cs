using Sandwich.CustomControls;
using Sandwich.Theming;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms
{
	partial class frmApiKey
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmApiKey));
			this.pnlMid = new System.Windows.Forms.Panel();
			this.btnHiddenClose = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.pnlDydx = new System.Windows.Forms.Panel();
			this.btnDydxWhatIsThis = new Sandwich.CustomControls.swButton();
			this.btnDydxCopyURL = new Sandwich.CustomControls.swButton();
			this.lblDydx = new Sandwich.CustomControls.swLabel();
			this.ucFormFooter1 = new Sandwich.CustomControls.swFormFooter();
			this.pnlFooterTopLine = new System.Windows.Forms.Panel();
			this.pnlExtraInfo = new System.Windows.Forms.Panel();
			this.panel9 = new System.Windows.Forms.Panel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.ucUserID = new Sandwich.CustomControls.swTextBox();
			this.ucEmail = new Sandwich.CustomControls.swTextBox();
			this.ucDescription = new Sandwich.CustomControls.swTextBox();
			this.ucLabel = new Sandwich.CustomControls.swTextBox();
			this.ucPermissions = new Sandwich.CustomControls.swTextBox();
			this.ucDateCreated = new Sandwich.CustomControls.swTextBox();
			this.ucExpiryDate = new Sandwich.CustomControls.swTextBox();
			this.panel5 = new System.Windows.Forms.Panel();
			this.clbTags = new Sandwich.CustomControls.swCheckListBox();
			this.panel6 = new System.Windows.Forms.Panel();
			this.pnlSepTags = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnAddTag = new Sandwich.CustomControls.swButton();
			this.ucCustomLabel2 = new Sandwich.CustomControls.swLabel();
			this.pnlAddKey = new System.Windows.Forms.Panel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.pnlKeySecret = new System.Windows.Forms.Panel();
			this.ucKeySecret = new Sandwich.CustomControls.swTextBox();
			this.btnShowSecret = new Sandwich.CustomControls.swButton();
			this.panel8 = new System.Windows.Forms.Panel();
			this.lblValidating = new Sandwich.CustomControls.swLabel();
			this.btnValidate = new Sandwich.CustomControls.swButton();
			this.btnAdditionalInfo = new Sandwich.CustomControls.swButton();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.rbtnTestnet = new Sandwich.CustomControls.swRadioButton();
			this.rbtnLive = new Sandwich.CustomControls.swRadioButton();
			this.ucSelectedExchange = new Sandwich.CustomControls.swDropDownMenu();
			this.ucThirdEntry = new Sandwich.CustomControls.swTextBox();
			this.ucAccountName = new Sandwich.CustomControls.swTextBox();
			this.ucKeyID = new Sandwich.CustomControls.swTextBox();
			this.label1 = new Sandwich.CustomControls.swLabel();
			this.lblTitle = new Sandwich.CustomControls.swLabel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.pnlMid.SuspendLayout();
			this.panel2.SuspendLayout();
			this.pnlDydx.SuspendLayout();
			this.pnlExtraInfo.SuspendLayout();
			this.panel9.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel1.SuspendLayout();
			this.pnlAddKey.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.pnlKeySecret.SuspendLayout();
			this.panel8.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlMid
			// 
			this.pnlMid.Controls.Add(this.btnHiddenClose);
			this.pnlMid.Controls.Add(this.panel2);
			this.pnlMid.Controls.Add(this.pnlExtraInfo);
			this.pnlMid.Controls.Add(this.pnlAddKey);
			this.pnlMid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMid.Location = new System.Drawing.Point(0, 0);
			this.pnlMid.Name = "pnlMid";
			this.pnlMid.Size = new System.Drawing.Size(1368, 504);
			this.pnlMid.TabIndex = 18;
			// 
			// btnHiddenClose
			// 
			this.btnHiddenClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnHiddenClose.Location = new System.Drawing.Point(11, 49);
			this.btnHiddenClose.Name = "btnHiddenClose";
			this.btnHiddenClose.Size = new System.Drawing.Size(112, 23);
			this.btnHiddenClose.TabIndex = 44;
			this.btnHiddenClose.Text = "Hidden Close";
			this.btnHiddenClose.UseVisualStyleBackColor = true;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.pnlDydx);
			this.panel2.Controls.Add(this.ucFormFooter1);
			this.panel2.Controls.Add(this.pnlFooterTopLine);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 454);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(1368, 50);
			this.panel2.TabIndex = 43;
			// 
			// pnlDydx
			// 
			this.pnlDydx.Controls.Add(this.btnDydxWhatIsThis);
			this.pnlDydx.Controls.Add(this.btnDydxCopyURL);
			this.pnlDydx.Controls.Add(this.lblDydx);
			this.pnlDydx.Location = new System.Drawing.Point(51, 6);
			this.pnlDydx.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
			this.pnlDydx.Name = "pnlDydx";
			this.pnlDydx.Padding = new System.Windows.Forms.Padding(10, 7, 7, 7);
			this.pnlDydx.Size = new System.Drawing.Size(657, 40);
			this.pnlDydx.TabIndex = 44;
			// 
			// btnDydxWhatIsThis
			// 
			this.btnDydxWhatIsThis.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnDydxWhatIsThis.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
			this.btnDydxWhatIsThis.FlatAppearance.BorderSize = 0;
			this.btnDydxWhatIsThis.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDydxWhatIsThis.Font = new System.Drawing.Font("Segoe UI Semibold", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.btnDydxWhatIsThis.FontStyle = System.Drawing.FontStyle.Regular;
			this.btnDydxWhatIsThis.Image = ((System.Drawing.Image)(resources.GetObject("btnDydxWhatIsThis.Image")));
			this.btnDydxWhatIsThis.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDydxWhatIsThis.ImageDisabled = null;
			this.btnDydxWhatIsThis.Location = new System.Drawing.Point(555, 7);
			this.btnDydxWhatIsThis.Name = "btnDydxWhatIsThis";
			this.btnDydxWhatIsThis.ShowBorder = false;
			this.btnDydxWhatIsThis.Size = new System.Drawing.Size(95, 26);
			this.btnDydxWhatIsThis.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
			this.btnDydxWhatIsThis.TabIndex = 15;
			this.btnDydxWhatIsThis.Text = "What is this?";
			this.btnDydxWhatIsThis.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnDydxWhatIsThis.UseVisualStyleBackColor = true;
			this.btnDydxWhatIsThis.Click += new System.EventHandler(this.btnDydxWhatIsThis_Click);
			// 
			// btnDydxCopyURL
			// 
			this.btnDydxCopyURL.Dock = System.Windows.Forms.DockStyle.Left;
			this.btnDydxCopyURL.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
			this.btnDydxCopyURL.FlatAppearance.BorderSize = 0;
			this.btnDydxCopyURL.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDydxCopyURL.Font = new System.Drawing.Font("Segoe UI Semibold", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.btnDydxCopyURL.FontStyle = System.Drawing.FontStyle.Regular;
			this.btnDydxCopyURL.Image = ((System.Drawing.Image)(resources.GetObject("btnDydxCopyURL.Image")));
			this.btnDydxCopyURL.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDydxCopyURL.ImageDisabled = null;
			this.btnDydxCopyURL.Location = new System.Drawing.Point(368, 7);
			this.btnDydxCopyURL.Name = "btnDydxCopyURL";
			this.btnDydxCopyURL.ShowBorder = false;
			this.btnDydxCopyURL.Size = new System.Drawing.Size(59, 26);
			this.btnDydxCopyURL.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
			this.btnDydxCopyURL.TabIndex = 13;
			this.btnDydxCopyURL.Text = "Copy";
			this.btnDydxCopyURL.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.toolTip1.SetToolTip(this.btnDydxCopyURL, "Copy URL");
			this.btnDydxCopyURL.UseVisualStyleBackColor = true;
			this.btnDydxCopyURL.Click += new System.EventHandler(this.btnDydxCopyURL_Click);
			// 
			// lblDydx
			// 
			this.lblDydx.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblDydx.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.lblDydx.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
			this.lblDydx.HideInPrivacyMode = false;
			this.lblDydx.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
			this.lblDydx.Location = new System.Drawing.Point(10, 7);
			this.lblDydx.Name = "lblDydx";
			this.lblDydx.PrivacyModeReplacementText = "***";
			this.lblDydx.Size = new System.Drawing.Size(358, 26);
			this.lblDydx.TabIndex = 14;
			this.lblDydx.Text = "This text gets replaced in code with another painted string";
			this.lblDydx.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblDydx.WidgetLabelFontSize = 15F;
			this.lblDydx.Paint += new System.Windows.Forms.PaintEventHandler(this.lblDydx_Paint);
			// 
			// ucFormFooter1
			// 
			this.ucFormFooter1.AcceptButtonEnabled = true;
			this.ucFormFooter1.AcceptButtonText = "Proceed";
			this.ucFormFooter1.BackColor = System.Drawing.Color.White;
			this.ucFormFooter1.CancelButtonEnabled = true;
			this.ucFormFooter1.CancelButtonText = "Cancel";
			this.ucFormFooter1.Dock = System.Windows.Forms.DockStyle.Right;
			this.ucFormFooter1.Location = new System.Drawing.Point(944, 1);
			this.ucFormFooter1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.ucFormFooter1.Name = "ucFormFooter1";
			this.ucFormFooter1.Padding = new System.Windows.Forms.Padding(1, 0, 0, 0);
			this.ucFormFooter1.ShowSideBorders = true;
			this.ucFormFooter1.ShowTopBorder = false;
			this.ucFormFooter1.Size = new System.Drawing.Size(424, 49);
			this.ucFormFooter1.TabIndex = 15;
			this.ucFormFooter1.Accept += new System.EventHandler(this.ucFormFooter1_Accept_Click);
			this.ucFormFooter1.Cancel += new System.EventHandler(this.ucFormFooter1_Cancel_Click);
			// 
			// pnlFooterTopLine
			// 
			this.pnlFooterTopLine.BackColor = System.Drawing.Color.Silver;
			this.pnlFooterTopLine.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlFooterTopLine.Location = new System.Drawing.Point(0, 0);
			this.pnlFooterTopLine.Name = "pnlFooterTopLine";
			this.pnlFooterTopLine.Size = new System.Drawing.Size(1368, 1);
			this.pnlFooterTopLine.TabIndex = 16;
			// 
			// pnlExtraInfo
			// 
			this.pnlExtraInfo.Controls.Add(this.panel9);
			this.pnlExtraInfo.Location = new System.Drawing.Point(768, 12);
			this.pnlExtraInfo.Name = "pnlExtraInfo";
			this.pnlExtraInfo.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
			this.pnlExtraInfo.Size = new System.Drawing.Size(719, 414);
			this.pnlExtraInfo.TabIndex = 42;
			// 
			// panel9
			// 
			this.panel9.Controls.Add(this.tableLayoutPanel2);
			this.panel9.Controls.Add(this.panel5);
			this.panel9.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel9.Location = new System.Drawing.Point(0, 15);
			this.panel9.Name = "panel9";
			this.panel9.Size = new System.Drawing.Size(719, 382);
			this.panel9.TabIndex = 44;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.ColumnCount = 1;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add(this.ucUserID, 0, 6);
			this.tableLayoutPanel2.Controls.Add(this.ucEmail, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.ucDescription, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.ucLabel, 0, 5);
			this.tableLayoutPanel2.Controls.Add(this.ucPermissions, 0, 2);
			this.tableLayoutPanel2.Controls.Add(this.ucDateCreated, 0, 3);
			this.tableLayoutPanel2.Controls.Add(this.ucExpiryDate, 0, 4);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(330, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
			this.tableLayoutPanel2.RowCount = 8;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(389, 382);
			this.tableLayoutPanel2.TabIndex = 43;
			// 
			// ucUserID
			// 
			this.ucUserID.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
			this.ucUserID.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucUserID.Icon = "👤";
			this.ucUserID.IsError = false;
			this.ucUserID.Location = new System.Drawing.Point(25, 303);
			this.ucUserID.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
			this.ucUserID.MultiLine = false;
			this.ucUserID.Name = "ucUserID";
			this.ucUserID.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
			this.ucUserID.PlaceHolderText = "User ID";
			this.ucUserID.ReadOnly = false;
			this.ucUserID.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.ucUserID.ShowFocusColor = true;
			this.ucUserID.ShowIcon = true;
			this.ucUserID.ShowPlaceHolderText = true;
			this.ucUserID.ShowTextAbove = true;
			this.ucUserID.ShowTextWhenDisabled = true;
			this.ucUserID.Size = new System.Drawing.Size(339, 41);
			this.ucUserID.TabIndex = 53;
			this.ucUserID.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.ucUserID.UsePasswordChar = false;
			// 
			// ucEmail
			// 
			this.ucEmail.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
			this.ucEmail.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucEmail.Icon = "📧";
			this.ucEmail.IsError = false;
			this.ucEmail.Location = new System.Drawing.Point(25, 3);
			this.ucEmail.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
			this.ucEmail.MultiLine = false;
			this.ucEmail.Name = "ucEmail";
			this.ucEmail.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
			this.ucEmail.PlaceHolderText = "Email Address";
			this.ucEmail.ReadOnly = false;
			this.ucEmail.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.ucEmail.ShowFocusColor = true;
			this.ucEmail.ShowIcon = true;
			this.ucEmail.ShowPlaceHolderText = true;
			this.ucEmail.ShowTextAbove = true;
			this.ucEmail.ShowTextWhenDisabled = true;
			this.ucEmail.Size = new System.Drawing.Size(339, 41);
			this.ucEmail.TabIndex = 47;
			this.ucEmail.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.ucEmail.UsePasswordChar = false;
			// 
			// ucDescription
			// 
			this.ucDescription.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
			this.ucDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucDescription.Icon = "📄";
			this.ucDescription.IsError = false;
			this.ucDescription.Location = new System.Drawing.Point(25, 53);
			this.ucDescription.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
			this.ucDescription.MultiLine = false;
			this.ucDescription.Name = "ucDescription";
			this.ucDescription.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
			this.ucDescription.PlaceHolderText = "Description";
			this.ucDescription.ReadOnly = false;
			this.ucDescription.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.ucDescription.ShowFocusColor = true;
			this.ucDescription.ShowIcon = true;
			this.ucDescription.ShowPlaceHolderText = true;
			this.ucDescription.ShowTextAbove = true;
			this.ucDescription.ShowTextWhenDisabled = true;
			this.ucDescription.Size = new System.Drawing.Size(339, 41);
			this.ucDescription.TabIndex = 48;
			this.ucDescription.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.ucDescription.UsePasswordChar = false;
			// 
			// ucLabel
			// 
			this.ucLabel.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
			this.ucLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucLabel.Icon = "🏷";
			this.ucLabel.IsError = false;
			this.ucLabel.Location = new System.Drawing.Point(25, 253);
			this.ucLabel.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
			this.ucLabel.MultiLine = false;
			this.ucLabel.Name = "ucLabel";
			this.ucLabel.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
			this.ucLabel.PlaceHolderText = "Label";
			this.ucLabel.ReadOnly = false;
			this.ucLabel.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.ucLabel.ShowFocusColor = true;
			this.ucLabel.ShowIcon = true;
			this.ucLabel.ShowPlaceHolderText = true;
			this.ucLabel.ShowTextAbove = true;
			this.ucLabel.ShowTextWhenDisabled = true;
			this.ucLabel.Size = new System.Drawing.Size(339, 41);
			this.ucLabel.TabIndex = 52;
			this.ucLabel.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.ucLabel.UsePasswordChar = false;
			// 
			// ucPermissions
			// 
			this.ucPermissions.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
			this.ucPermissions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucPermissions.Icon = "🚫";
			this.ucPermissions.IsError = false;
			this.ucPermissions.Location = new System.Drawing.Point(25, 103);
			this.ucPermissions.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
			this.ucPermissions.MultiLine = false;
			this.ucPermissions.Name = "ucPermissions";
			this.ucPermissions.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
			this.ucPermissions.PlaceHolderText = "Permissions";
			this.ucPermissions.ReadOnly = false;
			this.ucPermissions.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.ucPermissions.ShowFocusColor = true;
			this.ucPermissions.ShowIcon = true;
			this.ucPermissions.ShowPlaceHolderText = true;
			this.ucPermissions.ShowTextAbove = true;
			this.ucPermissions.ShowTextWhenDisabled = true;
			this.ucPermissions.Size = new System.Drawing.Size(339, 41);
			this.ucPermissions.TabIndex = 49;
			this.ucPermissions.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.ucPermissions.UsePasswordChar = false;
			// 
			// ucDateCreated
			// 
			this.ucDateCreated.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
			this.ucDateCreated.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucDateCreated.Icon = "📆";
			this.ucDateCreated.IsError = false;
			this.ucDateCreated.Location = new System.Drawing.Point(25, 153);
			this.ucDateCreated.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
			this.ucDateCreated.MultiLine = false;
			this.ucDateCreated.Name = "ucDateCreated";
			this.ucDateCreated.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
			this.ucDateCreated.PlaceHolderText = "Date Created";
			this.ucDateCreated.ReadOnly = false;
			this.ucDateCreated.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.ucDateCreated.ShowFocusColor = true;
			this.ucDateCreated.ShowIcon = true;
			this.ucDateCreated.ShowPlaceHolderText = true;
			this.ucDateCreated.ShowTextAbove = true;
			this.ucDateCreated.ShowTextWhenDisabled = true;
			this.ucDateCreated.Size = new System.Drawing.Size(339, 41);
			this.ucDateCreated.TabIndex = 50;
			this.ucDateCreated.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.ucDateCreated.UsePasswordChar = false;
			// 
			// ucExpiryDate
			// 
			this.ucExpiryDate.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
			this.ucExpiryDate.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucExpiryDate.Icon = "📆";
			this.ucExpiryDate.IsError = false;
			this.ucExpiryDate.Location = new System.Drawing.Point(25, 203);
			this.ucExpiryDate.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
			this.ucExpiryDate.MultiLine = false;
			this.ucExpiryDate.Name = "ucExpiryDate";
			this.ucExpiryDate.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
			this.ucExpiryDate.PlaceHolderText = "Expiry Date";
			this.ucExpiryDate.ReadOnly = false;
			this.ucExpiryDate.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.ucExpiryDate.ShowFocusColor = true;
			this.ucExpiryDate.ShowIcon = true;
			this.ucExpiryDate.ShowPlaceHolderText = true;
			this.ucExpiryDate.ShowTextAbove = true;
			this.ucExpiryDate.ShowTextWhenDisabled = true;
			this.ucExpiryDate.Size = new System.Drawing.Size(339, 41);
			this.ucExpiryDate.TabIndex = 51;
			this.ucExpiryDate.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.ucExpiryDate.UsePasswordChar = false;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.clbTags);
			this.panel5.Controls.Add(this.panel6);
			this.panel5.Controls.Add(this.panel1);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel5.Location = new System.Drawing.Point(0, 0);
			this.panel5.Name = "panel5";
			this.panel5.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
			this.panel5.Size = new System.Drawing.Size(330, 382);
			this.panel5.TabIndex = 46;
			// 
			// clbTags
			// 
			this.clbTags.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.clbTags.CheckOnClick = true;
			this.clbTags.Dock = System.Windows.Forms.DockStyle.Fill;
			this.clbTags.FormattingEnabled = true;
			this.clbTags.Location = new System.Drawing.Point(20, 65);
			this.clbTags.Name = "clbTags";
			this.clbTags.ShowBorder = false;
			this.clbTags.Size = new System.Drawing.Size(290, 317);
			this.clbTags.TabIndex = 0;
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.pnlSepTags);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel6.Location = new System.Drawing.Point(20, 45);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(290, 20);
			this.panel6.TabIndex = 41;
			// 
			// pnlSepTags
			// 
			this.pnlSepTags.BackColor = System.Drawing.Color.FromArgb(200, 200, 200);
			this.pnlSepTags.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlSepTags.Location = new System.Drawing.Point(0, 0);
			this.pnlSepTags.Name = "pnlSepTags";
			this.pnlSepTags.Size = new System.Drawing.Size(290, 1);
			this.pnlSepTags.TabIndex = 40;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnAddTag);
			this.panel1.Controls.Add(this.ucCustomLabel2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(20, 0);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.panel1.Size = new System.Drawing.Size(290, 45);
			this.panel1.TabIndex = 42;
			// 
			// btnAddTag
			// 
			this.btnAddTag.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnAddTag.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
			this.btnAddTag.FlatAppearance.BorderSize = 0;
			this.btnAddTag.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAddTag.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.btnAddTag.FontStyle = System.Drawing.FontStyle.Regular;
			this.btnAddTag.Image = ((System.Drawing.Image)(resources.GetObject("btnAddTag.Image")));
			this.btnAddTag.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAddTag.ImageDisabled = null;
			this.btnAddTag.Location = new System.Drawing.Point(161, 0);
			this.btnAddTag.Name = "btnAddTag";
			this.btnAddTag.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			this.btnAddTag.ShowBorder = false;
			this.btnAddTag.Size = new System.Drawing.Size(119, 45);
			this.btnAddTag.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
			this.btnAddTag.TabIndex = 42;
			this.btnAddTag.Text = "Add Tag";
			this.btnAddTag.UseVisualStyleBackColor = false;
			this.btnAddTag.Click += new System.EventHandler(this.btnAddTag_Click);
			// 
			// ucCustomLabel2
			// 
			this.ucCustomLabel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucCustomLabel2.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.ucCustomLabel2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
			this.ucCustomLabel2.HideInPrivacyMode = false;
			this.ucCustomLabel2.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
			this.ucCustomLabel2.Location = new System.Drawing.Point(0, 0);
			this.ucCustomLabel2.Name = "ucCustomLabel2";
			this.ucCustomLabel2.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.ucCustomLabel2.PrivacyModeReplacementText = "***";
			this.ucCustomLabel2.Size = new System.Drawing.Size(280, 45);
			this.ucCustomLabel2.TabIndex = 41;
			this.ucCustomLabel2.Text = "Tags";
			this.ucCustomLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ucCustomLabel2.WidgetLabelFontSize = 15F;
			// 
			// pnlAddKey
			// 
			this.pnlAddKey.Controls.Add(this.tableLayoutPanel1);
			this.pnlAddKey.Controls.Add(this.label1);
			this.pnlAddKey.Controls.Add(this.lblTitle);
			this.pnlAddKey.Location = new System.Drawing.Point(28, 12);
			this.pnlAddKey.Name = "pnlAddKey";
			this.pnlAddKey.Padding = new System.Windows.Forms.Padding(20, 0, 20, 20);
			this.pnlAddKey.Size = new System.Drawing.Size(719, 439);
			this.pnlAddKey.TabIndex = 13;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.pnlKeySecret, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.panel8, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.ucThirdEntry, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.ucAccountName, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.ucKeyID, 0, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(20, 80);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 6;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(679, 309);
			this.tableLayoutPanel1.TabIndex = 43;
			// 
			// pnlKeySecret
			// 
			this.pnlKeySecret.Controls.Add(this.ucKeySecret);
			this.pnlKeySecret.Controls.Add(this.btnShowSecret);
			this.pnlKeySecret.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlKeySecret.Location = new System.Drawing.Point(3, 143);
			this.pnlKeySecret.Name = "pnlKeySecret";
			this.pnlKeySecret.Size = new System.Drawing.Size(673, 44);
			this.pnlKeySecret.TabIndex = 44;
			// 
			// ucKeySecret
			// 
			this.ucKeySecret.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
			this.ucKeySecret.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucKeySecret.Icon = "🔑";
			this.ucKeySecret.IsError = false;
			this.ucKeySecret.Location = new System.Drawing.Point(0, 0);
			this.ucKeySecret.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
			this.ucKeySecret.MultiLine = false;
			this.ucKeySecret.Name = "ucKeySecret";
			this.ucKeySecret.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
			this.ucKeySecret.PlaceHolderText = "Key Secret";
			this.ucKeySecret.ReadOnly = false;
			this.ucKeySecret.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.ucKeySecret.ShowFocusColor = true;
			this.ucKeySecret.ShowIcon = true;
			this.ucKeySecret.ShowPlaceHolderText = true;
			this.ucKeySecret.ShowTextAbove = true;
			this.ucKeySecret.ShowTextWhenDisabled = false;
			this.ucKeySecret.Size = new System.Drawing.Size(643, 41);
			this.ucKeySecret.TabIndex = 48;
			this.ucKeySecret.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.ucKeySecret.UsePasswordChar = true;
			// 
			// btnShowSecret
			// 
			this.btnShowSecret.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnShowSecret.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(210, 40, 210);
			this.btnShowSecret.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnShowSecret.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.btnShowSecret.FontStyle = System.Drawing.FontStyle.Regular;
			this.btnShowSecret.Image = Properties.Resources.Show_Green;
			this.btnShowSecret.ImageDisabled = null;
			this.btnShowSecret.Location = new System.Drawing.Point(643, 0);
			this.btnShowSecret.Name = "btnShowSecret";
			this.btnShowSecret.ShowBorder = false;
			this.btnShowSecret.Size = new System.Drawing.Size(30, 44);
			this.btnShowSecret.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
			this.btnShowSecret.TabIndex = 3;
			this.btnShowSecret.UseVisualStyleBackColor = true;
			this.btnShowSecret.Click += new System.EventHandler(this.btnShowSecret_Click);
			// 
			// panel8
			// 
			this.panel8.Controls.Add(this.lblValidating);
			this.panel8.Controls.Add(this.btnValidate);
			this.panel8.Controls.Add(this.btnAdditionalInfo);
			this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel8.Location = new System.Drawing.Point(3, 243);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(673, 63);
			this.panel8.TabIndex = 46;
			// 
			// lblValidating
			// 
			this.lblValidating.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.lblValidating.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
			this.lblValidating.HideInPrivacyMode = false;
			this.lblValidating.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblValidating.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
			this.lblValidating.Location = new System.Drawing.Point(172, 14);
			this.lblValidating.Name = "lblValidating";
			this.lblValidating.PrivacyModeReplacementText = "***";
			this.lblValidating.Size = new System.Drawing.Size(309, 37);
			this.lblValidating.TabIndex = 46;
			this.lblValidating.Text = "0123456789 0123456789 0123456789 0123456789 0123456789 0123456789 0123456789 0123456789";
			this.lblValidating.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblValidating.Visible = false;
			this.lblValidating.WidgetLabelFontSize = 15F;
			this.lblValidating.Click += new System.EventHandler(this.lblValidating_Click);
			// 
			// btnValidate
			// 
			this.btnValidate.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
			this.btnValidate.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
			this.btnValidate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnValidate.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.btnValidate.FontStyle = System.Drawing.FontStyle.Regular;
			this.btnValidate.Image = null;
			this.btnValidate.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnValidate.ImageDisabled = null;
			this.btnValidate.Location = new System.Drawing.Point(5, 14);
			this.btnValidate.Name = "btnValidate";
			this.btnValidate.ShowBorder = true;
			this.btnValidate.Size = new System.Drawing.Size(161, 37);
			this.btnValidate.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
			this.btnValidate.TabIndex = 45;
			this.btnValidate.Text = "Validate";
			this.btnValidate.UseVisualStyleBackColor = false;
			this.btnValidate.Click += new System.EventHandler(this.btnValidate_Click);
			// 
			// btnAdditionalInfo
			// 
			this.btnAdditionalInfo.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
			this.btnAdditionalInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAdditionalInfo.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.btnAdditionalInfo.FontStyle = System.Drawing.FontStyle.Regular;
			this.btnAdditionalInfo.Image = null;
			this.btnAdditionalInfo.ImageDisabled = null;
			this.btnAdditionalInfo.Location = new System.Drawing.Point(487, 14);
			this.btnAdditionalInfo.Name = "btnAdditionalInfo";
			this.btnAdditionalInfo.ShowBorder = true;
			this.btnAdditionalInfo.Size = new System.Drawing.Size(170, 37);
			this.btnAdditionalInfo.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
			this.btnAdditionalInfo.TabIndex = 44;
			this.btnAdditionalInfo.Text = "Add Tags && Additional Info";
			this.btnAdditionalInfo.UseVisualStyleBackColor = true;
			this.btnAdditionalInfo.Click += new System.EventHandler(this.btnAdditionalInfo_Click);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.panel4);
			this.panel3.Controls.Add(this.ucSelectedExchange);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(3, 3);
			this.panel3.Name = "panel3";
			this.panel3.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.panel3.Size = new System.Drawing.Size(673, 34);
			this.panel3.TabIndex = 43;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.rbtnTestnet);
			this.panel4.Controls.Add(this.rbtnLive);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(280, 0);
			this.panel4.Name = "panel4";
			this.panel4.Padding = new System.Windows.Forms.Padding(35, 5, 0, 5);
			this.panel4.Size = new System.Drawing.Size(393, 34);
			this.panel4.TabIndex = 45;
			// 
			// rbtnTestnet
			// 
			this.rbtnTestnet.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnTestnet.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
			this.rbtnTestnet.Dock = System.Windows.Forms.DockStyle.Left;
			this.rbtnTestnet.FontBold = false;
			this.rbtnTestnet.FontSize = 9F;
			this.rbtnTestnet.Location = new System.Drawing.Point(133, 5);
			this.rbtnTestnet.MinimumSize = new System.Drawing.Size(0, 21);
			this.rbtnTestnet.Name = "rbtnTestnet";
			this.rbtnTestnet.OverrideTheme = false;
			this.rbtnTestnet.Size = new System.Drawing.Size(74, 24);
			this.rbtnTestnet.TabIndex = 39;
			this.rbtnTestnet.TabStop = true;
			this.rbtnTestnet.Text = "Testnet";
			this.rbtnTestnet.UseVisualStyleBackColor = true;
			// 
			// rbtnLive
			// 
			this.rbtnLive.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnLive.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
			this.rbtnLive.Dock = System.Windows.Forms.DockStyle.Left;
			this.rbtnLive.FontBold = false;
			this.rbtnLive.FontSize = 9F;
			this.rbtnLive.Location = new System.Drawing.Point(35, 5);
			this.rbtnLive.MinimumSize = new System.Drawing.Size(0, 21);
			this.rbtnLive.Name = "rbtnLive";
			this.rbtnLive.OverrideTheme = false;
			this.rbtnLive.Size = new System.Drawing.Size(98, 24);
			this.rbtnLive.TabIndex = 38;
			this.rbtnLive.TabStop = true;
			this.rbtnLive.Text = "Live";
			this.rbtnLive.UseVisualStyleBackColor = true;
			this.rbtnLive.CheckedChanged += new System.EventHandler(this.rbtnLive_CheckedChanged);
			// 
			// ucSelectedExchange
			// 
			this.ucSelectedExchange.AllowEmptyDropDownOpen = false;
			this.ucSelectedExchange.AllowSingleItemDrop = true;
			this.ucSelectedExchange.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
			this.ucSelectedExchange.DisplayMember = null;
			this.ucSelectedExchange.Dock = System.Windows.Forms.DockStyle.Left;
			this.ucSelectedExchange.DropDownOpen = false;
			this.ucSelectedExchange.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.ucSelectedExchange.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.ucSelectedExchange.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
			this.ucSelectedExchange.HasSubItems = false;
			this.ucSelectedExchange.HighlightSelectedItem = true;
			this.ucSelectedExchange.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ucSelectedExchange.IsError = false;
			this.ucSelectedExchange.IsSelected = false;
			this.ucSelectedExchange.Location = new System.Drawing.Point(5, 0);
			this.ucSelectedExchange.Margin = new System.Windows.Forms.Padding(0);
			this.ucSelectedExchange.Name = "ucSelectedExchange";
			this.ucSelectedExchange.Renderer = null;
			this.ucSelectedExchange.SelectedItem = null;
			this.ucSelectedExchange.Size = new System.Drawing.Size(275, 34);
			this.ucSelectedExchange.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
			this.ucSelectedExchange.TabIndex = 38;
			this.ucSelectedExchange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ucSelectedExchange.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.ucSelectedExchange.UseVisualStyleBackColor = false;
			this.ucSelectedExchange.SelectedItemChanged += new System.EventHandler(this.ucSelectedExchange_SelectedItemChanged);
			// 
			// ucThirdEntry
			// 
			this.ucThirdEntry.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
			this.ucThirdEntry.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucThirdEntry.Icon = "🔒";
			this.ucThirdEntry.IsError = false;
			this.ucThirdEntry.Location = new System.Drawing.Point(5, 193);
			this.ucThirdEntry.Margin = new System.Windows.Forms.Padding(5, 3, 35, 3);
			this.ucThirdEntry.MultiLine = false;
			this.ucThirdEntry.Name = "ucThirdEntry";
			this.ucThirdEntry.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
			this.ucThirdEntry.PlaceHolderText = "-";
			this.ucThirdEntry.ReadOnly = false;
			this.ucThirdEntry.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.ucThirdEntry.ShowFocusColor = true;
			this.ucThirdEntry.ShowIcon = true;
			this.ucThirdEntry.ShowPlaceHolderText = true;
			this.ucThirdEntry.ShowTextAbove = true;
			this.ucThirdEntry.ShowTextWhenDisabled = false;
			this.ucThirdEntry.Size = new System.Drawing.Size(639, 41);
			this.ucThirdEntry.TabIndex = 49;
			this.ucThirdEntry.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.ucThirdEntry.UsePasswordChar = false;
			// 
			// ucAccountName
			// 
			this.ucAccountName.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
			this.ucAccountName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucAccountName.Icon = "👤";
			this.ucAccountName.IsError = false;
			this.ucAccountName.Location = new System.Drawing.Point(5, 43);
			this.ucAccountName.Margin = new System.Windows.Forms.Padding(5, 3, 35, 3);
			this.ucAccountName.MultiLine = false;
			this.ucAccountName.Name = "ucAccountName";
			this.ucAccountName.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
			this.ucAccountName.PlaceHolderText = "Account Name";
			this.ucAccountName.ReadOnly = false;
			this.ucAccountName.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.ucAccountName.ShowFocusColor = true;
			this.ucAccountName.ShowIcon = true;
			this.ucAccountName.ShowPlaceHolderText = true;
			this.ucAccountName.ShowTextAbove = true;
			this.ucAccountName.ShowTextWhenDisabled = false;
			this.ucAccountName.Size = new System.Drawing.Size(639, 41);
			this.ucAccountName.TabIndex = 46;
			this.ucAccountName.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.ucAccountName.UsePasswordChar = false;
			// 
			// ucKeyID
			// 
			this.ucKeyID.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
			this.ucKeyID.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucKeyID.Icon = "🔑";
			this.ucKeyID.IsError = false;
			this.ucKeyID.Location = new System.Drawing.Point(5, 93);
			this.ucKeyID.Margin = new System.Windows.Forms.Padding(5, 3, 35, 3);
			this.ucKeyID.MultiLine = false;
			this.ucKeyID.Name = "ucKeyID";
			this.ucKeyID.Padding = new System.Windows.Forms.Padding(31, 22, 8, 3);
			this.ucKeyID.PlaceHolderText = "Key ID";
			this.ucKeyID.ReadOnly = false;
			this.ucKeyID.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.ucKeyID.ShowFocusColor = true;
			this.ucKeyID.ShowIcon = true;
			this.ucKeyID.ShowPlaceHolderText = true;
			this.ucKeyID.ShowTextAbove = true;
			this.ucKeyID.ShowTextWhenDisabled = true;
			this.ucKeyID.Size = new System.Drawing.Size(639, 41);
			this.ucKeyID.TabIndex = 47;
			this.ucKeyID.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.ucKeyID.UsePasswordChar = false;
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.label1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
			this.label1.HideInPrivacyMode = false;
			this.label1.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
			this.label1.Location = new System.Drawing.Point(20, 65);
			this.label1.Name = "label1";
			this.label1.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.label1.PrivacyModeReplacementText = "***";
			this.label1.Size = new System.Drawing.Size(679, 15);
			this.label1.TabIndex = 9;
			this.label1.Text = "Exchange:";
			this.label1.WidgetLabelFontSize = 15F;
			// 
			// lblTitle
			// 
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
			this.lblTitle.HideInPrivacyMode = false;
			this.lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
			this.lblTitle.Location = new System.Drawing.Point(20, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.PrivacyModeReplacementText = "***";
			this.lblTitle.Size = new System.Drawing.Size(679, 65);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Add New Key";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblTitle.WidgetLabelFontSize = 15F;
			// 
			// frmApiKey
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.CancelButton = this.btnHiddenClose;
			this.ClientSize = new System.Drawing.Size(1368, 504);
			this.Controls.Add(this.pnlMid);
			this.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmApiKey";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Sandwich";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmApiKeyV2_FormClosing);
			this.Load += new System.EventHandler(this.frmApiKeyV2_Load);
			this.pnlMid.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.pnlDydx.ResumeLayout(false);
			this.pnlExtraInfo.ResumeLayout(false);
			this.panel9.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.pnlAddKey.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.pnlKeySecret.ResumeLayout(false);
			this.panel8.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel pnlMid;
		private Sandwich.CustomControls.swLabel label1;
		private System.Windows.Forms.Panel pnlAddKey;
		private System.Windows.Forms.Panel pnlExtraInfo;
		private Sandwich.CustomControls.swLabel lblTitle;
		private Sandwich.CustomControls.swFormFooter ucFormFooter1;
		private System.Windows.Forms.Panel panel1;
		private Sandwich.CustomControls.swTextBox ucEmail;
		private Sandwich.CustomControls.swTextBox ucDescription;
		private Sandwich.CustomControls.swTextBox ucPermissions;
		private Sandwich.CustomControls.swTextBox ucDateCreated;
		private Sandwich.CustomControls.swTextBox ucLabel;
		private Sandwich.CustomControls.swTextBox ucExpiryDate;
		private Sandwich.CustomControls.swTextBox ucUserID;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.Panel panel9;
		private System.Windows.Forms.Panel panel5;
		private Sandwich.CustomControls.swCheckListBox clbTags;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Panel pnlSepTags;
		private Sandwich.CustomControls.swLabel ucCustomLabel2;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel pnlFooterTopLine;
		private Sandwich.CustomControls.swButton btnAddTag;
		private System.Windows.Forms.Panel pnlDydx;
		private Sandwich.CustomControls.swLabel label3;
		private Sandwich.CustomControls.swLabel label4;
		private System.Windows.Forms.ToolTip toolTip1;
		private Sandwich.CustomControls.swButton btnDydxCopyURL;
		private Sandwich.CustomControls.swLabel lblDydx;
		private Sandwich.CustomControls.swButton btnDydxWhatIsThis;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel panel8;
		private Sandwich.CustomControls.swLabel lblValidating;
		private Sandwich.CustomControls.swButton btnValidate;
		private Sandwich.CustomControls.swButton btnAdditionalInfo;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel4;
		private Sandwich.CustomControls.swRadioButton rbtnTestnet;
		private Sandwich.CustomControls.swRadioButton rbtnLive;
		private Sandwich.CustomControls.swDropDownMenu ucSelectedExchange;
		private Sandwich.CustomControls.swTextBox ucThirdEntry;
		private Sandwich.CustomControls.swTextBox ucKeySecret;
		private Sandwich.CustomControls.swTextBox ucAccountName;
		private Sandwich.CustomControls.swTextBox ucKeyID;
		private System.Windows.Forms.Panel pnlKeySecret;
		private Sandwich.CustomControls.swButton btnShowSecret;
		private System.Windows.Forms.Button btnHiddenClose;
	}
}
