/*
 * Provides one shared delegate that accepts an object as valid only when it implements
 * IComplexElementCall. GetInstance creates it on the first call and returns the same instance
 * afterwards.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
  /// <summary>
  /// Represents complex element call
  /// </summary>
  internal sealed class ComplexElementCallProcessor : IComplexElementCallProcessorDelegate
  {
    #region construction

    internal static ComplexElementCallProcessor GetInstance()
    {
      if (s_instance == null)
      {
        s_instance = new ComplexElementCallProcessor();
      }
      return s_instance;
    }

    private ComplexElementCallProcessor()
    {

    }
    #endregion

    private static ComplexElementCallProcessor s_instance;

    #region IComplexElementCallProcessorDelegate Members

    /// <summary>
    /// Only tests the type; the object passed by reference is never replaced, and null yields
    /// false.
    /// </summary>
    public bool IsValidInstance(ref object obj)
    {
      return obj is IComplexElementCall; 
    }

    #endregion
  }
}
