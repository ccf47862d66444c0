/*
 * Provides the comparison viewer for data source objects. It accepts a data source type only when
 * no embedded objects come with it, and creates a generic diff viewer driven by a
 * DataSourceDiffContentProvider for the left and right objects.
 */
using System;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    [TypeGuid("{75E86123-767D-43FE-983C-71400137A83E}")]
    public class DataSourceEditorDiffViewFactory : IEmbeddedDiffViewerFactory
    {
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // A simple data source object is accepted with no other objects.
            return objectType != null
                && (typeof(IDataSourceObject).IsAssignableFrom(objectType))
                && (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
        }

        public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
        {
            IDiffGenericViewer viewer = APEnvironment.CreateGenericDiffView();
            var provider = new DataSourceDiffContentProvider(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
            // The ignore flags and labels go to the viewer unchanged; the provider itself does not
            // receive them.
            viewer.Initialize(provider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);

            return viewer;
        }
    }
}
