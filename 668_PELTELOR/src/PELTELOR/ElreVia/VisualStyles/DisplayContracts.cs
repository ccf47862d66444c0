// The style editor's display contracts that only this part names, written from their implementers and callers.
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>A page of the style editor that shows the style model (a host model display control with the block
    /// operations, as the style control treats its pages).</summary>
    public interface IStyleModelDisplayControl : IHostModelDisplayControl, IHostModelDisplayControlBlockOperations
    {
    }

    /// <summary>A control that shows the preview of a style.</summary>
    public interface IStylePreviewControl
    {
    }

    /// <summary>Creates the preview controls.</summary>
    public interface IStylePreviewControlFactory
    {
        IStylePreviewControl CreateControl();

        IStylePreviewControl CreateControlAndReplaceExisting(Control ctrl);
    }
}
