using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// Standard command to open the call tree view
	/// </summary>
	[TypeGuid("{0A1C8A75-99DA-47FE-A1F1-2EB258F623DF}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_view_call_tree.htm")]
	public class ViewCallTreeCommand : IStandardCommand
	{
		#region ICommand implementation

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Offered only from the menu or toolbar, never from the context menu.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		#endregion

		#region IStandardCommand implementation

		/// <summary>
		/// The Description is used in UI.
		/// </summary>
		public string Description
		{
			get { return Strings.CallTreeViewFactoryDescription; }
		}

		/// <summary>
		/// The Name is the string which shouls be shown in UI. 
		/// </summary>
		public string Name
		{
			get { return Strings.CallTreeViewFactoryName; }
		}

		public bool Enabled
		{
			// Always enabled because opening the view does not depend on a selection.
			get { return true; }
		}
		#endregion

		#region IBatchCommand implementation
		
		private static readonly string[] BATCH_COMMAND =
		{
			"view", "calltree",
		};

		/// <summary>
		/// Executes this command. The command should decide what best to do with the arguments.
		/// If the command is not able to deal with the arguments it should throw an exception.
		/// Streams can be accessed through parameters or through the Filesystem directly.
		/// Streams must not be closed.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			// Same order of checks as the browse commands: null, then arguments, then the frame.
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			// The view is activated only when OpenView returns it; a null result is ignored
			// without an error.
			IView view = APEnvironment.Engine.Frame.OpenView(CallTreeViewFactory.TypeGuid);
			if (view != null)
				APEnvironment.Engine.Frame.ActiveView = view;
		}
		#endregion

		#region ICommand implementation
		/// <summary>
		/// Gets called when this command is added to the UI
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// The Icon.
		/// </summary>
		public Icon SmallIcon
		{
			// The icon is loaded from the resources of the assembly that holds this type.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),"PELTELOR.ElreVia.CrossReferenceView.Resources.CallTreeSmall.ico"); }
		}

		/// <summary>
		/// Gets called when this command is removed from the UI
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// Category this command belongs to (e.g. file handling)
		/// </summary>
		public Guid Category
		{
			get { return Common.GUID_VIEWCOMMANDCATEGORY; }
		}

		/// <summary>
		/// Returns a valid batch command for this command.
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
		#endregion
	}
}
