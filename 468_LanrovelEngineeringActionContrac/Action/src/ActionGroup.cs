/*
 * Groups actions and nested groups so that one Enabled or Visible assignment cascades down the
 * whole tree. The action manager reads a group's Enabled flag to leave the group out of shortcut
 * lookup.
 */
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Action.Contracts.Model;
using Lanrovel.Engineering.Action.Contracts.Services;

namespace Lanrovel.Implementations.Action
{
    /// <summary>
    /// A set of actions and subgroups; enabling or showing the group enables or shows all of them.
    /// </summary>
    internal class ActionGroup : IActionGroup
    {
        /// <summary>
        /// Both flags start true and record only the group's own setting; the getters do not look
        /// at the members.
        /// </summary>
        private bool enabled = true;
        private bool visible = true;

        public ActionGroup(IActionManager actionManager, ActionGroupMembersType membersType)
        {
            ActionManager = actionManager;
            MembersType = membersType;
            Groups = new Collection<IActionGroup>();
            Actions = new Collection<IAction>();
        }

        public Collection<IActionGroup> Groups { get; private set; }

        public Collection<IAction> Actions { get; private set; }

        public IActionManager ActionManager { get; private set; }

        public ActionGroupMembersType MembersType { get; private set; }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                // The value is pushed only to the members present now; members added later keep
                // their own setting. Subgroups repeat the cascade to any depth.
                foreach (var action in Actions) action.Enabled = value;
                foreach (var group in Groups) group.Enabled = value;
            }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                foreach (var action in Actions) action.Visible = value;
                foreach (var group in Groups) group.Visible = value;
            }
        }
    }
}
