#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.Properties;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.EngineModels;
using Sandwich.Forms.TaskManager.Feedback;
using Sandwich.Forms.TaskManager.Logs;
using Sandwich.Forms.TaskManager.Security;
using Sandwich.Forms.TaskManager.Insights;
using MITEVEX.Models.DTO.Public;

#endregion

namespace Sandwich.Forms.TaskManager;

public partial class frmTaskManager : Form
{
	private ILogger                       _logger          = WinFormsServiceProvider.Logger;
	/// <summary>
	/// This is raised after every mute or unmute from this menu, so listeners can update their own
	/// bell icon.
	/// </summary>
	public  EventHandler                  MuteSettingsAdjusted;
	/// <summary>
	/// These are the seven per-nanny parent items whose Tag holds the INanny. They are also used by
	/// the refresh routines.
	/// </summary>
	List<ToolStripMenuItem>               _muteNannyMIs    = new();   // TM-80: Updated per-tool mute hierarchy in mute menu

	// ═══════════════════════════════════════════════════════════════════════
	//  ENUMS
	// ═══════════════════════════════════════════════════════════════════════
	
	/// <summary>
	/// Task Manager view types for switching between different content areas
	/// </summary>
	public enum TaskManagerView
	{
		Insights,
		Dashboard,
		Feedback,
		Logs,
		Diagnostics,
		Security
	}
	
	// ═══════════════════════════════════════════════════════════════════════
	//  STATE
	// ═══════════════════════════════════════════════════════════════════════
	
	/// <summary>
	/// Collection of UserControl instances for each task manager view
	/// This prevents reloading user controls when switching views
	/// </summary>
	public Dictionary<TaskManagerView, UserControl> TaskManagerViews { get; private set; } = new();

	// ═══════════════════════════════════════════════════════════════════════
	//  CONSTRUCTORS & DISPOSAL
	// ═══════════════════════════════════════════════════════════════════════
	
