using System;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// Base class for the commands that open the replace view.
	/// </summary>
	public abstract class AbstractReplaceCommand : IStandardCommand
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

			// Close any find view, taking over its search text and position
			IView[] views = APEnvironment.Engine.Frame.GetViews(FindViewFactory.TypeGuid);
			Debug.Assert(views != null);
			string stFindWhat = null;
			Rectangle floatingRectangle = Rectangle.Empty;
			foreach (IView view in views) {
				// Only a find view that is not hidden hands over its search text. A hidden one is
				// closed without passing its text on.
				if (view is FindView && APEnvironment.Engine.Frame is IFrame9
					&& ((IFrame9)APEnvironment.Engine.Frame).GetVisibility(view) != ViewVisibility.Hidden) {
					stFindWhat = ((FindView)view).FindWhat;
				}
				// The floating position is taken from every find view, whether hidden or not. If
				// there are several, the last one wins.
				if (view is FindView && APEnvironment.Engine.Frame is IFrame11) {
					floatingRectangle = ((IFrame11)APEnvironment.Engine.Frame).GetFloatingRectangle(view, true);
				}
				// Find views are closed before the replace view opens, so the two panels are never
				// both shown by this command.
				APEnvironment.Engine.Frame.CloseView(view);
			}

			ReplaceView replaceView = APEnvironment.Engine.Frame.OpenView(ReplaceViewFactory.TypeGuid, (string)null) as ReplaceView;
			Debug.Assert(replaceView != null);
			// stFindWhat stays null and the rectangle stays empty when no visible find view
			// existed. UpdateSettings receives them as they are.
			replaceView.UpdateSettings(stFindWhat, bProject, floatingRectangle);
			APEnvironment.Engine.Frame.ActiveView = replaceView;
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
