using System;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.ApplicationObject;
using System.Windows.Forms;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.DeviceRepository;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
    /// <summary>
    /// Builds one editor up front and hands out that same instance for every GUID, so all edits
    /// through this factory share its configuration.
    /// </summary>
    internal sealed class MultiSelectionDialogEditorFactory : IPropertyViewEditorFactory
    {
        private MultiSelectionDialogEditor _editor;

        /// <summary>
        /// c'tor
        /// Creates a MultiSelectionDialogEditorFactory
        /// </summary>
        /// <param name="typeForDialog">Type of object to be shown in the dialog</param>
        /// <param name="icon">Icon of the type to be shown as dialog icon</param>
        /// <param name="stTypeName">Typename of the type to be shown as dialog title</param>
        /// <param name="iProjectHandle">The current project handle</param>
        /// <param name="owningObjectGuid">The GUID of the owning object</param>
        /// <param name="genericVisualElem">The current visual element object</param>
        /// <param name="stAdditionalParameters">array of additional descriptions</param>
        /// <param name="bOptionalDataSource">flag to indicate if the editor should search for a datasource, too</param>
        /// <param name="stRequiredFeatureInDatasource">string to identify a required feature in the datasource, if this is null, no datasoruce is required</param>
        internal MultiSelectionDialogEditorFactory(Type typeForDialog, System.Drawing.Icon icon, string stTypeName, int iProjectHandle,
            Guid owningObjectGuid,
            GenericVisualElem genericVisualElem,
            string[] stAdditionalParameters,
            bool bOptionalDataSource,
            string stRequiredFeatureInDatasource)
        {
            this._editor = new MultiSelectionDialogEditor(typeForDialog, icon, stTypeName, iProjectHandle, owningObjectGuid, genericVisualElem, stAdditionalParameters, bOptionalDataSource, stRequiredFeatureInDatasource);
        }

        #region IPropertyViewEditorFactory Members
        /// <summary>
        /// The guid argument is ignored.
        /// </summary>
        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return this._editor;
        }
        #endregion

    }
}
