using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;


using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Command for importing file to an open <see cref="TextListEditor"/>.
    /// </summary>
    [TypeGuid("96FFC394-37E6-4438-A5D6-D77983A6354B")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_f_development_system_introduction.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/Import_Unicode_txt_Text_List.htm")]
    public class ImportTextListCommand : IStandardCommand
    {
        /// <summary>
        /// Creates the batch arguments.
        /// </summary>
        /// <returns>A list of arguments</returns>
        public string[] CreateBatchArguments()
        {
            // The command takes no batch arguments, so an empty array is what a recorded batch
            // call replays.
            return new string[] { };
        }

        /// <summary>
        /// Gets the tool tip text.
        /// </summary>
        /// <returns>The tool tip text of this command.</returns>
        public string ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// Determines whether this command is visible in the main menu or the toolbar.
        /// </summary>
        /// <param name="bContextMenu">Indicates whether the command is used in the main menu or the toolbar.</param>
        /// <returns>
        /// <c>True</c> if the command is for the main menu; <c>false</c> if the command is for the toolbar.
        /// </returns>
        public bool IsVisible(bool bContextMenu)
        {
            // The command is shown only while a text list editor is the active view, whatever the
            // menu kind.
            return TextListCommandHelper.TextListEditorActive;
        }

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <returns>Smallicon</returns>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns>The full description of this command.</returns>
        public string Description
        {
            get { return Strings.TextListImport_Description; }
        }

        /// <summary>
        /// Gets the command's name.
        /// </summary>
        /// <value>The text of the command used as a label for menus or buttons.</value>
        public string Name
        {
            get { return Strings.TextListImport_Name; }
        }

        /// <summary>
        /// Determines whether this command is enabled.
        /// </summary>        
        public bool Enabled
        {
            get
            { 
                // Enabling depends only on an open primary project; whether an editor is active is
                // decided by IsVisible.
                return APEnvironment.Engine.Projects.PrimaryProject != null;
            }
        }

        /// <summary>
        /// Imports a file into the currently active text list editor.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new System.ArgumentNullException("arguments");
            }

            // Any argument at all is rejected, because the import target is always the active
            // editor and the file is chosen there.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }

            TextListEditor editor = TextListCommandHelper.CurrentTextListEditor;
            // With no active text list editor the batch call does nothing and raises no error.
            if (editor != null)
            {
                editor.ImportFromFile();
            }
        }

        /// <summary>
        /// This is called by the host after the command has been added to the UI.
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        /// <returns>A small icon (16x16).</returns>
        public Icon SmallIcon
        {
            get
            {
                // The same icon resource is also used by the import/export and remove-unused
                // commands.
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.ImportSmall.ico");
            }
        }

        /// <summary>
        /// This is called by the host just before the command is removed from the UI.
        /// </summary>
        public void RemovedFromUI()
        {
        }

        ///<summary>
        /// Gets the category's GUID.
        /// </summary>
        /// <returns>The category's GUID.</returns>
        public System.Guid Category
        {
            get { return TextListCommandCategory.Guid; }
        }

        //static, so not each instance of ImportTextListCommand needs to hold this reference
        private static readonly string[] BATCH_COMMAND = new string[] { "textlist", "import" };

        ///<summary>
        /// The batch command used to execute this command. This also identifies the command for the GetCommand batch command.
        /// </summary>
        public string[] BatchCommand
        {
            // The returned array is shared static state, so callers must not modify it.
            get { return BATCH_COMMAND; }
        }
    }
}
