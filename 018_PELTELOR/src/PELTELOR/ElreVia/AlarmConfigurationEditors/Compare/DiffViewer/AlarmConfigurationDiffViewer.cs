/*
 * Supplies the embedded compare view for alarm configuration objects. AcceptsObjectType decides
 * whether a type qualifies, and Create builds a generic diff view. That view's content provider
 * reaches the left and right objects through the object manager. Each side is known only by a
 * project handle and an object GUID, wrapped in a small provider.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.DiffViewer
{
  [TypeGuid("{56F9D99C-901A-43CE-86E4-698E8C29767C}")]
  public class AlarmConfigurationDiffViewer : IEmbeddedDiffViewerFactory
  {
    public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
    {
      // Only plain objects qualify: the type must be assignable to IAlarmConfigurationObject3 and
      // must have no embedded object types, where a null array counts the same as an empty one.
      return null != objectType
        && typeof(IAlarmConfigurationObject3).IsAssignableFrom(objectType)
        && (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
    }

    public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid,
      bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
    {
      IDiffGenericViewer result = APEnvironment.CreateGenericDiffView();

      var provider = new AlarmConfigurationDiffContentProvider(
        new ObjectMgrObjectProvider(nLeftProjectHandle, leftObjectGuid),
        new ObjectMgrObjectProvider(nRightProjectHandle, rightObjectGuid)
        );
      result.Initialize(provider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);

      return result;
    }

    /// <summary>
    /// Keeps only the handle and GUID and asks the object manager again on every call, so nothing
    /// is cached between reads or between a read and a modify.
    /// </summary>
    private class ObjectMgrObjectProvider : IObjectProvider
    {
      private readonly int _projectHandle;
      private readonly Guid _objectGuid;

      internal ObjectMgrObjectProvider(int projectHandle, Guid objectGuid)
      {
        this._projectHandle = projectHandle;
        this._objectGuid = objectGuid;
      }

      public IObject GetToRead()
      {
        return APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, _objectGuid).Object;
      }

      public IObject GetToModify()
      {
        return APEnvironment.ObjectMgr.GetObjectToModify(_projectHandle, _objectGuid).Object;
      }
    }
  }
}
