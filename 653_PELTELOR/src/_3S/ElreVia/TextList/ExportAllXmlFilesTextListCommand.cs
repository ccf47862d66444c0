using System;
using System.Drawing;
using System.Text;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace _3S.ElreVia.TextList
{
    /// <summary>
    /// A command to export all text lists in XML text format to XML files.
    /// </summary>
    [TypeGuid("{78599C10-E4DE-4521-9653-257F02F520FB}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_f_development_system_introduction.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/Export_all_xml_text_list_files.htm")]
    public class ExportAllXmlFilesTextListCommand : IStandardCommand
    {
        #region Private fields

        /// <summary>Batch command name.</summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "textlist", "exportallxmlfiles" };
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
            get { return Strings.TextListExportAllXML_Description; }
        }

        /// <summary>
        /// Get the localized name of this command
        /// </summary>
        public string Name
        {
            get { return Strings.TextListExportAllXML_Name; }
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
            // Shares the export routine. The flag true selects XML, and the encoding is UTF-8.
            ImportExportCommon.ExecuteExportBatch(arguments, this.BatchCommand, true, Encoding.UTF8);
        }
        #endregion

        #region IEditorCommand Members

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.TextList.Resources.ExportXMLSmall.ico"); }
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
