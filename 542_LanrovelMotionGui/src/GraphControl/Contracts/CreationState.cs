#region Using Directives



#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The possible states of creating graphical object
    /// </summary>
    public enum CreationState
    {
        /// <summary>
        /// In this state User Has to Press Mouse Down key to Create Object.
        /// </summary>
        SelectToCreate,
        /// <summary>
        /// In this state User Has to Drag to Create Object.
        /// </summary>
        Creating,
        /// <summary>
        /// In this state User Has Already Created
        /// required type of object
        /// </summary>
        Created,

        // The names the graph views (548) use for a finished creation.
        End = Created,
        Completed = Created,
        PostCreate = Created,

        // Before the creation starts (the tappet view).
        PreCreate = SelectToCreate
    }
}
