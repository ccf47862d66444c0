/*
 * Defines an action whose settable properties raise PropertyChanged only when a value really
 * changes. Execute gates the stored delegate on the Enabled flag and on the owning ActionManager's
 * execution level. The level is checked on each call, so a change to the manager's level takes
 * effect without touching the action.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Lanrovel.Engineering.Action.Contracts.Model;

namespace Lanrovel.Implementations.Action
{
    /// <summary>
    /// A user interface action created by the action manager. Execute runs the implementation only
    /// while the action is enabled and the manager's execution level admits the action's level.
    /// </summary>
    internal class GenericAction : IGenericAction
    {
        /// <summary>
        /// The concrete ActionManager type, whose internal IsExecutable member Execute calls.
        /// </summary>
        private readonly ActionManager actionManager;
        private string text;
        private string description;
        private bool enabled;
        private bool visible;
        private bool isChecked;
        private ActionExecutionLevel executionLevel;
        private Image image;
        private Shortcut shortcut;
        private object tag;

        public GenericAction(ActionManager actionManager, string name, string text, bool enabled, bool visible, Image image, ActionExecutionLevel executionLevel, Action<IAction> executeImplementation)
        {
            // Fields are written directly, so building the action raises no PropertyChanged.
            this.actionManager = actionManager;
            Name = name;
            this.text = text;
            this.enabled = enabled;
            this.visible = visible;
            this.image = image;
            this.executionLevel = executionLevel;
            ExecuteImplementation = executeImplementation;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name is fixed at construction and raises no change notification.
        /// </summary>
        public string Name { get; private set; }

        public string Text { get { return text; } set { Set(ref text, value); } }

        public string Description { get { return description; } set { Set(ref description, value); } }

        public bool Enabled { get { return enabled; } set { Set(ref enabled, value); } }

        public bool Visible { get { return visible; } set { Set(ref visible, value); } }

        public bool Checked { get { return isChecked; } set { Set(ref isChecked, value); } }

        public ActionExecutionLevel ExecutionLevel { get { return executionLevel; } set { Set(ref executionLevel, value); } }

        public Image Image { get { return image; } set { Set(ref image, value); } }

        public Shortcut Shortcut { get { return shortcut; } set { Set(ref shortcut, value); } }

        public object Tag { get { return tag; } set { Set(ref tag, value); } }

        public Action<IAction> ExecuteImplementation { get; set; }

        /// <summary>
        /// True only while a delegate is set; derived classes may override it.
        /// </summary>
        public virtual bool IsExecuteDefined
        {
            get { return ExecuteImplementation != null; }
        }

        public void Execute()
        {
            // Visible is not checked here; a hidden but enabled action still runs when called
            // directly.
            if (!Enabled || !actionManager.IsExecutable(ExecutionLevel))
            {
                return;
            }
            ExecuteCore();
        }

        protected virtual void ExecuteCore()
        {
            // With a null delegate, Execute returns quietly.
            ExecuteImplementation?.Invoke(this);
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // object.Equals compares value types by value and handles nulls, so assigning the same
            // value twice, e.g. Enabled = true, raises no event the second time.
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            // CallerMemberName fills propertyName with the calling property's name, e.g.
            // "Enabled".
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
