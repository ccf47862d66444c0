using System;
using System.Drawing;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;
using PELTELOR.Html5ControlEditor.Editor;

namespace PELTELOR.Html5ControlEditor.Commands
{
    #region Abstract base class

    /// <summary>
    /// Provides a common base class for the commands of the hierarchical properties editor.
    /// </summary>
    public abstract class HirarchicalPropertiesCommandsBase : ICommand
    {
        #region Private Members

        /// <summary>
        /// the contained ICommand, that will do the work
        /// </summary>
        private readonly PELTELOR.ElreVia.Core.Commands.ICommand _command;

        #endregion

        #region Internal Constructors
        protected HirarchicalPropertiesCommandsBase(PELTELOR.ElreVia.Core.Commands.ICommand command)
        {
            // Every member forwards to the wrapped command, so null is rejected here.
            if (command == null)
            {
                throw new ArgumentNullException("command", "command == null");
            }

            this._command = command;
        }

        #endregion

        #region Public Overriden Properties

        /// <summary>
        /// Name of the command (menu command name), e.g. "Add new repository".
        /// Used to show the command in the main menu.
        /// </summary>
        public String Name
        {
            get
            {
                return _command.Name;
            }
        }

        /// <summary>
        /// The Tooltip of the command provides a hint text the the user should see when hovering the control.
        /// </summary>
        public String Tooltip
        {
            get
            {
                return _command.ToolTipText;
            }
        }

        /// <summary>
        /// An additional icon for representing the command visually.
        /// A small icon will be used for the toolbar and a large one with the details (if necessary).
        /// If not implmented or null, no icon will be shown.
        /// </summary>
        public Icon OptionalIcon
        {
            get
            {
                return _command.SmallIcon;
            }
        }

        /// <summary>
        /// List of shortcuts attached to the command.
        /// May be <c>null</c> (no shortcut) or contain one or more shortcuts for
        /// the command.
        /// Each shortcut will be added to the list of shortcuts of ICommandPolicy.Shortcuts.
        /// </summary>
        public ICommandShortcut OptionalShortcut
        {
            // Every derived command returns this same shortcut.
            get
            {
                return new CommandShortcut(System.Windows.Forms.Shortcut.AltDownArrow);
            }
        }

        /// <summary>
        /// Possibility to group commands. (May be <c>null</c>)
        /// If <c>null</c> is returned, the command won't be shown in the toolbar.
        /// </summary>
        public ICommandGroup Group
        {
            get
            {
                return Html5ControlCommandGroup.Singleton;
            }
        }

        #endregion

        #region Public Overriden Methods

        /// <summary>
        /// Executes the command independent from a concrete ICommandOwner as the target.
        /// </summary>
        /// <param name="form">The form.</param>
        public void Execute(MainFormBase form)
        {
            // No null check on form or its model; Enabled returning false for no model is what
            // prevents this call without one.
            var controlAndModel = form.ControlAndModel;

            var command = _command as IHirarchicalPropertiesCommandHost;
            if (command != null)
            {
                var editor = controlAndModel.Control as IHierarchicalPropertiesEditorHost;
                if (editor != null)
                {
                    // The editor host is set again before each run because the active control may
                    // have changed since Enabled.
                    command.EditorHost = editor;
                    // Runs without arguments; the work acts on the current editor selection.
                    _command.ExecuteBatch(new string[0]);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this command is enabled for the specified form.
        /// </summary>
        /// <param name="form">The form that owns the command.</param>
        public Boolean Enabled(MainFormBase form)
        {
            if (form == null)
            {
                throw new ArgumentNullException("form");
            }

            if (form.ControlAndModel == null)
            {
                return false;
            }
            
            var element = form.ControlAndModel.Control as IHtml5ControlContentControl;
            // Only enabled while the hierarchical properties page is shown; controls without
            // content pages are not filtered here.
            if (element != null && element.ActiveContentPage != Html5ControlContentPage.HierarchicalProperties)
            {
                return false;
            }

            var command = _command as IHirarchicalPropertiesCommandHost;
            if (command != null)
            {
                var editor = form.ControlAndModel.Control as IHierarchicalPropertiesEditorHost;
                if (editor != null)
                {
                    // The host must be set before reading Enabled, because the wrapped command
                    // checks its state against the host.
                    command.EditorHost = editor;
                    return _command.Enabled;
                }
            }
            return false;
        }

        /// <summary>
        /// The less Ordinal the earlier.
        /// </summary>
        public virtual int Ordinal
        {
            // Base value for this group; derived commands use 30101 to 30109 to fix their order
            // after it.
            get
            {
                return 30100;
            }
        }
        #endregion
    }
    #endregion
}
