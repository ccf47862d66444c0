using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace _3S.ElreVia.TextList
{
    /// <summary>
    /// A command to insert a text into a TextList.
    /// </summary>
    [TypeGuid("{BF3179BE-A7D9-4214-8FA7-56AF10E7FE9E}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_insert_text.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/insert_text.htm")]
    public class InsertTextCommand : IStandardCommand
    {
        #region Private fields

        /// <summary>Batch command name.</summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "textlist", "inserttext" };
        #endregion
        #region IStandardCommand Members

        /// <summary>
        /// Get this command's arguments for batch mode.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return TextListCommandCategory.Guid; }
        }

        public string Name
        {
            get { return Strings.InsertTextCommand_Name; }
        }

        public string Description
        {
            get { return Strings.InsertTextCommand_Description; }
        }

        public string ToolTipText
        {
            // The tooltip shows the description here, unlike the other text list commands, which
            // show the name.
            get { return this.Description; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.TextList.Resources.AddTextSmall.ico"); }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }
        #endregion

        #region ICommand Members

        public bool Enabled
        {
            // Short-circuit order matters: CurrentTextListEditor is dereferenced only after
            // TextListEditorActive is true. Inserting needs exactly one selected row, which
            // becomes the insert position.
            get
            {
                // only when a writable textlist editor is active and only one row is selected
                return    TextListCommandHelper.TextListEditorActive
                       && !TextListCommandHelper.CurrentTextListEditor.ReadOnly
                       && TextListCommandHelper.CurrentTextListEditor.SelectedRowIndices.Length == 1;
            }
        }

        /// <summary>
        /// The same short-circuit guard applies. The object must be an ITextListObject2 and must
        /// not be the global text list.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            // not visible for the global textlist
            return    TextListCommandHelper.TextListEditorActive
                   && TextListCommandHelper.CurrentTextListEditor.GetObjectToRead().Object is ITextListObject2
                   && !(TextListCommandHelper.CurrentTextListEditor.GetObjectToRead().Object is IGlobalTextListObject);
        }

        /// <summary>
        /// Gets the primary batch to execute this command (or null if this is not relevant).
        /// </summary>
        public string[] BatchCommand { get { return InsertTextCommand.BATCH_COMMAND; } }

        /// <summary>
        /// Executes the command in batch mode.
        /// </summary>
        /// <param name="arguments">A string[] containing the arguments to the command.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if(arguments == null) throw new ArgumentNullException("arguments");
            // Needs an interactive frame and throws when there is none. Unlike the other commands,
            // it does not reject extra arguments.
            if(APEnvironment.Engine.Frame == null) throw new BatchInteractiveException(this.BatchCommand);

            // Index [0] is read without a check; it relies on the single-selection rule in
            // Enabled.
            TextListCommandHelper.CurrentTextListEditor.InsertNewText(TextListCommandHelper.CurrentTextListEditor.SelectedRowIndices[0]);
        }
        #endregion
    }
}
