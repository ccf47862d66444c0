using System;
using System.Windows.Forms;
using Lanrovel.Engineering.Action.Contracts.Model;

namespace Lanrovel.Engineering.Action.Contracts.Services
{
    /// <summary>
    /// ActionManager is part of host services which keeps track of the user interface actions.
    /// </summary>
    [Service]
    public interface IActionManager : IActionFactory
    {
        /// <summary>
        /// The currently defined execution level of action manager.
        /// </summary>
        ActionManagerExecutionLevel ExecutionLevel { get; set; }

        /// <summary>
        /// Indicates when the <see cref="ExecutionLevel"/> property has changed.
        /// </summary>
        event EventHandler<ActionManagerEventArgs> ExecutionLevelChanged;

        /// <summary>
        /// Global registration of actions, if the action global name is already registered
        /// then an exception will be thrown
        /// </summary>
        /// <param name="action"></param>
        void Register(IAction action);
        /// <summary>
        /// Used to determine the execution of action when the user press a key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>True if an action could be executed based on the key, otherwise false.</returns>
        bool ProcessKeyPress(Keys key);
        /// <summary>
        /// Used to determine the execution of action when the user press a key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>True if an action could be executed based on the key, otherwise false.</returns>
        bool ProcessKeyPress(string groupName, Keys key);
        /// <summary>
        /// Clears all the predefined actions. Forcing the reconstruction of the available
        /// actions.  Given that the reconstruction will consider, at least, the states.
        /// </summary>
        void Clear();
        /// <summary>
        /// Returns a specific action given a predefined action name, or, if the action
        /// is ocultated it will return a general 'Process not avaliable' action. 
        /// </summary>
        /// <param name="actionRegisterName">Action Register name</param>
        IAction Get(string actionRegisterName);
        /// <summary>
        /// Removes an action from actions container, when the action is not in container
        /// shall return null.
        /// </summary>
        IAction Remove(string actionRegisterName);
        /// <summary>
        /// Creates an action group which represents a set of related actions that get
        /// enabled/disabled. This can be represented as a menu structure, and on the tool strip
        /// you can see the number of actions on the tool strip.
        /// </summary>
        IActionGroup CreateGroup();
        /// <summary>
        /// Creates an action group which represents a set of related actions that get
        /// enabled/disabled. This can be represented as a menu structure, and on the tool strip
        /// you can see the number of actions on the tool strip.
        /// </summary>
        /// <param name="membersType">Define the action group type option</param>
        IActionGroup CreateGroup(ActionGroupMembersType membersType);
        /// <summary>
        /// Registers a group in the group's container. The container will only keep a reference
        /// for later identifications.
        /// </summary>
        /// <param name="groupName">Name of the group. The name is the identification token.</param>
        /// <param name="group">The group reference that will toke the identification.</param>
        void Register(string groupName, IActionGroup group);
        /// <summary>
        /// Un register a group from the group's container. If not present then the operation 
        /// will be ignored.
        /// </summary>
        /// <param name="groupName">Name of the group. The name is the identification token.
        /// </param>
        void UnregisterGroup(string groupName);
        /// <summary>
        /// Returns the group associated with a registered name.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns>The action group that has been registered with that name.</returns>
        IActionGroup GetGroup(string groupName);

        /// <summary>
        /// Registers the control in the action manager.
        /// </summary>
        /// <param name="control">Control to be registered.</param>
        /// <param name="controlExecutionLevel">Execution level of the control.</param>
        void Register(Control control, ActionExecutionLevel controlExecutionLevel);
    }
}
