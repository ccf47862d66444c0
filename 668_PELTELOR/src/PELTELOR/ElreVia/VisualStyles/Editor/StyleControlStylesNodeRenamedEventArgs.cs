namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    using System;

    /// <summary>
    /// EventArgs giving information about the rename of a <see cref="StyleControlStylesNode"/> for the <see cref="VisualizationStyle.StyleEntryRenamed"/> 
    /// event of the <see cref="VisualizationStyle"/> having raised the event and the changes it includes.
    /// The <see cref="StyleControlStylesNode"/> and the new name are stored so that afterwards the editor can check the old and new tokens and prevent a losing of comment on a rename
    /// </summary>
    internal class StyleControlStylesNodeRenamedEventArgs : EventArgs
    {
        /// <summary>
        /// Node, new name and token index are captured at raise time so handlers see the rename
        /// exactly as it happened.
        /// </summary>
        private StyleControlStylesNode _node;
        private String _stNewName;
        /// <summary>
        /// Index of the token within the style control path, so the old and new tokens can be
        /// compared after the rename.
        /// </summary>
        private int _tokenIndex;

        /// <summary>
        /// Initializes a new instance of the StyleControlStylesNodeRenamedEventArgs class
        /// </summary>
        /// <param name="node">The <see cref="StyleControlStylesNode"/> that recieves the new name.</param>
        /// <param name="stNewName">The new name the <see cref="StyleControlStylesNode"/> recieves.</param>
        /// <param name="iTokenIndex">The token index of the style control path in which this node was renamed.</param>
        internal StyleControlStylesNodeRenamedEventArgs(StyleControlStylesNode node, String stNewName, int iTokenIndex)
        {
            _node = node;
            _stNewName = stNewName;
            _tokenIndex = iTokenIndex;
        }

#region Properties

        /// <summary>
        /// The <see cref="StyleControlStylesNode"/> that recieves the new name.
        /// </summary>
        /// <returns>The <see cref="StyleControlStylesNode"/> that recieves the new name.</returns>
        internal StyleControlStylesNode Node
        {
            get { return _node; }
        }

        /// <summary>
        /// The new name the <see cref="StyleControlStylesNode"/> recieves.
        /// </summary>
        /// <returns>The new name the <see cref="StyleControlStylesNode"/> recieves.</returns>
        internal String NewName
        {
            get { return _stNewName; }
        }

        /// <summary>
        /// The token index of the style control path in which this node was renamed.
        /// </summary>
        internal int TokenIndex
        {
            get { return _tokenIndex; }
        }

#endregion
    }
}
