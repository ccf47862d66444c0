/*
 * Command that jumps from the message view to the source position of a message, from the UI or in
 * batch mode. Enabled and IsVisible look at whichever message view is open or active, through
 * Common. ExecuteBatch opens the view through the engine frame and delegates to it. The name,
 * tooltip and description come from localized strings, and it has no icon.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.MessageView
{
    [TypeGuid("{15D4C1AB-A1F4-44f4-BB71-A46B8B7355DB}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_go_to_source_position.htm")]
	[AssociatedOnlineHelpTopic("core.MessageView.MessageView.chm::/go_to_source_position.htm")]
	public class GoToSourcePositionCommand : IStandardCommand
    {
        #region ICommand Members

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        public string ToolTipText
        {
            get { return this.Name; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Menus and toolbars always show it. A context menu offers it only while the message
            // view is the active view.
            if (!bContextMenu) return true;
            return Common.IsMessageViewFocused;
        }

		public Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Description
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToSourcePositionCommand_Description"); }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToSourcePositionCommand_Name"); }
		}

        public bool Enabled
        {
            get
            {
                // Disabled when no message view is open; otherwise the view's
                // CanGotoSourcePosition decides.
                MessageView theView = Common.TheMessageView;
                if (theView == null)
                    return false;

                return theView.CanGotoSourcePosition();
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null) throw new ArgumentNullException("arguments");

            // Takes no arguments. Any count above zero is reported along with the expected count
            // of 0.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            // Without a frame there is no UI to navigate, so the batch run is rejected.
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(BatchCommand);

            MessageView messageView = APEnvironment.Engine.Frame.OpenView(MessageViewFactory.TypeGuid, null) as MessageView;
            // The as-cast means a view of another type is silently skipped.
            if (messageView != null)
                messageView.GotoSourcePosition();
        }

		public void AddedToUI() { }

		public Icon SmallIcon
        {
            get { return null; }
        }

        public void RemovedFromUI() { }

        public Guid Category
        {
			get { return MessageViewCommandCategory.Guid; }
        }

        public string[] BatchCommand
        {
			get { return BATCH_COMMAND; }
        }

        #endregion

        private static readonly string[] BATCH_COMMAND = new string[] { "messages", "gotosourcepos" };
    }
}
