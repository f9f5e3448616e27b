/*
 * Draws a menu item with a round status light over its normal look. Setting Status stores the
 * level and requests a repaint, and OnPaint then fills a 12-pixel circle 10 pixels from the left,
 * in the color Status.GetStatusColor() returns.
 */
using System.Drawing;
using System.Windows.Forms;
using Sandwich.Theming;
using MITEVEX.Models.DTO.System;
using MITEVEX.Utilities;

namespace Sandwich.CustomControls
{
    public class swStatusLightToolStripMenuItem : swToolStripMenuItem
    {
        private NannyStatusLevel _status;
        public NannyStatusLevel Status
        {
            get { return _status; }
            set
            {
                _status = value;
                // Without this the light keeps its old color until something else repaints the
                // item.
                Invalidate();
            }
        }

        public swStatusLightToolStripMenuItem()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base item is painted first so the light is drawn on top of it.
            base.OnPaint(e);
            
            // Abilita anti-aliasing per rendering di qualità
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            
            int rozoSize = 12;
            // Centered vertically: with Height 22 the top is (22 - 12) / 2 = 5.
            var statusRect = new Rectangle(
                10,
                (Height - rozoSize) / 2,
                rozoSize,
                rozoSize
            );
            
            e.Graphics.FillEllipse(new SolidBrush(Status.GetStatusColor()), statusRect);
            
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
        }
    }
}
