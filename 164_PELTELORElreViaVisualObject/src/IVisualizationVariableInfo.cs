using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Represents a variable usage in the visualization
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationVariableInfo
    {
        /// <summary>
        /// Visualization, visualization manager, frame or input element i.e. the element which uses the variable   
        /// </summary>
        string VisualizationPath { get; }
        /// <summary>
        /// Path to the visualization manager
        /// </summary>
        string VisualizationQualifiedPath { get; }
        /// <summary>
        /// Name of the used variable
        /// </summary>
        string VariableName { get; }
        /// <summary>
        /// Some visualization elements add some instance name e.g. frames, visualization manager.
        /// This name can be used to evaluate only used variables.
        /// </summary>
        string InstanceName { get; }
        /// <summary>
        /// The tags indicates if the variable is used to animate a property.
        /// </summary>
        Int32 Tags { get; set; }
        /// <summary>
        /// Id of the element, which contains the variable
        /// </summary>
        Int32 ElementId { get; }
        /// <summary>
        /// A list with indexes of the embPou of the visualization manager stack
        /// </summary>
        Int32[] IdxStack { get; }
        /// <summary>
        /// Provides the property tags of this visualization tree node (not including the child nodes)
        /// </summary>
        /// <returns>A binary combination of the property tags</returns>
        Int32 GetTags();

        /// <summary>
        /// Provides the property tags of this visualization tree node (including the child nodes)
        /// </summary>
        /// <returns>A binary combination of the property tags</returns>
        Int32 GetAllTags();

        /// <summary>
        /// Link to the parent of that tree node
        /// </summary>
        IVisualizationVariableInfo Parent { get; }
        /// <summary>
        /// Childnodes (Sub-elements, Property-Objects) of that tree node
        /// </summary>
        IEnumerable<IVisualizationVariableInfo> Children { get; }
        /// <summary>
        /// Stub of the element the tree node is generated from
        /// </summary>
        IMetaObjectStub VisualizationMetaObjectStub { get; }
        /// <summary>
        /// This tree node will not be displayed. This option is available for special 
        /// behavior in the ElreVia beside static ranges
        /// </summary>
        bool HideNode { get; }
        /// <summary>
        /// Provides the type of the tree node: Variable, Visualization, VisualizationManager or Frame
        /// </summary>
        VisualizationVariableInfoType VariableType
        { get; }
    }
}
