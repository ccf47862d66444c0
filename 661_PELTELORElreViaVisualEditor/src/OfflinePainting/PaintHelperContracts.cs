using System.Drawing;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
    /// <summary>
    /// Paints the elements of the edited visualization offline: as the renderer's paint command stream, as the
    /// generated code's raw result, and a single command replacing an element's cached commands.
    /// Written from its implementer OfflinePaintHelper and the offline renderer's calls (in no part).
    /// </summary>
    internal interface IPaintHelper
    {
        IOfflinePaintCommandStream PaintElement(IVisualElem elem, SizeF scalingFactors);

        IGeneratedPaintResult2 PaintVisuElementRaw(IVisualElem elem, SizeF scalingFactors);

        void UpdatePaintCommand(IVisualElem elem, IVisualPaintCommand paintCommand);
    }

    /// <summary>
    /// Paints an element installed as an HTML5 control in the editor (the editor cannot run the control itself).
    /// Written from its implementer OfflineHtml5Painter (in no part).
    /// </summary>
    public interface IHtml5VisualElementPainter
    {
        IOfflinePaintCommandStream DrawElement(IVisualElem elem, IHtml5VisualElementIdentification htmlVisualElementIdentification);
    }
}
