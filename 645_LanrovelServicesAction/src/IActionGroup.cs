using System.Collections.ObjectModel;

using Lanrovel.Engineering.Action.Contracts.Model;

namespace Lanrovel.Services.Action
{
    /// <summary>
    /// Defines a collection of <see cref="IAction"/> added to <see cref="IActionManager"/> with one method call.
    /// </summary>
    /// <seealso cref="IActionManager.Register(string,IActionGroup)"/>
    public interface IActionGroup
    {
        /// <summary>
        /// Gets nested <see cref="Groups"/> of this group.
        /// </summary>
        Collection<IActionGroup> Groups { get; }

        /// <summary>
        /// Gets <see cref="Lanrovel.Model.Action.IAction"/>s of this group.
        /// </summary>
        Collection<IAction> Actions { get; }
        
        /// <summary>
        /// Gets <see cref="IActionManager"/> which created this instance.
        /// </summary>
        IActionManager ActionManager { get; }

        /// <summary>
        /// Gets <see cref="ActionGroupMembersType"/> of this instance.
        /// </summary>
        ActionGroupMembersType MembersType { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="Actions"/> are enabled.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="Actions"/> are shown.
        /// </summary>
        bool Visible { get; set; }        
    }
}
