/*
 * Bundles a visual element with a rectangle and a reference flag. All three are set together in
 * the constructor and can be reassigned freely afterwards, since the class does no checking or
 * computation of its own.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
    public class SnapLineVisualElement
    {
        public SnapLineVisualElement(IVisualElem element, Rectangle elemRect, bool isRefElement)
        {
            this.Element = element;
            this.ElemRect = elemRect;
            this.IsRefElement = isRefElement;
        }

        public IVisualElem Element
        {
            get;
            set;
        }

        public Rectangle ElemRect
        {
            get;
            set;
        }

        public bool IsRefElement
        {
            get;
            set;
        }
    }
}
