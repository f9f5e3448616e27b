// Stands in for the Microsoft.WinForms.Designer.SDK package (namespace
// Microsoft.DotNet.DesignTools, not served by NuGet): the parent-control designer and its
// selection rules, which ContentPanel's designer overrides. On .NET Framework the designer host
// is the framework's own, so this hands on to System.Windows.Forms.Design.ParentControlDesigner.
using FrameworkDesign = System.Windows.Forms.Design;

namespace Microsoft.DotNet.DesignTools.Designers
{
    [Flags]
    public enum SelectionRules
    {
        None = FrameworkDesign.SelectionRules.None,
        TopSizeable = FrameworkDesign.SelectionRules.TopSizeable,
        BottomSizeable = FrameworkDesign.SelectionRules.BottomSizeable,
        LeftSizeable = FrameworkDesign.SelectionRules.LeftSizeable,
        RightSizeable = FrameworkDesign.SelectionRules.RightSizeable,
        AllSizeable = FrameworkDesign.SelectionRules.AllSizeable,
        Moveable = FrameworkDesign.SelectionRules.Moveable,
        Visible = FrameworkDesign.SelectionRules.Visible,
        Locked = FrameworkDesign.SelectionRules.Locked
    }

    public class ParentControlDesigner : Internal.FrameworkParentControlDesigner
    {
        /// <summary>
        /// The rules the framework's designer host reads, in this package's type.
        /// </summary>
        public new virtual SelectionRules SelectionRules => (SelectionRules)FrameworkSelectionRules;

        internal override FrameworkDesign.SelectionRules CurrentSelectionRules => (FrameworkDesign.SelectionRules)SelectionRules;
    }
}

namespace Microsoft.DotNet.DesignTools.Designers.Internal
{
    /// <summary>
    /// Routes the framework's SelectionRules through ParentControlDesigner's own, so that an
    /// override of the package's property reaches the designer host.
    /// </summary>
    public abstract class FrameworkParentControlDesigner : FrameworkDesign.ParentControlDesigner
    {
        internal FrameworkParentControlDesigner()
        {
        }

        public override FrameworkDesign.SelectionRules SelectionRules => CurrentSelectionRules;

        internal FrameworkDesign.SelectionRules FrameworkSelectionRules => base.SelectionRules;

        internal abstract FrameworkDesign.SelectionRules CurrentSelectionRules { get; }
    }
}

namespace Microsoft.DotNet.DesignTools.Server
{
    /// <summary>
    /// Some forms import this namespace with a using but take no member from it. A namespace is
    /// only seen by a using when it holds a type.
    /// </summary>
    internal static class NamespaceMarker { }
}
