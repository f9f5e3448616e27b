/*
 * A WinForms user control that draws an explanatory chart. The chart has a dashed target line
 * running diagonally from the bottom-left to the top-right of the chart area, a filled boundary
 * band around that line whose thickness comes from Deviation, quantity labels on the right and
 * clock-time labels along the bottom. The Deviation, Quantity, TotalMinutes and Stage setters
 * store a value and invalidate only when it changes, so OnPaint always redraws from the fields.
 * SetRectangles computes the layout rectangles after the text height is measured and again on each
 * resize, and OnPaint only reads them. Stage picks the extra annotations: legend text and a
 * clickable "What's this?" link for Example, or curly-brace callouts for Deviation, TimeOnBook and
 * Taper.
 */
#region Using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.Theming;
using MITEVEX.Engine.Utilities;

#endregion

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
	public class ucSmartTWAPVisual : UserControl
	{
		#region CONSTS and ENUMERATOR

		/// <summary>
		/// Used for all chart text, and for measuring the sample label in the constructor.
		/// </summary>
		private Font _chartFont = new Font("Segoe UI", 8);
		private int _legentTextPadding = 2;
		private int _legendWidth = 10;
		private int _padding = 5;
		/// <summary>
		/// Fixed fraction (10%) of the chart width and height. It sets the tapering ends of the
		/// boundary band, the taper markers and the offset of the description block.
		/// </summary>
		private float _setDeviation = 0.1f;

		/// <summary>
		/// The side of the brace line toward which the brace bulges and where its text is placed.
		/// </summary>
		private enum Direction
		{
			Left,
			Right,
			Up,
			Down
		}

		#endregion

		#region ATTRIBUTES AND PROPERTIES

		/// <summary>
		/// Read as a fraction of the chart size. For example, 0.2 offsets the band by 20% of the
		/// height and is labelled as a whole-number percentage.
		/// </summary>
		private decimal _deviation;

		private decimal _quantity;
		private int _totalMinutes;
		private SmartTWAPVisualStage _stage;

		private Rectangle _chartRect;
		private Rectangle _targetRect;
		private Rectangle _boundaryRect;
		private Rectangle _whatsThisRect;
		private Rectangle _devianceDescriptionRect;

		/// <summary>
		/// Measured from the sample "12:34". The width centres the time labels under their ticks,
		/// and the height sizes the legend rows and centres the quantity labels on their grid
		/// lines.
		/// </summary>
		private int _textHeight;
		private int _textWidth;

		/// <summary>
		/// Hidden from the designer because SetColors overwrites it from the theme.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BackColor
		{
			get => base.BackColor;
			set => base.BackColor = value;
		}

		public decimal Deviation
		{
			get => _deviation;
			set
			{
				// Skipping equal values avoids a needless repaint. The same pattern is used in the
				// other setters.
				if (_deviation == value)
					return;

				_deviation = value;
				Invalidate();
			}
		}

		public decimal Quantity
		{
			get => _quantity;
			set
			{
				if (_quantity == value)
					return;

				_quantity = value;
				Invalidate();
			}
		}

		public int TotalMinutes
		{
			get => _totalMinutes;
			set
			{
				if (_totalMinutes == value)
					return;

				_totalMinutes = value;
				Invalidate();
			}
		}

		public SmartTWAPVisualStage Stage
		{
			get => _stage;
			set
			{
				if (_stage == value)
					return;

				_stage = value;
				Invalidate();
			}
		}

		#endregion

		#region CONSTRUCTOR

		public ucSmartTWAPVisual()
		{
			InitializeComponent();

			// Must run before SetRectangles, which sizes the legend rows from _textHeight.
			Size textSize = TextRenderer.MeasureText("12:34", _chartFont);
			_textWidth = textSize.Width;
			_textHeight = textSize.Height;
			SetRectangles();

			// Reduces flicker, since every mouse move triggers a full repaint.
			DoubleBuffered = true;

			ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

			SetColors();
		}

		#endregion

		#region THEMING

		private void SetColors() {
			BackColor = ThemeColors.WB_BackColor;
		}

		/// <summary>
		/// Theme errors are logged rather than rethrown.
		/// </summary>
		private void ThemeColors_ThemeChanged(object sender, EventArgs e) {
			try {
				SetColors();
			} catch (Exception _e) {
				MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(_e, "ThemeColors_ThemeChanged");
			}

			
		}

		#endregion

		#region METHODS

		/// <summary>
		/// At the designer size 313x348, the chart area is (15,5) with size 258x323. This leaves 40
		/// px on the right for the quantity labels, which are drawn at the chart's right edge, and
		/// 20 px below for the time labels.
		/// </summary>
		private void SetRectangles()
		{
			_chartRect = new Rectangle(ClientRectangle.X + 15, ClientRectangle.Y + 5, ClientRectangle.Width - 55, ClientRectangle.Height - 25);
			// The label starts past the 10 px legend swatch plus 2 px of padding. The boundary row
			// sits directly under it, and the link row sits 2 px below that.
			_targetRect = new Rectangle(_chartRect.Left + _legendWidth + _legentTextPadding, _chartRect.Top + _padding, _chartRect.Right - (_chartRect.Left + _legendWidth), _textHeight);
			_boundaryRect = new Rectangle(_chartRect.Left + _legendWidth + _legentTextPadding, _targetRect.Bottom, _chartRect.Right - (_chartRect.Left + _legendWidth), _textHeight);
			_whatsThisRect = new Rectangle(_chartRect.Left, _boundaryRect.Bottom + 2, 75, _textHeight);

			// Places the description block about 43% across and 77% down the chart. It runs to the
			// chart's bottom-right corner. Convert.ToInt32 rounds to the nearest pixel; for
			// example, 15 + 258 × 0.4333 = 126.8 becomes 127.
			int x = Convert.ToInt32(_chartRect.Left + _chartRect.Width * (_setDeviation + 1f / 3));
			int y = Convert.ToInt32(_chartRect.Top + _chartRect.Height * (2f / 3 + _setDeviation));
			_devianceDescriptionRect = new Rectangle(x, y, _chartRect.Right - x, _chartRect.Bottom - y);
		}

		/// <summary>
		/// Draws a spline through the seven brace points, then places the text just beyond the
		/// brace tip.
		/// </summary>
		private void DrawCurlyBrace(Graphics g, PointF start, PointF end, Direction direction, string text)
		{
			PointF[] points = GetCurlyBracePoints(start, end, direction);

			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			g.DrawCurve(new Pen(ThemeColors.PlainTextGray, 1), points);

			// The fourth point is the tip, which bulges 6 px toward the direction.
			PointF midpoint = points[3];
			Point textPoint = GetTextPoint(midpoint, direction, text);

			TextRenderer.DrawText(g, text, _chartFont, textPoint, ThemeColors.PlainTextGray);
		}

		/// <summary>
		/// Returns the text origin that keeps the text outside the tip. For Left the text ends at
		/// the tip, for Right it starts there, for Up its bottom edge sits on the tip, and for Down
		/// its top edge does. The Up and Down cases are centred horizontally.
		/// </summary>
		private Point GetTextPoint(PointF midpoint, Direction direction, string text)
		{
			Size textSize = TextRenderer.MeasureText(text, _chartFont);

			switch (direction)
			{
				case Direction.Left:
					return new Point((int)(midpoint.X - textSize.Width), (int)(midpoint.Y - textSize.Height / 2));
				case Direction.Right:
					return new Point((int)midpoint.X, (int)(midpoint.Y - textSize.Height / 2));
				case Direction.Up:
					return new Point((int)(midpoint.X - textSize.Width / 2), (int)(midpoint.Y - textSize.Height));
				case Direction.Down:
					return new Point((int)(midpoint.X - textSize.Width / 2), (int)midpoint.Y);
				default:
					return Point.Empty;
			}
		}

		/// <summary>
		/// Splits the span into steps of 1, 2, 1, 1 and 2 eighths, with the last eighth reaching
		/// the end. The tip lands exactly halfway. The sideways offsets are 4, 3, 6, 3 and 4 px.
		/// Steps always advance positively from start, so start must be the upper point (or the
		/// left point, for Up and Down) for the curve to meet end smoothly.
		/// </summary>
		private PointF[] GetCurlyBracePoints(PointF start, PointF end, Direction direction)
		{
			if (direction == Direction.Left || direction == Direction.Right)
			{
				// A negative multiplier pushes the bulge left for Left, and upward for Up in the
				// other branch.
				int multiplier = direction == Direction.Left ? -1 : 1;
				float extendFactor = Math.Abs(end.Y - start.Y) / 8;
				
				PointF point1 = start;
				PointF point2 = new PointF(point1.X + multiplier * 4, point1.Y + extendFactor);
				PointF point3 = new PointF(point1.X + multiplier * 3, point2.Y + 2 * extendFactor);
				PointF point4 = new PointF(point1.X + multiplier * 6, point3.Y + extendFactor);
				PointF point5 = new PointF(point1.X + multiplier * 3, point4.Y + extendFactor);
				PointF point6 = new PointF(point1.X + multiplier * 4, point5.Y + 2 * extendFactor);
				PointF point7 = end;

				return new PointF[]
				{
					point1,
					point2,
					point3,
					point4,
					point5,
					point6,
					point7
				};
			}
			else
			{
				int multiplier = direction == Direction.Up ? -1 : 1;
				float extendFactor = Math.Abs(start.X - end.X) / 8;

				PointF point1 = start;
				PointF point2 = new PointF(point1.X + extendFactor, point1.Y + multiplier * 4);
				PointF point3 = new PointF(point2.X + 2 * extendFactor, point1.Y + multiplier * 3);
				PointF point4 = new PointF(point3.X + extendFactor, point1.Y + multiplier * 6);
				PointF point5 = new PointF(point4.X + extendFactor, point1.Y + multiplier * 3);
				PointF point6 = new PointF(point5.X + 2 * extendFactor, point1.Y + multiplier * 4);
				PointF point7 = end;

				return new PointF[]
				{
					point1,
					point2,
					point3,
					point4,
					point5,
					point6,
					point7
				};
			}
		}

		/// <summary>
		/// Converts a fraction of the total time into whole seconds. For example, 0.1 × 120 min ×
		/// 60 = 720 s, which is a 12-minute span passed to TimeUtils for formatting.
		/// </summary>
		private string GetTimeTextFromPercentOfTotalTime(float percentage)
		{
			return TimeUtils.GetTimeStringFromSpan(new TimeSpan(0, 0, (int)(percentage * _totalMinutes * 60)));
		}

		#endregion

		#region OVERRIDES

		protected override void OnPaint(PaintEventArgs e)
		{
			try {
				base.OnPaint(e);

				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

				//Draw the chart
				int width = _chartRect.Width;
				int height = _chartRect.Height;
				// The base chart colour. Alpha 50 is used for the grid and alpha 80 for the band
				// fill and legend swatch.
				Color color = Color.FromArgb(34, 77, 82);

				//Draw Y-axis grid lines
				int divisionsX = 3;
				// Draws three dashed lines at the top, one third and two thirds of the height.
				// They are labelled Quantity × (3−i)/3, so 900 gives 900, 600 and 300. The zero
				// baseline is unlabelled. Values under 1 get two digits of precision.
				for (int i = 0; i < divisionsX; i++)
				{
					decimal val = _quantity / divisionsX * (divisionsX - i);
					int p = val < 1 ? 2 : 1;
					String s = NumberUtils.AbbreviateNumber(val, p);
					e.Graphics.DrawLine(new Pen(Color.FromArgb(50, color)) { DashStyle = DashStyle.Dash }, new Point(_chartRect.Left, _chartRect.Top + height * i / divisionsX), new Point(_chartRect.Right, _chartRect.Top + height * i / divisionsX));
					TextRenderer.DrawText(e.Graphics, s, _chartFont, new Point(_chartRect.Right, _chartRect.Top + height * i / divisionsX - _textHeight / 2), ThemeColors.DGV_ForeColorCurrency);
				}

				//Draw target size line
				Point point1 = new Point(_chartRect.Left, _targetRect.Top + _targetRect.Height / 2);
				// Legend swatch: a 2 px dashed line across the 10 px legend column, vertically
				// centred in the target row.
				Point point2 = new Point(_chartRect.Left + _legendWidth, _targetRect.Top + _targetRect.Height / 2);
				e.Graphics.DrawLine(new Pen(color, 2) { DashStyle = DashStyle.Dash}, point1, point2);

				// Example uses short captions, and every other stage uses the longer explanatory
				// ones.
				string text = _stage == SmartTWAPVisualStage.Example ? "Target Qty" : "Target Qty = Linear TWAP Quantity";
				TextRenderer.DrawText(e.Graphics, text, _chartFont, _targetRect, ThemeColors.PlainTextGray, TextFormatFlags.VerticalCenter);

				//Boundary legend
				int legendHeight = 4;
				// A 4 px filled swatch centred in the boundary row, with a solid line along its
				// top edge like the band outline.
				Rectangle fillRect = new Rectangle(_chartRect.Left, _boundaryRect.Top + (_boundaryRect.Height - legendHeight) / 2, _legendWidth, legendHeight);
				e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(80, color)), fillRect);
				e.Graphics.DrawLine(new Pen(color, 1), new Point(fillRect.Left, fillRect.Top), new Point(fillRect.Right, fillRect.Top));

				text = _stage == SmartTWAPVisualStage.Example ? "Boundary" : "Boundary = Executed Quantity Bounding Region";
				TextRenderer.DrawText(e.Graphics, text, _chartFont, _boundaryRect, ThemeColors.PlainTextGray, TextFormatFlags.VerticalCenter);

				if (_stage == SmartTWAPVisualStage.Example)
				{
					// The link is underlined while the cursor is over it. This relies on
					// OnMouseMove invalidating on every move.
					FontStyle style = _whatsThisRect.Contains(PointToClient(Cursor.Position)) ? FontStyle.Underline : FontStyle.Regular;
					TextRenderer.DrawText(e.Graphics, "What's this?", new Font(_chartFont.FontFamily, _chartFont.Size, style), _whatsThisRect, ThemeColors.LBL_ActiveLinkColor, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
				}

				// The band is the target diagonal shifted up and down by Deviation × height. It
				// narrows to zero over the first and last 10% of the width. For example, with
				// h=323 and Deviation=0.2, the upper corner at 10% width is 0.2h (64.6 px) above
				// the diagonal. With Deviation above 0.1, the upper-right corner lies above the
				// chart top.
				PointF topLineStart = new PointF(_chartRect.Left, _chartRect.Bottom);
				PointF topLineLeft = new PointF(_chartRect.Left + _setDeviation * width, _chartRect.Bottom - ((float)_deviation + _setDeviation) * height);
				PointF topLineRight = new PointF(_chartRect.Left + (1 - _setDeviation) * width, _chartRect.Top + (_setDeviation - (float)_deviation) * height);
				PointF topLineEnd = new PointF(_chartRect.Right, _chartRect.Top);
				PointF bottomLineStart = new PointF(_chartRect.Left + (1 - _setDeviation) * width, _chartRect.Top + ((float)_deviation + _setDeviation) * height);
				PointF bottomLineEnd = new PointF(_chartRect.Left + _setDeviation * width, _chartRect.Bottom - (_setDeviation - (float)_deviation) * height);
				// The outline repeats the start point to close the loop. The fill list omits it
				// because FillClosedCurve closes the shape itself.
				PointF[] everyLine = new PointF[] { topLineStart, topLineLeft, topLineRight, topLineEnd, bottomLineStart, bottomLineEnd, topLineStart };
				PointF[] onlyGraphLines = new PointF[] { topLineStart, topLineLeft, topLineRight, topLineEnd, bottomLineStart, bottomLineEnd };
				e.Graphics.DrawLines(new Pen(color, 1), everyLine);
				// A tension of 0 makes the closed curve a straight-edged polygon that matches the
				// outline.
				e.Graphics.FillClosedCurve(new SolidBrush(Color.FromArgb(80, color)), onlyGraphLines, FillMode.Alternate, 0f);
				// Drawn after the fill so the target line stays visible on top of the band.
				e.Graphics.DrawLine(new Pen(color, 2) { DashStyle = DashStyle.Dash }, topLineStart, topLineEnd);

				// Integer division, so odd widths and heights round the centre down.
				PointF middle = new PointF(_chartRect.X + width / 2, _chartRect.Y + height / 2);

				if (_stage == SmartTWAPVisualStage.Example)
				{
					// Three columns are used: labels at 60 px, an "=" column at 12 px, and the
					// descriptions in the remaining width. The blank line before "Neutral" pairs
					// with the third description line, so Neutral lines up with the fourth.
					int deviancesLabelWidth = 60;
					int tilde = 12;
					Rectangle deviancesLegend = new Rectangle(_devianceDescriptionRect.Left, _devianceDescriptionRect.Top, deviancesLabelWidth, _devianceDescriptionRect.Height);
					Rectangle tildes = new Rectangle(_devianceDescriptionRect.Left + deviancesLabelWidth, _devianceDescriptionRect.Top, tilde, _devianceDescriptionRect.Height);
					Rectangle descriptions = new Rectangle(_devianceDescriptionRect.Left + deviancesLabelWidth + tilde, _devianceDescriptionRect.Top, _devianceDescriptionRect.Width - (deviancesLabelWidth + tilde), _devianceDescriptionRect.Height);

					string deviancesLegendText = "Aggressive" + Environment.NewLine + "Passive" + Environment.NewLine + Environment.NewLine + "Neutral";
					string tildesLegendText = "=" + Environment.NewLine + "=" + Environment.NewLine + Environment.NewLine + "=";
					string descriptionsLegendText = "Higher likelihood of being taker";
					descriptionsLegendText += Environment.NewLine;
					descriptionsLegendText += "Larger allowance to be maker";
					descriptionsLegendText += Environment.NewLine;
					descriptionsLegendText += "Clip sizes on the book could be bigger";
					descriptionsLegendText += Environment.NewLine;
					descriptionsLegendText += "Midway between Aggressive and Passive";

					TextRenderer.DrawText(e.Graphics, deviancesLegendText, _chartFont, deviancesLegend, ThemeColors.PlainTextGray, TextFormatFlags.NoPadding);
					TextRenderer.DrawText(e.Graphics, tildesLegendText, _chartFont, tildes, ThemeColors.PlainTextGray, TextFormatFlags.NoPadding);
					TextRenderer.DrawText(e.Graphics, descriptionsLegendText, _chartFont, descriptions, ThemeColors.PlainTextGray, TextFormatFlags.NoPadding);
				}

				if (_stage == SmartTWAPVisualStage.Deviation)
				{
					// A left-facing brace runs from Deviation × height above the centre down to
					// the centre, and is labelled with the percentage.
					PointF leftMidpoint = new PointF(_chartRect.X + width / 2, _chartRect.Y + height * (0.5f - (float)_deviation));
					DrawCurlyBrace(e.Graphics, leftMidpoint, middle, Direction.Left, _deviation.ToString("P0"));
				}
				else if (_stage == SmartTWAPVisualStage.TimeOnBook)
				{
					// A brace runs right from the centre by Deviation × width, with its label
					// underneath. Here Deviation is read as a share of the total time.
					PointF bottomMidpoint = new PointF(_chartRect.X + width / 2 + (float)_deviation * width, _chartRect.Y + height / 2);
					DrawCurlyBrace(e.Graphics, middle, bottomMidpoint, Direction.Down, GetTimeTextFromPercentOfTotalTime((float)_deviation));
				}
				else if (_stage == SmartTWAPVisualStage.Taper)
				{
					// Both taper zones span 10% of the time, so the two braces share one label.
					string timeText = GetTimeTextFromPercentOfTotalTime(_setDeviation);

					// Dashed markers at 10% and 90% of the width. The left brace sits a quarter of
					// the height above the bottom with its text above it, and the right brace sits
					// a quarter below the top with its text beneath it.
					e.Graphics.DrawLine(new Pen(color) { DashStyle = DashStyle.Dash }, new PointF(_chartRect.Left + _setDeviation * width, _chartRect.Top), new PointF(_chartRect.Left + _setDeviation * width, _chartRect.Bottom));
					PointF leftBracketStart = new PointF(_chartRect.Left, _chartRect.Bottom - _chartRect.Height * 0.25f);
					PointF leftBracketEnd = new PointF(_chartRect.Left + _setDeviation * width, _chartRect.Bottom - height * 0.25f);
					DrawCurlyBrace(e.Graphics, leftBracketStart, leftBracketEnd, Direction.Up, timeText);

					e.Graphics.DrawLine(new Pen(color) { DashStyle = DashStyle.Dash }, new PointF(_chartRect.Right - _setDeviation * width, _chartRect.Top), new PointF(_chartRect.Right - _setDeviation * width, _chartRect.Bottom));
					PointF rightBracketStart = new PointF(_chartRect.Right - _setDeviation * width, _chartRect.Top + height * 0.25f);
					PointF rightBracketEnd = new PointF(_chartRect.Right, _chartRect.Top + height * 0.25f);
					DrawCurlyBrace(e.Graphics, rightBracketStart, rightBracketEnd, Direction.Down, timeText);
				}

				e.Graphics.DrawLine(new Pen(color), new PointF(_chartRect.Left, _chartRect.Bottom), new PointF(_chartRect.Right, _chartRect.Bottom));

				//Draw X-axis grid lines
				int divisionsY = 3;
				// Four ticks (i = 0 to 3) at 0, 1/3, 2/3 and the full width. Each is labelled with
				// local clock time now plus i/3 of TotalMinutes, so 90 minutes at 14:00 gives
				// 14:00, 14:30, 15:00 and 15:30. The labels follow the clock on each repaint.
				for (int i = 0; i <= divisionsY; i++)
				{
					int padding = 5;
					e.Graphics.DrawLine(new Pen(color), new Point(_chartRect.Left + width * i / divisionsY, _chartRect.Bottom), new Point(_chartRect.Left + width * i / divisionsY, _chartRect.Bottom + 3));
					string s = DateTime.UtcNow.AddMinutes((double)_totalMinutes / divisionsY * i).ToLocalTime().ToString("HH:mm");
					TextRenderer.DrawText(e.Graphics, s, _chartFont, new Point(_chartRect.Left + width * i / divisionsY - _textWidth / 2, _chartRect.Bottom + padding), ThemeColors.DGV_ForeColorCurrency);
				}

			}  catch (Exception ex) {
				// Any drawing error is logged, and the rest of that frame is skipped.
				MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnPaint");
			}

			
		}

		/// <summary>
		/// Repaints the whole control so the link underline tracks the cursor.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			Invalidate();
		}

		/// <summary>
		/// Repaints when focus leaves the control, so the link is redrawn against the current
		/// cursor position.
		/// </summary>
		protected override void OnLeave(EventArgs e)
		{
			try {
				base.OnLeave(e);

				Invalidate();
			}
			catch (Exception _e) {
				MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(_e, "OnLeave");
			}
		}

		protected override void OnResize(EventArgs e)
		{
			try {
				base.OnResize(e);

				// The layout rectangles are recomputed here and once the text height is measured,
				// so they follow size changes.
				SetRectangles();

				Invalidate();
			}
			catch (Exception _e) {
				MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(_e, "OnResize");
			}
		}

		/// <summary>
		/// Reacts only in the Example stage, where the link is drawn. The hit test uses the current
		/// cursor position rather than e.Location.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			try {
				base.OnMouseClick(e);

				if (_stage != SmartTWAPVisualStage.Example) {
					return;
				}

				if (_whatsThisRect.Contains(PointToClient(Cursor.Position))) {
					// The help form is shown modally and disposed once it closes.
					using (frmSmartTWAPHelp form = new frmSmartTWAPHelp()) {
						form.ShowDialog();
					}
				}
			}
			catch (Exception _e) {
				MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(_e, "OnMouseClick");
			}
		}

		#endregion

		#region COMPONENT DESIGNER
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Disposes designer components when disposing is true, then defers to the base class.
		/// </summary>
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
			this.SuspendLayout();
			// 
			// ucSmartTWAPVisual
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ucSmartTWAPVisual";
			this.Size = new System.Drawing.Size(313, 348);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}
}
