/*
 * Base classes for command customizations. Each ICustomizedCommand member receives the original
 * command and by default forwards the call straight to it, so a subclass overrides only what it
 * changes. A subclass names the command it wraps through OriginalCommandGuid. One intermediate
 * class replaces only the visibility rule for text list commands. A concrete class binds that rule
 * to one original command by a fixed GUID string.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Utilities;
	using PELTELOR.ElreVia.Engine;
    using PELTELOR.ElreVia.LibraryManager;
    using PELTELOR.ElreVia.ObjectManagerUtilities;
    using PELTELOR.ElreVia.VisualObject;

	/// <summary>
	/// Implements a customized command.
	/// </summary>
	public abstract class CommandCustomizationBase : ICustomizedCommand
	{
		#region ICustomization members
		public virtual void AddedToUI(ICommand originalCommand)
		{
			// Every pass-through asserts the original command only in debug builds. Release builds
			// call it without the check.
			Debug.Assert(originalCommand != null);
			originalCommand.AddedToUI();
		}

		public virtual void ExecuteBatch(string[] arguments, ICommand originalCommand)
		{
			Debug.Assert(originalCommand != null);
			originalCommand.ExecuteBatch(arguments);
		}

		/// <summary>
		/// Returns the original command's batch command unchanged.
		/// </summary>
		public virtual string[] GetBatchCommand(ICommand originalCommand)
		{
			Debug.Assert(originalCommand != null);
			return originalCommand.BatchCommand;
		}

		public virtual Guid GetCategory(ICommand originalCommand)
		{
			Debug.Assert(originalCommand != null);
			return originalCommand.Category;
		}

		public virtual string GetDescription(ICommand originalCommand)
		{
			Debug.Assert(originalCommand != null);
			return originalCommand.Description;
		}

		public virtual bool GetEnabled(ICommand originalCommand)
		{
			Debug.Assert(originalCommand != null);
			return originalCommand.Enabled;
		}

		public virtual Icon GetLargeIcon(ICommand originalCommand)
		{
			Debug.Assert(originalCommand != null);
			return originalCommand.LargeIcon;
		}

		public virtual string GetName(ICommand originalCommand)
		{
			Debug.Assert(originalCommand != null);
			return originalCommand.Name;
		}

		public virtual Icon GetSmallIcon(ICommand originalCommand)
		{
			Debug.Assert(originalCommand != null);
			return originalCommand.SmallIcon;
		}

		public virtual string GetToolTipText(ICommand originalCommand)
		{
			Debug.Assert(originalCommand != null);
			return originalCommand.ToolTipText;
		}

		/// <summary>
		/// Forwards the context-menu flag unchanged, so the original decides visibility separately
		/// for menus and context menus.
		/// </summary>
		public virtual bool IsVisible(bool bContextMenu, ICommand originalCommand)
		{
			Debug.Assert(originalCommand != null);
			return originalCommand.IsVisible(bContextMenu);
		}

		public virtual void RemovedFromUI(ICommand originalCommand)
		{
			Debug.Assert(originalCommand != null);
			originalCommand.RemovedFromUI();
		}

		#endregion ICustomization members
		/// <summary>
		/// Identifies the original command this customization wraps. Each concrete subclass must
		/// supply it.
		/// </summary>
		public abstract Guid OriginalCommandGuid { get; }
	}

	/// <summary>
	/// Implements a shared base class for customization of text list commands.
	/// </summary>
	public abstract class CommandCustomization_SpecialTextListCommands : CommandCustomizationBase
	{

		#region ICustomization members

		/// <summary>
		/// The original command is ignored here. The command is visible only while the compound
		/// visual editor is active and the project-specific no-pool-objects query, called with 0
		/// and false, returns false.
		/// </summary>
		public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
		{
			return 
				VisualCommandHelper.CompoundVisualEditorActive
				&& !Utilities.GetNoPoolObjectsProjectSpecific(0, false);
		}

		#endregion ICustomization members
	}

    /// <summary>
    /// Implements a customization of the "create system textlist" command.
    /// </summary>
    [TypeGuidAttribute("{273D294E-119B-4E35-95F8-E08913993ACF}")]
    public class TextlistCommandCustomization_CreateSystemTextList : CommandCustomization_SpecialTextListCommands
    {

        #region ICustomization members

        public override System.Guid OriginalCommandGuid
        {
            get
            {
                // Returns a new Guid parsed from a fixed string on each call, linking this class
                // to that one original command.
                return new Guid("{82C0C3FC-24FA-48CC-9895-A528315B4E66}");
            }
        }

        #endregion

    }
}
