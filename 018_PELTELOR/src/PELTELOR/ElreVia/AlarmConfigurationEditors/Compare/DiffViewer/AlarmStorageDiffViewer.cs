/*
 * Provides the embedded compare view for alarm storage objects. It follows the same pattern as the
 * alarm configuration viewer but hands the raw project handles and object GUIDs straight to the
 * storage content provider. Create is meant for types that AcceptsObjectType allows: those
 * assignable to IAlarmStorageObject with a null or empty embedded-type array.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.DiffViewer
{
  [TypeGuid("{3ED40009-1496-4699-AE49-323E430749B1}")]
  public class AlarmStorageDiffViewer : IEmbeddedDiffViewerFactory
  {
    public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
    {
      return objectType != null &&
             typeof(IAlarmStorageObject).IsAssignableFrom(objectType) &&
             (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
    }

    public IEmbeddedDiffViewer Create(
      int nLeftProjectHandle, Guid leftObjectGuid,
      int nRightProjectHandle, Guid rightObjectGuid,
      bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
    {
      IDiffGenericViewer result = APEnvironment.CreateGenericDiffView();

      var provider = new AlarmStorageDiffContentProvider(
        nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
      // The provider, the three ignore flags and both side labels reach the generic view through
      // Initialize before the view is returned.
      result.Initialize(provider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);

      return result;
    }
  }
}
