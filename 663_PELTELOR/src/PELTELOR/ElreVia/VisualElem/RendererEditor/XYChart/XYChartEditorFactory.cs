/*
 * Hands out one XYChartTreeTableViewEditor, bound to the project handle and owning object given to
 * the constructor, for every property-view request whatever the guid.
 */
using System;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.XYChart
{
    internal sealed class XYChartEditorFactory : IPropertyViewEditorFactory
    {
        #region Fields
        XYChartTreeTableViewEditor _editor;
        #endregion

        #region Constructor
        public XYChartEditorFactory(int nProjectHandle, Guid owningObjectGuid)
        {
            // Every node that asks this factory is edited by this same editor instance.
            _editor = new XYChartTreeTableViewEditor(nProjectHandle, owningObjectGuid);
        }
        #endregion

        #region IPropertyViewEditorFactory Members

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;
        }

        #endregion
    }
}
