/*
 * Provides a panel that fills its parent and that the Windows Forms designer treats as a fixed
 * content area inside a host control. ContentPanel docks to Fill and hides BackColor and Visible
 * from the property grid. ContentPanelDesigner removes sizing grips, docking and layout
 * properties. ContentPanelHostDesigner opens the host's ContentsPanel for design-time editing and
 * refuses drops onto the host itself, so dropped controls go into the panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Designers;
using System.Collections;

using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.CustomControls
{
    /// <summary>
    /// This designer removes the resize grips and layout properties at design time, so the panel
    /// cannot be sized or moved out of its Fill docking.
    /// </summary>
    [Designer(typeof(ContentPanelDesigner))]
    public class ContentPanel : Panel
    {
        public ContentPanel()
        {
            this.Dock = DockStyle.Fill;
        }
        /// <summary>
        /// Hidden from the property grid and never serialized, so a BackColor set in the designer
        /// is not written into generated code.
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }


        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool Visible { get { return base.Visible; } set { base.Visible = value; } }
    }

    public class ContentPanelDesigner : ParentControlDesigner
    {
        public override Microsoft.DotNet.DesignTools.Designers.SelectionRules SelectionRules
        {
            get
            {
                Microsoft.DotNet.DesignTools.Designers.SelectionRules enabledRules = base.SelectionRules;
                // Clears every sizing flag from the base rules, so the selected panel shows no
                // resize grips; all other base flags are kept.
                enabledRules &= ~(Microsoft.DotNet.DesignTools.Designers.SelectionRules.BottomSizeable
                    | Microsoft.DotNet.DesignTools.Designers.SelectionRules.LeftSizeable
                    | Microsoft.DotNet.DesignTools.Designers.SelectionRules.RightSizeable
                    | Microsoft.DotNet.DesignTools.Designers.SelectionRules.TopSizeable
                    | Microsoft.DotNet.DesignTools.Designers.SelectionRules.AllSizeable);

                return enabledRules;
            }
        }

        protected override void PostFilterAttributes(IDictionary attributes)
        {
            base.PostFilterAttributes(attributes);
            attributes[typeof(DockingAttribute)] = new DockingAttribute(DockingBehavior.Never);
        }

        protected override void PostFilterProperties(IDictionary properties)
        {
            base.PostFilterProperties(properties);
            string[] toRemove = new string[] {
                "Dock",
                "Anchor",
                "Size",
                "Location",
                "Width",
                "Height",
                "MinimumSize",
                "MaximumSize",
                "AutoSize",
                "AutoSizeMode",
                "Visible",
                "Enabled"
            };
            foreach (string name in toRemove)
            {
                if (properties.Contains(name))
                {
                    // Each listed property is replaced with a copy marked non-browsable rather
                    // than deleted, so it stays on the component but no longer appears in the
                    // property grid; names not in the dictionary are skipped.
                    properties[name] = TypeDescriptor.CreateProperty(
                        Component.GetType(),
                        (PropertyDescriptor)properties[name],
                        new BrowsableAttribute(false));
                }
            }
        }

        protected override void OnDragDrop(DragEventArgs de)
        {
            base.OnDragDrop(de);
        }
    }

    public class ContentPanelHostDesigner : ParentControlDesigner
    {
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            IContentPanelHost host = this.Control as IContentPanelHost;
            if (host != null)
            {
                ContentPanel panel = host.ContentsPanel;
                // Registers the host's panel as a designable child under the name ContentsPanel,
                // which lets controls be dropped into it.
                EnableDesignMode(panel, "ContentsPanel");
            }
            else
            {
                // Putting this designer on a control that does not implement IContentPanelHost
                // makes design-time initialization fail.
                throw new Exception("ContentPanelHost can only be used with controls that implement IContentPanelHost");
            }
        }
        public override bool CanParent(Control control)
        {
            return false;
        }

        protected override void OnDragOver(DragEventArgs de)
        {
            // Together with CanParent returning false, this refuses drags onto the host surface,
            // so new controls can only land in the content panel.
            de.Effect = DragDropEffects.None;
        }
    }
}
