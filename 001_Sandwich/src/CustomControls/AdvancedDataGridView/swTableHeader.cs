/*
 * Builds a header strip for a table, with a bordered group area on the left that holds a group
 * manager and a content panel on the right where other controls can be placed. Theme colors are
 * pushed into the group manager and onto labels in the content panel when the control is
 * constructed and again on every ThemeChanged event. The static event subscription is removed in
 * Dispose. Setup hands the table to the group manager, so it has to be called after construction.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Sandwich.Theming;

namespace Sandwich.CustomControls.AdvancedDataGridView {
    [Designer(typeof(ContentPanelHostDesigner))]
    public class swTableHeader: UserControl, IContentPanelHost {
        /// <summary>
        /// Left as Color.Empty, no border is drawn, because pnlGroupingBorder_Paint skips empty
        /// colors.
        /// </summary>
        private Color _groupBoxBorderColor = Color.Empty;
        private int _groupBoxPadding;

        /// <summary>
        /// The setter invalidates the border panel, so a new color is repainted straight away.
        /// </summary>
        public Color GroupBoxBorderColor {
            get { return this._groupBoxBorderColor; }
            set {
                this._groupBoxBorderColor = value;
                this.pnlGroupingBorder.Invalidate();
            }
        }

        /// <summary>
        /// The value becomes equal padding on all four sides of pnlGroup. For example, 5 leaves a
        /// 5-pixel gap around the bordered panel.
        /// </summary>
        public int GroupBoxPadding {
            get { return this._groupBoxPadding; }
            set {
                this._groupBoxPadding = value;
                this.pnlGroup.Padding = new Padding(value);
            }
        }

        public bool Collapsable { get; set; }
        public bool DataBindingComplete { get; set; }
        public bool DisableRowSelectColumn { get; set; }
        public bool Expanded { get; set; } = true;
        public string? HeaderText { get; set; }
        public object? Selected { get; set; }

        /// <summary>
        /// Content serialization makes the designer save the controls placed inside the panel,
        /// since the property has no setter.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ContentPanel ContentsPanel {
            get { return this.pnlContent; }
        }

        public swTableHeader() {
            this.InitializeComponent();
            this.SetThemeColors();
            // The static event keeps a reference to this control until Dispose detaches the
            // handler.
            ThemeColors.ThemeChanged += new EventHandler(this.ThemeColors_ThemeChanged);
        }

        public void ThemeColors_ThemeChanged(object? sender, EventArgs e) {
            this.SetThemeColors();
        }

        public void SetThemeColors() {
            this.swTableGroupManager1.SpacerConnector = ThemeColors.TGM_SpacerConnector;
            this.swTableGroupManager1.SpacerHoverColor = ThemeColors.TGM_SpacerHover;
            this.swTableGroupManager1.ButtonBorderColor = ThemeColors.TGM_ButtonBorder;
            this.swTableGroupManager1.ButtonBackColor = ThemeColors.TGM_ButtonBackColor;
            this.swTableGroupManager1.ButtonOverColor = ThemeColors.TGM_ButtonOverColor;
            this.swTableGroupManager1.ButtonDownColor = ThemeColors.TGM_ButtonDownColor;
            this.swTableGroupManager1.ButtonForeColor = ThemeColors.TGM_ButtonForeColor;
            this.swTableGroupManager1.CloseBorderColor = ThemeColors.TGM_CloseBorderColor;
            this.swTableGroupManager1.CloseForeColor = ThemeColors.TGM_CloseForeColor;
            this.swTableGroupManager1.CloseOverColor = ThemeColors.TGM_CloseOverColor;
            this.swTableGroupManager1.CloseDownColor = ThemeColors.TGM_CloseDownColor;

            // Only Labels that sit directly in pnlContent are recolored. Labels nested inside
            // other containers keep their colors.
            foreach (Control c in this.pnlContent.Controls) {
                if (c is Label) {
                    c.BackColor = ThemeColors.Empty;
                    c.ForeColor = ThemeColors.White;
                }
            }
            // Passing true also repaints the group manager's child controls with the new colors.
            this.swTableGroupManager1.Invalidate(true);
        }

        private void pnlGroupingBorder_Paint(object? sender, PaintEventArgs e) {
            if (!this.GroupBoxBorderColor.IsEmpty) {
                var panel = sender as Panel;
                if (panel != null) {
                    // Subtracting 1 keeps the right and bottom edges inside the panel. The 1-pixel
                    // padding on pnlGroupingBorder keeps the group manager from covering that
                    // outline.
                    e.Graphics.DrawRectangle(new Pen(this.GroupBoxBorderColor), new Rectangle(0, 0, panel.Width - 1, panel.Height - 1));
                }
            }
        }


        internal void Setup(IswTable grid) {
            this.swTableGroupManager1.Setup(grid);
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                // A new delegate for the same target and method compares equal, so this removes
                // the handler added in the constructor.
                ThemeColors.ThemeChanged -= new EventHandler(this.ThemeColors_ThemeChanged);
            }
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;

        private System.Windows.Forms.Panel pnlGroup;
        private System.Windows.Forms.Panel pnlGroupingBorder;
        private Sandwich.CustomControls.AdvancedDataGridView.swTableGroupManager swTableGroupManager1;
        private Sandwich.CustomControls.ContentPanel pnlContent;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.pnlGroup = new System.Windows.Forms.Panel();
            this.pnlGroupingBorder = new System.Windows.Forms.Panel();
            this.swTableGroupManager1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableGroupManager();
            this.pnlContent = new Sandwich.CustomControls.ContentPanel();
            this.pnlGroup.SuspendLayout();
            this.pnlGroupingBorder.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlGroup
            // 
            this.pnlGroup.AutoSize = true;
            this.pnlGroup.Controls.Add(this.pnlGroupingBorder);
            this.pnlGroup.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlGroup.Location = new System.Drawing.Point(0, 0);
            this.pnlGroup.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlGroup.Name = "pnlGroup";
            this.pnlGroup.Padding = new System.Windows.Forms.Padding(5);
            this.pnlGroup.Size = new System.Drawing.Size(312, 45);
            this.pnlGroup.TabIndex = 1;
            // 
            // pnlGroupingBorder
            // 
            this.pnlGroupingBorder.AutoSize = true;
            this.pnlGroupingBorder.Controls.Add(this.swTableGroupManager1);
            this.pnlGroupingBorder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGroupingBorder.Location = new System.Drawing.Point(5, 5);
            this.pnlGroupingBorder.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlGroupingBorder.Name = "pnlGroupingBorder";
            this.pnlGroupingBorder.Padding = new System.Windows.Forms.Padding(1);
            this.pnlGroupingBorder.Size = new System.Drawing.Size(302, 35);
            this.pnlGroupingBorder.TabIndex = 1;
            this.pnlGroupingBorder.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlGroupingBorder_Paint);
            // 
            // swTableGroupManager1
            // 
            this.swTableGroupManager1.AllowDrop = true;
            this.swTableGroupManager1.ButtonBackColor = System.Drawing.Color.White;
            this.swTableGroupManager1.ButtonBorderColor = System.Drawing.Color.Empty;
            this.swTableGroupManager1.ButtonDownColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(163)))), ((int)(((byte)(38)))));
            this.swTableGroupManager1.ButtonForeColor = System.Drawing.Color.Black;
            this.swTableGroupManager1.ButtonOverColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(226)))), ((int)(((byte)(189)))));
            this.swTableGroupManager1.CloseBorderColor = System.Drawing.Color.Empty;
            this.swTableGroupManager1.CloseDownColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(163)))), ((int)(((byte)(38)))));
            this.swTableGroupManager1.CloseForeColor = System.Drawing.Color.Black;
            this.swTableGroupManager1.CloseOverColor = System.Drawing.Color.White;
            this.swTableGroupManager1.Dock = System.Windows.Forms.DockStyle.Left;
            this.swTableGroupManager1.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            this.swTableGroupManager1.Location = new System.Drawing.Point(1, 1);
            this.swTableGroupManager1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swTableGroupManager1.Name = "swTableGroupManager1";
            this.swTableGroupManager1.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.swTableGroupManager1.Size = new System.Drawing.Size(300, 33);
            this.swTableGroupManager1.SpacerConnector = System.Drawing.Color.White;
            this.swTableGroupManager1.SpacerHoverColor = System.Drawing.Color.White;
            this.swTableGroupManager1.TabIndex = 0;
            // 
            // pnlContent
            // 
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Enabled = true;
            this.pnlContent.Location = new System.Drawing.Point(312, 0);
            this.pnlContent.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(281, 45);
            this.pnlContent.TabIndex = 2;
            // 
            // swTableHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlGroup);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "swTableHeader";
            this.Size = new System.Drawing.Size(593, 45);
            this.pnlGroup.ResumeLayout(false);
            this.pnlGroup.PerformLayout();
            this.pnlGroupingBorder.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
