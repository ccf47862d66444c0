/*
 * Exposes browsing the call tree as a standard command whose state comes from the current editor
 * selection. Enabled always calls IsVisible(true), so the command is enabled only while the
 * selection has text and a non-empty context object GUID. Running the command in batch mode
 * accepts no arguments and needs an interactive frame. It then hands the current selection to the
 * call tree view through Common.
 */
namespace PELTELOR.ElreVia.CrossReferenceView
{
    using System;
    using System.Drawing;

    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.OnlineHelp;

    [TypeGuid("{3F4567D6-13E3-463C-8C7C-6EDFEFE488A4}")]
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_view_call_tree.htm")]
    public class BrowseCallTree : IStandardCommand
    {
        /// <summary>
        /// The same array instance is returned by BatchCommand and passed to both batch exceptions.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "browse", "calltree" };

    #region IStandardCommand Members
        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return Common.GUID_BROWSINGCOMMANDCATEGORY; }
        }

        public string Name
        {
            get { return Strings.BrowseCallTreeCommandName; }
        }

        public string Description
        {
            get { return Strings.BrowseCallTreeCommandDescription; }
        }

        public string ToolTipText
        {
            get { return this.Name; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CallTreeSmall.ico"); }
        }

        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public bool Enabled
        {
            get { return this.IsVisible(true); }
        }

        public bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu)
            {
                IExpression6 context;
                string text;
                Guid cotextObjectGUID;
                IIdentifierInfo[] infos;
                Common.GetSelection(out context, out text, out cotextObjectGUID, out infos);

                // For example, text "Foo" with Guid.Empty gives false, and empty text gives false
                // whatever the GUID is.
                return !(string.IsNullOrEmpty(text) || cotextObjectGUID == Guid.Empty);
            }
            else
            {
                // Outside a context menu the command is always shown.
                return true;
            }
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            // Zero is the only accepted count, and CreateBatchArguments produces exactly that
            // empty array.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            // Without a frame there is no interactive UI, so the command is rejected as
            // interactive-only.
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(this.BatchCommand);

            // Routes the current selection to the view identified by GUID_CALLTREEVIEW.
            Common.UpdateContextInformationForCurrentSelection(Common.GUID_CALLTREEVIEW, false);
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }
    #endregion
    }
}
