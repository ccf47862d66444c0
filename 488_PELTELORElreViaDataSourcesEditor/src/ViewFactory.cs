/*
 * Provides the modeless editor for data source objects, with "Datasource" as both name and
 * description and the small icon used for both icon sizes.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    /// <summary>
    /// View factory for modeless datasource editor.
    /// </summary>
    [TypeGuid("{D9431960-EAF3-487A-BC00-88C512855A1E}")]
    public class ViewFactory : IModelessEditorViewFactory
    {
        public string Name
        {
 	        get { return "Datasource"; }
        }

        public string Description
        {
 	        get { return Name; }
        }

        public Icon SmallIcon
        {
            get { return Icons.DataSourceSmall; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            // Unlike the diff viewer factory, this ignores embedded types. A null objectType gives
            // false through IsAssignableFrom.
            return typeof(IDataSourceObject).IsAssignableFrom(objectType);
        }

        public IEditorView Create()
        {
            // Each call returns a new editor instance.
            return new DataSourceEditor();
        }
    }
}
