/*
 * A PictureBox clipped to the ellipse that fills its bounds. OnResize rebuilds the window Region
 * from that ellipse, so the area outside it is neither drawn nor hit-tested. OnPaint clears with
 * BackColor and clips the base image drawing to the same ellipse.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    public class swRoundPictureBox : PictureBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetRoundRegion();
        }

        private void SetRoundRegion()
        {
            GraphicsPath path = new GraphicsPath();
            // The ellipse spans the full Width by Height, so a non-square control becomes an oval;
            // the region is replaced on every resize.
            path.AddEllipse(0, 0, Width, Height);
            Region = new Region(path);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // Ensure that the edges are smooth
            pe.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            // Paint the background color of the control within the region
            pe.Graphics.Clear(BackColor);

            // Clip painting to the ellipse
            using (var path = new GraphicsPath())
            {
                path.AddEllipse(0, 0, Width, Height);
                // The clip is set before base.OnPaint, so the image and any Paint handlers draw
                // only inside the ellipse.
                pe.Graphics.SetClip(path);

                // Call the base OnPaint method
                base.OnPaint(pe);
            }
        }

        #region swRoundPictureBox

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
