namespace PELTELOR.ElreVia.TextList
{
  using System;

  /// <summary>
  /// Implementation of TextListEventWatcher singleton.
  /// Monitor events relevant for TextLists like object adding.
  /// </summary>
  [global::PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{0985F83E-B2F4-4481-8719-F8538861C82B}")]
  [PELTELOR.ElreVia.Core.Components.SystemInterface("PELTELOR.ElreVia.TextList.TextListEventWatcher")]
  public class TextListEventWatcher : PELTELOR.ElreVia.Core.Components.ISystemInstanceRequiresInitialization
  {
    private static TextListEventWatcher s_instance = null;

    #region ISystemInstanceRequiresInitialization Members

    /// <summary>
    /// Only one watcher may exist. A second construction throws InvalidOperationException, and
    /// s_instance is never cleared, so the first instance stays for the process lifetime.
    /// </summary>
    public TextListEventWatcher()
    {
      if (s_instance != null)
        throw new InvalidOperationException("There must be only one instance of TextListEventWatcher");
      
      s_instance = this;
    }

    /// <summary>
    /// Subscribes only once every system instance is available, so the object manager can be
    /// reached through APEnvironment.
    /// </summary>
    public void OnAllSystemInstancesAvailable()
    {
      PELTELOR.ElreVia.Core.Objects.IObjectManager objMgr = (PELTELOR.ElreVia.Core.Objects.IObjectManager)APEnvironment.ObjectMgr;
      objMgr.ObjectAdding += new PELTELOR.ElreVia.Core.Objects.ObjectAddingEventHandler(ObjectMgr_ObjectAdding);
    }

    #endregion

    private void ObjectMgr_ObjectAdding(object sender, PELTELOR.ElreVia.Core.Objects.ObjectAddingEventArgs e)
    {
      // Objects that are not text lists pass through untouched.
      TextListObject textListObj = e.Object as TextListObject;
      // Check if a textlist object has been added by paste or undo
      if (textListObj != null)
      {
        PELTELOR.ElreVia.Core.Objects.ObjectAddingEventArgs2 e2 = e as PELTELOR.ElreVia.Core.Objects.ObjectAddingEventArgs2;
        // GUIDs are renewed when the event has no extended arguments or names a pasted object.
        // Only a non-null e2 with a null PastedObject keeps the existing GUIDs.
        if (e2 == null || e2.PastedObject != null /*the new instance is created while Undo*/)
        {
          textListObj.UpdateGuids(); // the GUIDs must be recreated, cause the textlist should be independand from other textlists
        }
      }
    }
  }
}
