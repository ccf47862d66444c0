/*
 * Command that moves the message view to the next message, from the UI or in batch mode. Enabled
 * asks the first open message view, through Common. IsVisible hides the command from context menus
 * unless the message view is active. ExecuteBatch opens the view through the engine frame before
 * calling NextMessage. It has no icon and belongs to the message view command category.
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
	[TypeGuid("{126CBD4C-05DA-4ac8-94E8-8B6F8BFF23A7}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_next_message.htm")]
	[AssociatedOnlineHelpTopic("core.MessageView.MessageView.chm::/next_message.htm")]
	public class NextMessageCommand : IStandardCommand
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
            if (!bContextMenu) return true;
            // In a context menu it is offered only while the message view holds focus.
            return Common.IsMessageViewFocused;
        }

		public Icon LargeIcon
		{
			get { return null; }
		}

        public string Description
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NextMessageCommand_Description"); }
		}

		public string Name
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NextMessageCommand_Name"); }
		}

        public bool Enabled
        {
            get
            {
                // Returns false when no message view is open, so the command is greyed out instead
                // of failing.
                MessageView theView = Common.TheMessageView;
                if (theView == null)
                    return false;
                
                return theView.CanNextMessage();
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null) throw new ArgumentNullException("arguments");

            // Zero arguments are expected. For example, one argument throws with count 1 and
            // expected 0.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            // A null frame means there is no interactive UI, so the batch run is refused.
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(BatchCommand);

            MessageView view = APEnvironment.Engine.Frame.OpenView(MessageViewFactory.TypeGuid, null) as MessageView;
            // If OpenView returns nothing, or something that is not a MessageView, the call does
            // nothing.
            if (view != null)
                view.NextMessage();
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

        /// <summary>
        /// Passed to both batch exceptions to identify this command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "messages", "next" };
    }
}
