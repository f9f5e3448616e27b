using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Dynamic;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.SupportTools.Utilities
{
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class ucWidgetContainer : UserControl
    {
        private List<ColumnInfo> _columns = new List<ColumnInfo>();
        private Dictionary<ucWidgetBox, GridPosition> _controls = new Dictionary<ucWidgetBox, GridPosition>();
        private int _rowHeight = 30;
        private int _columnCount = 20;
        private int _cellPadding = 10;
        private int _minColWidth = 20;
        private Color _ghostBackColor = Color.Pink;
        private Color _gridColor = Color.Black;
        private bool _showGrid = true;
        private bool _showLog = true;
        private Form _form;
        private bool _restoringLayout, _resizing, _loaded;
        private Control _sizingControl;
        private Dictionary<string, string> _log = new Dictionary<string, string>();
        private ucWidgetBox _ghost;
        private Panel _ghostFocus;
        private List<GridPosition> _snapShot;
        private int _maxWidth;
        private IContainer components;

        private class GridCell
        {
            public int Row { get; set; }
            public int Col { get; set; }

            public override string ToString()
            {
                return $"(r{Row},c{Col})";
            }
            internal GridCell Copy()
            {
                return new GridCell
                {
                    Col = this.Col,
                    Row = Row,
                };
            }
        }
        private class GridPosition
        {
            public ucWidgetBox Control { get; set; }
            public bool BusyAdjusting { get; set; }
            public int Row { get; set; }
            public int Col { get; set; }
            public int RowSpan { get; set; }
            public int ColSpan { get; set; }
            public Rectangle Bounds => new Rectangle(Col, Row, ColSpan, RowSpan);

            public GridPosition Copy()
            {
                return new GridPosition
                {
                    Col = this.Col,
                    Row = this.Row,
                    ColSpan = this.ColSpan,
                    RowSpan = this.RowSpan,
                    Control = this.Control,
                    BusyAdjusting = BusyAdjusting
                };
            }

            public override string ToString()
            {
                string str = Control?.Name ?? string.Empty;
                if (Control is ucWidgetBox ctrl)
                    str = ctrl.HeaderText;
                return $"R{Row},C{Col},RS{RowSpan},CS{ColSpan},{BusyAdjusting},{str}";
            }
        }

        private class ColumnInfo
        {
            public bool IsFixed { get; set; }
            public float FixedWidth { get; set; }
            public float FloatWidth { get; set; }
            public float Width => IsFixed ? FixedWidth : FloatWidth;

            public float AverageWidth { get; set; }

            public override string ToString()
            {
                return $"Fixed: {IsFixed}, Width: {Width}";
            }
        }

        public int RowHeight
        {
            get => _rowHeight;
            set
            {
                _rowHeight = value;
                Invalidate();
            }
        }

        public int ColumnCount
        {
            get => _columnCount;
            set
            {
                _columnCount = value;
                InitColumns();
            }
        }

        public int CellPadding
        {
            get => _cellPadding;

            set
            {
                _cellPadding = value;
                ucWidgetContainer_Resize(null, null);
            }
        }

        public Color GhostBackColor
        {
            get => _ghostBackColor;
            set
            {
                _ghostBackColor = value;
                Invalidate();
            }
        }
        public Color GridColor
        {
            get => _gridColor;
            set
            {
                _gridColor = value;
                Invalidate();
            }
        }

        public bool ShowGrid
        {
            get => _showGrid;
            set
            {
                _showGrid = value;
                Invalidate();
            }
        }

        public bool ShowLog
        {
            get => _showLog;
            set
            {
                _showLog = value;
                Invalidate();
            }
        }

        public ucWidgetContainer()
        {
            this.InitializeComponent();
            this.InitColumns();
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        private void Log(string id, string message)
        {
            if (!_log.ContainsKey(id))
            {
                _log.Add(id, "");
            }
            if (message != _log[id])
            {
                _log[id] = message;
                Invalidate();
            }
        }

        private void InitColumns()
        {
            _columns.Clear();
            for (var i = 0; i < _columnCount; i++)
                _columns.Add(new ColumnInfo());
            if (_columns.Count > 9)
            {
                _columns[9].IsFixed = true;
                _columns[9].FixedWidth = 60;
            }
            SetColumns();
            Invalidate();
        }

        private void SetColumns()
        {
            foreach (var col in _columns)
            {
                col.IsFixed = false;
                col.FixedWidth = 0;
            }
            var fixedColumns = new Dictionary<int, float>();
            foreach (var gc in _controls)
            {
                if (gc.Value != null)
                {
                    if (gc.Key.MinimumSize.Width != 0)
                    {
                        var rect = RectangleFromGridPosition(gc.Value);
                        if (rect.Width < gc.Key.MinimumSize.Width)
                        {
                            var w = (float)(gc.Key.MinimumSize.Width + _cellPadding * 2 + 1) / gc.Value.ColSpan;
                            for (int c = gc.Value.Col; c < gc.Value.Col + gc.Value.ColSpan; c++)
                            {
                                if (!fixedColumns.ContainsKey(c))
                                {
                                    fixedColumns.Add(c, w);
                                }
                                else
                                {
                                    fixedColumns[c] = Math.Max(w, fixedColumns[c]);
                                }
                            }
                        }
                    }

                }
            }
            foreach (var gc in _controls)
            {
                if (gc.Value != null)
                {
                    if (gc.Key.MaximumSize.Width != 0)
                    {
                        var rect = RectangleFromGridPosition(gc.Value);
                        if (rect.Width > gc.Key.MaximumSize.Width)
                        {
                            var w = (float)(gc.Key.MaximumSize.Width + _cellPadding * 2 + 1) / gc.Value.ColSpan;
                            for (int c = gc.Value.Col; c < gc.Value.Col + gc.Value.ColSpan; c++)
                            {
                                if (!fixedColumns.ContainsKey(c))
                                {
                                    fixedColumns.Add(c, w);
                                }
                                else
                                {
                                    fixedColumns[c] = Math.Max(w, fixedColumns[c]);
                                }
                            }
                        }
                    }

                }
            }
            foreach (var key in fixedColumns)
            {
                _columns[key.Key].FixedWidth = key.Value;
                _columns[key.Key].IsFixed = true;
            }
            var colCount = _columns.Count;
            var width = ClientSize.Width;
            var averageWidth = ((float)width) / colCount;
            var totalFixedWidth = _columns.Sum(x => x.FixedWidth);
            var fixedCols = _columns.Count(x => x.FixedWidth > 0);
            var floatwidth = (width - totalFixedWidth) / (colCount - fixedCols);
            MinimumSize = new Size((int)totalFixedWidth + (colCount - (int)fixedCols) * _minColWidth, 0);
            foreach (var col in _columns)
            {
                col.FloatWidth = Math.Max(_minColWidth, floatwidth);
                col.AverageWidth = averageWidth;
            }
        }

        public List<ucWidgetBox> GetAllWidgetBoxes()
        {
            var result = new List<ucWidgetBox>();
            foreach (Control control in Controls)
            {
                if (control is ucWidgetBox box)
                {
                    result.Add(box);
                }
            }
            return result;
        }

        private GridCell GridCellFromPoint(Point point)
        {
            var result = new GridCell();
            result.Col = 0;
            float w = 0;
            while (result.Col < _columns.Count && w + _columns[result.Col].Width < point.X)
            {
                w += _columns[result.Col].Width;
                result.Col++;
            }
            result.Row = (point.Y + VerticalScroll.Value) / RowHeight;
            return result;
        }
        private GridPosition GridPositionFromControlLocation(Control ctrl)
        {
            var gp = new GridPosition();
            var gc = GridCellFromPoint(ctrl.Location);
            gp.Row = gc.Row;
            gp.Col = gc.Col;
            var gc1 = GridCellFromPoint(ctrl.Location + ctrl.Size);
            gp.RowSpan = (gc1.Row - gc.Row) + 1;
            gp.ColSpan = (gc1.Col - gc.Col) + 1;
            return gp;
        }
        private Rectangle RectangleFromGridPosition(GridPosition gridPosition)
        {
            float x0 = 0;
            float x1 = 0;
            for (var i = 0; i < _columns.Count; i++)
            {
                if (i < gridPosition.Col)
                {
                    x0 += _columns[i].IsFixed ? _columns[i].FixedWidth : _columns[i].FloatWidth;
                }
                if (i < gridPosition.Col + gridPosition.ColSpan)
                {
                    x1 += _columns[i].IsFixed ? _columns[i].FixedWidth : _columns[i].FloatWidth;
                }
            }
            var y0 = gridPosition.Row * RowHeight;
            var y1 = (gridPosition.Row + gridPosition.RowSpan) * RowHeight;
            return new Rectangle((int)x0 + 1 + _cellPadding, y0 + 1 + _cellPadding - VerticalScroll.Value, (int)x1 - (int)x0 - 1 - (_cellPadding * 2), y1 - y0 - 1 - (_cellPadding * 2));
        }
        public bool RestoringLayout
        {
            get => _restoringLayout;
            set
            {
                _restoringLayout = value;
                if (!RestoringLayout)
                {
                    foreach (var control in _controls)
                    {
                        control.Key.LocationChanged -= Ctrl_LocationChanged;
                        control.Key.SizeChanged -= Ctrl_SizeChanged;
                    }
                    FloatToTop();
                }
                _resizing = _restoringLayout;
            }
        }
        public bool TryGetControlPosition(ucWidgetBox ctrl, out int row, out int col, out int rowSpan, out int colSpan)
        {
            row = col = rowSpan = colSpan = 0;
            if (_controls.ContainsKey(ctrl))
            {
                if (_controls[ctrl] == null)
                    return false;
                row = _controls[ctrl].Row;
                col = _controls[ctrl].Col;
                rowSpan = _controls[ctrl].RowSpan;
                colSpan = _controls[ctrl].ColSpan;
                return true;
            }
            return false;
        }

        public void SetControlPosition(ucWidgetBox ctrl, int row, int col, int rowSpan, int colSpan)
        {
            if (_controls.ContainsKey(ctrl))
            {
                if (_controls[ctrl] == null)
                    _controls[ctrl] = new GridPosition { Control = ctrl };
                _controls[ctrl].Row = row;
                _controls[ctrl].Col = col;
                _controls[ctrl].RowSpan = rowSpan;
                _controls[ctrl].ColSpan = colSpan;
            }
        }
        private void _form_Load(object sender, EventArgs e)
        {
            Log("ParentText", (sender as Form).Text);
            Invalidate();
        }

        private void SizeHasChanged()
        {
            try
            {
                SuspendLayout();
                AutoScroll = false;
                Log("Vertical Scroll", $"{VerticalScroll.Visible}, Client Size: {ClientSize}");
                Log("Horizontal Scroll", $"{HorizontalScroll.Visible}");
                var count = _controls.Count(x => x.Value?.BusyAdjusting ?? false);
                if (count > 0)
                    return;
                _resizing = true;
                SetColumns();
                var copy = MakeCopy();
                foreach (var item in copy)
                {
                    if (item.Control.Visible)
                    {
                        var rect = RectangleFromGridPosition(item);
                        item.Control.SuspendLayout();
                        item.Control.Top = rect.Top;
                        item.Control.Left = rect.Left;
                        item.Control.Width = rect.Width;
                        item.Control.Height = rect.Height;
                        if (item.Control.InvokeRequired)
                        {
                            item.Control.Invoke(new Action(() =>
                            {
                                item.Control.ResumeLayout();
                            }));
                        }
                        else
                        {
                            item.Control.ResumeLayout();
                        }
                    }
                }
                _resizing = false;
                Invalidate();
            }
            finally
            {
                HorizontalScroll.Visible = false;
                AutoScroll = true;
                ResumeLayout();
            }
        }
        private void ucWidgetContainer_Paint(object sender, PaintEventArgs e)
        {
            if (!ShowGrid) return;

            Log("ColCount", $"{_columns.Count}");
            if (ShowGrid)
            {
                float x0 = 0;
                for (int i = 0; i < _columns.Count; i++)
                {
                    var w = _columns[i].IsFixed ? _columns[i].FixedWidth : _columns[i].FloatWidth;
                    var lastX0 = x0;
                    x0 += w;
                    if (_columns[i].IsFixed)
                    {
                        e.Graphics.FillRectangle(new SolidBrush(Color.LightGreen), (int)lastX0, 0, (int)w + 1, Height);
                    }
                    e.Graphics.DrawLine(new Pen(GridColor), (int)lastX0, 0, (int)lastX0, Height);
                }
                for (int i = 0; i < (Height + VerticalScroll.Value) / RowHeight + 1; i++)
                {
                    e.Graphics.DrawLine(new Pen(GridColor), 0, i * RowHeight - VerticalScroll.Value, Width, i * RowHeight - VerticalScroll.Value);
                }
            }
            Log("ControlCount", $"Contorls ({Controls.Count}) _controls: {_controls.Count}");
            Log("DesignMode", $"{DesignMode}");
            if (ShowLog)
            {
                int y = 0;
                foreach (var line in _log)
                {
                    TextRenderer.DrawText(e.Graphics, line.Key + ": " + line.Value, Font, new Point(0, y), Color.Black);
                    y += 15; // Line spacing
                }
            }
        }

        private async void ucWidgetContainer_Resize(object sender, EventArgs e)
        {
            try
            {
                SizeHasChanged();
            }
            catch (Exception ex)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "ucWidgetContainer_Resize");
                }
                catch (Exception)
                {
                    // WinForms UI Logger not set.
                }
            }
        }

        private void ucWidgetContainer_ControlAdded(object sender, ControlEventArgs e)
        {
            if (e.Control is ucWidgetBox ctrl)
            {
                Log("Control Added 1", ctrl.Name ?? "");
                if (!_controls.ContainsKey(ctrl))
                {
                    _controls.Add(ctrl, null);
                }
                if (ctrl == _ghost || (Control)ctrl == _ghostFocus)
                {
                    return;
                }
                ctrl.LocationChanged -= Ctrl_LocationChanged;
                ctrl.LocationChanged += Ctrl_LocationChanged;
                ctrl.SizeChanged -= Ctrl_SizeChanged;
                ctrl.SizeChanged += Ctrl_SizeChanged;
                ctrl.MouseDown += Ctrl_MouseDown;
                ctrl.MouseUp += Ctrl_MouseUp;
                ctrl.DisplayChanged += Ctrl_DisplayChanged;
                Log("Control Added 2", ctrl.Name ?? "");
            }
            Invalidate();
        }

        private void ucWidgetContainer_ControlRemoved(object sender, ControlEventArgs e)
        {
            if (e.Control is ucWidgetBox ctrl)
            {
                ctrl.LocationChanged -= Ctrl_LocationChanged;
                ctrl.SizeChanged -= Ctrl_SizeChanged;
                if (_controls.ContainsKey(ctrl))
                {
                    _controls.Remove(ctrl);
                }
            }
            ClearGhost();
            FloatToTop();
            Invalidate();
        }

        private void ucWidgetContainer_Load(object sender, EventArgs e)
        {
            _loaded = true;
            Log("Loaded", $"{_loaded}");
            var keys = _controls.Keys.ToList();
            var values = _controls.Values.ToList();
            for (int i = 0; i < keys.Count; i++)
            {
                if (values[i] == null)
                {
                    var ctrl = keys[i];
                    var pos = GridPositionFromControlLocation(ctrl);
                    _controls[keys[i]] = pos;
                    var rect = RectangleFromGridPosition(pos);
                    ctrl.Top = rect.Top;
                    ctrl.Left = rect.Left;
                    ctrl.Width = rect.Width;
                    ctrl.Height = rect.Height;
                }
            }
            if (!DesignMode)
            {
                foreach (var control in _controls)
                {
                    control.Key.LocationChanged -= Ctrl_LocationChanged;
                    control.Key.SizeChanged -= Ctrl_SizeChanged;
                }
                FloatToTop();
            }
        }

        private void ucWidgetContainer_Scroll(object sender, ScrollEventArgs e)
        {
            Invalidate();
        }

        private void ucWidgetContainer_ParentChanged(object sender, EventArgs e)
        {
            var form = FindForm();
            if (form == null)
            {
                return;
            }
            Log("Form", form.Name ?? "");
            if (_form != null)
            {
                _form.Load -= _form_Load;
            }
            _form = form;
            _form.Load += _form_Load;
        }

        private void ucWidgetContainer_MouseMove(object sender, MouseEventArgs e)
        {
            var cell = GridCellFromPoint(e.Location);
            Log("Cell", $"{cell}");
        }

        private void ucWidgetContainer_SizeChanged(object sender, EventArgs e)
        {
            SizeHasChanged();
        }

        private void DesignLayoutControls(ucWidgetBox ctrl)
        {
            if (_sizingControl == ctrl)
                return;
            _sizingControl = ctrl;

            var pos = GridPositionFromControlLocation(ctrl);
            var r1 = RectangleFromGridPosition(pos);
            ctrl.Top = r1.Top;
            ctrl.Left = r1.Left;

            pos = GridPositionFromControlLocation(ctrl);
            r1 = RectangleFromGridPosition(pos);
            ctrl.Width = r1.Width;
            ctrl.Height = r1.Height;

            if (_controls.ContainsKey(ctrl))
            {
                _controls[ctrl] = pos;
            }
            _sizingControl = null;
        }

        private void FloatToTop()
        {
            var copy = MakeCopy();

            copy = copy.Where(x => !x.BusyAdjusting && x.Control.Displayed).OrderBy(x => x.Row).ThenBy(x => x.Col).ToList();
            if (copy.Count == 0)
            {
                return;
            }
            var endRow = copy.Select(x => x.Row + x.RowSpan).Max();
            var maxRowSpan = copy.Max(x => x.RowSpan);
            copy.ForEach(x =>
            {
                x.Row = endRow + maxRowSpan;
            });
            foreach (var item in copy)
            {
                item.Row = endRow;
                while (item.Row >= 0 && copy.Count(x => x.Control != item.Control && x.Bounds.IntersectsWith(item.Bounds)) == 0)
                {
                    item.Row--;
                }
                item.Row += 1;
            }
            foreach (var item in copy)
            {
                if (_controls.ContainsKey(item.Control))
                {
                    _controls[item.Control].Row = item.Row;
                }
            }
            PlaceControls();
        }

        private void PlaceControls()
        {
            var gridCopy = MakeCopy();
            foreach (var item in gridCopy)
            {
                if (!item.BusyAdjusting && item.Control.Displayed)
                {
                    var rect = RectangleFromGridPosition(item);
                    item.Control.Top = rect.Top;
                    item.Control.Left = rect.Left;
                    item.Control.Width = rect.Width;
                    item.Control.Height = rect.Height;
                }
            }
        }

        private void ClearGhost()
        {
            if (_ghost != null)
            {
                _ghost.Dispose();
                _ghost = null;
            }
            if (_ghostFocus != null)
            {
                _ghostFocus.Dispose();
                _ghostFocus = null;
            }
        }

        private void MoveToGhost(ucWidgetBox ctrl)
        {
            if (!_controls.ContainsKey(ctrl))
            {
                return;
            }
            if (_ghost != null)
            {
                var pos = GridPositionFromControlLocation(_ghost);
                _controls[ctrl] = pos;
                ctrl.Location = _ghost.Location;
                ctrl.Size = _ghost.Size;
            }
        }

        private void UpdateGhost(ucWidgetBox ctrl, bool moveTL, bool initialSetup = false)
        {
            if (_ghost == null)
            {
                _ghost = new ucWidgetBox();
                _ghost.Name = "Ghost";
                _ghost.BackColor = GhostBackColor;
                _ghost.BorderVisible = false;
                _ghost.HeaderHeight = 0;
                _ghost.HeaderLineVisible = false;
                _ghost.GripVisible = false;
                _ghost.Location = ctrl.Location;
                _ghost.Size = ctrl.Size;
                _ghost.Parent = this;
            }
            if (!initialSetup && _ghostFocus == null)
            {
                if (moveTL)
                {
                    _ghostFocus = new Panel();
                    _ghostFocus.Size = new Size(10, 10);
                    _ghostFocus.BackColor = GhostBackColor;
                    _ghostFocus.Parent = _ghost;
                    _ghostFocus.Location = new Point(0, 0);
                    _ghostFocus.Focus();
                }
                else
                {
                    _ghostFocus = new Panel();
                    _ghostFocus.Location = new Point(_ghost.Right - 40, _ghost.Bottom - 10);
                    _ghostFocus.Size = new Size(10, 10);
                    _ghostFocus.BackColor = BackColor;
                    _ghostFocus.Parent = this;
                    _ghostFocus.Focus();
                }
            }
            if (!_controls.ContainsKey(ctrl))
            {
                return;
            }
            var originalGrid = _controls[ctrl];

            var ghostGrid = GridPositionFromControlLocation(ctrl);
            ghostGrid.Control = _ghost;

            if (moveTL)
            {
                ghostGrid.RowSpan = originalGrid.RowSpan;
                if (ghostGrid.Col + originalGrid.ColSpan - 1 >= ColumnCount)
                {
                    ghostGrid.Col = ColumnCount - originalGrid.ColSpan;
                }
                ghostGrid.ColSpan = originalGrid.ColSpan;
            }

            if (_controls.ContainsKey(_ghost))
            {
                _controls[_ghost] = ghostGrid;
            }

            var copy = MakeCopy(_snapShot);

            copy = copy.Where(x => !x.BusyAdjusting && x.Control.Displayed).OrderBy(x => x.Row).ThenBy(x => x.Col).ToList();

            // put ghost at front.
            copy.Insert(0, ghostGrid);

            var first = copy.FirstOrDefault(x => x.Control != ghostGrid.Control && x.Bounds.IntersectsWith(ghostGrid.Bounds));

            if (first != null)
            {
                if (first.Row + first.RowSpan / 2 <= ghostGrid.Row && moveTL)
                {
                    ghostGrid.Row = first.Row + first.RowSpan;
                }
                else
                {
                    first.Row = ghostGrid.Row + ghostGrid.RowSpan;
                }
            }

            bool done = false;
            while (!done)
            {
                var overlapFound = false;
                foreach (var item in copy)
                {
                    first = copy.FirstOrDefault(x => x.Control != item.Control && x.Bounds.IntersectsWith(item.Bounds));
                    if (first != null)
                    {
                        overlapFound = true;
                        first.Row = item.Row + item.RowSpan;
                        break;
                    }
                }
                if (!overlapFound)
                {
                    done = true;
                }
            }
            copy = copy.Where(x => !x.BusyAdjusting).OrderBy(x => x.Row).ThenBy(x => x.Col).ToList();
            if (moveTL)
            {
                var endRow = copy.Select(x => x.Row + x.RowSpan).Max();
                var maxRowSpan = copy.Max(x => x.RowSpan);
                copy.ForEach(x =>
                {
                    if (moveTL || x != ghostGrid)
                        x.Row = endRow + maxRowSpan;
                });
                foreach (var item in copy)
                {
                    if (moveTL || item != ghostGrid)
                    {
                        item.Row = endRow;
                        while (item.Row >= 0 && copy.Count(x => x.Control != item.Control && x.Bounds.IntersectsWith(item.Bounds)) == 0)
                        {
                            item.Row--;
                        }
                        item.Row += 1;
                    }
                }
            }
            else
            {
                foreach (var item in copy)
                {
                    if (item.Row > 0)
                    {
                        item.Row--;
                        while (item.Row >= 0 && copy.Count(x => x.Control != item.Control && x.Bounds.IntersectsWith(item.Bounds)) == 0)
                        {
                            item.Row--;
                        }
                        item.Row += 1;
                    }
                }
            }
            foreach (var item in copy)
            {
                if (_controls.ContainsKey(item.Control))
                {
                    _controls[item.Control].Col = item.Col;
                    _controls[item.Control].Row = item.Row;
                    _controls[item.Control].ColSpan = item.ColSpan;
                    _controls[item.Control].RowSpan = item.RowSpan;
                }
            }
            PlaceControls();
        }

        private void SetAdjusting(ucWidgetBox ctrl, bool adjusting)
        {
            if (!_controls.ContainsKey(ctrl)) return;
            if (adjusting)
            {
                _maxWidth = ctrl.MaximumSize.Width;
                _controls[ctrl].BusyAdjusting = true;
                ClearGhost();
                _snapShot = MakeCopy();
                UpdateGhost(ctrl, true, true);
                ctrl.BringToFront();
                ctrl.LocationChanged += movingCtrl_LocationChanged;
                ctrl.SizeChanged += movingCtrl_SizeChanged;
            }
            else
            {
                _controls[ctrl].BusyAdjusting = false;
                ctrl.LocationChanged -= movingCtrl_LocationChanged;
                ctrl.SizeChanged -= movingCtrl_SizeChanged;
                MoveToGhost(ctrl);
                ctrl.Focus();
                ClearGhost();
                FloatToTop();
                ucWidgetContainer_Resize(null, null);
            }
        }
        private List<GridPosition> MakeCopy(List<GridPosition> original = null)
        {
            List<GridPosition> result = new List<GridPosition>();
            if (original == null)
            {
                foreach (var item in _controls)
                {
                    if (item.Value != null)
                    {
                        var copy = item.Value.Copy();

                        copy.Control = item.Key;
                        result.Add(copy);
                    }
                }
            }
            else
            {
                foreach (var item in original)
                {
                    result.Add(item.Copy());
                }
            }
            return result;
        }

        private void movingCtrl_SizeChanged(object sender, EventArgs e)
        {
            if (sender is ucWidgetBox ctrl)
            {
                UpdateGhost(ctrl, false);
            }
        }

        private void movingCtrl_LocationChanged(object sender, EventArgs e)
        {
            if (sender is ucWidgetBox ctrl)
            {
                UpdateGhost(ctrl, true);
            }
        }

        private void Ctrl_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is ucWidgetBox ctrl)
            {
                if (ctrl.CloseAllowed && e.X > ctrl.Width - ctrl.HeaderHeight && e.Y < ctrl.HeaderHeight)
                    return;
                Log("MouseDownUP " + ctrl.Name, "Down");
                SetAdjusting(ctrl, true);
            }
        }

        private void Ctrl_MouseUp(object sender, MouseEventArgs e)
        {
            if (sender is ucWidgetBox ctrl)
            {
                Log("MouseDownUP " + ctrl.Name, "Up");
                SetAdjusting(ctrl, false);
            }
        }

        private void Ctrl_DisplayChanged(object sender, EventArgs e)
        {
            if (_loaded && !_resizing && !_restoringLayout)
            {
                FloatToTop();
            }
        }

        private void Ctrl_SizeChanged(object sender, EventArgs e)
        {
            if (_resizing)
                return;
            var this_form_name = FindForm()?.Name;
            if (sender is ucWidgetBox ctrl)
            {
                DesignLayoutControls(ctrl);
            }
        }

        private void Ctrl_LocationChanged(object sender, EventArgs e)
        {
            if (_resizing)
                return;
            var this_form_name = FindForm()?.Name;
            if (sender is ucWidgetBox ctrl)
            {
                DesignLayoutControls(ctrl);
            }
        }

        private void ucWidgetContainer_VisibleChanged(object sender, EventArgs e)
        {
            FloatToTop();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "ucWidgetContainer";
            this.Size = new Size(261, 151);
            this.Load += new EventHandler(this.ucWidgetContainer_Load);
            this.Scroll += new ScrollEventHandler(this.ucWidgetContainer_Scroll);
            this.SizeChanged += new EventHandler(this.ucWidgetContainer_SizeChanged);
            this.VisibleChanged += new EventHandler(this.ucWidgetContainer_VisibleChanged);
            this.ControlAdded += new ControlEventHandler(this.ucWidgetContainer_ControlAdded);
            this.ControlRemoved += new ControlEventHandler(this.ucWidgetContainer_ControlRemoved);
            this.Paint += new PaintEventHandler(this.ucWidgetContainer_Paint);
            this.MouseMove += new MouseEventHandler(this.ucWidgetContainer_MouseMove);
            this.Resize += new EventHandler(this.ucWidgetContainer_Resize);
            this.ParentChanged += new EventHandler(this.ucWidgetContainer_ParentChanged);
            this.ResumeLayout(false);
        }
    }
}
