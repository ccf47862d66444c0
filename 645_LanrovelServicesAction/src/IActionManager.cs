using System;
using System.Windows.Forms;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Model;

namespace Lanrovel.Services.Action
{
    /// <summary>
    /// Defines a service to intermediate <see cref="IAction"/> execution requested by the user interface to the requested
    /// action executables, which plug-ins and framework implementations provide by registering.
    /// </summary>
    /// <seealso cref="IActionFactory"/>
    [Service]
    public interface IActionManager : IActionFactory
    {
        /// <summary>
        /// Gets or sets the current execution level.
        /// </summary>
        ActionManagerExecutionLevel ExecutionLevel { get; set; }

        /// <summary>
        /// Occurs when <see cref="ExecutionLevel"/> is changed.
        /// </summary>
        event EventHandler<ActionManagerEventArgs> ExecutionLevelChanged;

        /// <summary>
        /// Register an <see cref="IAction"/>.
        /// </summary>
        /// <param name="action">The item to register.</param>
        void Register( IAction action );

        /// <summary>
        /// Executes the <see cref="IAction"/> registered with <see cref="Keys"/>.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        /// <see langword="true"/> when an action is executed; otherwise <see langword="false"/>.
        /// </returns>
        bool ProcessKeyPress( Keys key );

        /// <summary>
        /// Executes the <see cref="IAction"/> registered with groupName and <see cref="Keys"/>.
        /// </summary>
        /// <param name="groupName">Name to uniquely identify an <see cref="IActionGroup"/>.</param>
        /// <param name="key">The key(s) pressed simultaneously to execute an <see cref="IAction"/>.</param>
        /// <returns> <see langword="true"/> when a <see cref="IAction"/> is executed; otherwise <see langword="false"/>.</returns>
        bool ProcessKeyPress( string groupName, Keys key );
        
        /// <summary>
        /// Removes all <see cref="IAction"/>s from this <see cref="IActionManager"/>.
        /// </summary>
        /// <seealso cref="Register(IAction)"/>
        void Clear();

        /// <summary>
        /// Gets a registered <see cref="IAction"/> with actionRegisterName.
        /// </summary>
        /// <param name="actionRegisterName">Name to uniquely identify an <see cref="IAction"/>.</param>
        /// <returns>An <see cref="IAction"/>.</returns>
        IAction Get( string actionRegisterName );

        /// <summary>
        /// Unregister <see cref="IAction"/> previously registered with <see cref="Register(IAction)"/>. 
        /// </summary>
        /// <param name="actionRegisterName">Name to uniquely identify an <see cref="IAction"/>.</param>
        /// <returns>The removed <see cref="IAction"/>.</returns>
        IAction Remove( string actionRegisterName );

        /// <summary>
        /// Creates a object to store multiple <see cref="IAction"/>s for execution and enabling states operations with one
        /// method call.
        /// </summary>
        /// <returns>A new <see cref="IActionGroup"/>.</returns>
        IActionGroup CreateGroup();

        /// <summary>
        /// Creates a object to store multiple <see cref="IAction"/>s for execution and enabling states operations with one
        /// method call.
        /// </summary>
        /// <param name="membersType">The type of the members.</param>
        /// <returns>A new <see cref="IActionGroup"/> whose <see cref="IActionGroup.MembersType"/> is set to
        /// <paramref name="membersType"/>.</returns>
        IActionGroup CreateGroup( ActionGroupMembersType membersType );

        /// <summary>
        /// Register the <see cref="IActionGroup"/> with specified groupName to intermediate <see cref="IAction"/> execution.
        /// </summary>
        /// <param name="groupName">Name to uniquely identify an <see cref="IActionGroup"/>.</param>
        /// <param name="group">An <see cref="IActionGroup"/> whose <see cref="IAction"/>s to execute.</param>
        void Register( string groupName, IActionGroup group );

        /// <summary>
        /// Unregister an <see cref="IActionGroup"/> whose <see cref="IAction"/>s are executed by this instance.
        /// </summary>
        /// <param name="groupName">Name previously used to register an <see cref="IActionGroup"/> with
        /// <see cref="IActionManager"/> to execute <see cref="IAction"/>s.</param>
        void UnregisterGroup( string groupName );

        /// <summary>
        /// Gets an <see cref="IActionGroup"/> previously registered with <see cref="Register(string,IActionGroup)"/> to
        /// execute <see cref="IAction"/>s.
        /// </summary>
        /// <param name="groupName">Name to uniquely identify an <see cref="IActionGroup"/>.</param>
        /// <returns>An <see cref="IActionGroup"/>.</returns>
        IActionGroup GetGroup( string groupName );

        /// <summary>
        /// Registers a control with the execution level allowed for it.
        /// </summary>
        /// <param name="control">The <see cref="Control"/>.</param>
        /// <param name="controlExecutionLevel">The execution level allowed for the specified
        /// <paramref name="control"/>.</param>
        void Register( Control control, ActionExecutionLevel controlExecutionLevel );
    }
}
