/*
 * Holds a path component for a user-defined type: its complete path, its class name and the
 * components of its values, all fixed at construction, with no value passed to the base for its
 * second argument.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.VisuGenerated;
using APEnvironment = PELTELOR.ElreVia.VisuGenerated.APEnvironment;
using PELTELOR.ElreVia.VisuGenerated.Assignments;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
  /// <summary>
  /// Represents a ITypeNodePathComponent for user defined types.
  /// </summary>
  internal sealed class UserDefinedTypeNodePathComponent : TypeNodePathComponent, IUserDefinedTypeNodePathComponent
  {
    private string _stClassName;
    /// <summary>
    /// Values hands out this same array through array covariance, so edits made through it appear
    /// here, and storing a component that is not a TypeNodePathComponent throws
    /// ArrayTypeMismatchException.
    /// </summary>
    private TypeNodePathComponent[] _values;

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="stPath">complete path</param>
    internal UserDefinedTypeNodePathComponent(string stPath, string stClassName, TypeNodePathComponent[] values)
      : base(stPath, null)
    {
      _stClassName = stClassName;
      _values = values;
    }

    #region IUserDefinedTypeNodePathComponent Members
    public string ClassName
    {
      get 
      {
        return _stClassName;
      }
    }

    public ITypeNodePathComponent[] Values
    {
      get 
      { 
        return _values;
      }
    }
    #endregion
  }
}
