/*
 * Builds one DataSourceEditor from the given icon, project handle, owning object, feature name,
 * visual element and post-processor, and hands that same instance out for every editor request.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.DataSource
{
    internal sealed class DataSourceEditorFactory : IPropertyViewEditorFactory
    {
        private DataSourceEditor _editor;

        internal DataSourceEditorFactory(Icon icon, int iProjectHandle, Guid owningObjectGuid, string stRequiredFeature, GenericVisualElem genericVisualElem, IAcceptEditPostProcessor acceptEditPostProcessor)
        {
            _editor = new DataSourceEditor(icon, iProjectHandle, owningObjectGuid, stRequiredFeature, genericVisualElem, acceptEditPostProcessor);
        }

        #region IPropertyViewControlFactory Members

        /// <summary>
        /// The guid is ignored; every cell gets the same editor instance, whose fields are all
        /// fixed at construction.
        /// </summary>
        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;
        }
        #endregion
    }
}
