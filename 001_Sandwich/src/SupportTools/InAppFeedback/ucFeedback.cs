/*
 * Shows app feedback messages in a floating grid, newest first. The constructor subscribes to the
 * funnel's feedback stream, and each message makes the panel visible again if it was hidden and
 * prepends the message to the grid's bound list. Rows at error level are drawn in red. Dragging
 * the heading label moves the panel inside its parent, and dragging the grip label resizes it.
 * Both gestures go through one set of mouse handlers, which share the _feedback fields recorded at
 * MouseDown. Closing only hides the panel, so the next message shows it again with a fresh list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;

namespace Sandwich.SupportTools.InAppFeedback
{
    public partial class ucFeedback : UserControl
    {
        // Feedback
        int _feedbackMovX;
        /// <summary>
        /// Together with _feedbackMovX, the screen cursor position at MouseDown; MouseMove measures
        /// the drag distance from it.
        /// </summary>
        int _feedbackMovY;
        /// <summary>
        /// Location and size at MouseDown; moves and resizes are offsets from these saved values,
        /// not from the current ones, so they do not build up on each event.
        /// </summary>
        int _feedbackLocX;
        int _feedbackLocY;
        int _feedbackWidth;
        int _feedbackHeight;
        /// <summary>
        /// Set from MouseDown to MouseUp on either the heading or the grip.
        /// </summary>
        bool _feedbackIsMoving;

        public ucFeedback()
        {
            InitializeComponent();
            DoubleBuffered = true;
            // Each feedback message arrives through Logger_OnAppFeedback for as long as the
            // control exists.
            WinFormsServiceProvider.SWFunnel.SubscribeToAppFeedback(SWSubscribeType.Subscribe, Logger_OnAppFeedback);
        }

        async Task Logger_OnAppFeedback(SWAppFeedback e)
        {
            try
            {
                // A hidden panel was closed, so its old rows are dropped and only the new message
                // is shown.
                if (!Visible)
                {
                    dgvFeedback.DataSource = null;
                    Visible = true;
                }

                // Reuses the bound list, or starts a new one. A plain List raises no change
                // events, so the grid is unbound before the insert and rebound after it to make it
                // read the list again.
                var list = (List<SWAppFeedback>?)dgvFeedback?.DataSource ?? new List<SWAppFeedback>();
                dgvFeedback.DataSource = null;
                list.Insert(0, e);

                // Keeps only the two designer columns, which bind to ExchangeName and Message
                // through DataPropertyName.
                dgvFeedback.AutoGenerateColumns = false;

                dgvFeedback.DataSource = list;
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        async void dgvFeedback_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Row index -1 is the header row, which has no bound item.
                if (e.RowIndex == -1)
                    return;
                var grd = (DataGridView)sender;
                var header = grd.Columns[e.ColumnIndex].HeaderText;
                var model = (SWAppFeedback)grd.Rows[e.RowIndex].DataBoundItem;

                // Red is set for the selected colors too, so an error row stays red while
                // highlighted.
                if (model.LogLevel == LoggerLevel.Error)
                {
                    e.CellStyle.SelectionForeColor = Color.Red;
                    e.CellStyle.ForeColor = Color.Red;
                }
                if(header == "Name")
                {
                    if (model.ExchangeName == ExchangeName.None)
                    {
                        e.Value = "";
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                { }
            }
        }

        async void lblFeedbackClose_Click(object sender, EventArgs e)
        {
            try
            {
                // Only hides the panel; the subscription stays active and the next message shows
                // it again.
                Visible = false;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                { }
            }
        }

        async void lblFeedback_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // MousePosition is in screen coordinates, so the measured deltas are not thrown
                // off when the label moves with the panel.
                _feedbackIsMoving = true;
                _feedbackMovX = MousePosition.X;
                _feedbackMovY = MousePosition.Y;
                _feedbackWidth = Width;
                _feedbackHeight = Height;
                _feedbackLocX = Location.X;
                _feedbackLocY = Location.Y;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                { }
            }
        }

        async void lblFeedback_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                _feedbackIsMoving = false;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                { }
            }
        }

        async void lblFeedback_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (_feedbackIsMoving)
                {
                    if (sender == lblFeedbackHeading)
                    {
                        // Example: start location (100,50), pressed at screen (500,300), cursor
                        // now at (530,280): x = 100-(500-530) = 130 and y = 50-(300-280) = 30.
                        int x = _feedbackLocX - (_feedbackMovX - MousePosition.X);
                        // Clamped to 0 through Parent.Width-Width; if the panel is wider than its
                        // parent, Min wins and x goes negative.
                        x = Math.Min(Parent.Width - Width, Math.Max(0, x));
                        int y = _feedbackLocY - (_feedbackMovY - MousePosition.Y);
                        y = Math.Min(Parent.Height - Height, Math.Max(0, y));

                        Location = new Point(x, y);
                    }
                    else if (sender == lblFeedbackGrip)
                    {
                        // Grows as the cursor moves right or down, with a floor of 200 by 100.
                        // Example: width 628 with the cursor 50 left of its start gives 578, and
                        // 500 left gives 200.
                        Width = Math.Max(200, _feedbackWidth - (_feedbackMovX - MousePosition.X));
                        Height = Math.Max(100, _feedbackHeight - (_feedbackMovY - MousePosition.Y));
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                { }
            }
        }
    }
}
