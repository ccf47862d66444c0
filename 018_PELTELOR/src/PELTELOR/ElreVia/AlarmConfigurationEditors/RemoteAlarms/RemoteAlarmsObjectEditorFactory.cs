/*
 * Describes and creates the modeless remote alarms editor view. It supplies the name, the
 * description and the small and large icons, says which object types it can edit, and returns a
 * new editor on each Create call.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
  [TypeGuid("{7030538F-C41D-48D9-820E-E1EEB3183C95}")]
  public class RemoteAlarmsObjectEditorFactory : IModelessEditorViewFactory
  {
    #region IEditorViewFactory implementation
    public string Description
    {
      get { return Strings.RemoteAlarmsEditor_Description; }
    }
    
    public Icon LargeIcon
    {
      get { return AlarmConfigurationEditors.Common.Utils.GetIcon("DistributedAlarmsLarge"); }
    }
    
    public string Name
    {
      get { return Strings.RemoteAlarmsEditor_Name; }
    }
    
    public Icon SmallIcon
    {
      get { return AlarmConfigurationEditors.Common.Utils.GetIcon("DistributedAlarmsSmall"); }
    }
    
    public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
    {
      // Accepts any type that implements IRemoteAlarmsObject and ignores the embedded object
      // types.
      return typeof(IRemoteAlarmsObject).IsAssignableFrom(objectType);
    }
    
    public IEditorView Create()
    {
      return new RemoteAlarmsObjectEditor();
    }
    #endregion
  }
}
