using System;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// Base class for the commands that open the find view.
	/// </summary>
	public abstract class AbstractFindCommand : IStandardCommand
	{
		#region Abstract members

		public abstract string[] CreateBatchArguments();
		public abstract string ToolTipText { get; }
		public abstract string Description { get; }
		public abstract string Name { get; }
		public abstract bool Enabled { get; }
		public abstract Icon SmallIcon { get; }
		public abstract string[] BatchCommand { get; }

		#endregion

		#region IStandardCommand Members

		/// <summary>
		/// These commands are shown in menus and toolbars but never in context menus.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}
		public Icon LargeIcon { get { return SmallIcon; } }

		#endregion

		#region ICommand Members

		/// <summary>
		/// Executes the command in batch mode.
		/// </summary>
		/// <param name="arguments">Used to pass command arguments.</param>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null) {
				throw new ArgumentNullException("arguments");
			}
			if (arguments.Length > 1) {
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);
			}
			if (APEnvironment.Engine.Frame == null) {
				throw new BatchInteractiveException(this.BatchCommand);
			}

			// Only the exact argument "Project", case-sensitive, selects project-wide search. Any
			// other single argument falls back to the editor scope.
			bool bProject = (arguments.Length > 0 && arguments[0] == "Project");

			// Close any replace view, taking over its search text and position
			IView[] views = APEnvironment.Engine.Frame.GetViews(ReplaceViewFactory.TypeGuid);
			Debug.Assert(views != null);
			string stFindWhat = null;
			Rectangle floatingRectangle = Rectangle.Empty;
			foreach (IView view in views) {
				// Only a replace view that is not hidden hands over its search text. A hidden one
				// is closed without passing its text on.
				if (view is ReplaceView && APEnvironment.Engine.Frame is IFrame9
					&& ((IFrame9)APEnvironment.Engine.Frame).GetVisibility(view) != ViewVisibility.Hidden) {
					stFindWhat = ((ReplaceView)view).FindWhat;
				}
				// The floating position is taken from every replace view, whether hidden or not.
				// If there are several, the last one wins.
				if (view is ReplaceView && APEnvironment.Engine.Frame is IFrame11) {
					floatingRectangle = ((IFrame11)APEnvironment.Engine.Frame).GetFloatingRectangle(view, true);
				}
				// Replace views are closed before the find view opens, so the two panels are never
				// both shown by this command.
				APEnvironment.Engine.Frame.CloseView(view);
			}

			FindView findView = APEnvironment.Engine.Frame.OpenView(FindViewFactory.TypeGuid, (string)null) as FindView;
			Debug.Assert(findView != null);
			// stFindWhat stays null and the rectangle stays empty when no visible replace view
			// existed. UpdateSettings receives them as they are.
			findView.UpdateSettings(stFindWhat, bProject, floatingRectangle);
			APEnvironment.Engine.Frame.ActiveView = findView;
		}

		/// <summary>
		/// Invoked when the command is added to the UI.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// Invoked when the command is removed from the UI.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// Specifies a Global Unique Identifier for the command category
		/// that this command belongs to.
		/// </summary>
		public Guid Category { get { return FindReplaceCommandCategory.TypeGuid; } }

		#endregion
	}
}
