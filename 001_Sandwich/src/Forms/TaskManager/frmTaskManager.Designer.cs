using Sandwich.CustomControls;

namespace Sandwich.Forms.TaskManager;

partial class frmTaskManager
{
	private System.ComponentModel.IContainer components = null;

	#region Windows Form Designer generated code

	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTaskManager));
		pnlHeader = new System.Windows.Forms.Panel();
		menuStrip1 = new System.Windows.Forms.MenuStrip();
		miMute = new swToolStripMenuItem();
		miMuteSecurity = new swToolStripMenuItem();
		miUnmuteSecurity = new swToolStripMenuItem();
		miMuteSecurity1Hour = new swToolStripMenuItem();
		miMuteSecurity12Hours = new swToolStripMenuItem();
		miMuteSecurity1Day = new swToolStripMenuItem();
		miMuteBuffers = new swToolStripMenuItem();
		miUnmuteBuffers = new swToolStripMenuItem();
		miMuteBuffers1Hour = new swToolStripMenuItem();
		miMuteBuffers12Hours = new swToolStripMenuItem();
		miMuteBuffers1Day = new swToolStripMenuItem();
		miMuteTimeSync = new swToolStripMenuItem();
		miUnmuteTimeSync = new swToolStripMenuItem();
		miMuteTimeSync1Hour = new swToolStripMenuItem();
		miMuteTimeSync12Hours = new swToolStripMenuItem();
		miMuteTimeSync1Day = new swToolStripMenuItem();
		miMuteInternetHealth = new swToolStripMenuItem();
		miUnmuteInternetHealth = new swToolStripMenuItem();
		miMuteInternetHealth1Hour = new swToolStripMenuItem();
		miMuteInternetHealth12Hours = new swToolStripMenuItem();
		miMuteInternetHealth1Day = new swToolStripMenuItem();
		miMuteSystem = new swToolStripMenuItem();
		miUnmuteSystem = new swToolStripMenuItem();
		miMuteSystem1Hour = new swToolStripMenuItem();
		miMuteSystem12Hours = new swToolStripMenuItem();
		miMuteSystem1Day = new swToolStripMenuItem();
		miMuteRateLimits = new swToolStripMenuItem();
		miUnmuteRateLimits = new swToolStripMenuItem();
		miMuteRateLimits1Hour = new swToolStripMenuItem();
		miMuteRateLimits12Hours = new swToolStripMenuItem();
		miMuteRateLimits1Day = new swToolStripMenuItem();
		miMuteExchangeStability = new swToolStripMenuItem();
		miUnmuteStability = new swToolStripMenuItem();
		miMuteStability1Hour = new swToolStripMenuItem();
		miMuteStability12Hours = new swToolStripMenuItem();
		miMuteStability1Day = new swToolStripMenuItem();
		rbtnSecurity = new swRadioButton();
		rbtnDiagnostics = new swRadioButton();
		rbtnLogs = new swRadioButton();
		rbtnFeedback = new swRadioButton();
		rbtnInsights = new swRadioButton();
		lblHeading = new swLabel();
		pnlHeader.SuspendLayout();
		menuStrip1.SuspendLayout();
		SuspendLayout();
		// 
		// pnlHeader
		// 
		pnlHeader.Controls.Add(menuStrip1);
		pnlHeader.Controls.Add(rbtnSecurity);
		pnlHeader.Controls.Add(rbtnDiagnostics);
		pnlHeader.Controls.Add(rbtnLogs);
		pnlHeader.Controls.Add(rbtnFeedback);
		pnlHeader.Controls.Add(rbtnInsights);
		pnlHeader.Controls.Add(lblHeading);
		pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
		pnlHeader.Location = new System.Drawing.Point(0, 0);
		pnlHeader.Margin = new System.Windows.Forms.Padding(0);
		pnlHeader.Name = "pnlHeader";
		pnlHeader.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
		pnlHeader.Size = new System.Drawing.Size(1384, 45);
		pnlHeader.TabIndex = 1;
		// 
		// menuStrip1
		// 
		menuStrip1.BackColor = System.Drawing.Color.WhiteSmoke;
		menuStrip1.Dock = System.Windows.Forms.DockStyle.Right;
		menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { miMute });
		menuStrip1.Location = new System.Drawing.Point(1224, 0);
		menuStrip1.Name = "menuStrip1";
		menuStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 40, 0);
		menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
		menuStrip1.Size = new System.Drawing.Size(160, 44);
		menuStrip1.TabIndex = 8;
		menuStrip1.Text = "menuStrip1";
		// 
		// miMute
		// 
		miMute.AutoSize = false;
		miMute.CentreImage = true;
		miMute.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		miMute.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miMuteSecurity, miMuteBuffers, miMuteTimeSync, miMuteInternetHealth, miMuteSystem, miMuteRateLimits, miMuteExchangeStability });
		miMute.Font = new System.Drawing.Font("Segoe UI Emoji", 9.75F);
		miMute.Image = Sandwich.Properties.Resources.Bell_White_12;
		miMute.ImageDisabled = null;
		miMute.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
		miMute.Name = "miMute";
		miMute.Padding = new System.Windows.Forms.Padding(0);
		miMute.RightText = null;
		miMute.RightTextSelected = null;
		miMute.Size = new System.Drawing.Size(44, 44);
		miMute.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMute.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
		miMute.Click += miMute_Click;
		// 
		// miMuteSecurity
		// 
		miMuteSecurity.CentreImage = false;
		miMuteSecurity.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miUnmuteSecurity, miMuteSecurity1Hour, miMuteSecurity12Hours, miMuteSecurity1Day });
		miMuteSecurity.Image = null;
		miMuteSecurity.ImageDisabled = null;
		miMuteSecurity.Name = "miMuteSecurity";
		miMuteSecurity.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteSecurity.RightText = null;
		miMuteSecurity.RightTextSelected = null;
		miMuteSecurity.Size = new System.Drawing.Size(180, 30);
		miMuteSecurity.Text = "Security";
		miMuteSecurity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteSecurity.Paint += OnMuteButtonPaint;
		// 
		// miUnmuteSecurity
		// 
		miUnmuteSecurity.CentreImage = false;
		miUnmuteSecurity.Image = null;
		miUnmuteSecurity.ImageDisabled = null;
		miUnmuteSecurity.Name = "miUnmuteSecurity";
		miUnmuteSecurity.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miUnmuteSecurity.RightText = null;
		miUnmuteSecurity.RightTextSelected = null;
		miUnmuteSecurity.Size = new System.Drawing.Size(163, 30);
		miUnmuteSecurity.Text = "Unmute";
		miUnmuteSecurity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miUnmuteSecurity.Click += MuteOrUnmuteClicked;
		miUnmuteSecurity.Paint += UnmutePaintLine;
		// 
		// miMuteSecurity1Hour
		// 
		miMuteSecurity1Hour.CentreImage = false;
		miMuteSecurity1Hour.Image = null;
		miMuteSecurity1Hour.ImageDisabled = null;
		miMuteSecurity1Hour.Name = "miMuteSecurity1Hour";
		miMuteSecurity1Hour.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteSecurity1Hour.RightText = null;
		miMuteSecurity1Hour.RightTextSelected = null;
		miMuteSecurity1Hour.Size = new System.Drawing.Size(163, 30);
		miMuteSecurity1Hour.Text = "Mute 1 Hour";
		miMuteSecurity1Hour.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteSecurity1Hour.Click += MuteOrUnmuteClicked;
		// 
		// miMuteSecurity12Hours
		// 
		miMuteSecurity12Hours.CentreImage = false;
		miMuteSecurity12Hours.Image = null;
		miMuteSecurity12Hours.ImageDisabled = null;
		miMuteSecurity12Hours.Name = "miMuteSecurity12Hours";
		miMuteSecurity12Hours.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteSecurity12Hours.RightText = null;
		miMuteSecurity12Hours.RightTextSelected = null;
		miMuteSecurity12Hours.Size = new System.Drawing.Size(163, 30);
		miMuteSecurity12Hours.Text = "Mute 12 Hours";
		miMuteSecurity12Hours.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteSecurity12Hours.Click += MuteOrUnmuteClicked;
		// 
		// miMuteSecurity1Day
		// 
		miMuteSecurity1Day.CentreImage = false;
		miMuteSecurity1Day.Image = null;
		miMuteSecurity1Day.ImageDisabled = null;
		miMuteSecurity1Day.Name = "miMuteSecurity1Day";
		miMuteSecurity1Day.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteSecurity1Day.RightText = null;
		miMuteSecurity1Day.RightTextSelected = null;
		miMuteSecurity1Day.Size = new System.Drawing.Size(163, 30);
		miMuteSecurity1Day.Text = "Mute Today";
		miMuteSecurity1Day.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteSecurity1Day.Click += MuteOrUnmuteClicked;
		// 
		// miMuteBuffers
		// 
		miMuteBuffers.CentreImage = false;
		miMuteBuffers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miUnmuteBuffers, miMuteBuffers1Hour, miMuteBuffers12Hours, miMuteBuffers1Day });
		miMuteBuffers.Image = null;
		miMuteBuffers.ImageDisabled = null;
		miMuteBuffers.Name = "miMuteBuffers";
		miMuteBuffers.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteBuffers.RightText = null;
		miMuteBuffers.RightTextSelected = null;
		miMuteBuffers.Size = new System.Drawing.Size(180, 30);
		miMuteBuffers.Text = "Buffers";
		miMuteBuffers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteBuffers.Paint += OnMuteButtonPaint;
		// 
		// miUnmuteBuffers
		// 
		miUnmuteBuffers.CentreImage = false;
		miUnmuteBuffers.Image = null;
		miUnmuteBuffers.ImageDisabled = null;
		miUnmuteBuffers.Name = "miUnmuteBuffers";
		miUnmuteBuffers.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miUnmuteBuffers.RightText = null;
		miUnmuteBuffers.RightTextSelected = null;
		miUnmuteBuffers.Size = new System.Drawing.Size(163, 30);
		miUnmuteBuffers.Text = "Unmute";
		miUnmuteBuffers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miUnmuteBuffers.Click += MuteOrUnmuteClicked;
		miUnmuteBuffers.Paint += UnmutePaintLine;
		// 
		// miMuteBuffers1Hour
		// 
		miMuteBuffers1Hour.CentreImage = false;
		miMuteBuffers1Hour.Image = null;
		miMuteBuffers1Hour.ImageDisabled = null;
		miMuteBuffers1Hour.Name = "miMuteBuffers1Hour";
		miMuteBuffers1Hour.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteBuffers1Hour.RightText = null;
		miMuteBuffers1Hour.RightTextSelected = null;
		miMuteBuffers1Hour.Size = new System.Drawing.Size(163, 30);
		miMuteBuffers1Hour.Text = "Mute 1 Hour";
		miMuteBuffers1Hour.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteBuffers1Hour.Click += MuteOrUnmuteClicked;
		// 
		// miMuteBuffers12Hours
		// 
		miMuteBuffers12Hours.CentreImage = false;
		miMuteBuffers12Hours.Image = null;
		miMuteBuffers12Hours.ImageDisabled = null;
		miMuteBuffers12Hours.Name = "miMuteBuffers12Hours";
		miMuteBuffers12Hours.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteBuffers12Hours.RightText = null;
		miMuteBuffers12Hours.RightTextSelected = null;
		miMuteBuffers12Hours.Size = new System.Drawing.Size(163, 30);
		miMuteBuffers12Hours.Text = "Mute 12 Hours";
		miMuteBuffers12Hours.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteBuffers12Hours.Click += MuteOrUnmuteClicked;
		// 
		// miMuteBuffers1Day
		// 
		miMuteBuffers1Day.CentreImage = false;
		miMuteBuffers1Day.Image = null;
		miMuteBuffers1Day.ImageDisabled = null;
		miMuteBuffers1Day.Name = "miMuteBuffers1Day";
		miMuteBuffers1Day.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteBuffers1Day.RightText = null;
		miMuteBuffers1Day.RightTextSelected = null;
		miMuteBuffers1Day.Size = new System.Drawing.Size(163, 30);
		miMuteBuffers1Day.Text = "Mute Today";
		miMuteBuffers1Day.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteBuffers1Day.Click += MuteOrUnmuteClicked;
		// 
		// miMuteTimeSync
		// 
		miMuteTimeSync.CentreImage = false;
		miMuteTimeSync.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miUnmuteTimeSync, miMuteTimeSync1Hour, miMuteTimeSync12Hours, miMuteTimeSync1Day });
		miMuteTimeSync.Image = null;
		miMuteTimeSync.ImageDisabled = null;
		miMuteTimeSync.Name = "miMuteTimeSync";
		miMuteTimeSync.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteTimeSync.RightText = null;
		miMuteTimeSync.RightTextSelected = null;
		miMuteTimeSync.Size = new System.Drawing.Size(180, 30);
		miMuteTimeSync.Text = "Time Sync";
		miMuteTimeSync.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteTimeSync.Paint += OnMuteButtonPaint;
		// 
		// miUnmuteTimeSync
		// 
		miUnmuteTimeSync.CentreImage = false;
		miUnmuteTimeSync.Image = null;
		miUnmuteTimeSync.ImageDisabled = null;
		miUnmuteTimeSync.Name = "miUnmuteTimeSync";
		miUnmuteTimeSync.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miUnmuteTimeSync.RightText = null;
		miUnmuteTimeSync.RightTextSelected = null;
		miUnmuteTimeSync.Size = new System.Drawing.Size(163, 30);
		miUnmuteTimeSync.Text = "Unmute";
		miUnmuteTimeSync.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miUnmuteTimeSync.Click += MuteOrUnmuteClicked;
		miUnmuteTimeSync.Paint += UnmutePaintLine;
		// 
		// miMuteTimeSync1Hour
		// 
		miMuteTimeSync1Hour.CentreImage = false;
		miMuteTimeSync1Hour.Image = null;
		miMuteTimeSync1Hour.ImageDisabled = null;
		miMuteTimeSync1Hour.Name = "miMuteTimeSync1Hour";
		miMuteTimeSync1Hour.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteTimeSync1Hour.RightText = null;
		miMuteTimeSync1Hour.RightTextSelected = null;
		miMuteTimeSync1Hour.Size = new System.Drawing.Size(163, 30);
		miMuteTimeSync1Hour.Text = "Mute 1 Hour";
		miMuteTimeSync1Hour.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteTimeSync1Hour.Click += MuteOrUnmuteClicked;
		// 
		// miMuteTimeSync12Hours
		// 
		miMuteTimeSync12Hours.CentreImage = false;
		miMuteTimeSync12Hours.Image = null;
		miMuteTimeSync12Hours.ImageDisabled = null;
		miMuteTimeSync12Hours.Name = "miMuteTimeSync12Hours";
		miMuteTimeSync12Hours.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteTimeSync12Hours.RightText = null;
		miMuteTimeSync12Hours.RightTextSelected = null;
		miMuteTimeSync12Hours.Size = new System.Drawing.Size(163, 30);
		miMuteTimeSync12Hours.Text = "Mute 12 Hours";
		miMuteTimeSync12Hours.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteTimeSync12Hours.Click += MuteOrUnmuteClicked;
		// 
		// miMuteTimeSync1Day
		// 
		miMuteTimeSync1Day.CentreImage = false;
		miMuteTimeSync1Day.Image = null;
		miMuteTimeSync1Day.ImageDisabled = null;
		miMuteTimeSync1Day.Name = "miMuteTimeSync1Day";
		miMuteTimeSync1Day.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteTimeSync1Day.RightText = null;
		miMuteTimeSync1Day.RightTextSelected = null;
		miMuteTimeSync1Day.Size = new System.Drawing.Size(163, 30);
		miMuteTimeSync1Day.Text = "Mute Today";
		miMuteTimeSync1Day.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteTimeSync1Day.Click += MuteOrUnmuteClicked;
		// 
		// miMuteInternetHealth
		// 
		miMuteInternetHealth.CentreImage = false;
		miMuteInternetHealth.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miUnmuteInternetHealth, miMuteInternetHealth1Hour, miMuteInternetHealth12Hours, miMuteInternetHealth1Day });
		miMuteInternetHealth.Image = null;
		miMuteInternetHealth.ImageDisabled = null;
		miMuteInternetHealth.Name = "miMuteInternetHealth";
		miMuteInternetHealth.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteInternetHealth.RightText = null;
		miMuteInternetHealth.RightTextSelected = null;
		miMuteInternetHealth.Size = new System.Drawing.Size(180, 30);
		miMuteInternetHealth.Text = "Internet Health";
		miMuteInternetHealth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteInternetHealth.Paint += OnMuteButtonPaint;
		// 
		// miUnmuteInternetHealth
		// 
		miUnmuteInternetHealth.CentreImage = false;
		miUnmuteInternetHealth.Image = null;
		miUnmuteInternetHealth.ImageDisabled = null;
		miUnmuteInternetHealth.Name = "miUnmuteInternetHealth";
		miUnmuteInternetHealth.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miUnmuteInternetHealth.RightText = null;
		miUnmuteInternetHealth.RightTextSelected = null;
		miUnmuteInternetHealth.Size = new System.Drawing.Size(163, 30);
		miUnmuteInternetHealth.Text = "Unmute";
		miUnmuteInternetHealth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miUnmuteInternetHealth.Click += MuteOrUnmuteClicked;
		miUnmuteInternetHealth.Paint += UnmutePaintLine;
		// 
		// miMuteInternetHealth1Hour
		// 
		miMuteInternetHealth1Hour.CentreImage = false;
		miMuteInternetHealth1Hour.Image = null;
		miMuteInternetHealth1Hour.ImageDisabled = null;
		miMuteInternetHealth1Hour.Name = "miMuteInternetHealth1Hour";
		miMuteInternetHealth1Hour.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteInternetHealth1Hour.RightText = null;
		miMuteInternetHealth1Hour.RightTextSelected = null;
		miMuteInternetHealth1Hour.Size = new System.Drawing.Size(163, 30);
		miMuteInternetHealth1Hour.Text = "Mute 1 Hour";
		miMuteInternetHealth1Hour.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteInternetHealth1Hour.Click += MuteOrUnmuteClicked;
		// 
		// miMuteInternetHealth12Hours
		// 
		miMuteInternetHealth12Hours.CentreImage = false;
		miMuteInternetHealth12Hours.Image = null;
		miMuteInternetHealth12Hours.ImageDisabled = null;
		miMuteInternetHealth12Hours.Name = "miMuteInternetHealth12Hours";
		miMuteInternetHealth12Hours.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteInternetHealth12Hours.RightText = null;
		miMuteInternetHealth12Hours.RightTextSelected = null;
		miMuteInternetHealth12Hours.Size = new System.Drawing.Size(163, 30);
		miMuteInternetHealth12Hours.Text = "Mute 12 Hours";
		miMuteInternetHealth12Hours.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteInternetHealth12Hours.Click += MuteOrUnmuteClicked;
		// 
		// miMuteInternetHealth1Day
		// 
		miMuteInternetHealth1Day.CentreImage = false;
		miMuteInternetHealth1Day.Image = null;
		miMuteInternetHealth1Day.ImageDisabled = null;
		miMuteInternetHealth1Day.Name = "miMuteInternetHealth1Day";
		miMuteInternetHealth1Day.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteInternetHealth1Day.RightText = null;
		miMuteInternetHealth1Day.RightTextSelected = null;
		miMuteInternetHealth1Day.Size = new System.Drawing.Size(163, 30);
		miMuteInternetHealth1Day.Text = "Mute Today";
		miMuteInternetHealth1Day.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteInternetHealth1Day.Click += MuteOrUnmuteClicked;
		// 
		// miMuteSystem
		// 
		miMuteSystem.CentreImage = false;
		miMuteSystem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miUnmuteSystem, miMuteSystem1Hour, miMuteSystem12Hours, miMuteSystem1Day });
		miMuteSystem.Image = null;
		miMuteSystem.ImageDisabled = null;
		miMuteSystem.Name = "miMuteSystem";
		miMuteSystem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteSystem.RightText = null;
		miMuteSystem.RightTextSelected = null;
		miMuteSystem.Size = new System.Drawing.Size(180, 30);
		miMuteSystem.Text = "System";
		miMuteSystem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteSystem.Paint += OnMuteButtonPaint;
		// 
		// miUnmuteSystem
		// 
		miUnmuteSystem.CentreImage = false;
		miUnmuteSystem.Image = null;
		miUnmuteSystem.ImageDisabled = null;
		miUnmuteSystem.Name = "miUnmuteSystem";
		miUnmuteSystem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miUnmuteSystem.RightText = null;
		miUnmuteSystem.RightTextSelected = null;
		miUnmuteSystem.Size = new System.Drawing.Size(163, 30);
		miUnmuteSystem.Text = "Unmute";
		miUnmuteSystem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miUnmuteSystem.Click += MuteOrUnmuteClicked;
		miUnmuteSystem.Paint += UnmutePaintLine;
		// 
		// miMuteSystem1Hour
		// 
		miMuteSystem1Hour.CentreImage = false;
		miMuteSystem1Hour.Image = null;
		miMuteSystem1Hour.ImageDisabled = null;
		miMuteSystem1Hour.Name = "miMuteSystem1Hour";
		miMuteSystem1Hour.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteSystem1Hour.RightText = null;
		miMuteSystem1Hour.RightTextSelected = null;
		miMuteSystem1Hour.Size = new System.Drawing.Size(163, 30);
		miMuteSystem1Hour.Text = "Mute 1 Hour";
		miMuteSystem1Hour.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteSystem1Hour.Click += MuteOrUnmuteClicked;
		// 
		// miMuteSystem12Hours
		// 
		miMuteSystem12Hours.CentreImage = false;
		miMuteSystem12Hours.Image = null;
		miMuteSystem12Hours.ImageDisabled = null;
		miMuteSystem12Hours.Name = "miMuteSystem12Hours";
		miMuteSystem12Hours.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteSystem12Hours.RightText = null;
		miMuteSystem12Hours.RightTextSelected = null;
		miMuteSystem12Hours.Size = new System.Drawing.Size(163, 30);
		miMuteSystem12Hours.Text = "Mute 12 Hours";
		miMuteSystem12Hours.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteSystem12Hours.Click += MuteOrUnmuteClicked;
		// 
		// miMuteSystem1Day
		// 
		miMuteSystem1Day.CentreImage = false;
		miMuteSystem1Day.Image = null;
		miMuteSystem1Day.ImageDisabled = null;
		miMuteSystem1Day.Name = "miMuteSystem1Day";
		miMuteSystem1Day.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteSystem1Day.RightText = null;
		miMuteSystem1Day.RightTextSelected = null;
		miMuteSystem1Day.Size = new System.Drawing.Size(163, 30);
		miMuteSystem1Day.Text = "Mute Today";
		miMuteSystem1Day.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteSystem1Day.Click += MuteOrUnmuteClicked;
		// 
		// miMuteRateLimits
		// 
		miMuteRateLimits.CentreImage = false;
		miMuteRateLimits.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miUnmuteRateLimits, miMuteRateLimits1Hour, miMuteRateLimits12Hours, miMuteRateLimits1Day });
		miMuteRateLimits.Image = null;
		miMuteRateLimits.ImageDisabled = null;
		miMuteRateLimits.Name = "miMuteRateLimits";
		miMuteRateLimits.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteRateLimits.RightText = null;
		miMuteRateLimits.RightTextSelected = null;
		miMuteRateLimits.Size = new System.Drawing.Size(180, 30);
		miMuteRateLimits.Text = "Rate Limits";
		miMuteRateLimits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteRateLimits.Paint += OnMuteButtonPaint;
		// 
		// miUnmuteRateLimits
		// 
		miUnmuteRateLimits.CentreImage = false;
		miUnmuteRateLimits.Image = null;
		miUnmuteRateLimits.ImageDisabled = null;
		miUnmuteRateLimits.Name = "miUnmuteRateLimits";
		miUnmuteRateLimits.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miUnmuteRateLimits.RightText = null;
		miUnmuteRateLimits.RightTextSelected = null;
		miUnmuteRateLimits.Size = new System.Drawing.Size(163, 30);
		miUnmuteRateLimits.Text = "Unmute";
		miUnmuteRateLimits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miUnmuteRateLimits.Click += MuteOrUnmuteClicked;
		miUnmuteRateLimits.Paint += UnmutePaintLine;
		// 
		// miMuteRateLimits1Hour
		// 
		miMuteRateLimits1Hour.CentreImage = false;
		miMuteRateLimits1Hour.Image = null;
		miMuteRateLimits1Hour.ImageDisabled = null;
		miMuteRateLimits1Hour.Name = "miMuteRateLimits1Hour";
		miMuteRateLimits1Hour.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteRateLimits1Hour.RightText = null;
		miMuteRateLimits1Hour.RightTextSelected = null;
		miMuteRateLimits1Hour.Size = new System.Drawing.Size(163, 30);
		miMuteRateLimits1Hour.Text = "Mute 1 Hour";
		miMuteRateLimits1Hour.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteRateLimits1Hour.Click += MuteOrUnmuteClicked;
		// 
		// miMuteRateLimits12Hours
		// 
		miMuteRateLimits12Hours.CentreImage = false;
		miMuteRateLimits12Hours.Image = null;
		miMuteRateLimits12Hours.ImageDisabled = null;
		miMuteRateLimits12Hours.Name = "miMuteRateLimits12Hours";
		miMuteRateLimits12Hours.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteRateLimits12Hours.RightText = null;
		miMuteRateLimits12Hours.RightTextSelected = null;
		miMuteRateLimits12Hours.Size = new System.Drawing.Size(163, 30);
		miMuteRateLimits12Hours.Text = "Mute 12 Hours";
		miMuteRateLimits12Hours.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteRateLimits12Hours.Click += MuteOrUnmuteClicked;
		// 
		// miMuteRateLimits1Day
		// 
		miMuteRateLimits1Day.CentreImage = false;
		miMuteRateLimits1Day.Image = null;
		miMuteRateLimits1Day.ImageDisabled = null;
		miMuteRateLimits1Day.Name = "miMuteRateLimits1Day";
		miMuteRateLimits1Day.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteRateLimits1Day.RightText = null;
		miMuteRateLimits1Day.RightTextSelected = null;
		miMuteRateLimits1Day.Size = new System.Drawing.Size(163, 30);
		miMuteRateLimits1Day.Text = "Mute Today";
		miMuteRateLimits1Day.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteRateLimits1Day.Click += MuteOrUnmuteClicked;
		// 
		// miMuteExchangeStability
		// 
		miMuteExchangeStability.CentreImage = false;
		miMuteExchangeStability.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miUnmuteStability, miMuteStability1Hour, miMuteStability12Hours, miMuteStability1Day });
		miMuteExchangeStability.Image = null;
		miMuteExchangeStability.ImageDisabled = null;
		miMuteExchangeStability.Name = "miMuteExchangeStability";
		miMuteExchangeStability.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteExchangeStability.RightText = null;
		miMuteExchangeStability.RightTextSelected = null;
		miMuteExchangeStability.Size = new System.Drawing.Size(180, 30);
		miMuteExchangeStability.Text = "Exchange Stability";
		miMuteExchangeStability.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteExchangeStability.Paint += OnMuteButtonPaint;
		// 
		// miUnmuteStability
		// 
		miUnmuteStability.CentreImage = false;
		miUnmuteStability.Image = null;
		miUnmuteStability.ImageDisabled = null;
		miUnmuteStability.Name = "miUnmuteStability";
		miUnmuteStability.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miUnmuteStability.RightText = null;
		miUnmuteStability.RightTextSelected = null;
		miUnmuteStability.Size = new System.Drawing.Size(180, 30);
		miUnmuteStability.Text = "Unmute";
		miUnmuteStability.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miUnmuteStability.Click += MuteOrUnmuteClicked;
		miUnmuteStability.Paint += UnmutePaintLine;
		// 
		// miMuteStability1Hour
		// 
		miMuteStability1Hour.CentreImage = false;
		miMuteStability1Hour.Image = null;
		miMuteStability1Hour.ImageDisabled = null;
		miMuteStability1Hour.Name = "miMuteStability1Hour";
		miMuteStability1Hour.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteStability1Hour.RightText = null;
		miMuteStability1Hour.RightTextSelected = null;
		miMuteStability1Hour.Size = new System.Drawing.Size(180, 30);
		miMuteStability1Hour.Text = "Mute 1 Hour";
		miMuteStability1Hour.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteStability1Hour.Click += MuteOrUnmuteClicked;
		// 
		// miMuteStability12Hours
		// 
		miMuteStability12Hours.CentreImage = false;
		miMuteStability12Hours.Image = null;
		miMuteStability12Hours.ImageDisabled = null;
		miMuteStability12Hours.Name = "miMuteStability12Hours";
		miMuteStability12Hours.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteStability12Hours.RightText = null;
		miMuteStability12Hours.RightTextSelected = null;
		miMuteStability12Hours.Size = new System.Drawing.Size(180, 30);
		miMuteStability12Hours.Text = "Mute 12 Hours";
		miMuteStability12Hours.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteStability12Hours.Click += MuteOrUnmuteClicked;
		// 
		// miMuteStability1Day
		// 
		miMuteStability1Day.CentreImage = false;
		miMuteStability1Day.Image = null;
		miMuteStability1Day.ImageDisabled = null;
		miMuteStability1Day.Name = "miMuteStability1Day";
		miMuteStability1Day.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
		miMuteStability1Day.RightText = null;
		miMuteStability1Day.RightTextSelected = null;
		miMuteStability1Day.Size = new System.Drawing.Size(180, 30);
		miMuteStability1Day.Text = "Mute Today";
		miMuteStability1Day.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		miMuteStability1Day.Click += MuteOrUnmuteClicked;
		// 
		// rbtnSecurity
		// 
		rbtnSecurity.Appearance = System.Windows.Forms.Appearance.Button;
		rbtnSecurity.ButtonStyle = swRadioButton.RadioButtonStyle.Line;
		rbtnSecurity.Dock = System.Windows.Forms.DockStyle.Left;
		rbtnSecurity.FontBold = false;
		rbtnSecurity.FontSize = 9F;
		rbtnSecurity.HoverColor = null;
		rbtnSecurity.Location = new System.Drawing.Point(582, 0);
		rbtnSecurity.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
		rbtnSecurity.MinimumSize = new System.Drawing.Size(0, 21);
		rbtnSecurity.Name = "rbtnSecurity";
		rbtnSecurity.OverrideTheme = true;
		rbtnSecurity.Size = new System.Drawing.Size(103, 44);
		rbtnSecurity.SlectionLineSide = null;
		rbtnSecurity.TabIndex = 7;
		rbtnSecurity.Text = "Security";
		rbtnSecurity.UseVisualStyleBackColor = true;
		rbtnSecurity.CheckedChanged += rbtnInsights_CheckedChanged;
		// 
		// rbtnDiagnostics
		// 
		rbtnDiagnostics.Appearance = System.Windows.Forms.Appearance.Button;
		rbtnDiagnostics.ButtonStyle = swRadioButton.RadioButtonStyle.Line;
		rbtnDiagnostics.Dock = System.Windows.Forms.DockStyle.Left;
		rbtnDiagnostics.FontBold = false;
		rbtnDiagnostics.FontSize = 9F;
		rbtnDiagnostics.HoverColor = null;
		rbtnDiagnostics.Location = new System.Drawing.Point(479, 0);
		rbtnDiagnostics.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
		rbtnDiagnostics.MinimumSize = new System.Drawing.Size(0, 21);
		rbtnDiagnostics.Name = "rbtnDiagnostics";
		rbtnDiagnostics.OverrideTheme = true;
		rbtnDiagnostics.Size = new System.Drawing.Size(103, 44);
		rbtnDiagnostics.SlectionLineSide = null;
		rbtnDiagnostics.TabIndex = 6;
		rbtnDiagnostics.Text = "Diagnostics";
		rbtnDiagnostics.UseVisualStyleBackColor = true;
		rbtnDiagnostics.CheckedChanged += rbtnInsights_CheckedChanged;
		// 
		// rbtnLogs
		// 
		rbtnLogs.Appearance = System.Windows.Forms.Appearance.Button;
		rbtnLogs.ButtonStyle = swRadioButton.RadioButtonStyle.Line;
		rbtnLogs.Dock = System.Windows.Forms.DockStyle.Left;
		rbtnLogs.FontBold = false;
		rbtnLogs.FontSize = 9F;
		rbtnLogs.HoverColor = null;
		rbtnLogs.Location = new System.Drawing.Point(376, 0);
		rbtnLogs.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
		rbtnLogs.MinimumSize = new System.Drawing.Size(0, 21);
		rbtnLogs.Name = "rbtnLogs";
		rbtnLogs.OverrideTheme = true;
		rbtnLogs.Size = new System.Drawing.Size(103, 44);
		rbtnLogs.SlectionLineSide = null;
		rbtnLogs.TabIndex = 4;
		rbtnLogs.Text = "Logs";
		rbtnLogs.UseVisualStyleBackColor = true;
		rbtnLogs.CheckedChanged += rbtnInsights_CheckedChanged;
		// 
		// rbtnFeedback
		// 
		rbtnFeedback.Appearance = System.Windows.Forms.Appearance.Button;
		rbtnFeedback.ButtonStyle = swRadioButton.RadioButtonStyle.Line;
		rbtnFeedback.Dock = System.Windows.Forms.DockStyle.Left;
		rbtnFeedback.FontBold = false;
		rbtnFeedback.FontSize = 9F;
		rbtnFeedback.HoverColor = null;
		rbtnFeedback.Location = new System.Drawing.Point(273, 0);
		rbtnFeedback.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
		rbtnFeedback.MinimumSize = new System.Drawing.Size(0, 21);
		rbtnFeedback.Name = "rbtnFeedback";
		rbtnFeedback.OverrideTheme = true;
		rbtnFeedback.Size = new System.Drawing.Size(103, 44);
		rbtnFeedback.SlectionLineSide = null;
		rbtnFeedback.TabIndex = 3;
		rbtnFeedback.Text = "Feedback";
		rbtnFeedback.UseVisualStyleBackColor = true;
		rbtnFeedback.CheckedChanged += rbtnInsights_CheckedChanged;
		// 
		// rbtnInsights
		// 
		rbtnInsights.Appearance = System.Windows.Forms.Appearance.Button;
		rbtnInsights.ButtonStyle = swRadioButton.RadioButtonStyle.Line;
		rbtnInsights.Checked = true;
		rbtnInsights.Dock = System.Windows.Forms.DockStyle.Left;
		rbtnInsights.FontBold = false;
		rbtnInsights.FontSize = 9F;
		rbtnInsights.HoverColor = null;
		rbtnInsights.Location = new System.Drawing.Point(169, 0);
		rbtnInsights.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
		rbtnInsights.MinimumSize = new System.Drawing.Size(0, 21);
		rbtnInsights.Name = "rbtnInsights";
		rbtnInsights.OverrideTheme = true;
		rbtnInsights.Size = new System.Drawing.Size(104, 44);
		rbtnInsights.SlectionLineSide = null;
		rbtnInsights.TabIndex = 0;
		rbtnInsights.TabStop = true;
		rbtnInsights.Text = "Insights";
		rbtnInsights.UseVisualStyleBackColor = true;
		rbtnInsights.CheckedChanged += rbtnInsights_CheckedChanged;
		// 
		// lblHeading
		// 
		lblHeading.Dock = System.Windows.Forms.DockStyle.Left;
		lblHeading.FontWeighting = swLabel.FontWeight.Bold;
		lblHeading.HideInPrivacyMode = false;
		lblHeading.LabelType = swLabel.Type.SubHeading;
		lblHeading.Location = new System.Drawing.Point(0, 0);
		lblHeading.Name = "lblHeading";
		lblHeading.Padding = new System.Windows.Forms.Padding(0, 0, 2, 3);
		lblHeading.PrivacyModeReplacementText = "***";
		lblHeading.Size = new System.Drawing.Size(169, 44);
		lblHeading.TabIndex = 2;
		lblHeading.Text = "Task Manager";
		lblHeading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		lblHeading.WidgetLabelFontSize = 15F;
		// 
		// frmTaskManager
		// 
		AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		ClientSize = new System.Drawing.Size(1384, 791);
		Controls.Add(pnlHeader);
		Font = new System.Drawing.Font("Segoe UI", 9F);
		Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
		Name = "frmTaskManager";
		StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		Text = "Task Manager";
		pnlHeader.ResumeLayout(false);
		pnlHeader.PerformLayout();
		menuStrip1.ResumeLayout(false);
		menuStrip1.PerformLayout();
		ResumeLayout(false);
	}

	#endregion

	private System.Windows.Forms.Panel pnlHeader;
	private swRadioButton rbtnDashboard;
	private swRadioButton rbtnInsights;
	private swLabel lblHeading;
	private swRadioButton rbtnFeedback;
	private swRadioButton rbtnLogs;
	private swButton btnSendToDevs;
	private swRadioButton rbtnDiagnostics;
	private swRadioButton rbtnSecurity;
	private swToolStripMenuItem miTMNotifications;
	private System.Windows.Forms.ToolStripMenuItem miMuteNannies;
	private swToolStripMenuItem swToolStripMenuItem6;
	private swToolStripMenuItem miMuteRateLimits;
	private swToolStripMenuItem miMute;
	private System.Windows.Forms.MenuStrip menuStrip1;
	private swToolStripMenuItem miUnmuteRateLimits;
	private swToolStripMenuItem miMuteRateLimits1Hour;
	private swToolStripMenuItem miMuteRateLimits1Day;
	private swToolStripMenuItem miMuteSecurity;
	private swToolStripMenuItem miUnmuteSecurity;
	private swToolStripMenuItem miMuteSecurity1Hour;
	private swToolStripMenuItem miMuteSecurity1Day;
	private swToolStripMenuItem miMuteBuffers;
	private swToolStripMenuItem miUnmuteBuffers;
	private swToolStripMenuItem miMuteBuffers1Hour;
	private swToolStripMenuItem miMuteBuffers1Day;
	private swToolStripMenuItem miMuteTimeSync;
	private swToolStripMenuItem miUnmuteTimeSync;
	private swToolStripMenuItem miMuteTimeSync1Hour;
	private swToolStripMenuItem miMuteTimeSync1Day;
	private swToolStripMenuItem miMuteInternetHealth;
	private swToolStripMenuItem miUnmuteInternetHealth;
	private swToolStripMenuItem miMuteInternetHealth1Hour;
	private swToolStripMenuItem miMuteInternetHealth1Day;
	private swToolStripMenuItem miMuteSystem;
	private swToolStripMenuItem miUnmuteSystem;
	private swToolStripMenuItem miMuteSystem1Hour;
	private swToolStripMenuItem miMuteSystem1Day;
	private swToolStripMenuItem miMuteSecurity12Hours;
	private swToolStripMenuItem miMuteBuffers12Hours;
	private swToolStripMenuItem miMuteTimeSync12Hours;
	private swToolStripMenuItem miMuteInternetHealth12Hours;
	private swToolStripMenuItem miMuteSystem12Hours;
	private swToolStripMenuItem miMuteRateLimits12Hours;
	private swToolStripMenuItem miMuteExchangeStability;
	private swToolStripMenuItem miUnmuteStability;
	private swToolStripMenuItem miMuteStability1Hour;
	private swToolStripMenuItem miMuteStability12Hours;
	private swToolStripMenuItem miMuteStability1Day;
}
