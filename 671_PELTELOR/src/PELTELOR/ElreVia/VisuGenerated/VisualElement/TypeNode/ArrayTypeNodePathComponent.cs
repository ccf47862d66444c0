/*
 * Holds an array path component: the complete path, the base class name of its elements, the array
 * size and one set of value components per entry, all fixed at construction. No value is passed to
 * the base for its second argument.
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
  /// Represents a ITypeNodePathComponent for arrays.
  /// </summary>
  internal sealed class ArrayTypeNodePathComponent : TypeNodePathComponent, IArrayTypeNodePathComponent
  {
    private string _stBaseClassName;
    private int _iArraySize;
    /// <summary>
    /// Values returns this same jagged array through array covariance, so changes made through it
    /// show up here, and storing a component that is not a TypeNodePathComponent into it throws
    /// ArrayTypeMismatchException.
    /// </summary>
    private TypeNodePathComponent[][] _values;

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="stPath">complete path</param>
    internal ArrayTypeNodePathComponent(string stPath, string stBaseClassName, int iArraySize, TypeNodePathComponent[][] values)
      : base(stPath, null)
    {
      _stBaseClassName = stBaseClassName;
      _iArraySize = iArraySize;
      _values = values;
    }

    #region IArrayTypeNodePathComponent
    public string BaseClassName
    {
      get 
      {
        return _stBaseClassName;
      }
    }

    public int Size
    {
      get
      {
        return _iArraySize;
      }
    }

    public ITypeNodePathComponent[][] Values
    {
      get 
      { 
        return _values;
      }
    }
    #endregion
  }
}