	public frmTaskManager()
	{
		// Any failure here is logged and swallowed. The form still opens, but every step after the
		// failing one is skipped.
		try
		{
			InitializeComponent();

			// Adjust radio buttons
			rbtnInsights.Font = rbtnFeedback.Font = rbtnDiagnostics.Font = rbtnSecurity.Font = rbtnLogs.Font = new Font("Segoe UI", 10, FontStyle.Bold);

			// These tags are what rbtnInsights_CheckedChanged reads to pick the view. Dashboard
			// has no button here, so it is reachable only through SwitchView.
			rbtnInsights.Tag = TaskManagerView.Insights;
			rbtnFeedback.Tag = TaskManagerView.Feedback;
			rbtnLogs.Tag = TaskManagerView.Logs;
			rbtnDiagnostics.Tag = TaskManagerView.Diagnostics;
			rbtnSecurity.Tag = TaskManagerView.Security;

			// TM-80: Per-tool mute hierarchy — Mute + submenu levels per nanny
			// Unmute menu items
			var _unmuteMIs = new List<ToolStripMenuItem>
			{
				miUnmuteRateLimits, miUnmuteSystem, miUnmuteInternetHealth,
				miUnmuteBuffers, miUnmuteSecurity, miUnmuteTimeSync, miUnmuteStability
			};
			// 1 hour
			var _mute1HrMIs = new List<ToolStripMenuItem>
			{
				miMuteTimeSync1Hour, miMuteSystem1Hour, miMuteSecurity1Hour,
				miMuteRateLimits1Hour, miMuteInternetHealth1Hour, miMuteBuffers1Hour, miMuteStability1Hour
			};
			// 12 hours
			var _mute12HrMIs = new List<ToolStripMenuItem>
			{
				miMuteTimeSync12Hours, miMuteSystem12Hours, miMuteSecurity12Hours,
				miMuteRateLimits12Hours, miMuteInternetHealth12Hours, miMuteBuffers12Hours,
				miMuteStability12Hours
			};
			// 1 day
			var _mute1DayMIs = new List<ToolStripMenuItem>
			{
				miMuteTimeSync1Day, miMuteSystem1Day, miMuteSecurity1Day,
				miMuteRateLimits1Day, miMuteInternetHealth1Day, miMuteBuffers1Day,
				miMuteStability1Day
			};

			// Collect the per-nanny Mute menu items
			_muteNannyMIs.Add(miMuteRateLimits);
			_muteNannyMIs.Add(miMuteBuffers);
			_muteNannyMIs.Add(miMuteTimeSync);
			_muteNannyMIs.Add(miMuteInternetHealth);
			_muteNannyMIs.Add(miMuteSecurity);
			_muteNannyMIs.Add(miMuteExchangeStability);
			_muteNannyMIs.Add(miMuteSystem);

			// Set tags/images for unmute items
			foreach (var mi in _unmuteMIs)
			{
				// TimeSpan.Zero is the unmute marker. MuteOrUnmuteClicked calls Unmute for it and
				// Mute for any other span.
				mi.Tag = TimeSpan.Zero;
				mi.Image = Resources.Bell_White_12;
			}

			// Set tags/images for Today items
			foreach (var mi in _mute1DayMIs)
			{
				// This is a 24-hour span passed to Mute as-is. It is not a span to midnight,
				// whatever the "Today" label suggests.
				mi.Tag = TimeSpan.FromDays(1);
				mi.Image = Resources.Bell_White_Muted_12;
			}

			// Set tags/images for 1 Hour items
			foreach (var mi in _mute1HrMIs)
			{
				mi.Tag = TimeSpan.FromHours(1);
				mi.Image = Resources.Bell_White_Muted_12;
			}

			// Set tags/images for 12 hour items
			foreach (var mi in _mute12HrMIs)
			{
				mi.Tag = TimeSpan.FromHours(12);
				mi.Image = Resources.Bell_White_Muted_12;
			}

			// Apply AutoSize=false to the per-nanny Mute items so their height can be set
			foreach (var mi in _muteNannyMIs)
			{
				// Height is ignored while AutoSize is true. Muted items are made 40 px high to
				// leave room for the painted "Until" line, and unmuted items 30 px.
				mi.AutoSize = false;
			}

			// Set nanny tags for MuteOrUnmuteClicked lookup
			miMuteRateLimits.Tag = WinFormsServiceProvider.RateLimitNanny;
			miMuteBuffers.Tag = WinFormsServiceProvider.BuffersNanny;
			miMuteSecurity.Tag = WinFormsServiceProvider.SecurityNanny;
			miMuteSystem.Tag = WinFormsServiceProvider.SystemStatusNanny;
			miMuteTimeSync.Tag = WinFormsServiceProvider.TimeSyncNanny;
			miMuteInternetHealth.Tag = WinFormsServiceProvider.InternetHealthNanny;
			miMuteExchangeStability.Tag = WinFormsServiceProvider.StabilityNanny;

			SetTheme();

			ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

			// Listen for external mute changes and update the mute menu icons
			WinFormsServiceProvider.HelicopterMom.SubscribeToMuteUntilUpdated(
				SWSubscribeType.Subscribe, OnMuteStatusChanged);
		}
		catch (Exception ex)
		{
			_logger.Error(ex);
		}
	}

