using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualTools;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;
using PELTELOR.ElreVia.VisualToolsUtilities;


namespace PELTELOR.Html5ControlEditor.Commands
{
    /// <summary>
    /// Menu command that adds a localization language; it is listed in the localization group with
    /// an icon and no shortcut.
    /// </summary>
    [TypeGuid("{BFA67012-96BB-4FB9-8F26-BD3B80509EAE}")]
    public class LocalizationAddLanguageCommand : StdCommand, ICommand
    {
        #region Public Overriden Properties

        /// <summary>
        /// Name of the command (menu command name), e.g. "Add new repository".
        /// Used to show the command in the main menu.
        /// </summary>
        public string Name 
        {
            get
            {
                return Properties.Resources.LocalizationAddLanguage_Name;
            }
        }

        /// <summary>
        /// The Tooltip of the command provides a hint text the the user should see when hovering the control.
        /// </summary>
        public string Tooltip 
        { 
            get
            {
                return Properties.Resources.LocalizationAddLanguage_Tooltip;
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
                // Looks the icon up on each get; a null result means no icon is shown.
                return IconHelper.GetIcon("AddLanguageSmall.ico");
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
            get
            {
                // Null means no keyboard shortcut is registered for this command.
                return null;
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
                // Being in a non-null group also puts the command in the toolbar.
                return LocalizationCommandGroup.Singleton;
            }
        }

        /// <summary>
        /// Position of the command within the localization group; lower values come first.
        /// </summary>
        public int Ordinal
        {
            get
            {
                return 100;
            }
        }
        #endregion
    }
}
