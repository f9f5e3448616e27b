/*
 * Draws a horizontal strip of time blocks that shows internet health over the recent past, with a
 * time-span label, an uptime percentage and a hover tool tip. The constructor lays out one block
 * per interval, newest at the right, and starts a one-second timer. Each tick moves to the UI
 * thread, where UpdateBars recolors the blocks from InternetHealthNanny.StatusHistory and
 * invalidates the control. OnPaint fills the blocks, calls DrawLabels, which also recomputes
 * UpTime, and, for the block last hovered, calls DrawToolTip. DrawToolTip stores the tool tip
 * rectangle and triangle that OnMouseMove later hit-tests to decide whether the tool tip stays
 * visible.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using MITEVEX.Engine.Nannies;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.UtilitiesModels;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.CustomControls
{
    public class swDownTimeBar : UserControl
    {
        /// <summary>
        /// The numeric values act as a severity order in UpdateBars, where the larger value wins.
        /// OnlineStatus values are cast straight onto these numbers, so the two enums must agree
        /// numerically.
        /// </summary>
        public enum BarStatus
        {
            OK = 1,
            WARNING = 2,
            ERROR = 3,
            INFO = 0
        }
        /// <summary>
        /// Process start time in UTC, so it compares directly with the UTC history timestamps.
        /// Blocks whose interval starts before it are shown as INFO, and it also bounds the uptime
        /// window.
        /// </summary>
        private DateTime _appStartTime;
        /// <summary>
        /// Interval count used for the TimeToTrack label and the uptime window.
        /// </summary>
        private int _blockCount = 90;
        private float _barHeight;
        /// <summary>
        /// Layout unit: each block is one unit wide and is followed by a one-unit gap.
        /// </summary>
        private float _blockWidth;
        /// <summary>
        /// Ordered newest first: the block at list position k has Index k, so it covers the
        /// interval k steps before now.
        /// </summary>
        private List<MyBlock> _blocks = new List<MyBlock>();

        private Brush _okBrush = new SolidBrush(ThemeColors.OM_Online);
        private Brush _okHoverBrush = new SolidBrush(Color.DarkGreen);

        private Brush _errorBrush = new SolidBrush(ThemeColors.OM_Offline);
        private Brush _errorHoverBrush = new SolidBrush(Color.DarkRed);

        private Brush _warningBrush = new SolidBrush(Color.Orange);
        private Brush _warningHoverBrush = new SolidBrush(Color.DarkOrange);

        private Brush _infoBrush = new SolidBrush(Color.Gray);
        private Brush _infoHoverBrush = new SolidBrush(Color.DarkGray);

        private Brush _defaultBrush = new SolidBrush(Color.Black);

        private float _toolTipTextPadding = 8;
        /// <summary>
        /// Written by DrawToolTip during paint and read by OnMouseMove, so it describes the tool
        /// tip as it was last drawn.
        /// </summary>
        private RectangleF _toolTipRect;
        /// <summary>
        /// Stays null until the first tool tip is drawn; IsPointInsideTriangle reports false for
        /// null.
        /// </summary>
        private PointF[] _toolTipTriangle;
        /// <summary>
        /// The triangle's base sits this far below its apex and is 2 * (10 - 1) = 18 px wide.
        /// </summary>
        private int _toolTipTriangleHeight = 10;
        private int _toolTipWidth = 300;
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ToolTipWidth
        {
            get { return _toolTipWidth; }
            set { _toolTipWidth = value; }
        }

        /// <summary>
        /// Vertical space reserved below the bar for the labels and the tool tip; it is subtracted
        /// from Height to get the bar height.
        /// </summary>
        private int _toolTipHeight = 75;
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ToolTipHeight
        {
            get { return _toolTipHeight; }
            set { _toolTipHeight = value; }
        }

        private Font _toolTipFont;
        /// <summary>
        /// Left-end label text; the constructor sets it once from TimeInterval and _blockCount.
        /// </summary>
        public string TimeToTrack;

        private System.Threading.Timer _minuteTimer;

        /// <summary>
        /// Length of one block. The constructor copies it into every block, so a later assignment
        /// reaches UpdateBars and CalculateUptime but not the blocks' own TimeInterval.
        /// </summary>
        public TimeSpan TimeInterval = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Written by DrawLabels on every paint, so it stays 1 until the first paint.
        /// </summary>
        public float UpTime { get; private set; } = 1;

        /// <summary>
        /// Tool tip owner. OnPaint sets it to a hovered block, and it stays set after the pointer
        /// leaves the bar until OnMouseMove or OnMouseLeave clears it.
        /// </summary>
        private MyBlock _lastToolTipBlock = null;

        /// <summary>
        /// One bar segment: its drawing rectangle, hover flag, color status, and position in time
        /// given by Index.
        /// </summary>
        public class MyBlock
        {
            public TimeSpan TimeInterval { get; set; }
            public RectangleF RectF { get; set; }
            public bool IsMouseOver { get; set; }
            public BarStatus Status { get; set; }
            public int Index { get; set; }
            /// <summary>
            /// Recomputed from the clock on every read, so blocks slide through time without being
            /// rebuilt. For example, at 10:37:42 with a 60 s interval, Index 3 gives 10:34:42,
            /// which rounds down to 10:34:00.
            /// </summary>
            public DateTime TimeRelativeToIndex
            {
                get
                {
                    DateTime now = DateTime.UtcNow;
                    DateTime date = now.AddSeconds(-TimeInterval.TotalSeconds * (Index));
                    return RoundDownToNearestTimeInterval(date, TimeInterval);
                }
            }
            /// <summary>
            /// Integer tick division truncates, so 10:34:42 with a 60 s interval becomes 10:34:00.
            /// Kind is kept, so a UTC input stays UTC.
            /// </summary>
            public static DateTime RoundDownToNearestTimeInterval(DateTime time, TimeSpan interval)
            {
                return new DateTime(time.Ticks / interval.Ticks * interval.Ticks, time.Kind);
            }
        }

        public swDownTimeBar()
        {
            try
            {
                // With 60 s and 90 blocks, GetTimeAgo receives 90 minutes and a 60 s interval, and
                // returns "90 minutes".
                TimeToTrack = GetTimeAgo(TimeInterval * _blockCount, TimeInterval);
                // First tick after 500 ms, then every second, on a thread-pool thread; OnMinuteTimer
                // hands each tick to the UI thread. Every block is recomputed on each tick.
                _minuteTimer = new System.Threading.Timer(OnMinuteTimer, null, 500, 1000);
                // Double buffering prevents flicker from the once-per-second repaints.
                DoubleBuffered = true;
                _appStartTime = Process.GetCurrentProcess().StartTime.ToUniversalTime();
                _toolTipFont = new Font("Segoe UI", 9, FontStyle.Bold);
                // Uses the size at construction time; OnResize recomputes both the bar height and
                // the block rectangles.
                _barHeight = Height - _toolTipHeight - Padding.Top - Padding.Bottom;
                // The usable width is split into 2 * 90 + 1 = 181 units so that blocks and gaps
                // alternate; the block for i starts at unit 2i + 1.
                _blockWidth = (float)(Width - Padding.Left - Padding.Right) / (_blockCount * 2 + 1);
                // i runs from 89 down to 1, so 89 blocks are created. The first one added sits
                // furthest right (unit 179) and gets Index 0, the current interval.
                for (int i = _blockCount - 1; i > 0; i--)
                {
                    _blocks.Add(new MyBlock()
                    {
                        RectF = new RectangleF(Padding.Left + (i * 2 + 1) * _blockWidth, Padding.Top, _blockWidth, _barHeight - 1)
                    });

                    // Index is the block's list position, which ties each screen position to a
                    // time offset.
                    _blocks.Last().Index = _blocks.Count - 1;
                    _blocks.Last().TimeInterval = TimeInterval;
                    // For example, if the process started at 10:20:30, a block starting at
                    // 10:20:00 is marked INFO here. UpdateBars later recolors it, because it
                    // compares against the rounded start.
                    if (_blocks.Last().TimeRelativeToIndex < _appStartTime)
                    {
                        _blocks.Last().Status = BarStatus.INFO;
                    }
                    else
                    {
                        _blocks.Last().Status = BarStatus.OK;
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the block list may be only partly built; the exception is logged, not
                // rethrown.
                WinFormsServiceProvider.Logger?.Error(ex, ".ctor");
            }
        }


        /// <summary>
        /// Chooses the unit from the largest nonzero component of interval and prints span in that
        /// unit, so values can be fractional. For example, a 1-day interval with a 36-hour span
        /// gives "1.5 days".
        /// </summary>
        public String GetTimeAgo(TimeSpan span, TimeSpan interval)
        {
            if (interval.Days > 0)
            {
                return $"{span.TotalDays} {(span.TotalDays == 1 ? "day" : "days")}";
            }
            if (interval.Hours > 0)
            {
                return $"{span.TotalHours} {(span.TotalHours == 1 ? "hour" : "hours")}";
            }
            if (interval.Minutes > 0)
            {
                return $"{span.TotalMinutes} {(span.TotalMinutes == 1 ? "minute" : "minutes")}";
            }

            return $"{span.Seconds} seconds";
        }

        /// <summary>
        /// Overlap test between the block [dateTime, dateTime + interval] and the status segment
        /// [startTime, endTime], with inclusive ends. Example: block 10:05:00, interval 60 s,
        /// segment 10:05:30 to 10:07:00 gives true.
        /// </summary>
        private bool IsTimeWithin(DateTime dateTime, TimeSpan interval, DateTime startTime, DateTime? endTime)
        {
            if (endTime != null)
            {
                if (dateTime <= endTime && (dateTime + interval) >= startTime)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // A null endTime means the latest status is still in effect, so any block ending
                // at or after its start overlaps.
                return (dateTime + interval) >= startTime;
            }
        }

        /// <summary>
        /// Runs every second on a thread-pool thread. The handle check avoids BeginInvoke before
        /// the handle exists or after disposal. The re-posted call runs on the UI thread, where
        /// InvokeRequired is false and UpdateBars runs. Because the method is async void, every
        /// exception is caught here, and logging failures are swallowed.
        /// </summary>
        private async void OnMinuteTimer(object? state)
        {
            try
            {
                if (!IsHandleCreated || IsDisposed)
                {
                    return;
                }
                if (InvokeRequired)
                {
                    BeginInvoke(new Action(() => OnMinuteTimer(state)));
                    return;
                }
                await UpdateBars();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnMinuteTimer");
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Recolors each block from the shared status history: every history entry overlapping the
        /// block's interval is considered, and the most severe status wins. Blocks from before app
        /// start keep their earlier status. Ends by invalidating the control so the new colors are
        /// painted.
        /// </summary>
        public async Task UpdateBars()
        {
            try
            {
                foreach (var myBlock in _blocks)
                {
                    // The start time is rounded down to the interval, so the interval containing
                    // the process start is updated even though the constructor marked it INFO.
                    if (myBlock.TimeRelativeToIndex >= MyBlock.RoundDownToNearestTimeInterval(_appStartTime, TimeInterval))
                    {
                        bool noBarSet = true;
                        var myStatus = BarStatus.OK;
                        // Entries are treated as time-ordered: each lasts until the next entry's
                        // time, and the last one is open-ended.
                        var statusHistory = WinFormsServiceProvider.InternetHealthNanny.StatusHistory;
                        for (int k = 0; k < statusHistory.Count; k++)
                        {
                            var status = statusHistory[k];
                            var startTime = status.DateTimeUTC;
                            DateTime? endTime = null;
                            if (k + 1 < statusHistory.Count)
                            {
                                endTime = statusHistory[k + 1].DateTimeUTC;
                            }

                            if (IsTimeWithin(myBlock.TimeRelativeToIndex, TimeInterval, startTime, endTime))
                            {
                                myBlock.Status = (BarStatus)status.OnlineStatus;

                                // myStatus starts at OK, so INFO (0) never wins here and an
                                // updated block is always at least OK.
                                if ((int)status.OnlineStatus > (int)myStatus)
                                {
                                    myStatus = (BarStatus)status.OnlineStatus;
                                }
                                noBarSet = false;
                            }
                        }
                        // A block with no overlapping entry is shown as OK.
                        if (noBarSet)
                        {
                            myBlock.Status = BarStatus.OK;
                        }
                        else
                        {
                            myBlock.Status = myStatus;
                        }
                    }
                }
                Invalidate();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, "UpdateBars");
            }
        }


        /// <summary>
        /// Clears all hover flags and the tool tip owner so the next paint shows no tool tip.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            foreach (MyBlock block in _blocks)
            {
                block.IsMouseOver = false;
            }
            _lastToolTipBlock = null;
            Invalidate();
        }

        /// <summary>
        /// Recomputes the bar height and block rectangles from the new size. Here the width is
        /// split into 2 * 90 + 3 units, and the block at list position k starts at unit 2 * (Count
        /// - 1 - k) + 2, so list position 0 stays furthest right.
        /// </summary>
        protected override async void OnResize(EventArgs eventargs)
        {
            try
            {
                base.OnResize(eventargs);
                _barHeight = Height - _toolTipHeight - Padding.Top - Padding.Bottom;
                float _blockWidth = (float)(Width - Padding.Left - Padding.Right) / (_blockCount * 2 + 3);
                var count = _blocks.Count - 1;
                foreach (MyBlock block in _blocks)
                {
                    block.RectF = new RectangleF(Padding.Left + (count * 2 + 2) * _blockWidth, Padding.Top, _blockWidth, _barHeight - 1);
                    count--;
                }
                Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnResize");
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Works in horizontal bands. Above the bar, the tool tip is cleared. Inside the bar, only
        /// the block under the pointer is flagged. Pointing at a gap flags none but keeps the last
        /// tool tip. Below the bar, the tool tip stays only while the pointer is inside the last
        /// drawn tool tip rectangle or the widened triangle, so the pointer can travel down onto
        /// the tool tip.
        /// </summary>
        protected override async void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);
                if (e.Location.Y < Padding.Top)
                {
                    foreach (MyBlock block in _blocks)
                    {
                        block.IsMouseOver = false;
                    }
                    _lastToolTipBlock = null;
                }
                else if (e.Location.Y < _barHeight + Padding.Top)
                {
                    foreach (MyBlock block in _blocks)
                    {
                        if (block.RectF.Contains(e.Location))
                        {
                            block.IsMouseOver = true;
                        }
                        else
                        {
                            block.IsMouseOver = false;
                        }
                    }
                }
                else if (e.Location.X < Padding.Left * 2 || e.Location.X > Width - Padding.Right * 2)
                {
                    foreach (MyBlock block in _blocks)
                    {
                        block.IsMouseOver = false;
                    }
                    _lastToolTipBlock = null;
                }
                else
                {
                    var inflated = _toolTipRect;
                    inflated.Inflate(10, 10);
                    // The threshold of 20 widens the triangle so the short path from the block
                    // into the tool tip counts as inside.
                    if (!_toolTipRect.Contains(e.Location) && !IsPointInsideTriangle(e.Location, _toolTipTriangle, 20))
                    {
                        foreach (MyBlock block in _blocks)
                        {
                            block.IsMouseOver = false;
                        }
                        _lastToolTipBlock = null;
                    }
                }
                // Repaints on every move, because OnPaint is what assigns _lastToolTipBlock from
                // the hover flags.
                Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnMouseMove");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Fills each block with its status brush, using the darker variant when hovered; an
        /// unrecognized status is drawn black. Labels are drawn next and the tool tip last, so the
        /// tool tip sits on top.
        /// </summary>
        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);

                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;


                Brush? brush;
                foreach (MyBlock block in _blocks)
                {
                    if (block.IsMouseOver)
                    {
                        brush = block.Status == BarStatus.OK
                        ? _okHoverBrush
                        : block.Status == BarStatus.WARNING
                        ? _warningHoverBrush
                        : block.Status == BarStatus.ERROR
                        ? _errorHoverBrush
                        : block.Status == BarStatus.INFO
                        ? _infoHoverBrush
                        : _defaultBrush;
                        e.Graphics.FillRectangle(brush, block.RectF);
                        // Records the hovered block for the tool tip; at most one block's
                        // rectangle contains the pointer.
                        _lastToolTipBlock = block;
                    }
                    else
                    {
                        brush = block.Status == BarStatus.OK
                        ? _okBrush
                        : block.Status == BarStatus.WARNING
                        ? _warningBrush
                        : block.Status == BarStatus.ERROR
                        ? _errorBrush
                        : block.Status == BarStatus.INFO
                        ? _infoBrush
                        : _defaultBrush;
                        e.Graphics.FillRectangle(brush, block.RectF);
                    }
                }
                DrawLabels(e);
                if (_lastToolTipBlock != null)
                {
                    DrawToolTip(e, _lastToolTipBlock);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnPaint");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Draws three labels on one line below the bar (time span at left, uptime centered, "Now"
        /// at right) joined by gray lines.
        /// </summary>
        private void DrawLabels(PaintEventArgs e)
        {
            // Recomputes UpTime as a side effect of painting.
            UpTime = CalculateUptime(WinFormsServiceProvider.InternetHealthNanny.StatusHistory);
            // The bar bottom lies at Height - Padding.Bottom - ToolTipHeight, so the labels start
            // one font height below it.
            int labelY = Height - Padding.Bottom - ToolTipHeight + _toolTipFont.Height;
            Point labelLocation1 = new Point((int)(Padding.Left + _blockWidth), labelY);

            // Measure the size of label1
            Size textSize1 = TextRenderer.MeasureText(TimeToTrack, _toolTipFont);
            TextRenderer.DrawText(e.Graphics, TimeToTrack, _toolTipFont, labelLocation1, ThemeColors.LBL_PlainText);

            // Positions for label2 and label3
            string uptime = UpTime.ToString("0.00%") + " uptime";
            Size textSize2 = TextRenderer.MeasureText(uptime, _toolTipFont);
            Point labelLocation2 = new Point(Width / 2 - textSize2.Width / 2, labelY);
            TextRenderer.DrawText(e.Graphics, uptime, _toolTipFont, labelLocation2, ThemeColors.LBL_PlainText);

            string now = "Now";
            Size textSize3 = TextRenderer.MeasureText(now, _toolTipFont);
            // Right-aligned one block width inside the right padding, mirroring the left label's
            // offset.
            Point labelLocation3 = new Point((int)(Width - Padding.Right - _blockWidth - textSize3.Width), labelY);
            TextRenderer.DrawText(e.Graphics, now, _toolTipFont, labelLocation3, ThemeColors.LBL_PlainText);



            // Coordinates for the connecting lines segment
            // Y-coordinate: the vertical center of label1 and label2
            int textHeight = TextRenderer.MeasureText(TimeToTrack, _toolTipFont).Height;
            int textWidth = TextRenderer.MeasureText(TimeToTrack, _toolTipFont).Width;
            // Both connecting lines run through the vertical center of the left label.
            int yCenter = labelLocation1.Y + textHeight / 2;

            // Draw line segment between label1 and label2
            e.Graphics.DrawLine(new Pen(_infoBrush), labelLocation1.X + textSize1.Width, yCenter, labelLocation2.X, yCenter);

            // Draw line segment between label2 and label3
            e.Graphics.DrawLine(new Pen(_infoBrush), labelLocation2.X + textSize2.Width, yCenter, labelLocation3.X, yCenter);

        }

        /// <summary>
        /// Returns 1 minus the offline fraction of a window. The window is the last 90 intervals,
        /// or the time since app start if that is shorter. Each Offline entry counts until the next
        /// entry or until now.
        /// </summary>
        private float CalculateUptime(List<InternetStatus> internetStatusHistory)
        {
            TimeSpan timeDown = default;
            TimeSpan nannyRunTimeMinutes;
            DateTime startTime;
            if (this._appStartTime < DateTime.UtcNow.Add(-this.TimeInterval * (double)this._blockCount))
            {
                nannyRunTimeMinutes = this.TimeInterval * (double)this._blockCount;
                startTime = DateTime.UtcNow.Add(-this.TimeInterval * (double)this._blockCount);
            }
            else
            {
                nannyRunTimeMinutes = DateTime.UtcNow - this._appStartTime;
                startTime = this._appStartTime;
            }

            for (int i = 0; i < internetStatusHistory.Count; i++)
            {
                // Offline entries that start before the window start are not counted at all.
                if (internetStatusHistory[i].OnlineStatus == OnlineStatus.Offline && internetStatusHistory[i].DateTimeUTC > startTime)
                {
                    if (i < internetStatusHistory.Count - 1)
                    {
                        timeDown += internetStatusHistory[i + 1].DateTimeUTC - internetStatusHistory[i].DateTimeUTC;
                    }
                    else
                    {
                        timeDown += DateTime.UtcNow - internetStatusHistory[i].DateTimeUTC;
                    }
                }
            }

            // Example: a 90-minute window with one offline entry from 10:00 to 10:09 gives 1 -
            // 9/90 = 0.9.
            return 1 - (float)(timeDown / nannyRunTimeMinutes);
        }

        /// <summary>
        /// Draws a triangle pointing at the block and a box below it. The box shows the block's
        /// start time and status text, plus one dotted line for each Offline or Unstable history
        /// entry overlapping the block. The rectangle and triangle are stored for OnMouseMove.
        /// </summary>
        private void DrawToolTip(PaintEventArgs e, MyBlock block)
        {
            // Set the brush color for the tooltip and the triangle
            SolidBrush tooltipBrush = new SolidBrush(ThemeColors.FTR_SeparatorLineColor);
            // Center the tooltip on the block, keeping it inside the control
            float blockCenterX = block.RectF.Left + (block.RectF.Width / 2F);
            float toolTipX;
            // Keeps the tool tip inside the padding. For example, with width 300, Padding.Left 0
            // and block center 100, 100 < 150, so the tool tip starts at 0.
            if (blockCenterX < (ToolTipWidth / 2) + Padding.Left)
            {
                toolTipX = Padding.Left;
            }
            else if (blockCenterX + ToolTipWidth / 2 > this.Width - Padding.Right)
            {
                toolTipX = this.Width - ToolTipWidth - Padding.Right;
            }
            else
            {
                toolTipX = blockCenterX - ToolTipWidth / 2;
            }

            // Coordinates for the tooltip triangle
            float triangleTop = block.RectF.Height + _toolTipTriangleHeight + 2 + Padding.Top;
            _toolTipTriangle = new[] {
            new PointF(blockCenterX, block.RectF.Height + Padding.Top),  // Middle point of the bottom of the rectangle
            new PointF(blockCenterX - _toolTipTriangleHeight + 1, triangleTop),  // Bottom left of the triangle
            new PointF(blockCenterX + _toolTipTriangleHeight - 1, triangleTop)   // Bottom right of the triangle
        };

            // Draw the triangle
            e.Graphics.FillPolygon(tooltipBrush, _toolTipTriangle);

            // Proceed to draw the tooltip
            String text;
            // Header text depends only on the block's status, which UpdateBars set.
            switch (block.Status)
            {
                case BarStatus.OK:
                    text = "No Downtime Recorded";
                    break;
                case BarStatus.WARNING:
                    text = "Potential Issues Detected";
                    break;
                case BarStatus.ERROR:
                    text = "Connection Was Down";
                    break;
                case BarStatus.INFO:
                    text = "App Was Not Started";
                    break;
                default:
                    text = "Unknown Status";
                    break;
            }


            var textList = new List<string>();

            var statusHistory = WinFormsServiceProvider.InternetHealthNanny.StatusHistory;
            // Uses the same overlap rule as UpdateBars to collect the entries behind the block's
            // color.
            for (int k = 0; k < statusHistory.Count; k++)
            {
                var status = statusHistory[k];
                var startTime = status.DateTimeUTC;
                DateTime? endTime = null;
                if (k + 1 < statusHistory.Count)
                {
                    endTime = statusHistory[k + 1].DateTimeUTC;
                }

                if (IsTimeWithin(block.TimeRelativeToIndex, TimeInterval, startTime, endTime))
                {
                    if (status.OnlineStatus == OnlineStatus.Offline)
                    {
                        if (endTime == null)
                        {
                            textList.Add($"Alert is ongoing from {startTime.ToString("HH:mm:ss")}");
                        }
                        else
                        {
                            textList.Add($"Alert lasted from {startTime.ToString("HH:mm:ss")} to {endTime?.ToString("HH:mm:ss")}");
                        }
                    }

                    if (status.OnlineStatus == OnlineStatus.Unstable)
                    {
                        if (endTime == null)
                        {
                            textList.Add($"Connection unstable from {startTime.ToString("HH:mm:ss")}");
                        }
                        else
                        {
                            textList.Add($"Connection unstable from {startTime.ToString("HH:mm:ss")} to {endTime?.ToString("HH:mm:ss")}");
                        }

                    }
                }
            }

            // With more than one detail line the full ToolTipHeight is used; otherwise it is 25 px
            // shorter.
            _toolTipRect = new RectangleF(toolTipX, _barHeight + 10 + Padding.Top, ToolTipWidth, textList.Count > 1 ? ToolTipHeight : ToolTipHeight - 25);
            e.Graphics.FillRectangle(tooltipBrush, _toolTipRect);

            Point textLocation = new Point((int)(_toolTipRect.Left + 10), (int)(_toolTipRect.Top + _toolTipTextPadding));
            // The time is labelled UTC because TimeRelativeToIndex is derived from
            // DateTime.UtcNow.
            TextRenderer.DrawText(e.Graphics, $"{block.TimeRelativeToIndex.ToString("HH:mm:ss")} UTC - {text}", _toolTipFont, textLocation, ThemeColors.LBL_PlainText);
            var i = 0;
            foreach (var line in textList)
            {
                i++;
                // The leading spaces leave room for the 10 px dot drawn at X + 8.
                TextRenderer.DrawText(e.Graphics, $"      {line}", _toolTipFont,
                                      new Point(textLocation.X, textLocation.Y + ((_toolTipFont.Height * i)) + 3), ThemeColors.LBL_PlainText);
                var circleSize = 10;
                var ellipseRect = new Rectangle(textLocation.X + 8, textLocation.Y + ((_toolTipFont.Height * i)) + 5, circleSize, circleSize);
                // Lines starting with 'A' ("Alert ...") get the error color; "Connection unstable"
                // lines get the warning color.
                e.Graphics.FillEllipse(line[0] == 'A' ? _errorBrush : _warningBrush, ellipseRect);

            }

        }

        /// <summary>
        /// Moves the apex up by threshold and the base corners outward and down, then runs an
        /// even-odd ray test. Each polygon edge crossed by a horizontal ray running right from the
        /// point flips isInside.
        /// </summary>
        private bool IsPointInsideTriangle(PointF point, PointF[] triangle, int threshold)
        {
            if (triangle == null)
            {
                return false;
            }

            bool isInside = false;
            triangle[0].Y = triangle[0].Y - threshold;
            triangle[1].X = triangle[1].X - threshold;
            triangle[1].Y = triangle[1].Y + threshold;
            triangle[2].X = triangle[2].X + threshold;
            triangle[2].Y = triangle[2].Y + threshold;

            for (int i = 0, j = triangle.Length - 1; i < triangle.Length; j = i++)
            {
                // An edge counts when its endpoints lie on opposite sides of the point's Y and its
                // X at that height lies to the right of the point.
                if (((triangle[i].Y > point.Y) != (triangle[j].Y > point.Y)) &&
                    (point.X < (triangle[j].X - triangle[i].X) * (point.Y - triangle[i].Y) / (triangle[j].Y - triangle[i].Y) + triangle[i].X))
                {
                    isInside = !isInside;
                }
            }

            return isInside;
        }
        /// <summary>
        /// Disposes the designer container when present, then defers to the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer-style setup that sets the control's name and a 386 x 218 size.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // swDownTimeBar
            // 
            this.Name = "swDownTimeBar";
            this.Size = new System.Drawing.Size(386, 218);
            this.ResumeLayout(false);

        }
    }
}
