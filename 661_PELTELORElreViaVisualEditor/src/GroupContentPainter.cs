/*
 * Paints a group element's nested elements through the renderer as the content of a scaled
 * painter, and reports those nested elements as its content elements.
 */
using PELTELOR.ElreVia.VisualElem;
using System.Drawing;
using System;
using System.Collections;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal class GroupContentPainter : ScaledPainter
    {
        private IVisualElem[] _childElems;
        private IVisualElem _group;

        public GroupContentPainter(OfflineRenderer renderer, TransformationHelper transform, IVisualElem elem) : base(renderer, transform, elem)
        {
            _group = elem;
            // The constructor accepts only elements that expose nested elements through
            // IVisualElem5.
            _childElems = (elem as IVisualElem5)?.NestedElements;
            if (_childElems == null)
                throw new ArgumentException("no valid group element", "elem");
        }

        protected override bool PaintContent(Graphics gfx, object tag)
        {
            bool painted = false;
            // A group that is being ungrouped is painted child by child, so that clipping can be
            // switched off for the children being ungrouped.
            if(Renderer.UngroupingInfo.IsUngroupingGroup(_group))
            {
                foreach (IVisualElem childElem in _childElems)
                {
                    if(Renderer.UngroupingInfo.IsUngroupingElem(childElem))
                    {
                        using (TemporarilyDisableClipping(gfx))
                        {
                            // painted is overwritten on each pass of the loop, so the result
                            // reflects only the last child.
                            painted = Renderer.PaintElements(gfx, new[] { childElem });
                        }
                    }
                    else
                    {
                        painted = Renderer.PaintElements(gfx, new[] { childElem });
                    }
                }
            }
            else
            {
                painted = Renderer.PaintElements(gfx, _childElems);
            }

            return painted;
        }

        protected override IEnumerable GetContentElements(object tag)
        {
            return _childElems;
        }
    }
}
