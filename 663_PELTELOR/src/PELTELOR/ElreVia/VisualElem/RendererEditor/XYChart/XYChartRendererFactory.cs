/*
 * Hands out one XYChartRenderer for every property-view request, so the chart icon is loaded only
 * once and all cells share it.
 */
using System;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.XYChart
{
    internal sealed class XYChartRendererFactory : IPropertyViewRendererFactory
    {
        #region Fields
        XYChartRenderer _renderer;
        #endregion

        #region Constructor
        internal XYChartRendererFactory()
        {
            // Built eagerly here, so the icon resource is loaded when the factory is created.
            _renderer = new XYChartRenderer();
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
