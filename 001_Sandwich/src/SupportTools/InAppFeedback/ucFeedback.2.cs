/*
 * Shows application feedback messages raised by the logger in a grid, newest first, inside a panel
 * the user can drag and resize. Each OnAppFeedback event puts the entry at the top of the grid's
 * bound list. If the user had closed the panel, the event also shows it again and starts the list
 * fresh. Cell formatting paints error-level rows red and blanks the exchange cell when no exchange
 * applies. Dragging the heading moves the control within its parent, and dragging the grip resizes
 * it. Both drags use the state captured on mouse down and stop on mouse up.
 */
using MITEVEX.Engine.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.SupportTools.InAppFeedback
{
    public partial class ucFeedback : UserControl
    {
        /// <summary>
        /// Screen position of the mouse when the drag began.
        /// </summary>
        private int _feedbackMovX;
        private int _feedbackMovY;
        private int _feedbackLocX;
        private int _feedbackLocY;
        /// <summary>
        /// Size at drag start; resizing adds mouse travel to these.
        /// </summary>
        private int _feedbackWidth;
        private int _feedbackHeight;
        /// <summary>
        /// Set on mouse down and cleared on mouse up; MouseMove does nothing while it is false.
        /// </summary>
        private bool _feedbackIsMoving;

        public ucFeedback()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            Loggers.Instance.LoggerSync.OnAppFeedback += Logger_OnAppFeedback;
        }

        private void Logger_OnAppFeedback(object sender, AppFeedbackEventArgs e)
        {
            try
            {
                // A closed panel drops its old entries, so once it is shown again the list holds
                // only the new message.
                if (!Visible)
                {
                    this.dgvFeedback.DataSource = null;
                    Visible = true;
                }
                // The cast holds because a List<AppFeedbackEventArgs> is the only data source
                // assigned here; null gives a new list.
                List<AppFeedbackEventArgs> lFeedbacks = (List<AppFeedbackEventArgs>?)this.dgvFeedback?.DataSource ?? new List<AppFeedbackEventArgs>();
                // Unbinding before the insert and rebinding after makes the grid show the new row,
                // since a plain List raises no change notifications.
                dgvFeedback.DataSource = null;
                lFeedbacks.Insert(0, e);
                // Keeps only the two designer columns, which bind through DataPropertyName.
                dgvFeedback.AutoGenerateColumns = false;
                dgvFeedback.DataSource = lFeedbacks;
            }
            catch (Exception)
            {
            }
        }

        private void dgvFeedback_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Row -1 is the header row, which has no bound item.
                if (e.RowIndex == -1) { return; }
                DataGridView dgv = (DataGridView)sender;
                string columnName = dgv.Columns[e.ColumnIndex].HeaderText;
                AppFeedbackEventArgs alert = (AppFeedbackEventArgs)dgv.Rows[e.RowIndex].DataBoundItem;
                if(alert.LogLevel == LoggerLevel.Error)
                {
                    e.CellStyle.SelectionForeColor = Color.Red;
                    e.CellStyle.ForeColor = Color.Red;
                }
                // The column is matched by its header text, and only the displayed value changes,
                // not the bound item.
                if(columnName == "ExchangeName" && alert.ExchangeName == MITEVEX.WebService.Models.ExchangeName.None) { e.Value = ""; }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(dgvFeedback_CellFormatting));
            }
        }

        private void lblFeedbackClose_Click(object sender, EventArgs e)
        {
            try
            {
                Visible = false;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(lblFeedbackClose_Click));
            }
        }
        private void lblFeedback_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                _feedbackIsMoving = true;
                // MousePosition is in screen coordinates, so the deltas stay correct while the
                // label under the cursor moves with the control.
                _feedbackMovX = Control.MousePosition.X;
                _feedbackMovY = Control.MousePosition.Y;
                _feedbackWidth = Width;
                _feedbackHeight = Height;
                _feedbackLocX = Location.X;
                _feedbackLocY = Location.Y;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(lblFeedback_MouseDown));
            }
        }

        private void lblFeedback_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                _feedbackIsMoving = false;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(lblFeedback_MouseUp));
            }
        }

        private void lblFeedback_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (_feedbackIsMoving)
                {
                    if (sender == lblFeedbackHeading)
                    {
                        // New X is the start X plus mouse travel, then clamped to the parent's
                        // width: start 100, pressed at screen 500, now at 530 gives 130; with a
                        // parent 800 wide and the control 628 wide, the result can be at most 172.
                        int deltaX = _feedbackLocX - (_feedbackMovX - Control.MousePosition.X);
                        deltaX = Math.Min(Parent!.Width - Width, Math.Max(0, deltaX));

                        int deltaY = _feedbackLocY - (_feedbackMovY - Control.MousePosition.Y);
                        deltaY = Math.Min(Parent!.Height - Height, Math.Max(0, deltaY));

                        Location = new Point(deltaX, deltaY);
                    }
                    else if (sender == lblFeedbackGrip)
                    {
                        // Size follows mouse travel with floors of 200 wide and 100 high; from a
                        // width of 628, moving 40 pixels left gives 588.
                        Width = Math.Max(200, _feedbackWidth - (_feedbackMovX - Control.MousePosition.X));

                        Height = Math.Max(100, _feedbackHeight - (_feedbackMovY - Control.MousePosition.Y));
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(lblFeedback_MouseMove));
            }
        }
    }
}
