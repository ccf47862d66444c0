using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.VisualizationChecking
{
  /// <summary>
  /// A reference to a visualization element.
  /// </summary>
  /// <threadsafety static="true" instance="false"/>
  internal class ElementReference : IVisualizationElementReference
  {
    /// <summary>
    /// Set once in the constructor and never reassigned.
    /// </summary>
    private IVisualElem _elem;

    /// <summary>
    /// Creates a visualization element reference object.
    /// </summary>
    /// <param name="elem">referenced element</param>
    public ElementReference(IVisualElem elem)
    {
      // The element must not be null. This is checked only in debug builds, so a release build
      // accepts and stores null.
      System.Diagnostics.Debug.Assert(elem != null, "elem != null");
      _elem = elem;
    }

    /// <summary>
    /// Gets the visualization element.
    /// </summary>
    /// <returns>Referenced visualization element</returns>
    public IVisualElem Element
    {
      get { return _elem; }
    }


  }
}