	/// <summary>
	/// Updates the mute menu icons and tooltips when any nanny's mute status changes (including external changes from Helicopter Mom).
	/// This ensures the Task Manager menu always shows the current mute state even if a nanny is muted/unmuted outside the UI.
	/// </summary>
	/// <param name="dateMutedUntil">The new mute status (null if unmuted)</param>
	/// <returns>Task</returns>
	private async Task OnMuteStatusChanged(StatusChangedDTO<DateTime?> dateMutedUntil)
	{
		try
		{
			if (InvokeRequired)
			{
				// Mute changes can arrive off the UI thread, and menu items may only be touched on
				// it.
				Invoke(new Action(async () => await OnMuteStatusChanged(dateMutedUntil)));
				return;
			}
			// Refresh all mute menu items to reflect current state of all nannies
			foreach (var mi in _muteNannyMIs)
			{
				// The DTO's value is not read. Every item re-queries its own nanny, so one
				// notification refreshes all seven.
				if (mi.Tag is INanny nanny && nanny.IsMuted())
				{
					mi.Image       = Resources.Bell_White_Muted_12;
					mi.TextAlign   = ContentAlignment.TopLeft;
					mi.Height      = 40;
					mi.Padding     = new Padding(0, 5, 0, 0);
				}
				else
				{
					mi.Image     = Resources.Bell_White_12;
					mi.TextAlign = ContentAlignment.MiddleLeft;
					mi.Height    = 30;
					mi.Padding   = new Padding(0);
				}

				// Repainting lets OnMuteButtonPaint draw or clear the "Until" label for the new
				// state.
				mi.Invalidate();
			}
		}
		catch (Exception ex)
		{
			await _logger.Error(ex);
		}
	}

