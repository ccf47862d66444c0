using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
    /// <summary>
    /// When a PropertyViewNode (row) in the Visual Element's properties is displayed (drawn), 
    /// the corresponding IPropertyViewRendererFactory is asked for the cell renderers of the row/node. 
    /// </summary>
    internal sealed class FontSizeObjectRendererFactory : IPropertyViewRendererFactory
    {
        /// <summary>
        /// One renderer instance is shared by every row this factory serves, so it must hold no
        /// per-row state.
        /// </summary>
        private FontSizeObjectRenderer _renderer;

        internal FontSizeObjectRendererFactory()
        {
            _renderer = new FontSizeObjectRenderer();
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
