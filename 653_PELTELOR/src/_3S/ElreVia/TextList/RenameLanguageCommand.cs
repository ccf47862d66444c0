using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace _3S.ElreVia.TextList
{
    /// <summary>
    /// A command to rename a language in a textlist.
    /// </summary>
    [TypeGuid("{83BF10BA-DF48-4EE3-A7DD-ABCCF2FCDC3F}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_rename_language.htm")]
    public class RenameLanguageCommand : IStandardCommand
    {
        #region Private fields

        /// <summary>Batch command name.</summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "textlist", "renamelanguage" };
        #endregion
        #region IStandardCommand Members

        /// <summary>
        /// Get this command's arguments for batch mode.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// Get the command's tooltip
        /// </summary>
        public string ToolTipText
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Query whether or not the command should be visible in menus or toolbars
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return TextListCommandHelper.TextListEditorActive;
        }

        /// <summary>
        /// Get the large icon
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        /// <summary>
        /// Get the localized description of this command (e.g. for menu help/status bar/tool tips)
        /// </summary>
        public string Description
        {
            get { return Strings.TextListRenameLanguage_Description; }
        }

        /// <summary>
        /// Get the localized name of this command
        /// </summary>
        public string Name
        {
            get { return Strings.TextListRenameLanguage_Name; }
        }
        #endregion

        #region ICommand Members

        /// <summary>
        /// Command enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Needs both a primary project and an editor whose current selection allows
                // renaming; with no editor it is disabled.
                bool projectPresent = APEnvironment.Engine.Projects.PrimaryProject != null;
                bool validSelection = false;
                TextListEditor editor = TextListCommandHelper.CurrentTextListEditor;
                if (editor != null)
                {
                    validSelection = editor.ValidSelectionForRenamingLanguage();
                }
                return projectPresent && validSelection;
            }
        }

        /// <summary>
        /// Executes the command in batch mode.
        /// </summary>
        /// <param name="arguments">A string[] containing the arguments to the command.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if(arguments == null) throw new ArgumentNullException("arguments");
            if(arguments.Length != 0) throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            // If no text list editor is current, the call does nothing and raises no error.
            TextListEditor editor = TextListCommandHelper.CurrentTextListEditor;
            if (editor != null)
            {
                editor.RenameLanguage();
            }
        }
        #endregion

        #region IEditorCommand Members

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            // Uses the same icon resource as RemoveLanguageCommand.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.TextList.Resources.RemoveLanguageSmall.ico"); }
        }

        public void RemovedFromUI()
        {
        }

        #endregion

        #region IAssignedCommand Members

        public Guid Category
        {
            get { return TextListCommandCategory.Guid; }
        }

        /// <summary>
        /// Gets the primary batch to execute this command (or null if this is not relevant).
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion
    }
}
