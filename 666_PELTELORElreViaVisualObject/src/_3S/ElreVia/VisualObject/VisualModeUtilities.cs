namespace PELTELOR.ElreVia.VisualObject
{
  using System;
  using System.Diagnostics;

  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.ApplicationObject;


  /// <summary>
  /// Helper functions to switch visualization mode.
  /// </summary>
  internal static class VisualModeUtilities
  {
    #region Public Behavior
    /// <summary>
    /// Returns the integrated mode status of the according application.
    /// </summary>
    /// <param name="mo">Meta object of the visualization client, visualization, visualization manager or application.</param>
    /// <returns>True, if the according application uses an internal visualization.</returns>
    public static bool IsVisualizationUsedInInternalMode(IMetaObject mo)
    {
      if (mo == null)
      {
        throw new ArgumentNullException("mo");
      }

      // The stub overload below makes the same choice using ObjectType. This one needs the loaded
      // object.
      bool bSubObject = (mo.Object is IVisualObject)
                        || (mo.Object is IVisualManagerObject);

      // Visualization clients and all other object types give false here, even though the summary
      // lists clients.
      if (!bSubObject && !(mo.Object is IApplicationObject))
      {
        return false;
      }

      // Visualizations and managers sit directly below their application, so the parent guid is
      // the application.
      Guid gdApplication = bSubObject ? mo.ParentObjectGuid : mo.ObjectGuid;

      // An object with no parent has no application, so it cannot use integrated mode.
      if (gdApplication == Guid.Empty)
      {
        return false;
      }

      return IsChildVisualizationUsedInInternalMode(mo.ProjectHandle, gdApplication, VisualizationModeIgnoreItems.Nothing);
    }

    /// <summary>
    /// Returns the integrated mode status of the according application.
    /// </summary>
    /// <param name="mos">Meta object stub of the visualization client, visualization, visualization manager or application.</param>
    /// <returns>True, if the according application uses an internal visualization.</returns>
    public static bool IsVisualizationUsedInInternalMode(IMetaObjectStub mos)
    {
      return IsVisualizationUsedInInternalMode(mos, null);
    }

    /// <summary>
    /// Returns the integrated mode status of the according application.
    /// </summary>
    /// <param name="mos">Meta object stub of the visualization client, visualization, visualization manager or application.</param>
    /// <param name="ignoreItems">An object which contains objects to ignore during the test.</param>
    /// <returns>True, if the according application uses an internal visualization.</returns>
    public static bool IsVisualizationUsedInInternalMode(IMetaObjectStub mos, VisualizationModeIgnoreItems ignoreItems)
    {
      if (mos == null)
      {
        throw new ArgumentNullException("mos");
      }

      bool bSubObject = typeof(IVisualObject).IsAssignableFrom(mos.ObjectType) || typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType);

      if (!bSubObject && !typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
      {
        return false;
      }
      Guid gdApplication = bSubObject ? mos.ParentObjectGuid : mos.ObjectGuid;

      if (gdApplication == Guid.Empty)
      {
        return false;
      }

      // A null ignoreItems is allowed here and treated as ignoring nothing.
      if (ignoreItems == null)
      {
        ignoreItems = VisualizationModeIgnoreItems.Nothing;
      }

      return IsChildVisualizationUsedInInternalMode(mos.ProjectHandle, gdApplication, ignoreItems);
    }

    /// <summary>
    /// Checks if the integrated visualization should be used or not.
    /// </summary>
    /// <param name="nProjectHandle">The handle to the project.</param>
    /// <param name="gdApplication">The guid of the application.</param>
    /// <param name="ignoreItems">An object which contains objects to ignore during the test.</param>
    /// <returns>True, if the visualization should be used internally, else false.</returns>
    public static bool IsChildVisualizationUsedInInternalMode(int nProjectHandle, Guid gdApplication, VisualizationModeIgnoreItems ignoreItems)
    {
      Debug.Assert(ignoreItems != null);

      IMetaObjectStub mosVM = Utilities.FindAccordingVisualManagerStub(nProjectHandle, gdApplication);
      // With no visualization manager the result is false, so integrated mode needs a manager.
      if (mosVM == null)
      {
        return false;
      }

      // Starts as true: a manager with no counted clients, or only HMI clients, leads to
      // integrated mode.
      bool bVisClientHasTargetVisu = true;

      foreach (Guid gdChild in mosVM.SubObjectGuids)
      {
        IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdChild);
        if (typeof(IVisualizationClientObject).IsAssignableFrom(mosChild.ObjectType))
        {
          // Is a visualization client
          if (ignoreItems.MetaObjectStubToIgnore != null && ignoreItems.MetaObjectStubToIgnore.ObjectGuid == mosChild.ObjectGuid)
          {
            // Client object isn't visited for visualization mode determination
            continue;
          }

          if (Utilities.IsExcludedFromBuild(mosChild))
          {
            // Object isn't visited for visualization mode determination
            continue;
          }

          // One target, web or remote target client is enough to rule out integrated mode.
          if (typeof(ITargetVisualizationObject).IsAssignableFrom(mosChild.ObjectType)
              || typeof(IWebVisualizationObject).IsAssignableFrom(mosChild.ObjectType)
              || typeof(RemoteTargetVisualizationClientObject).IsAssignableFrom(mosChild.ObjectType)
             )
          {
            bVisClientHasTargetVisu = false;
            break;
          }
        }
      }

      return bVisClientHasTargetVisu;
    }

    /// <summary>
    /// Determines which possible displays (target, web) are needed
    /// for the visualization client described by the object guid of the application, this depends on the 
    /// VisuClients below the application. A HMIVisu doesn't effect the displays.
    /// </summary>
    /// <param name="mos">The meta object stub describing a visualization client below the application.</param>
    /// <returns>Bit flags describing the required displays</returns>
    internal static EDisplayVariant GetDisplayVariants(IMetaObjectStub mos)
    {
      // Stays None for null input or for objects that are neither a visualization, a manager nor
      // an application.
      EDisplayVariant displayVariant = EDisplayVariant.None;

      if (mos != null)
      {
        Guid gdApplication = Guid.Empty;

        bool bSubObject = typeof(IVisualObject).IsAssignableFrom(mos.ObjectType)
                          || typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType);

        if (bSubObject)
        {
          gdApplication = mos.ParentObjectGuid;
        }
        else if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
        {
          gdApplication = mos.ObjectGuid;
        }

        if (Guid.Empty != gdApplication)
        {
          displayVariant = GetDisplayVariants(mos.ProjectHandle, gdApplication);
        }
      }

      return displayVariant;
    }

    /// <summary>
    /// Determines which possible displays (target, web) are needed
    /// for the visualization client described by the object guid of the application, this depends on the 
    /// VisuClients below the application. A HMIVisu doesn't effect the displays.
    /// </summary>
    /// <param name="nProjectHandle">Project handle</param>
    /// <param name="gdApplication">The object guid of the application</param>
    /// <returns>Bit flags describing the required displays</returns>
    internal static EDisplayVariant GetDisplayVariants(int nProjectHandle, Guid gdApplication)
    {
      EDisplayVariant displayVariant = EDisplayVariant.None;

      IMetaObjectStub mosVM = Utilities.FindAccordingVisualManagerStub(nProjectHandle, gdApplication);
      if (mosVM != null)
      {
        // Excluded clients are not counted. The flags add up, so a target client plus a web client
        // give Target | Web.
        foreach (Guid gdChild in mosVM.SubObjectGuids)
        {
          IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdChild);
          if (typeof(IVisualizationClientObject).IsAssignableFrom(mosChild.ObjectType))
          {
            // Is a visualization client
            if (Utilities.IsExcludedFromBuild(mosChild))
            {
              // Object isn't visited for visualization mode determination
              continue;
            }

            if (typeof(ITargetVisualizationObject).IsAssignableFrom(mosChild.ObjectType) || typeof(RemoteTargetVisualizationClientObject).IsAssignableFrom(mosChild.ObjectType))
            {
              displayVariant |= EDisplayVariant.Target;
            }
            else if (typeof(IWebVisualizationObject).IsAssignableFrom(mosChild.ObjectType))
            {
              displayVariant |= EDisplayVariant.Web;
            }
            else if (typeof(IHMIVisualizationObject).IsAssignableFrom(mosChild.ObjectType))
            {
              displayVariant |= EDisplayVariant.HMI;
            }
          }
        }

        // The integrated (local) variant is reported only when no client flag was set and integrated mode applies, so it is
        // never combined with Target, Web or HMI.
        if (displayVariant == EDisplayVariant.None && IsChildVisualizationUsedInInternalMode(nProjectHandle, gdApplication, VisualizationModeIgnoreItems.Nothing))
        {
          displayVariant |= EDisplayVariant.IntegratedVisualization;
        }
      }

      return displayVariant;
    }
    #endregion
  }
}
