/*
 * Tests the action manager taken from ModulesSystem on four points. Actions are run by shortcut or
 * directly, subject to the manager's execution level and their own. A composite action runs its
 * children. Key presses are routed through a registered group and its subgroups. Names are
 * registered, looked up and removed. Names registered with the manager carry a Guid so they cannot
 * clash. Tests that change the manager restore the level or remove their names afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering.Action.Contracts.Model;
using Lanrovel.Engineering.Action.Contracts.Services;
using Xunit;

namespace ActionEncoderAndErrorTexts.Tests
{
    public class ActionTests
    {
        private readonly IActionManager manager = ModulesSystem.Get<IActionManager>();

        [Fact]
        public void ActionRunsOrIsRefusedByTheManagersExecutionLevel()
        {
            var runs = new List<string>();
            // View comes from the factory and edit from the manager. Each run appends its name to
            // runs, so the final list shows which calls actually ran and in what order.
            var view = ModulesSystem.Get<IActionFactory>().CreateGenericAction("View" + Guid.NewGuid(), "View", true, true, (object)null, ActionExecutionLevel.AlwaysExecutable, a => runs.Add("view"));
            var edit = manager.CreateGenericAction("Edit" + Guid.NewGuid(), "Edit", true, true, null, ActionExecutionLevel.NotExecutableInViewOnlyMode, a => runs.Add("edit"));
            view.Shortcut = Shortcut.F5;
            edit.Shortcut = Shortcut.F6;
            manager.Register(view);
            manager.Register(edit);
            var button = new Button();
            // The button is registered with a level rather than an action, and its Enabled is
            // expected to follow the manager: off in view-only mode, on again when all actions are
            // executable.
            manager.Register(button, ActionExecutionLevel.NotExecutableInViewOnlyMode);
            var levels = new List<ActionManagerExecutionLevel>();
            manager.ExecutionLevelChanged += (s, e) => levels.Add(e.ExecutionLevel);
            try
            {
                // In view-only mode, F5 reaches the always-executable view action, but F6 and even
                // a direct Execute on edit are refused. Runs ends with a single "edit", and that
                // one comes from the later F6 press.
                manager.ExecutionLevel = ActionManagerExecutionLevel.ViewOnlyActionsExecutable;
                Assert.True(manager.ProcessKeyPress(Keys.F5));
                Assert.False(manager.ProcessKeyPress(Keys.F6));
                edit.Execute();
                Assert.False(button.Enabled);

                // Under this level not even an AlwaysExecutable action runs, so this Execute adds
                // nothing to runs.
                manager.ExecutionLevel = ActionManagerExecutionLevel.AllActionsNotExecutable;
                view.Execute();

                manager.ExecutionLevel = ActionManagerExecutionLevel.AllActionsExecutable;
                Assert.True(manager.ProcessKeyPress(Keys.F6));
                Assert.True(button.Enabled);
                // Disabling the action blocks a direct Execute even though the level now allows
                // every action.
                edit.Enabled = false;
                edit.Execute();

                // Traced: the F5 press adds "view", the F6 press under AllActionsExecutable adds
                // "edit", and the three refused calls add nothing.
                Assert.Equal(new[] { "view", "edit" }, runs);
                // The event is expected once per assignment, carrying the new level, in assignment
                // order. The reset in finally comes after this check and is not counted.
                Assert.Equal(new List<ActionManagerExecutionLevel> { ActionManagerExecutionLevel.ViewOnlyActionsExecutable, ActionManagerExecutionLevel.AllActionsNotExecutable, ActionManagerExecutionLevel.AllActionsExecutable }, levels);
            }
            finally
            {
                // The level is reset and both names are removed even when an assertion fails, so
                // the manager keeps neither action.
                manager.ExecutionLevel = ActionManagerExecutionLevel.AllActionsExecutable;
                manager.Remove(view.Name);
                manager.Remove(edit.Name);
            }
        }

        [Fact]
        public void CompositeActionRunsItsChildrenFirstEachUnderItsOwnLevel()
        {
            var runs = new List<string>();
            // Nothing here is registered. The composite is expected to run its children before its
            // own delegate.
            var composite = manager.CreateGenericCompositeAction("All", "All", true, true, null, ActionExecutionLevel.AlwaysExecutable, a => runs.Add("composite"));
            composite.Add(manager.CreateGenericAction("Child", "Child", true, true, null, ActionExecutionLevel.AlwaysExecutable, a => runs.Add("child")));
            // This child is NotExecutable, so it is skipped even though its parent is
            // AlwaysExecutable, and "never" must not appear.
            composite.Add(manager.CreateGenericAction("Never", "Never", true, true, null, ActionExecutionLevel.NotExecutable, a => runs.Add("never")));

            composite.Execute();

            Assert.Equal(new[] { "child", "composite" }, runs);
        }

        [Fact]
        public void KeyPressOfAGroupReachesItsSubgroupsUnlessDisabled()
        {
            int runs = 0;
            var group = manager.CreateGroup();
            var subgroup = manager.CreateGroup(ActionGroupMembersType.ViewSettingActions);
            var action = manager.CreateGenericAction("Trend", "Trend", true, true, null, ActionExecutionLevel.AlwaysExecutable, a => runs++);
            action.Shortcut = Shortcut.CtrlT;
            subgroup.Actions.Add(action);
            group.Groups.Add(subgroup);
            string name = Guid.NewGuid().ToString();
            manager.Register(name, group);

            // The press reaches the action through the subgroup, which makes the single run
            // counted at the end.
            Assert.True(manager.ProcessKeyPress(name, Keys.Control | Keys.T));
            // T without Control does not match the Ctrl+T shortcut, so nothing handles it.
            Assert.False(manager.ProcessKeyPress(name, Keys.T));
            // Disabling the outer group stops the press and also turns off the action inside its
            // subgroup.
            group.Enabled = false;
            Assert.False(manager.ProcessKeyPress(name, Keys.Control | Keys.T));
            Assert.False(action.Enabled);
            manager.UnregisterGroup(name);
            // After unregistering, the name gives no group, which also leaves nothing to clean up.
            Assert.Null(manager.GetGroup(name));
            Assert.Equal(1, runs);
        }

        [Fact]
        public void RegisteredNamesAreUniqueAndAHiddenActionIsNotHandedOut()
        {
            string name = "GlobalTrend" + Guid.NewGuid();
            var action = manager.CreateGenericAction(name, "Trend", true, true, null, ActionExecutionLevel.AlwaysExecutable);
            manager.Register(action);
            try
            {
                // A second action under a taken name is refused with ArgumentException, and the
                // first one stays registered.
                Assert.Throws<ArgumentException>(() => manager.Register(manager.CreateGenericAction(name, "Other", true, true, null, ActionExecutionLevel.AlwaysExecutable)));
                Assert.Same(action, manager.Get(name));
                action.Visible = false;
                // Once the action is hidden, Get hands out a different object, which is disabled,
                // instead of the registered action.
                var shown = manager.Get(name);
                Assert.NotSame(action, shown);
                Assert.False(shown.Enabled);
                Assert.Null(manager.Get("Unknown" + Guid.NewGuid()));
            }
            finally
            {
                // Remove returns the action it removed, and a second Remove of the same name finds
                // nothing and returns null.
                Assert.Same(action, manager.Remove(name));
                Assert.Null(manager.Remove(name));
            }
        }
    }
}
