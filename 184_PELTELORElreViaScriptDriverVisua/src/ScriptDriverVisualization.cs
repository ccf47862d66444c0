/*
 * Plugs visualization support into the script engine in two ways. When the driver loads,
 * ScriptDriverVisualization publishes the signing and repository helpers and several enumeration
 * types as named script objects. VisualObjectObjectExtender attaches visual wrappers to script
 * objects and script projects, choosing the wrapper from the object's metadata type.
 */
namespace PELTELOR.ElreVia.ScriptDriverVisualization
{
  using System;
  using System.Collections.Generic;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.ScriptEngine;
  using PELTELOR.ElreVia.VisualObject;
  using VisualObject;

  /// <summary>
  /// Script Driver support for the visual element repository, visual element signing and the visualization enumerations
  /// </summary>
  [TypeGuid("{3822614D-76F7-402E-9A6F-F07DC5D40561}")]
  public class ScriptDriverVisualization : IScriptDriver
  {
#pragma warning disable 1591
    public void OnDriverLoad(IScriptExecutor executor)
    {
      // Html5Control is only prepared, not published under a name; scripts get instances of it
      // from the repository helper.
      executor.Engine.PrepareType(typeof(Html5Control));
      executor.ProvideObjectForScript("visuelemsigning", new VisualElementSigning());
      executor.ProvideObjectForScript("visuelemrepository", new VisualElementRepository());
      // Each enumeration is published under its own name as the value that PrepareType returns.
      executor.ProvideObjectForScript("VisualElementType", executor.Engine.PrepareType(typeof(VisualElementType)));
      executor.ProvideObjectForScript("InputActionEventType", executor.Engine.PrepareType(typeof(InputActionEventType)));
      executor.ProvideObjectForScript("ChangeShownVisualizationType", executor.Engine.PrepareType(typeof(ChangeShownVisualizationType)));
      executor.ProvideObjectForScript("SwitchFrameVisualizationGloballyType", executor.Engine.PrepareType(typeof(SwitchFrameVisualizationGloballyType)));
    }
#pragma warning restore 1591
  }

  /// <summary>
  /// Implementation of IObjectExtender which can return IScriptVisualObjects for
  /// all objects which implement IVisualObject and a visual object container for application objects and projects.
  /// </summary>
  [TypeGuid("{6C003FF8-F9AD-481F-A6F0-0405DD57AC06}")]
  public class VisualObjectObjectExtender : IObjectExtender
  {
#pragma warning disable 1591
    public IEnumerable<Type> ExtendableTypes
    {
      get
      {
        yield return typeof(ScriptEngine.BasicFunctionality.IScriptObject);
        yield return typeof(ScriptEngine.BasicFunctionality.IScriptProject);
      }
    }
#pragma warning restore 1591

#pragma warning disable 1591
    /// <summary>
    /// An iterator: nothing runs, not even the object manager lookup, until the result is
    /// enumerated. A base object that is both a script object and a script project yields two
    /// extensions.
    /// </summary>
    public IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T>
    {
      ScriptEngine.BasicFunctionality.IScriptObject scriptObject = extendedObject.BaseObject as ScriptEngine.BasicFunctionality.IScriptObject;
      if (scriptObject != null)
      {
        Core.Objects.IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(scriptObject.handle, scriptObject.guid);
        // The checks run in this order, so a type that is both a visual object and an application
        // object gets ScriptVisualObject. Any other script object gets the shared
        // NoVisualObject.Singleton rather than no extension.
        if (typeof(IVisualObject).IsAssignableFrom(meta.ObjectType))
          yield return new ScriptVisualObject(scriptObject);
        else if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(meta.ObjectType))
          yield return new ScriptVisualObjectContainer(scriptObject);
        else
          yield return NoVisualObject.Singleton;
      }
      ScriptEngine.BasicFunctionality.IScriptProject scriptProject = extendedObject.BaseObject as ScriptEngine.BasicFunctionality.IScriptProject;
      if (scriptProject != null)
      {
        yield return new ScriptVisualObjectContainer(scriptProject);
      }
    }

#pragma warning restore 1591
  }
}
