using System;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
    /// <summary>
    /// When a PropertyViewNode (row) in the Visual Element's properties is displayed (drawn), 
    /// the corresponding IPropertyViewRendererFactory is asked for the renderer of the row/node. 
    /// </summary>
    internal sealed class TimeRendererFactory : IPropertyViewRendererFactory
    {
        /// <summary>
        /// One renderer instance and its icon are shared by every row this factory serves.
        /// </summary>
        private TimeRenderer _renderer;

        /// <summary>
        /// Creates the factory and its renderer.
        /// </summary>
        internal TimeRendererFactory(bool bMicroseconds)
        {
            _renderer = new TimeRenderer(bMicroseconds);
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
