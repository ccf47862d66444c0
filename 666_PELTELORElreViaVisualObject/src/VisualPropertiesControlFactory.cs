using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Views;

namespace PELTELOR.ElreVia.VisualObject
{
  /// <summary>
  /// Factory for Visual properties control
  /// </summary>
  [TypeGuid("{358504D1-1E17-43E5-8E66-7E7719E67C39}")]
  public class VisualPropertiesControlFactory : IPropertiesEditorViewFactory
  {
    #region IPropertiesEditorViewFactory Members

    /// <summary>
    /// Creates a Visual properties control
    /// </summary>
    /// <param name="mos">specifies the corresponding Visual object (never null)</param>
    /// <returns>the created Visual properties control</returns>
    public IPropertiesEditorView Create(IMetaObjectStub mos)
    {
      // The stub is not used; every supported object gets a fresh control with no per-object
      // state.
      return new VisualPropertiesControl();
    }

    /// <summary>
    ///  Determine whether the factory supports the given object type.
    /// </summary>
    /// <param name="objectType">the given object type</param>
    /// <param name="embeddedObjectTypes">not used</param>
    /// <returns> true, if objectType is or inherits from type "Visu" </returns>
    public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
    {
      // A null type is rejected here rather than throwing from IsAssignableFrom.
      return objectType != null 
        && typeof(IVisualObject).IsAssignableFrom(objectType);
    }

    #endregion
    
    #region IEditorViewFactory Members

    /// <summary>
    /// The large image for this Visual properties control factory.
    /// </summary>
    public Icon LargeIcon
    {
      get
      {
        // The resource name must match the embedded icon's full manifest name, namespace and
        // folder included.
        return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualObject.Resources.VisualLarge.ico");
      }
    }

    /// <summary>
    /// The description for this Visual properties control factory.
    /// </summary>
    public string Description
    {
      get
      {
        // Looked up by key in the Strings resource, so a renamed key yields no description.
        return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualPropertiesControlFactory_Description");
      }
    }

    /// <summary>
    /// The name of the Visual properties control factory.
    /// </summary>
    public string Name
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualPropertiesControlFactory_Name");
      }
    }

    /// <summary>
    /// The small image for this Visual properties control factory.
    /// </summary>
    public Icon SmallIcon
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualObject.Resources.VisualSmall.ico");
      }
    }
    #endregion
  }
}
