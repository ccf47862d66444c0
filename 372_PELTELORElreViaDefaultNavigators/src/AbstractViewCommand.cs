using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// Base class of the commands that open a navigator view.
	/// </summary>
	/// <remarks>
	/// The commands are registered under the GUID 'GUID_VIEWCOMMANDCATEGORY'.
	/// </remarks>
	public abstract class AbstractViewCommand : IStandardCommand
	{
		#region [public] Abstract properties
		/// <summary>
		/// Icon to show in 'small icon mode'
		/// </summary>
		public abstract System.Drawing.Icon SmallIcon { get; }

		/// <summary>
		/// Icon to show in 'large icon mode'
		/// </summary>
		public abstract System.Drawing.Icon LargeIcon { get; }

		/// <summary>
		/// Localized name of the command
		/// </summary>
		public abstract string Name { get; }

		/// <summary>
		/// Localized descriptive text of the command.
		/// </summary>
		public abstract string Description { get; }

		/// <summary>Batch command.</summary>
		public abstract string[] BatchCommand { get; }

		/// <summary>The Guid of the view factory that is opened by the command.</summary>
		protected abstract Guid FactoryGuid { get; }
		#endregion

		#region [public] IStandardCommand
		/// <summary>
		/// Create an array of strings containing the values of the interactive properties
		/// of the command.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			// View commands have no interactive properties, so this always returns an empty array,
			// which is what ExecuteBatch requires.
			return new string[] {};
		}

		public string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}

		/// <summary>
		/// Verifies if the command can be shown in its current state.
		/// </summary>
		/// <param name="bContextMenu">true if command should be shown in the context menu,
		/// false for main menue, toolbar or any other</param>
		/// <returns>true: command can be visible</returns>
		public virtual bool IsVisible(bool bContextMenu)
		{
			// View commands appear only in the main menu, toolbar and similar places, never in a
			// context menu.
			return !bContextMenu;
		}

		/// <summary>
		/// Command is currently executable.
		/// </summary>
		public virtual bool Enabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Command has been added to user interface
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// Command has been removed from user interface
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// See documentation of IStandardCommand.Category.
		/// </summary>
		public Guid Category
		{
			get { return GUID_VIEWCOMMANDCATEGORY; }
		}

		/// <summary>
		/// Execute the command as batch: opens and activates the view of the factory.
		/// </summary>
		/// <param name="arguments">Array of strings (must be empty)</param>
		public virtual void ExecuteBatch(string[] arguments)
		{
			// The checks run in this order: null arguments, then the argument count, then the
			// frame. A call with arguments and no frame therefore reports too many arguments.
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			// Opening a view needs a frame; without one the command cannot run, as in a
			// non-interactive batch.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			// OpenView may return null. In that case the active view is left as it was.
			IView view = APEnvironment.Engine.Frame.OpenView(FactoryGuid, null);
			if (view != null)
				APEnvironment.Engine.Frame.ActiveView = view;
		}
		#endregion

		/// <summary>
		/// Every command derived from this class reports this category.
		/// </summary>
		internal static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
		internal static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
	}
}
