using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Class which wraps visualization object
    /// </summary>
    /// <remarks>
    /// Initalize the visualization object using Initialize(int iVisuContainingProjectHandle, Guid gdVisualObject, Guid gdVisuSearchApplication) method.
    /// <para>
    /// The visu object container asks for visu size if needed.
    /// </para>
    /// </remarks>
    [ReleasedInterface]
    public interface IVisualObjectWrapper
    {
        /// <summary>
        /// Initializes the visu object wrapper.
        /// </summary>
        /// <param name="iVisuContainingProjectHandle">projecthandle of project, which contains visu container instance.</param>
        /// <param name="gdVisualObject">guid of visualization object</param>
        /// <param name="gdVisuSearchApplication">guid of visu search application</param>
        void Initialize(int iVisuContainingProjectHandle, Guid gdVisualObject, Guid gdVisuSearchApplication);

        /// <summary>
        /// Gets the IVisualObject of the wrapper container.
        /// </summary>
        /// <value>the IVisualObject of the wrapper container.</value>
        IVisualObject VisualObject { get; }

        /// <summary>
        /// Gets the number of elements of visualization object
        /// </summary>
        /// <param name="visualObjectSearchAlgorithms2">algorithms to locate other external visualization objects on (may be null)</param>
        /// <returns>number of elements of visualization object</returns>
        int GetElementCount(IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2);
    }

    /// <exclude/>
    /// <summary>
    /// Class which wraps visualization object
    /// </summary>
    [ReleasedInterface]
    public interface IVisualObjectWrapper2 : IVisualObjectWrapper
    {
        /// <summary>
        /// Gets the number of elements of visualization object
        /// </summary>
        /// <param name="visualObjectSearchAlgorithms2">algorithms to locate other external visualization objects on (may be null)</param>
        /// <param name="elementCountCache">cache to retrieve element counts in the current visualization and all visualizations below as a dictionary</param>
        /// <returns>number of elements of visualization object</returns>
        int GetElementCount(IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2, IElementCountCache elementCountCache);
    }

}
