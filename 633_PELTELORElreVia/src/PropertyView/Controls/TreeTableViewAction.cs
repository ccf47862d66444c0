namespace PELTELOR.ElreVia.PropertyView.Controls
{
    using System;

    /// <summary>
    /// Represnts an action taken in an instance of <see cref="PELTELOR.ElreVia.PropertyView.Controls.TreeTableView"/>.
    /// </summary>
    [Serializable]
    public enum TreeTableViewAction
    {
        /// <summary>
        /// The action occured with the keyboard.
        /// </summary>
        ByKeyboard = 1,

        /// <summary>
        /// The action occured with the mouse.
        /// </summary>
        ByMouse = 2,

        /// <summary>
        /// The action collapse the node.
        /// </summary>
        Collapse = 3,

        /// <summary>
        /// The action expand the node.
        /// </summary>
        Expand = 4,

        /// <summary>
        /// The action type is unknown.
        /// </summary>
        Unknown = 0
    }
}
