using System;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
    /// <summary>
    /// When a property is displayed (drawn), the corresponding IPropertyViewRendererFactory is asked for the renderer.
    /// </summary>
    internal sealed class TraceAppearanceRendererFactory : IPropertyViewRendererFactory
    {
        /// <summary>
        /// One renderer instance and its icon are shared by every row this factory serves.
        /// </summary>
        private TraceAppearanceRenderer _renderer;

        internal TraceAppearanceRendererFactory()
        {
            _renderer = new TraceAppearanceRenderer();
        }

        #region IPropertyViewRendererFactory Members
        
        /// <summary>
        /// The guid is ignored; every request gets the same shared renderer.
        /// </summary>
        public IPropertyViewRenderer CreatePropertyViewRenderer(System.Guid guid)
        {
            return _renderer;
        }

        #endregion
    }
}
