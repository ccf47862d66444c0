/*
 * Describes a navigator over a project's visualizations, folders and namespaces. SetContent points
 * it at a project handle and object guid with a filter callback. Callers then read the focused,
 * selected or all nodes, and listen for selection changes and double clicks. Nodes form a tree
 * through Parent and Children. Object nodes add a project handle and guid, and namespace nodes add
 * a namespace string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
    public interface IVisuNavigator
    {
        void SetContent(int projectHandleCtx, Guid objectGuidCtx, VisuNavigatorFilterCallback optFilterCallback);
        /// <summary>
        /// Same as the three-argument form, with bInitModel as an extra switch.
        /// </summary>
        void SetContent(int projectHandleCtx, Guid objectGuidCtx, VisuNavigatorFilterCallback optFilterCallback, bool bInitModel);

        int ProjectHandle { get; }
        Guid ObjectGuid { get; }
        Guid ApplicationGuid { get; }
        VisuNavigatorFilterCallback FilterCallback { get; }
        Control Control { get; }
        bool MultiSelect { get; set; }
        bool Focus();
        void ExpandAll();
        void CollapseAll();

        Guid PersistenceGuid { get; set; }

        IVisuNavigatorNode FocusedNode { get; }
        IEnumerable<IVisuNavigatorNode> SelectedNodes { get; }
        IEnumerable<IVisuNavigatorNode> AllNodes { get; }
        event EventHandler SelectionChanged;
        event EventHandler DoubleClick;
    }

    public interface IVisuNavigatorNode
    {
        IVisuNavigatorNode Parent { get; }
        IEnumerable<IVisuNavigatorNode> Children { get; }
    }

    public interface IVisuNavigatorObjectNode : IVisuNavigatorNode
    {
        int ProjectHandle { get; }
        Guid ObjectGuid { get; }
    }

    /// <summary>
    /// A visualization (or image pool) in the navigator.
    /// </summary>
    public interface IVisuNavigatorVisuNode : IVisuNavigatorObjectNode
    {
    }

    /// <summary>
    /// A folder of the project in the navigator.
    /// </summary>
    public interface IVisuNavigatorFolderNode : IVisuNavigatorObjectNode
    {
    }

    public interface IVisuNavigatorNamespaceNode : IVisuNavigatorNode
    {
        string Namespace { get; }
    }

    /// <summary>
    /// The filter is a bool predicate that receives both the navigator and the node being tested.
    /// </summary>
    public delegate bool VisuNavigatorFilterCallback(IVisuNavigator navigator, IVisuNavigatorNode node);
}
