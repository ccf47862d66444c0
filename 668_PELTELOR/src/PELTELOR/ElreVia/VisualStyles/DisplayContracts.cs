// Contracts of the style editor and its preview that only 668 names, written from their implementers
// (StyleControlGeneral, StyleControlStyles, StylePreviewControl and its factory) and their callers (StyleControl, the undo actions).
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>A page of the style editor control that shows a part of the style model.</summary>
    public interface IStyleModelDisplayControl : IHostModelDisplayControl, IHostModelDisplayControlBlockOperations
    {
    }

    /// <summary>A control that shows the preview image of a visualization style.</summary>
    public interface IStylePreviewControl
    {
        bool ScalePreviewImage { get; set; }
        bool RenderStyleIfNecessary { get; set; }
        void Initialize(bool renderNotAvailableStyles, bool scaleStyleImage);
        bool DisplayStyle(string styleDisplayName);
        Control Control { get; }
    }

    public interface IStylePreviewControlFactory
    {
        IStylePreviewControl CreateControl();
        IStylePreviewControl CreateControlAndReplaceExisting(Control ctrl);
    }
}