	protected override void Dispose(bool disposing)
	{
		// ThemeChanged is static and Helicopter Mom lives for the whole run, so without these the
		// closed form would stay referenced and keep receiving theme and mute changes.
		ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
		WinFormsServiceProvider.HelicopterMom.SubscribeToMuteUntilUpdated(SWSubscribeType.UnSubscribe, OnMuteStatusChanged);
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Initializes the task manager with a specific view
	/// </summary>
	/// <param name="view">The initial view to display</param>
	public frmTaskManager(TaskManagerView view) : this()
	{
		// Switch to the specified view
		SwitchView(view);
	}

	/// <summary>
	/// Applies theme colors and styling to the form and its header components
	/// </summary>
	private void SetTheme()
	{
		// Apply centralized theming to the TaskManager menu strip
		ThemeCMS.ApplyToolstripTheme(menuStrip1, ThemeStyleOption.StyleOptionTaskManager);

		// Set radio button theme colors
		var rbtns = new[] { rbtnInsights, rbtnDiagnostics, rbtnFeedback, rbtnSecurity, rbtnLogs };
		foreach (var rbtn in rbtns)
		{
			rbtn.ForeColor     = ThemeColors.HP_ForeColor;
			rbtn.CheckedColor  = ThemeColors.HP_ForeColor;
		}

		// Set label and panel colors
		lblHeading.ForeColor    = ThemeColors.HP_ForeColor;
		pnlHeader.BackColor     = ThemeColors.HP_BackColor;

		// Set form background color
		this.BackColor = ThemeColors.FRM_BackColor;
	}

	/// <summary>
	/// Handles theme change events to update form colors dynamically
	/// </summary>
	/// <param name="sender">Event sender</param>
	/// <param name="e">Event arguments</param>
	private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
	{
		try
		{
			SetTheme();
		}
		catch (Exception ex)
		{
			// An exception escaping an async void handler would crash the process, so even a
			// failed log call is swallowed.
			try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
		}
	}

	/// <summary>
	/// Switches between different task manager views with efficient UserControl management
	/// </summary>
	/// <param name="view">The view to switch to</param>
	public void SwitchView(TaskManagerView view)
	{
		// Update radio button states to reflect current view
		rbtnInsights.Checked    = view == TaskManagerView.Insights;
		// Setting Checked to true raises CheckedChanged, which calls SwitchView again for the same
		// view. The nested call finds the cached control and changes no radio state, so it ends
		// there.
		rbtnFeedback.Checked     = view == TaskManagerView.Feedback;
		rbtnLogs.Checked        = view == TaskManagerView.Logs;
		rbtnDiagnostics.Checked = view == TaskManagerView.Diagnostics;
		rbtnSecurity.Checked    = view == TaskManagerView.Security;

		// Get or create the user control for this view
		var userControl = GetOrCreateUserControl(view);

		// Hide all other user controls efficiently
		foreach (var kvp in TaskManagerViews)
		{
			// Hidden views stay in TaskManagerViews and keep their state. Only the requested one
			// is shown.
			kvp.Value.Visible = kvp.Key == view;
		}

		// Ensure the current view is visible and brought to front
		userControl.BringToFront();
	}

	/// <summary>
	/// Gets or creates a UserControl for the specified task manager view
	/// </summary>
	/// <param name="view">The task manager view</param>
	/// <returns>The UserControl for the specified view</returns>
	/// <exception cref="NotImplementedException">Thrown when trying to create an unknown view type</exception>
	private UserControl GetOrCreateUserControl(TaskManagerView view)
	{
		// Check if user control already exists
		if (TaskManagerViews.TryGetValue(view, out var existingTMUC))
		{
			return existingTMUC;
		}

		// Create and add TM User Control
		UserControl tmUC;
		switch (view)
		{
			case TaskManagerView.Insights: tmUC = new ucTaskManagerInsights(); break;
			case TaskManagerView.Dashboard: tmUC = new ucTaskManagerInsights(); break;
			case TaskManagerView.Feedback: tmUC = new ucFeedbackTM(); break;
			case TaskManagerView.Logs: tmUC = new ucLogsTM(); break;
			case TaskManagerView.Diagnostics: tmUC = new ucDiagnostics(); break;
			case TaskManagerView.Security: tmUC = new ucSecurity(); break;
			// This is reached only for a value outside the enum's members, such as an integer cast
			// to TaskManagerView.
			default: throw new NotImplementedException($"User Control for {view} has not yet been implemented");
		}

		// The TryGetValue check above keeps this Add from ever meeting a duplicate key.
		TaskManagerViews.Add(view, tmUC);

		// Assigning Parent adds the control to this form's Controls. Without it the control is
		// never shown.
		tmUC.Parent = this;
		tmUC.Dock   = DockStyle.Fill;
		return tmUC;
	}

	/// <summary>
	/// Handles radio button check changed events to switch between task manager views
	/// </summary>
	/// <param name="sender">The radio button that was checked/unchecked</param>
	/// <param name="e">Event arguments</param>
	private async void rbtnInsights_CheckedChanged(object sender, EventArgs e)
	{
		try
		{
			// Only respond to checked events (when radio button becomes selected)
			if (sender is not RadioButton rbtn) return;
			// Each click raises CheckedChanged twice, once for the button losing the check and
			// once for the one gaining it. Only the gaining one switches the view.
			if (!rbtn.Checked) return;

			// Extract the target view from the radio button's Tag property
			// Tag contains the TaskManagerView enum value set during form initialization
			if (rbtn.Tag is not TaskManagerView view) return;

			// Switch to the selected view - this will hide current view and show the target view
			// The SwitchView method handles creating the UserControl if it doesn't exist
			SwitchView(view);
		}
		catch (Exception ex)
		{
			try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
		}
	}

	/// <summary>
	/// Handles clicks on individual Mute or Unmute sub-menu items
	/// </summary>
	/// <param name="sender">The clicked ToolStripMenuItem</param>
	private async void MuteOrUnmuteClicked(object sender, EventArgs e)
	{
		try
		{
			if (sender is not ToolStripMenuItem mi) return;
			// TM-80: parent nanny is on OwnerItem (e.g. Security), muteTime on mi.Tag (Today/1 Hour/12 Hours/Unmute)
			if (mi.OwnerItem?.Tag is not INanny parentNanny) return;
			if (mi.Tag is not TimeSpan muteTime) return;

			if (muteTime == TimeSpan.Zero)
			{
				await parentNanny.Unmute();
				mi.OwnerItem.Height = 30;
				mi.OwnerItem.Padding = new Padding(0);
			}
			else
			{
				await parentNanny.Mute(muteTime);
				mi.OwnerItem.Height = 40;
				mi.OwnerItem.Padding = new Padding(0, 5, 0, 0);
			}

			// Update the mute menu pictures to reflect new per-tool mute states
			mi.OwnerItem.TextAlign = parentNanny.IsMuted() ? ContentAlignment.TopLeft : ContentAlignment.MiddleLeft;
			mi.OwnerItem.Image = parentNanny.IsMuted() ? Resources.Bell_White_Muted_12 : Resources.Bell_White_12;

			// Trigger hamburger menu icon update via the event
			MuteSettingsAdjusted?.Invoke(this, EventArgs.Empty);
		}
		catch (Exception ex)
		{
			try { await _logger.Error(ex); } catch (Exception) { }
		}
	}

	/// <summary>
	/// Paints the mute time label (e.g. "Until 2026-01-22 22:56") below the nanny name
	/// </summary>
	/// <param name="sender">The mute parent ToolStripMenuItem</param>
	/// <param name="e">Paint event arguments</param>
	private async void OnMuteButtonPaint(object sender, PaintEventArgs e)
	{
		try
		{
			if (sender is not ToolStripMenuItem mi) return;
			if (mi.Tag is not INanny nanny) return;

			// If nanny is muted, paint the "Until" label
			if (nanny.IsMuted())
			{
				var dateMutedUntil = nanny.MutedUntil;
				var text = $"Until {dateMutedUntil:yyyy-MM-dd HH:mm}";
				using var font = new Font(mi.Font.FontFamily, 7, mi.Font.Style);
				var textColor = ThemeColors.LBL_SubText;
				var bounds = mi.ContentRectangle;
				// With a 40 px muted item and 5 px top padding, the name sits at the top and this
				// 7 pt label starts 18 px above the bottom edge, 30 px in from the left.
				var textPoint = new Point(bounds.Left + 30, bounds.Bottom - 18);
				TextRenderer.DrawText(e.Graphics, text, font, textPoint, textColor, TextFormatFlags.NoPadding);
			}
		}
		catch (Exception ex)
		{
			try { await _logger.Error(ex); } catch (Exception) { }
		}
	}

	/// <summary>
	/// Paints a faint grey line below the Unmute menu item for visual separation
	/// </summary>
	/// <param name="sender">The Unmute ToolStripMenuItem</param>
	/// <param name="e">Paint event arguments</param>
	private async void UnmutePaintLine(object sender, PaintEventArgs e)
	{
		try
		{
			if (sender is ToolStripMenuItem mi)
			{
				var bounds = mi.Bounds;
				// The separator is drawn 3 px above the item's bottom and inset 10 px on each
				// side.
				var y = bounds.Bottom - 3;
				var left = bounds.Left + 10;
				var right = bounds.Right - 10;

				using var pen = new Pen(ThemeColors.FTR_SeparatorLineColor);
				e.Graphics.DrawLine(pen, left, y, right, y);
			}
		}
		catch (Exception ex)
		{
			try { await _logger.Error(ex); } catch (Exception) { }
		}
	}

	/// <summary>
	/// Handles click on the Task Manager "Mute" menu item, refreshing each nanny's mute item to its current state
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e">Event arguments</param>
	private async void miMute_Click(object sender, EventArgs e)
	{
		try
		{
			// This repeats the refresh in OnMuteStatusChanged each time the bell is clicked, so
			// the drop-down matches the nannies' current state when it opens.
			foreach (var mi in _muteNannyMIs)
			{
				if (mi.Tag is INanny nanny && nanny.IsMuted())
				{
					mi.Image = Resources.Bell_White_Muted_12;
					mi.TextAlign = ContentAlignment.TopLeft;
					mi.Height = 40;
					mi.Padding = new Padding(0, 5, 0, 0);
				}
				else
				{
					mi.Image = Resources.Bell_White_12;
					mi.TextAlign = ContentAlignment.MiddleLeft;
					mi.Height = 30;
					mi.Padding = new Padding(0);
				}

				mi.Invalidate();
			}
		}
		catch (Exception ex)
		{
			try { await _logger.Error(ex); } catch (Exception) { }
		}
	}
}
