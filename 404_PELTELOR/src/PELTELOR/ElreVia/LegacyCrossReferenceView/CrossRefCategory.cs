/*
 * Provides two commands that open the cross-reference view, and a message category for it.
 * ViewCrossReferenceCommand opens a view from a factory GUID and makes it active. The GUID is
 * CrossReferenceViewFactory.TypeGuid unless one is passed as the only batch argument.
 * BrowseCrossReferences opens the view the same way, then fills it with a name and an object. It
 * takes these from the active view if that view implements IBrowserCommandsTarget; otherwise it
 * uses the front editor, reading the name from a focused watch list or from the editor selection.
 * Its context-menu IsVisible checks the same sources, and Enabled reuses that check.
 * CrossRefMessageCategory supplies a localized caption and no icon.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Drawing;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.WatchList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CrossReferenceView;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
	/// <summary>
	/// Factory class for the command for displaying the CrossreferenceView
	/// </summary>
	[TypeGuid("{356E4A32-5638-4565-915A-DE143FE91BFC}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_view_cross_reference_list.htm")]
	[AssociatedOnlineHelpTopic("core.CrossReferenceView.View.chm::/Cross_Reference_View.htm")]
	public class ViewCrossReferenceCommand : IStandardCommand
	{
		#region ICommand Members
		/// <summary>
		/// Returned by Category, so the menus place this command in the group identified by this
		/// GUID.
		/// </summary>
		private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");


		/// <summary>
		/// Creates an array that could be imported as a batch file.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			// No arguments are recorded, so a replayed batch call opens the default factory's
			// view.
			return new string[0];
		}
		public string ToolTipText
		{
			get { return Name; }
		}
		public bool IsVisible(bool bContextMenu)
		{
			// Available from menus and toolbars, but never offered in a context menu.
			return !bContextMenu;
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}
		public string Description
		{
			get {
				return APEnvironment.Engine.ResourceManager.GetString(typeof(LegacyStrings), "CrossRefViewFactoryDescription");
			}
		}
		public string Name
		{
			get {
				return APEnvironment.Engine.ResourceManager.GetString(typeof(LegacyStrings), "CrossRefViewFactoryName");
			}
		}
		public bool Enabled {
			get { return true; }
		}
		private static readonly String[] BATCH_COMMAND = new string[] { "view", "legacycrossref" };
		public void ExecuteBatch(String[] arguments)
		{
			// Checks run in this order: null array, more than one argument, then no frame (a
			// non-interactive session).
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length > 1)
				throw new Core.Commands.BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new Core.Commands.BatchInteractiveException(BatchCommand);
			// Default factory, used when no argument is given.
			Guid guidFactory = CrossReferenceViewFactory.TypeGuid;
			if (1 == arguments.Length)
			{
				try
				{
					// Any exception from parsing a malformed string is reported as a wrong type
					// for argument 0.
					guidFactory = new Guid(arguments[0]);
				}
				catch
				{
					throw new Core.Commands.BatchWrongArgumentTypeException(BatchCommand, 0, typeof(Guid).Name);
				}
			}
			// A null view means the GUID did not yield a view, and is reported as argument 0 not
			// being a view factory.
			IView view = APEnvironment.Engine.Frame.OpenView(guidFactory, null);
			if (view != null)
				APEnvironment.Engine.Frame.ActiveView = view;
			else
				throw new Core.Commands.BatchWrongArgumentTypeException(BatchCommand, 0, typeof(IViewFactory).Name);
		}
		public void AddedToUI()
		{
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico"); }
		}
		public void RemovedFromUI()
		{
		}
		public Guid Category { get { return GUID_VIEWCOMMANDCATEGORY; } }

		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		#endregion
	}

	/// <summary>
	/// Command for creating a Cross-Reference-View
	/// </summary>
	[TypeGuid("{94201411-71C8-4A93-A861-A2887DB6BC1E}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_view_cross_reference_list.htm")]
	[AssociatedOnlineHelpTopic("core.CrossReferenceView.View.chm::/Cross_Reference_View.htm")]
	public class BrowseCrossReferences : IStandardCommand
	{
		#region ICommand Members
		/// <summary>
		/// Returned by Category, placing this command in the browsing group rather than the view
		/// group.
		/// </summary>
		private static readonly Guid GUID_BROWSINGCOMMANDCATEGORY = new Guid("{17416da3-1630-4ab1-b220-0325594825f3}");
		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
		public Guid Category { get { return GUID_BROWSINGCOMMANDCATEGORY; } }
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(LegacyStrings), "BrowseCrossReferencesCommandName");
			}
		}
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(LegacyStrings), "BrowseCrossReferencesCommandDescription");
			}
		}
		public string ToolTipText
		{
			get { return Name; }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico"); }
		}
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}
		public bool Enabled
		{
			// Enabled is tied to the context-menu test, so the command is enabled only when a name
			// to look up can be found.
			get { return IsVisible(true); }
		}

		private static readonly Guid GUID_CROSSREFERENCEVIEW = new Guid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}");
		/// <summary>
		/// Determines context sensitive visibility of the browse cross references command.
		/// </summary>
		/// <remarks>
		/// The command is visible, if the frame has an active project or a valid selection in an editor and/or a valid selection in an input assistant.
		/// </remarks>
		/// <param name="bContextMenu"></param>
		/// <returns></returns>
		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
			{
				// First case: the front editor is the active view. The command shows only if the
				// editor's object exists and there is a non-empty word at the selection.
				if (APEnvironment.Engine.Projects.PrimaryProject != null &&
					APEnvironment.Engine.Frame != null &&
					APEnvironment.Engine.Frame.EditorViewInFront != null &&
					APEnvironment.Engine.Frame.ActiveView == APEnvironment.Engine.Frame.EditorViewInFront)
				{
					long lSelectionPosition;
					int iSelectionLength;
					APEnvironment.Engine.Frame.EditorViewInFront.GetSelection(out lSelectionPosition, out iSelectionLength);
					IMetaObject pou = APEnvironment.Engine.Frame.EditorViewInFront.Editor.GetObjectToRead();
					if (pou == null)
						return false;
					string stWord = pou.Object.GetContentString(ref lSelectionPosition, ref iSelectionLength, true);
					if(string.IsNullOrEmpty(stWord))
						return false;
					return true;
				}
				else if (APEnvironment.Engine.Projects.PrimaryProject != null &&
					APEnvironment.Engine.Frame != null &&
					APEnvironment.Engine.Frame.ActiveView != null)
				{
					// Second case: the active view supplies the selection itself. It must report
					// success, a non-empty name and a non-empty object GUID.
					IView view = APEnvironment.Engine.Frame.ActiveView;
					if (view is IBrowserCommandsTarget)
					{
						string stSelection = null;
						Guid guidDeal = Guid.Empty;
						if (((IBrowserCommandsTarget)view).GetSelectionForCrossReferenceCommand(ref stSelection, ref guidDeal) 
							&& !string.IsNullOrEmpty(stSelection) && guidDeal != Guid.Empty)
							return true;
					}

				}
				return false;

			}
			else
			{
				// Outside context menus the command is always visible.
				return true;
			}
		}

		public string[] BatchCommand { get { return BATCH_COMMAND; } }
		/// <summary>
		/// Batch command words; ExecuteBatch accepts at most one extra argument, a factory GUID.
		/// </summary>
		private static readonly String[] BATCH_COMMAND = new string[] { "browse", "legacycrossreferences" };
		/// <summary>
		/// Polymorphically convoke the command.
		/// </summary>
		/// <remarks>
		/// The first (leading) argument (String) may hold the factory type guid. 
		/// </remarks>
		/// <param name="arguments">Command parameters of type string</param>
		public void ExecuteBatch(String[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length > 1)
				throw new Core.Commands.BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new Core.Commands.BatchInteractiveException(BatchCommand);
			Guid guidFactory = CrossReferenceViewFactory.TypeGuid;
			if (1 == arguments.Length)
			{
				try
				{
					guidFactory = new Guid(arguments[0]);
				}
				catch
				{
					throw new Core.Commands.BatchWrongArgumentTypeException(BatchCommand, 0, typeof(Guid).Name);
				}
			}
			string stName = string.Empty;
			Guid guidDeal = Guid.Empty;
			IMetaObject obj = null;
			IView activeView = APEnvironment.Engine.Frame.ActiveView;
			// Target-view path: guidDeal names an object in the primary project. If there is no
			// project or no object, the command returns without opening a view.
			if (activeView is IBrowserCommandsTarget && ((IBrowserCommandsTarget)activeView).GetSelectionForCrossReferenceCommand(ref stName, ref guidDeal))
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					obj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidDeal);
				}
				if (obj == null)
					return;
			}
			else
			{
				// Fallback path: the object comes from the front editor. With no editor or no
				// object, nothing happens.
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if (editorView == null)
					return;
				obj = editorView.Editor.GetObjectToRead();
				if (obj == null)
					return;
				// A focused watch list takes precedence over the editor's text selection as the
				// source of the name.
				IWatchListView4 watchListView = UIHelper.GetFirstFocusedUiElement<IWatchListView4>();
				if (watchListView != null)
				{
					bool bShowMenu = false;
					string stExpression = watchListView.GetSelectedExpression(false, out bShowMenu);
					// A dotted expression keeps only its last segment, for example "inst.sub.x"
					// gives "x"; an undotted one is used whole.
					if (stExpression.Contains("."))
					{
						string[] results = stExpression.Split('.');
						if(results.Length > 1)
							stName = results[results.Length - 1];
					}
					else
						stName = stExpression;
				}
				else
				{
					long lSelectionPosition;
					int iSelectionLength;
					editorView.GetSelection(out lSelectionPosition, out iSelectionLength);
					stName = obj.Object.GetContentString(ref lSelectionPosition, ref iSelectionLength, true);
				}
				// Without a name there is nothing to look up, so no view is opened.
				if (string.IsNullOrEmpty(stName))
					return;
			}

			// Only a CrossReferenceView receives the name and object; a view of another type is
			// opened but left unfilled.
			IView view = APEnvironment.Engine.Frame.OpenView(guidFactory, null);
			if (view != null)
			{
				if (view is CrossReferenceView)
				{
					((CrossReferenceView)view).ShowCrossReferences(stName, obj);
				}
			}
			else
				throw new Core.Commands.BatchWrongArgumentTypeException(BatchCommand, 0, typeof(IViewFactory).Name);
		}

		/// <summary>
		/// Creates an array that could be imported as a batch file.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}
		#endregion
	}


	/// <summary>
	/// Message category for cross reference commands.
	/// </summary>
	[TypeGuid("{E31DBBAB-DAB0-4095-BA01-467F519CBC65}")]
	public class CrossRefMessageCategory : IMessageCategory
	{
		#region IMessageCategory methods
		/// <summary>
		/// Icon für die Nachrichten-Kategorie
		/// </summary> 
		public Icon Icon
		{
			get
			{
				// The category has no icon.
				return null;
			}
		}
		/// <summary>
		/// Name der Nachrichten-Kategorie
		/// </summary> 
		public string Text
		{
			// The caption is localized through CrossReferenceView.I18N.
			get { return CrossReferenceView.I18N("CrossReferences"); }
		}

		#endregion
	}
}
