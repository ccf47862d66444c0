using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Common interface for code generation information of sub elements in visualization objects
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationSubElementReference : IVisualizationElementReference
    {
        /// <summary>
        /// Name of the sub element instances name. The instance name can be used, 
        /// because the sub element will only be used once in a visu element.
        /// </summary>
        String SubElementInstanceName { get; }
    }
}
