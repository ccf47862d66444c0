using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.Table;

namespace PELTELOR.ElreVia.VisualElem.Table.ComplexPropertyChangeListener
{
    /// <summary>
    /// Listens to the use template complex property.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{A509E76F-1070-4059-9409-F92636A540D9}")]
    internal sealed class UseTemplateComplexPropertyChangeListener
        : IComplexPropertyChangeListener
    {
        #region IComplexPropertyChangeListener Member

        /// <summary>
        /// Handles the case when the complex property
        /// was changed by the GUI framework. It is then some kind of notification from the
        /// GUI framework to update the property node tree.
        /// </summary>
        /// <param name="visualElemMemberProvider">The visual element member provider we want to edit.</param>
        /// <param name="guidOwningObject">The object id that is used to extract context information and 
        /// to provide additional functionality. E.g. used to determine wheter to use a symbolic variable acccess 
        /// or a direct variable access.</param>
        /// <param name="propertyViewNode">The property view node that was changed.</param>
        /// <param name="typeNode">The model node that specifies the properties.</param>
        /// <param name="lTypeNodeId">The unique type node id of the model node.</param>
        /// <param name="typeNodeTree">The model type node that is currently within the
        /// graph. This is passed as an intermediate result.</param>
        /// <param name="currentValue">The new value the member.</param>
        /// <returns>Returns true if a new type node were created or removed.</returns>
        public bool PropertyChanged(
            IVisualElemMemberProvider visualElemMemberProvider,
            System.Guid guidOwningObject,
            IPropertyViewNode propertyViewNode,
            ITypeNode typeNode,
            long lTypeNodeId,
            ITypeNodeTree typeNodeTree,
            ref object currentValue)
        {
            // Handles a change to the template option by showing or hiding the template part of
            // the tree below the root node of the changed node.
            bool bNewChildren = false;

            // Find the root node of the changed type node.
            object symbolicAreaTreeNode = visualElemMemberProvider.GetVisualElemMember(
                    Utilities.FindRoot(typeNode).CRCIdNumber,
                    string.Empty,
                    false,
                    null).Value;

            // A value that is not a bool is ignored, and the method then reports that no children
            // changed.
            if (null != currentValue && currentValue is bool)
            {
                // New value was bool.
                TreeBuilder.Instance.SetTemplateVisible(typeNode, (ITypeNode)symbolicAreaTreeNode, (bool)currentValue);
                // True is returned whenever the visibility was set, so the property view rebuilds
                // its child nodes.
                bNewChildren = true;
            }

            return bNewChildren;
        }


        /// <summary>
        /// This does nothing because the action is performed outside the complex text edit.
        /// </summary>
        /// <param name="nPositionOffset">Not used within this implementation.</param>
        /// <param name="nLength">Not used within this implementation.</param>
        /// <param name="stReplacement">Not used within this implementation.</param>
        /// <param name="visualElemMemberProvider">Not used within this implementation.</param>
        /// <param name="guidOwningObject">Not used within this implementation.</param>
        /// <param name="typeNode">Not used within this implementation.</param>
        /// <param name="lTypeNodeId">Not used within this implementation.</param>
        /// <param name="typeNodeTree">Not used within this implementation.</param>
        public void Replace(
            int nPositionOffset,
            int nLength,
            string stReplacement,
            IVisualElemMemberProvider visualElemMemberProvider,
            System.Guid guidOwningObject,
            ITypeNode typeNode,
            long lTypeNodeId,
            ITypeNodeTree typeNodeTree)
        {
            // Template edits happen through PropertyChanged only. The text replace callback
            // deliberately does nothing.
            return;
        }

        #endregion
    }
}
