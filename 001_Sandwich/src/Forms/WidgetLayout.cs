/*
 * Saves and restores which widgets in a ucWidgetContainer are shown and where they sit.
 * SaveWidgets rebuilds Details in two passes. It first marks default-view entries that have no
 * matching widget box in the container as hidden, then records each box whose grid position the
 * container can report. LoadWidgets only hides boxes whose saved entry is not displayed, with
 * RestoringLayout set during that pass. It does not move widgets to their saved rows and columns.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.SupportTools;
using Sandwich.SupportTools.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Sandwich.Forms
{
    /// <summary>
    /// One widget's control name, visibility, grid cell and span.
    /// </summary>
    public class WidgetDetails
    {
        public string Name { get; set; }
        public bool Displayed { get; set; }
        public int Row { get; set; }
        public int Col { get; set; }
        public int RowSpan { get; set; }
        public int ColSpan { get; set; }

        /// <summary>
        /// A null name shows as an empty string rather than throwing.
        /// </summary>
        public override string ToString()
        {
            return this.Name ?? "" ;
        }
    }

    public class WidgetLayout : FormLayoutConfig
    {
        public override FormLayoutConfigType LayoutConfigType => FormLayoutConfigType.WidgetLayout;
        public List<WidgetDetails> Details { get; set; }
        /// <summary>
        /// Replaces Details each time. The order is missing defaults first, then container widgets
        /// in control order.
        /// </summary>
        public void SaveWidgets(ucWidgetContainer container, List<WidgetDetails> defaultView)
        {
            List<ucWidgetBox> matchedWidgets = new List<ucWidgetBox>();
            foreach (var ctrl in container.Controls)
            {
                if(ctrl is ucWidgetBox box)
                {
                    matchedWidgets.Add(box);
                }
            }

            Details = new List<WidgetDetails>();
            foreach (var view in defaultView)
            {
                // Matching is by control Name. For example, a default entry "Chart" with no box
                // named "Chart" is kept as hidden.
                if(!matchedWidgets.Exists(x=>x.Name == view.Name))
                {
                   // This changes the caller's defaultView entry and stores that same object
                   // rather than a copy.
                   view.Displayed = false;
                   Details.Add(view);
                }
            }


            // A widget whose position TryGetControlPosition cannot report is left out of Details
            // altogether.
            foreach (ucWidgetBox widget in matchedWidgets)
            {
                // Get dimensions
                if (container.TryGetControlPosition(widget, out int row, out int col, out int rowSpan, out int colSpan))
                {
                    Details.Add(new WidgetDetails()
                    {
                        Name = widget.Name,
                        Displayed = widget.Displayed,
                        Row = row,
                        Col = col,
                        ColSpan = colSpan,
                        RowSpan = rowSpan,
                    });
                }
            }
        }

        public void LoadWidgets(ucWidgetContainer container, List<WidgetDetails> defaultView)
        {
            // With nothing saved, the container is left exactly as built.
            if (Details == null || Details.Count == 0)
                return;

            var widgetsInContainer = new List<ucWidgetBox>();

            foreach (var ctrl in container.Controls)
            {
                if (ctrl is ucWidgetBox box)
                {
                    widgetsInContainer.Add(box);
                }
            }

            // The container sees RestoringLayout as true only for the hiding loop below.
            container.RestoringLayout = true;

            foreach (WidgetDetails detail in Details)
            {
                // Entries marked displayed make no widget visible. This pass only hides.
                if (!detail.Displayed)
                {
                    // SingleOrDefault throws if two boxes share the name. An entry with no
                    // matching box is skipped.
                    ucWidgetBox widget = widgetsInContainer.SingleOrDefault(x => x.Name == detail.Name);
                    if (widget != null)
                        widget.Visible = false;
                }
            }
            container.RestoringLayout = false;
        }
    }
}
