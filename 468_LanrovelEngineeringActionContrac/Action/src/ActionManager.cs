/*
 * Keeps a registry of named actions, named groups and WinForms controls, each judged against one
 * manager-wide execution level. Changing that level re-enables or disables every registered
 * control and raises ExecutionLevelChanged. Actions are checked only later, when they execute or
 * are matched by a shortcut. A key press is routed to the first enabled, visible action bound to
 * that key, searched among the registered actions and then through the registered groups. The
 * actions created here are given this manager, and GenericAction asks its IsExecutable before
 * running.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Model;
using Lanrovel.Engineering.Action.Contracts.Services;

namespace Lanrovel.Implementations.Action
{
    /// <summary>
    /// Keeps the actions and action groups registered by name and decides, from its execution
    /// level and the level of an action, whether that action may run.
    /// </summary>
    [Component]
    internal class ActionManager : IActionManager
    {
        private readonly Dictionary<string, IAction> actions = new Dictionary<string, IAction>();
        private readonly Dictionary<string, IActionGroup> groups = new Dictionary<string, IActionGroup>();
        /// <summary>
        /// Holds each control with the level it was registered at; an entry leaves when its control
        /// is disposed.
        /// </summary>
        private readonly Dictionary<Control, ActionExecutionLevel> controls = new Dictionary<Control, ActionExecutionLevel>();
        private ActionManagerExecutionLevel executionLevel = ActionManagerExecutionLevel.AllActionsExecutable;
        /// <summary>
        /// Placeholder handed out by Get for hidden actions; created once and then shared.
        /// </summary>
        private IAction notAvailableAction;

        public ActionManagerExecutionLevel ExecutionLevel
        {
            get { return executionLevel; }
            set
            {
                // For the same value, no control is updated and no event is raised.
                if (executionLevel == value)
                {
                    return;
                }
                executionLevel = value;
                // Iterates a copy, so the dictionary may change while controls are updated without
                // breaking the loop.
                foreach (var entry in controls.ToList())
                {
                    entry.Key.Enabled = IsExecutable(entry.Value);
                }
                ExecutionLevelChanged?.Invoke(this, new ActionManagerEventArgs(value));
            }
        }

        public event EventHandler<ActionManagerEventArgs> ExecutionLevelChanged;

        /// <summary>
        /// An action never runs at NotExecutable; in view only mode only the always executable
        /// ones run, and without an active document none.
        /// </summary>
        internal bool IsExecutable(ActionExecutionLevel actionExecutionLevel)
        {
            switch (executionLevel)
            {
                case ActionManagerExecutionLevel.AllActionsExecutable:
                    return actionExecutionLevel != ActionExecutionLevel.NotExecutable;
                case ActionManagerExecutionLevel.ViewOnlyActionsExecutable:
                    return actionExecutionLevel == ActionExecutionLevel.AlwaysExecutable;
                // Any manager level besides the two named ones falls here and blocks every action,
                // AlwaysExecutable included.
                default:
                    return false;
            }
        }

        public void Register(IAction action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            // Action names are unique: a second registration under the same name throws instead of
            // replacing the first.
            if (actions.ContainsKey(action.Name))
            {
                throw new ArgumentException("An action named '" + action.Name + "' is already registered.", nameof(action));
            }
            actions.Add(action.Name, action);
        }

        public bool ProcessKeyPress(Keys key)
        {
            // Registered actions are searched before group members, so when both use the same
            // shortcut the registered action runs.
            return Execute(actions.Values.Concat(groups.Values.SelectMany(GroupActions)), key);
        }

        public bool ProcessKeyPress(string groupName, Keys key)
        {
            IActionGroup group = GetGroup(groupName);
            // An unknown group name gives false without looking at any action.
            return group != null && Execute(GroupActions(group), key);
        }

        public void Clear()
        {
            // Only actions are removed; groups, controls and the execution level stay as they are.
            actions.Clear();
        }

        public IAction Get(string actionRegisterName)
        {
            IAction action;
            if (!actions.TryGetValue(actionRegisterName, out action))
            {
                return null;
            }
            // A registered but hidden action is not returned itself. Callers get a disabled,
            // NotExecutable placeholder whose Execute never runs anything, because both its
            // Enabled flag and IsExecutable reject it at every manager level. Unknown names give
            // null instead.
            if (action.Visible)
            {
                return action;
            }
            return notAvailableAction ?? (notAvailableAction = new GenericAction(this, "ProcessNotAvailable", "Process not available", false, true, null, ActionExecutionLevel.NotExecutable, null));
        }

        public IAction Remove(string actionRegisterName)
        {
            IAction action;
            if (actions.TryGetValue(actionRegisterName, out action))
            {
                actions.Remove(actionRegisterName);
            }
            // Null when the name was not registered.
            return action;
        }

        public IActionGroup CreateGroup()
        {
            return CreateGroup(ActionGroupMembersType.GeneralActions);
        }

        public IActionGroup CreateGroup(ActionGroupMembersType membersType)
        {
            return new ActionGroup(this, membersType);
        }

        public void Register(string groupName, IActionGroup group)
        {
            // Unlike an action, a group registered under an existing name silently replaces the
            // earlier one.
            groups[groupName] = group;
        }

        public void UnregisterGroup(string groupName)
        {
            groups.Remove(groupName);
        }

        public IActionGroup GetGroup(string groupName)
        {
            IActionGroup group;
            return groups.TryGetValue(groupName, out group) ? group : null;
        }

        public void Register(Control control, ActionExecutionLevel controlExecutionLevel)
        {
            if (control == null) throw new ArgumentNullException(nameof(control));
            controls[control] = controlExecutionLevel;
            // Removing the entry on dispose keeps later level changes from touching a disposed
            // control.
            control.Disposed += (sender, e) => controls.Remove(control);
            // The control is set at once to match the current level, not only on the next level
            // change.
            control.Enabled = IsExecutable(controlExecutionLevel);
        }

        public IGenericAction CreateGenericAction(string name, string text, bool enabled, bool visible, Image image, ActionExecutionLevel executionLevel, Action<IAction> executeImplementation)
        {
            return new GenericAction(this, name, text, enabled, visible, image, executionLevel, executeImplementation);
        }

        public IGenericAction CreateGenericAction(string name, string text, bool enabled, bool visible, object tag, ActionExecutionLevel executionLevel, Action<IAction> executeImplementation)
        {
            // The tag is assigned after construction through the Tag setter; with no subscribers
            // yet, no change is reported.
            return new GenericAction(this, name, text, enabled, visible, null, executionLevel, executeImplementation) { Tag = tag };
        }

        public IGenericAction CreateGenericAction(string name, string text, bool enabled, bool visible, Image image, ActionExecutionLevel executionLevel)
        {
            return new GenericAction(this, name, text, enabled, visible, image, executionLevel, null);
        }

        public IGenericCompositeAction CreateGenericCompositeAction(string name, string text, bool enabled, bool visible, Image image, ActionExecutionLevel executionLevel, Action<IAction> executeImplementation)
        {
            return new GenericCompositeAction(this, name, text, enabled, visible, image, executionLevel, executeImplementation);
        }

        public IGenericCompositeAction CreateGenericCompositeAction(string name, string text, bool enabled, bool visible, ActionExecutionLevel executionLevel, Image image)
        {
            return new GenericCompositeAction(this, name, text, enabled, visible, image, executionLevel, null);
        }

        /// <summary>The actions of a group and of its subgroups, unless the group is disabled.</summary>
        private static IEnumerable<IAction> GroupActions(IActionGroup group)
        {
            // A disabled group hides its actions and all its subgroups, whatever their own flags.
            if (!group.Enabled)
            {
                return Enumerable.Empty<IAction>();
            }
            return group.Actions.Concat(group.Groups.SelectMany(GroupActions));
        }

        /// <summary>Runs the first enabled, visible action with the key as shortcut.</summary>
        private bool Execute(IEnumerable<IAction> candidates, Keys key)
        {
            // Only the first match counts. If it is not executable at the current level, false is
            // returned without trying later actions with the same key. Shortcut.None is skipped so
            // unbound actions never match.
            var action = candidates.FirstOrDefault(a => a.Shortcut != Shortcut.None && (Keys)a.Shortcut == key && a.Enabled && a.Visible);
            if (action == null || !IsExecutable(action.ExecutionLevel))
            {
                return false;
            }
            action.Execute();
            return true;
        }
    }
}
