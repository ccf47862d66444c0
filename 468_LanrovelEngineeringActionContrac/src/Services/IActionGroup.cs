using System.Collections.ObjectModel;
using Lanrovel.Engineering.Action.Contracts.Model;

namespace Lanrovel.Engineering.Action.Contracts.Services
{
    /// <summary>
    /// Defines a group of actions and other action groups.
    /// </summary>
    public interface IActionGroup
    {
        ///Collection of groups.
        Collection<IActionGroup> Groups { get; }
        ///Collection of actions.
        Collection<IAction> Actions { get; }
        ///Action manager associated with this action group.
        IActionManager ActionManager { get; }

        /// <summary>
        /// Defines the action group type option.
        /// </summary>
        ActionGroupMembersType MembersType { get; }

        /// <summary>
        /// Defines whether this <see cref="IActionGroup"/> instance is enabled or not.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Defines whether this <see cref="IActionGroup"/> instance is visible or not.
        /// </summary>
        bool Visible { get; set; }
    }
}
