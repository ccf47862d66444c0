/*
 * Command that opens the message view and makes it the active view. Unlike the navigation
 * commands, it is always enabled and never shown in context menus. It carries a small icon loaded
 * from an embedded resource and sits in a category set by a fixed GUID. Its batch form follows the
 * same rules as the others: no arguments, and a frame must exist.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.MessageView
{
    [TypeGuid("{AC4E98FE-8FF9-4055-8002-93A451800BAC}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_messages.htm")]
	[AssociatedOnlineHelpTopic("core.MessageView.View.chm::/Messages.htm")]
	public class ViewMessagesCommand : IStandardCommand
    {
        #region ICommand Members

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Shown in menus and toolbars only, never in a context menu.
            return !bContextMenu;
        }

        public bool Enabled
        {
            get { return true; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null) throw new ArgumentNullException("arguments");

            // Any argument makes the batch call fail with the count found and 0 expected.
            if(arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            // Opening a view needs an interactive frame; batch runs without one are refused.
            if(APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(BatchCommand);

			IView view = APEnvironment.Engine.Frame.OpenView(MessageViewFactory.TypeGuid, null);
            // Making the view active is what Common.IsMessageViewFocused checks, so the navigation
            // commands then appear in its context menu. If OpenView returns null, nothing changes.
            if(view != null)
                APEnvironment.Engine.Frame.ActiveView = view;
        }

		public void AddedToUI() { }
        public void RemovedFromUI() { }
		public Guid Category
        {
            get { return GUID_VIEWCOMMANDCATEGORY; }
        }

		public Icon LargeIcon
		{
			// The large icon reuses the small one, so both come from the same resource.
			get { return this.SmallIcon; }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MessageView_Description"); }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MessageView_Caption"); }
		}

		public Icon SmallIcon
		{
			// The icon is looked up by this type and the full embedded resource name.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.MessageView.Resources.MessageViewSmall.ico"); }
		}

		public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        #endregion

        /// <summary>
        /// A fixed category GUID rather than MessageViewCommandCategory.Guid, so this command is
        /// not grouped with the navigation commands.
        /// </summary>
        private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
        private static readonly string[] BATCH_COMMAND = new string[] { "view", "messages" };
    }
}
