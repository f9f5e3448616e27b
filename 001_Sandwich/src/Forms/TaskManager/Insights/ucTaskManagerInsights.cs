/*
 * Shows a left-hand menu of six status buttons, each with a colored light, and swaps in a docked
 * insight panel on the right when one is picked. Each button's Tag holds its
 * TaskManagerInsightView, which the click and paint handlers read to find the panel to show and
 * the light color to draw. Light colors live in _statusLightColors. They are seeded from each
 * nanny's current status in the constructor and replaced by the nannies' status-changed callbacks,
 * which then invalidate the matching button so its light is redrawn. Panels are built on first use
 * and cached, and theme colors are reapplied whenever the theme changes.
 */
#region Usings

using Sandwich.CustomControls;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System.ComponentModel;
using static Sandwich.ServiceProviders.WinFormsServiceProvider;

#endregion

namespace Sandwich.Forms.TaskManager.Insights;

public class ucTaskManagerInsights : UserControl
{
    #region Constructors

    public ucTaskManagerInsights()
    {
        try
        {
            InitializeComponent();
            // The Tag is the only link between a button and its view; the Click and Paint handlers
            // ignore any button whose Tag is not a TaskManagerInsightView.
            rbtnRateLimits.Tag = TaskManagerInsightView.RateLimits;
            rbtnInternetHealth.Tag = TaskManagerInsightView.InternetHealth;
            rbtnBuffers.Tag = TaskManagerInsightView.Buffers;
            rbtnTimeSync.Tag = TaskManagerInsightView.TimeSync;
            rbtnSystem.Tag = TaskManagerInsightView.System;
            rbtnStability.Tag = TaskManagerInsightView.Stability;

            rbtnRateLimits.Font = new Font("Segoe UI", 9.0f, FontStyle.Bold);
            rbtnInternetHealth.Font = new Font("Segoe UI", 9.0f, FontStyle.Bold);
            rbtnBuffers.Font = new Font("Segoe UI", 9.0f, FontStyle.Bold);
            rbtnTimeSync.Font = new Font("Segoe UI", 9.0f, FontStyle.Bold);
            rbtnSystem.Font = new Font("Segoe UI", 9.0f, FontStyle.Bold);
            rbtnStability.Font = new Font("Segoe UI", 9.0f, FontStyle.Bold);

            SetTheme();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            // Every tagged button needs an entry before its first paint, because btnView_Paint
            // reads this dictionary with the indexer and a missing key throws. Add also throws on
            // a duplicate key, so each view is added once.
            _statusLightColors.Add(TaskManagerInsightView.RateLimits, _rateLimitNanny.Status.StatusLevel.GetStatusColor());
            _statusLightColors.Add(TaskManagerInsightView.Buffers, _bufferNanny.Status.StatusLevel.GetStatusColor());
            _statusLightColors.Add(TaskManagerInsightView.System, _systemStatusNanny.Status.StatusLevel.GetStatusColor());
            _statusLightColors.Add(TaskManagerInsightView.InternetHealth, _internetHealthNanny.Status.StatusLevel.GetStatusColor());
            _statusLightColors.Add(TaskManagerInsightView.TimeSync, _timeSyncNanny.Status.StatusLevel.GetStatusColor());
            _statusLightColors.Add(TaskManagerInsightView.Stability, _stabilityNanny.Status.StatusLevel.GetStatusColor());

            // Subscribed after seeding, so each callback overwrites an existing color.
            _bufferNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, _bufferNanny_StatusChanged);
            _rateLimitNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, _rateLimitNanny_StatusChanged);
            _internetHealthNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, _internetHealthNanny_StatusChanged);
            _systemStatusNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, _systemStatusNanny_StatusChanged);
            _timeSyncNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, _timeSyncNanny_StatusChanged);
            _stabilityNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, _stabilityNanny_StatusChanged);
        }
        catch (Exception ex)
        {
            // A failure here is only logged, so the control is still created, possibly with later
            // setup steps not run.
            _logger.Error(ex);
        }
    }

    #endregion

    #region Fields

    /// <summary>
    /// Other has no button and no panel, so SwitchView(Other) unchecks every button and then throws
    /// from GetOrCreateUserControl.
    /// </summary>
    public enum TaskManagerInsightView
    {
        RateLimits
        , InternetHealth
        , Buffers
        , TimeSync
        , System
        , Stability
        , Other
    }

    private IContainer components;
    private System.Windows.Forms.Timer timer1;
    private Panel pnlInsightLabel;
    private swLabel lblInsight;
    private swRadioButton rbtnRateLimits;
    private swRadioButton rbtnInternetHealth;
    private swRadioButton rbtnBuffers;
    private swRadioButton rbtnTimeSync;
    private swRadioButton rbtnSystem;
    private Panel pnlSelection;
    private Panel panel1;
    private swRadioButton rbtnStability;

    /// <summary>
    /// Holds panels built by GetOrCreateUserControl for the life of this control, so switching back
    /// reuses the same instance and its state.
    /// </summary>
    private Dictionary<TaskManagerInsightView, UserControl> _taskManagerInsightViews = [];

    private Dictionary<TaskManagerInsightView, Color> _statusLightColors = [];
    private ILogger _logger = Sandwich.ServiceProviders.WinFormsServiceProvider.Logger;
    private MITEVEX.Engine.Nannies.RateLimitNanny _rateLimitNanny = Sandwich.ServiceProviders.WinFormsServiceProvider.RateLimitNanny;
    private MITEVEX.Engine.Nannies.InternetHealthNanny _internetHealthNanny = Sandwich.ServiceProviders.WinFormsServiceProvider.InternetHealthNanny;
    private MITEVEX.Engine.Nannies.SystemStatusNanny _systemStatusNanny = Sandwich.ServiceProviders.WinFormsServiceProvider.SystemStatusNanny;
    private MITEVEX.Engine.Nannies.BuffersNanny _bufferNanny = Sandwich.ServiceProviders.WinFormsServiceProvider.BuffersNanny;
    private MITEVEX.Engine.Nannies.TimeSyncNanny _timeSyncNanny = Sandwich.ServiceProviders.WinFormsServiceProvider.TimeSyncNanny;
    private MITEVEX.Engine.Nannies.StabilityNanny _stabilityNanny = Sandwich.ServiceProviders.WinFormsServiceProvider.StabilityNanny;
    private MITEVEX.Engine.Nannies.HelicopterMom _helicopterMom = Sandwich.ServiceProviders.WinFormsServiceProvider.HelicopterMom;

    #endregion

    #region Private Methods

    /// <summary>
    /// Each status callback does the same two steps: store the color for the new status level, then
    /// invalidate the button so its light is repainted with that color.
    /// </summary>
    private async Task _stabilityNanny_StatusChanged(StatusChangedDTO<NannyStatus> e)
    {
        _statusLightColors[TaskManagerInsightView.Stability] = e.NewStatus.StatusLevel.GetStatusColor();
        rbtnStability.Invalidate();
    }

    private async Task _timeSyncNanny_StatusChanged(StatusChangedDTO<NannyStatus> e)
    {
        _statusLightColors[TaskManagerInsightView.TimeSync] = e.NewStatus.StatusLevel.GetStatusColor();
        rbtnTimeSync.Invalidate();
    }

    private async Task _systemStatusNanny_StatusChanged(StatusChangedDTO<NannyStatus> e)
    {
        _statusLightColors[TaskManagerInsightView.System] = e.NewStatus.StatusLevel.GetStatusColor();
        rbtnSystem.Invalidate();
    }

    /// <summary>
    /// The internet and rate limit nannies report their own status types, but the color still comes
    /// from StatusLevel in the same way.
    /// </summary>
    private async Task _internetHealthNanny_StatusChanged(StatusChangedDTO<InternetStatus> e)
    {
        _statusLightColors[TaskManagerInsightView.InternetHealth] = e.NewStatus.StatusLevel.GetStatusColor();
        rbtnInternetHealth.Invalidate();
    }

    private async Task _rateLimitNanny_StatusChanged(StatusChangedDTO<RateLimitStatus> e)
    {
        _statusLightColors[TaskManagerInsightView.RateLimits] = e.NewStatus.StatusLevel.GetStatusColor();
        rbtnRateLimits.Invalidate();
    }

    private async Task _bufferNanny_StatusChanged(StatusChangedDTO<NannyStatus> e)
    {
        _statusLightColors[TaskManagerInsightView.Buffers] = e.NewStatus.StatusLevel.GetStatusColor();

        rbtnBuffers.Invalidate();
    }

    protected override void Dispose(bool disposing)
    {
        // Removes the subscription taken in the constructor, so theme changes no longer call
        // SetTheme on a disposed control.
        ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Reapplies the theme and gives the Rate Limits button focus. Logging has its own try because
    /// an exception escaping an async void handler is rethrown on the UI synchronization context
    /// rather than reaching a caller.
    /// </summary>
    private async void ucTaskManagerInsights_Load(object sender, EventArgs e)
    {
        try
        {
            SetTheme();
            rbtnRateLimits.Select();
        }
        catch (Exception ex)
        {
            try { await _logger.Error(ex); } catch (Exception) { }
        }
    }

    private void SetTheme()
    {
        BackColor = ThemeColors.FRM_BackColor_DMA;
        panel1.BackColor = ThemeColors.WFL_TabColor;
        pnlSelection.BackColor = ThemeColors.DGV_BackgroundColor;
        pnlInsightLabel.BackColor = ThemeColors.WFL_TabColor;
       
        // Lists the six menu buttons; a new button must be added here to follow the theme.
        foreach (var rb in new[] { rbtnRateLimits, rbtnInternetHealth, rbtnBuffers, rbtnTimeSync, rbtnSystem, rbtnStability })
        {
            rb.ForeColor = ThemeColors.LBL_PlainText;
            rb.CheckedColor = ThemeColors.DGV_SelectionBackColor;
            rb.HoverColor = ThemeColors.FRM_BackColor_DMA;
            rb.BackColor = ThemeColors.DGV_BackColor;
        }
    }

    private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
    {
        try
        {
            SetTheme();
        }
        catch (Exception ex)
        {
            try { await _logger.Error_UI(ex); } catch (Exception) { }
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Checks only the button that matches view, gets or builds its panel, then hides every other
    /// cached panel and shows this one.
    /// </summary>
    public void SwitchView(TaskManagerInsightView view)
    {
        rbtnBuffers.Checked = (view == TaskManagerInsightView.Buffers);
        rbtnInternetHealth.Checked = (view == TaskManagerInsightView.InternetHealth);
        rbtnRateLimits.Checked = (view == TaskManagerInsightView.RateLimits);
        rbtnSystem.Checked = (view == TaskManagerInsightView.System);
        rbtnTimeSync.Checked = (view == TaskManagerInsightView.TimeSync);
        rbtnStability.Checked = (view == TaskManagerInsightView.Stability);

        // Called before the loop so that a newly built panel is already in the dictionary and gets
        // its Visible flag set there.
        var activeView = GetOrCreateUserControl(view);
        foreach (var vw in _taskManagerInsightViews)
        {
            vw.Value.Visible = (vw.Key == view);
        }
        // Bringing the panel to the front of the z-order makes it dock last. DockStyle.Fill then
        // takes only the space left beside the Left-docked panel1 instead of lying under it.
        activeView.BringToFront();
    }

    /// <summary>
    /// Returns the cached panel for view, or builds, caches and docks a new one. Views with no
    /// panel throw NotImplementedException before anything is cached.
    /// </summary>
    private UserControl GetOrCreateUserControl(TaskManagerInsightView view)
    {
        UserControl? userControl;
        if (_taskManagerInsightViews.TryGetValue(view, out userControl))
        {
            return userControl;
        }
        userControl = view switch
        {
            TaskManagerInsightView.RateLimits => new ucRateLimits()
            , TaskManagerInsightView.InternetHealth => new ucInternetHealth()
            , TaskManagerInsightView.Buffers => new ucBuffers()
            , TaskManagerInsightView.TimeSync => new ucTimeSync()
            , TaskManagerInsightView.System => new ucSystem()            
            , TaskManagerInsightView.Stability => new ucExchangeStability()
            , _ => throw new NotImplementedException($"User Control for {view} has not yet been implemented"),
        };
        _taskManagerInsightViews.Add(view, userControl);
        // Setting Parent adds the panel to this control's Controls, so it is disposed along with
        // this control.
        userControl.Parent = this;
        userControl.Dock = DockStyle.Fill;
        return userControl;
    }

    #endregion

    #region Event Handlers

    private async void btnView_Click(object sender, EventArgs e)
    {
        try
        {
            if (sender is not swRadioButton rb)
            {
                return;
            }
            if (rb.Tag is not TaskManagerInsightView view)
            {
                return;
            }
            SwitchView(view);
        }
        catch (Exception ex)
        {
            try { await _logger.Error_UI(ex); } catch (Exception) { }
        }
    }

    private async void btnView_Paint(object sender, PaintEventArgs e)
    {
        try
        {
            var rb = sender as swRadioButton;
            if (rb == null)
            {
                return;
            }
            if (rb.Tag is not TaskManagerInsightView view)
            {
                return;
            }

            // Throws KeyNotFoundException if the view was never seeded; the catch below logs it.
            var color = _statusLightColors[view];
            
            // Draw the status light circle
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            int circleSize = 12;
            int leftPadding = 5;
            // Centres a 12-pixel circle vertically, 5 pixels from the left. At the designer height
            // of 40 the top is (40 - 12) / 2 = 14. At the 21-pixel minimum height, integer
            // division gives (21 - 12) / 2 = 4.
            Rectangle circleRect = new Rectangle(leftPadding, (rb.ClientRectangle.Height - circleSize) / 2, circleSize, circleSize);
            using (SolidBrush lightBrush = new SolidBrush(color))
            {
                e.Graphics.FillEllipse(lightBrush, circleRect);
            }
        }
        catch (Exception ex)
        {
            try { await _logger.Error_UI(ex); } catch (Exception) { }
        }
    }

    #endregion

    /// <summary>
    /// panel1 docks Left and holds pnlSelection, whose children all dock Top. Top-docked controls
    /// stack in reverse of the order they were added: pnlInsightLabel, added last, sits at the top,
    /// followed by Rate Limits, down to Stability, which was added first. A new button must be
    /// added at the matching point in that list, tagged and seeded in the constructor, and wired to
    /// btnView_Click and btnView_Paint.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        timer1 = new System.Windows.Forms.Timer(components);
        pnlInsightLabel = new Panel();
        lblInsight = new swLabel();
        rbtnRateLimits = new swRadioButton();
        rbtnInternetHealth = new swRadioButton();
        rbtnBuffers = new swRadioButton();
        rbtnTimeSync = new swRadioButton();
        rbtnSystem = new swRadioButton();
        pnlSelection = new Panel();
        rbtnStability = new swRadioButton();
        panel1 = new Panel();
        pnlInsightLabel.SuspendLayout();
        pnlSelection.SuspendLayout();
        panel1.SuspendLayout();
        SuspendLayout();
        // 
        // pnlInsightLabel
        // 
        pnlInsightLabel.BackColor = SystemColors.Control;
        pnlInsightLabel.Controls.Add(lblInsight);
        pnlInsightLabel.Dock = DockStyle.Top;
        pnlInsightLabel.Location = new Point(0, 0);
        pnlInsightLabel.Name = "pnlInsightLabel";
        pnlInsightLabel.Size = new Size(162, 20);
        pnlInsightLabel.TabIndex = 1;
        // 
        // lblInsight
        // 
        lblInsight.Dock = DockStyle.Fill;
        lblInsight.FontWeighting = swLabel.FontWeight.Default;
        lblInsight.HideInPrivacyMode = false;
        lblInsight.LabelType = swLabel.Type.PlainText;
        lblInsight.Location = new Point(0, 0);
        lblInsight.Name = "lblInsight";
        lblInsight.PrivacyModeReplacementText = "***";
        lblInsight.Size = new Size(162, 20);
        lblInsight.TabIndex = 12;
        lblInsight.Text = "Insights";
        lblInsight.TextAlign = ContentAlignment.MiddleLeft;
        lblInsight.WidgetLabelFontSize = 15F;
        // 
        // rbtnRateLimits
        // 
        rbtnRateLimits.Appearance = Appearance.Button;
        rbtnRateLimits.ButtonStyle = swRadioButton.RadioButtonStyle.Blank;
        rbtnRateLimits.CheckAlign = ContentAlignment.MiddleRight;
        rbtnRateLimits.Dock = DockStyle.Top;
        rbtnRateLimits.FontBold = false;
        rbtnRateLimits.FontSize = 9F;
        rbtnRateLimits.HoverColor = null;
        rbtnRateLimits.ImageAlign = ContentAlignment.MiddleRight;
        rbtnRateLimits.Location = new Point(0, 20);
        rbtnRateLimits.MinimumSize = new Size(0, 21);
        rbtnRateLimits.Name = "rbtnRateLimits";
        rbtnRateLimits.OverrideTheme = true;
        rbtnRateLimits.Padding = new Padding(12, 0, 0, 0);
        rbtnRateLimits.Size = new Size(162, 40);
        rbtnRateLimits.SlectionLineSide = swRadioButton.LineSide.Left;
        rbtnRateLimits.TabIndex = 6;
        rbtnRateLimits.TabStop = true;
        rbtnRateLimits.Text = "Rate Limits";
        rbtnRateLimits.UseVisualStyleBackColor = true;
        rbtnRateLimits.Paint += btnView_Paint;
        rbtnRateLimits.Click += btnView_Click;
        // 
        // rbtnInternetHealth
        // 
        rbtnInternetHealth.Appearance = Appearance.Button;
        rbtnInternetHealth.ButtonStyle = swRadioButton.RadioButtonStyle.Blank;
        rbtnInternetHealth.CheckAlign = ContentAlignment.MiddleRight;
        rbtnInternetHealth.Dock = DockStyle.Top;
        rbtnInternetHealth.FontBold = false;
        rbtnInternetHealth.FontSize = 9F;
        rbtnInternetHealth.HoverColor = null;
        rbtnInternetHealth.ImageAlign = ContentAlignment.MiddleRight;
        rbtnInternetHealth.Location = new Point(0, 60);
        rbtnInternetHealth.MinimumSize = new Size(0, 21);
        rbtnInternetHealth.Name = "rbtnInternetHealth";
        rbtnInternetHealth.OverrideTheme = true;
        rbtnInternetHealth.Padding = new Padding(12, 0, 0, 0);
        rbtnInternetHealth.Size = new Size(162, 40);
        rbtnInternetHealth.SlectionLineSide = swRadioButton.LineSide.Left;
        rbtnInternetHealth.TabIndex = 7;
        rbtnInternetHealth.TabStop = true;
        rbtnInternetHealth.Text = "Internet Health";
        rbtnInternetHealth.TextImageRelation = TextImageRelation.TextBeforeImage;
        rbtnInternetHealth.UseVisualStyleBackColor = true;
        rbtnInternetHealth.Paint += btnView_Paint;
        rbtnInternetHealth.Click += btnView_Click;
        // 
        // rbtnBuffers
        // 
        rbtnBuffers.Appearance = Appearance.Button;
        rbtnBuffers.ButtonStyle = swRadioButton.RadioButtonStyle.Blank;
        rbtnBuffers.CheckAlign = ContentAlignment.MiddleRight;
        rbtnBuffers.Dock = DockStyle.Top;
        rbtnBuffers.FontBold = false;
        rbtnBuffers.FontSize = 9F;
        rbtnBuffers.HoverColor = null;
        rbtnBuffers.ImageAlign = ContentAlignment.MiddleRight;
        rbtnBuffers.Location = new Point(0, 100);
        rbtnBuffers.MinimumSize = new Size(0, 21);
        rbtnBuffers.Name = "rbtnBuffers";
        rbtnBuffers.OverrideTheme = true;
        rbtnBuffers.Padding = new Padding(12, 0, 0, 0);
        rbtnBuffers.Size = new Size(162, 40);
        rbtnBuffers.SlectionLineSide = swRadioButton.LineSide.Left;
        rbtnBuffers.TabIndex = 8;
        rbtnBuffers.TabStop = true;
        rbtnBuffers.Text = "Buffers";
        rbtnBuffers.UseVisualStyleBackColor = true;
        rbtnBuffers.Paint += btnView_Paint;
        rbtnBuffers.Click += btnView_Click;
        // 
        // rbtnTimeSync
        // 
        rbtnTimeSync.Appearance = Appearance.Button;
        rbtnTimeSync.ButtonStyle = swRadioButton.RadioButtonStyle.Blank;
        rbtnTimeSync.CheckAlign = ContentAlignment.MiddleRight;
        rbtnTimeSync.Dock = DockStyle.Top;
        rbtnTimeSync.FontBold = false;
        rbtnTimeSync.FontSize = 9F;
        rbtnTimeSync.HoverColor = null;
        rbtnTimeSync.ImageAlign = ContentAlignment.MiddleRight;
        rbtnTimeSync.Location = new Point(0, 140);
        rbtnTimeSync.MinimumSize = new Size(0, 21);
        rbtnTimeSync.Name = "rbtnTimeSync";
        rbtnTimeSync.OverrideTheme = true;
        rbtnTimeSync.Padding = new Padding(12, 0, 0, 0);
        rbtnTimeSync.Size = new Size(162, 40);
        rbtnTimeSync.SlectionLineSide = swRadioButton.LineSide.Left;
        rbtnTimeSync.TabIndex = 9;
        rbtnTimeSync.TabStop = true;
        rbtnTimeSync.Text = "TimeSync";
        rbtnTimeSync.TextImageRelation = TextImageRelation.TextBeforeImage;
        rbtnTimeSync.UseVisualStyleBackColor = true;
        rbtnTimeSync.Paint += btnView_Paint;
        rbtnTimeSync.Click += btnView_Click;
        // 
        // rbtnSystem
        // 
        rbtnSystem.Appearance = Appearance.Button;
        rbtnSystem.ButtonStyle = swRadioButton.RadioButtonStyle.Blank;
        rbtnSystem.CheckAlign = ContentAlignment.MiddleRight;
        rbtnSystem.Dock = DockStyle.Top;
        rbtnSystem.FontBold = false;
        rbtnSystem.FontSize = 9F;
        rbtnSystem.HoverColor = null;
        rbtnSystem.ImageAlign = ContentAlignment.MiddleRight;
        rbtnSystem.Location = new Point(0, 180);
        rbtnSystem.MinimumSize = new Size(0, 21);
        rbtnSystem.Name = "rbtnSystem";
        rbtnSystem.OverrideTheme = true;
        rbtnSystem.Padding = new Padding(12, 0, 0, 0);
        rbtnSystem.Size = new Size(162, 40);
        rbtnSystem.SlectionLineSide = swRadioButton.LineSide.Left;
        rbtnSystem.TabIndex = 10;
        rbtnSystem.TabStop = true;
        rbtnSystem.Text = "System";
        rbtnSystem.UseVisualStyleBackColor = true;
        rbtnSystem.Paint += btnView_Paint;
        rbtnSystem.Click += btnView_Click;
        // 
        // pnlSelection
        // 
        pnlSelection.BackColor = SystemColors.Control;
        pnlSelection.Controls.Add(rbtnStability);
        pnlSelection.Controls.Add(rbtnSystem);
        pnlSelection.Controls.Add(rbtnTimeSync);
        pnlSelection.Controls.Add(rbtnBuffers);
        pnlSelection.Controls.Add(rbtnInternetHealth);
        pnlSelection.Controls.Add(rbtnRateLimits);
        pnlSelection.Controls.Add(pnlInsightLabel);
        pnlSelection.Dock = DockStyle.Fill;
        pnlSelection.Location = new Point(1, 1);
        pnlSelection.Margin = new Padding(0);
        pnlSelection.Name = "pnlSelection";
        pnlSelection.Size = new Size(162, 392);
        pnlSelection.TabIndex = 0;
        // 
        // rbtnStability
        // 
        rbtnStability.Appearance = Appearance.Button;
        rbtnStability.ButtonStyle = swRadioButton.RadioButtonStyle.Blank;
        rbtnStability.CheckAlign = ContentAlignment.MiddleRight;
        rbtnStability.Dock = DockStyle.Top;
        rbtnStability.FontBold = false;
        rbtnStability.FontSize = 9F;
        rbtnStability.HoverColor = null;
        rbtnStability.ImageAlign = ContentAlignment.MiddleRight;
        rbtnStability.Location = new Point(0, 220);
        rbtnStability.MinimumSize = new Size(0, 21);
        rbtnStability.Name = "rbtnStability";
        rbtnStability.OverrideTheme = true;
        rbtnStability.Padding = new Padding(12, 0, 0, 0);
        rbtnStability.Size = new Size(162, 40);
        rbtnStability.SlectionLineSide = swRadioButton.LineSide.Left;
        rbtnStability.TabIndex = 11;
        rbtnStability.TabStop = true;
        rbtnStability.Text = "Exchange Stability";
        rbtnStability.UseVisualStyleBackColor = true;
        rbtnStability.Paint += btnView_Paint;
        rbtnStability.Click += btnView_Click;
        // 
        // panel1
        // 
        panel1.BackColor = SystemColors.Control;
        panel1.Controls.Add(pnlSelection);
        panel1.Dock = DockStyle.Left;
        panel1.Location = new Point(4, 4);
        panel1.Margin = new Padding(0);
        panel1.Name = "panel1";
        panel1.Padding = new Padding(1);
        panel1.Size = new Size(164, 394);
        panel1.TabIndex = 1;
        // 
        // ucTaskManagerInsights
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(panel1);
        Name = "ucTaskManagerInsights";
        Padding = new Padding(4, 4, 0, 4);
        Size = new Size(665, 402);
        Load += ucTaskManagerInsights_Load;
        pnlInsightLabel.ResumeLayout(false);
        pnlSelection.ResumeLayout(false);
        panel1.ResumeLayout(false);
        ResumeLayout(false);
    }
}
