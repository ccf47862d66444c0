/*
 * Builds one DataSourceRenderer for the given icon and returns that same instance for every cell,
 * ignoring the requested guid.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.DataSource
{
    internal sealed class DataSourceRendererFactory : IPropertyViewRendererFactory
    {
        private DataSourceRenderer _renderer;

        internal DataSourceRendererFactory(Icon icon)
        {
            _renderer = new DataSourceRenderer(icon);
        }

        #region IPropertyViewRendererFactory Members

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _renderer;
        }
        #endregion
    }
}
