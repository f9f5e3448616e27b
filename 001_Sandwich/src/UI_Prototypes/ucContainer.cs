/*
 * A top-docked panel that groups DisplayCheckBox controls under a category header and draws a
 * separator line along its bottom edge. Two methods switch the layout: expanding moves every item
 * into SubPanel and hides the header, and collapsing a category puts its first item straight into
 * the header. Setting IsExpanded clears IsCollapsed, and the reverse, so at most one of them is
 * set after either call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Sandwich.CustomControls;

namespace UI_Prototypes
{
    public class ucContainer : Panel
    {
        public int ContainerCount { get; set; }
        public int LineLeftPadding { get; set; }
        public int LineRightPadding { get; set; }

        public int SortIndex { get; set; }

        public Dictionary<string, DisplayCheckBox> DisplayCheckBoxes { get; set; } = new Dictionary<string, DisplayCheckBox>();
        public Panel HeaderPanel { get; set; }
        public string Category { get; set; }

        public swCheckBox CategoryCheckBox { get; set; }
        public Button CollapseButton { get; set; }
        public Panel SubPanel { get; set; }

        public bool IsCollapsed { get; set; }
        public bool IsExpanded { get; set; }

        public bool ShowSeparator { get; set; } = true;

        bool _isSingleItem = false;

        public bool HideLastItemSeparater { get; set; } = true;

        /// <summary>
        /// Hides Panel.BackColor, so reading it through a ucContainer reference returns this value
        /// rather than the colour the base panel paints with.
        /// </summary>
        public new Color BackColor { get; private set; } = Color.Transparent;

        public Color LineColor { get; set; } = Color.Silver;
        
        public ucContainer()
        {
            Dock = DockStyle.Top;
        }

        public ucContainer(bool showSeparater, Color lineColor) : this()
        {
            ShowSeparator = showSeparater;
            LineColor = lineColor;
            // The one-pixel bottom padding keeps child controls off the row where OnPaint draws
            // the separator at Height - 1.
            Padding = new Padding(0, 0, 0, showSeparater ? 1 : 0);

        }



        public void ExpandItemsInSingleCategory(bool expand)
        {
            if (expand)
                IsCollapsed = false;

            // If the requested state is already in place, nothing is re-parented or shown or
            // hidden.
            if (expand == IsExpanded)
                return;

            if (expand)
            {
                foreach (var item in DisplayCheckBoxes.Values)
                {
                    var control = item as Control;
                    control.Parent = SubPanel;
                    control.Dock = DockStyle.Top;
                }
            }

            // Un-expanding only flips visibility and indent; the items stay parented to SubPanel.
            HeaderPanel.Visible = !expand;
            CategoryCheckBox.Visible = !expand;
            CollapseButton.Visible = !expand;
            SubPanel.Visible = expand;
            // Items get a 15-pixel left indent when not expanded.
            SubPanel.Padding = new Padding(expand ? 0 : 15, 0, 0, 0);

            IsExpanded = expand;


        }

        public void CollapseSingleItemCategory(bool collapse)
        {

            if (collapse)
                IsExpanded = false;

            // With exactly one item, the early return below is skipped, so the item is re-parented
            // even when the collapse state is unchanged.
            _isSingleItem = DisplayCheckBoxes.Count == 1;

            if ((collapse == IsCollapsed) && !_isSingleItem)
                return;

            if (!collapse)
            {
                foreach (var item in DisplayCheckBoxes.Values)
                {
                    var control = item as Control;
                    control.Parent = SubPanel;
                    control.Dock = DockStyle.Top;
                }
            }
            else
            {
                // First() throws on an empty dictionary, and the item it picks follows the
                // dictionary's enumeration order.
                var cont = DisplayCheckBoxes.First().Value as Control;
                cont.Parent = HeaderPanel;
                cont.Dock = DockStyle.Fill;
                SubPanel.Visible = false;

            }


            HeaderPanel.Visible = true;
            CategoryCheckBox.Visible = !collapse;
            CollapseButton.Visible = !collapse;
            IsCollapsed = collapse;




        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                if (!ShowSeparator)
                    return;

                // The last container gets no line: with ContainerCount 3, SortIndex 2 returns
                // here.
                if (SortIndex == ContainerCount - 1)
                    return;

                // The line runs along the bottom pixel row. For example, with Width 200, left
                // padding 10 and right padding 5, it goes from x=10 to x=185.
                e.Graphics.DrawLine(new Pen(LineColor, 1), new Point(LineLeftPadding, this.Height - 1), new Point(this.Width - (LineLeftPadding + LineRightPadding), this.Height - 1));
            }
            catch (Exception cc)
            {

                // Paint errors appear in a message box instead of propagating.
                MessageBox.Show(cc.Message);
            }
        }


    }

    /// <summary>
    /// A check box that carries two sort positions and the object it stands for.
    /// </summary>
    public class DisplayCheckBox : swCheckBox
    {


        public int SortIndex { get; set; }

        public int IncomingSortIndex { get; set; }

        public object Item { get; set; }


    }


    /// <summary>
    /// Ties a display name and sort position to a radio button and the filter object it selects.
    /// </summary>
    public class Box
    {

        public int SortIndex { get; set; }
        public string DisplayName { get; set; }
        public swRadioButton RadioButton { get; set; }
        public object Filter { get; set; }

    }














}
