using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace _3S.ElreVia.TextList
{
    /// <summary>
    /// A command to add a new language to a TextList.
    /// </summary>
    [TypeGuid("{1A26A308-9A8A-4e4e-94D9-BC40E2B92CAF}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_add_language.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/Add_language.htm")]
    public class AddLanguageCommand : IStandardCommand
    {
        #region Private fields

        /// <summary>ID of this command.</summary>
        private static System.Guid GUID_ADDLANGUAGE = new System.Guid("{1A26A308-9A8A-4e4e-94D9-BC40E2B92CAF}");

        /// <summary>Batch command name.</summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "textlist", "addlanguage" };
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
            // Shown only while a text list editor is active; Enabled checks only for a primary
            // project.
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
            get { return Strings.TextListAddLanguage_Description; }
        }

        /// <summary>
        /// Get the localized name of this command
        /// </summary>
        public string Name
        {
            get { return Strings.TextListAddLanguage_Name; }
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
                return APEnvironment.Engine.Projects.PrimaryProject != null;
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
                // The editor does the actual adding, so any prompt or check happens there.
                editor.AddLanguage();
            }
        }
        #endregion

        #region IEditorCommand Members

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.TextList.Resources.AddLanguageSmall.ico"); }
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
