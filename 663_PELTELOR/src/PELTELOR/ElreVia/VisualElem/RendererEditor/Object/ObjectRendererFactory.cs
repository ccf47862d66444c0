/*
 * Hands out one ObjectRenderer, built with the given icon, for every property-view request; the
 * guid is ignored, so all cells share that instance.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
    internal sealed class ObjectRendererFactory : IPropertyViewRendererFactory
    {
        #region Fields
        ObjectRenderer _renderer;
        #endregion

        #region Constructor
        internal ObjectRendererFactory(Icon icon)
        {
            // Created once here and reused by every call below.
            _renderer = new ObjectRenderer(icon);
        }
        #endregion

        #region IPropertyViewRendererFactory Members

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _renderer;
        }

        #endregion
    }
}
