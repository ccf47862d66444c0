using System;
using System.Text;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TextList
{
    /// <summary>
    /// A command to export all text lists in ANSI text format to ANSI text files.
    /// </summary>
    [TypeGuid("{91CC8D4F-EB03-48ec-B54D-6D6FD92C2623}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_export_all_text_list_files.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/Export_All_txt_Text_List_Files.htm")]
    public class ExportAllTxtFilesTextListCommand : IStandardCommand
    {
        #region Private fields

        /// <summary>Batch command name.</summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "textlist", "exportalltxtfiles" };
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
            get { return Strings.TextListExportAllTxt_Description; }
        }

        /// <summary>
        /// Get the localized name of this command
        /// </summary>
        public string Name
        {
            get { return Strings.TextListExportAllTxt_Name; }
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
            // Shares the export routine. The flag false selects text, and Encoding.Default is the
            // system ANSI code page, so characters outside that code page cannot be written
            // exactly.
            ImportExportCommon.ExecuteExportBatch(arguments, this.BatchCommand, false, Encoding.Default);
        }
        #endregion

        #region IEditorCommand Members

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            // Uses the import icon resource.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.TextList.Resources.ImportSmall.ico"); }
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
