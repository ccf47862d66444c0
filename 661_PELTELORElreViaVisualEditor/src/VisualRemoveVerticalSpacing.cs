using System;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using System.Globalization;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// command 'Remove Vertical Spacing'
	/// </summary>
	[TypeGuid("{9CFBB0FF-E581-455C-99DB-60B82EEAE22B}")]
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_RemoveVerticalSpacing.htm")]
	public class VisualRemoveVerticalSpacing : IStandardCommand
	{
		/// <summary>
		/// creates batch arguments
		/// </summary>
		public String[] CreateBatchArguments()
		{
			// Takes no parameters, so a batch line is the command keyword alone, and ExecuteBatch
			// rejects anything more.
			return new String[0];
		}
        /// <summary>
        /// tooltip text
        /// </summary>
		public String ToolTipText
		{
			get
			{
				// The tooltip repeats the localized name because there is no separate tooltip
				// resource.
				return Name;
			}
		}
        /// <summary>
        /// determine if command is visible
        /// </summary>
        /// <param name="bContextMenu">Flag if it is for context menu</param>
		public bool IsVisible(bool bContextMenu)
		{
			// Shares the visibility rule of the other screen editor commands, so it shows up
			// wherever they do.
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

        /// <summary>
        /// large icon
        /// </summary>
		public Icon LargeIcon
		{
			get
			{
				// Both icon sizes use the same file, and each read loads it again through the
				// engine resource manager.
				return this.SmallIcon;
			}
		}
        /// <summary>
        /// description
        /// </summary>
		public String Description
		{
			get
			{
				// The key must match an entry in the Strings resources. A missing key yields no
				// text rather than an error.
				return _resourceMgr.GetString("VisualRemoveVerticalSpacing_Description", CultureInfo.CurrentUICulture);
			}
		}
        /// <summary>
        /// name
        /// </summary>
		public String Name
		{
			get
			{
				return _resourceMgr.GetString("VisualRemoveVerticalSpacing_Name", CultureInfo.CurrentUICulture);
			}
		}
        /// <summary>
        /// is command enabled
        /// </summary>
		public bool Enabled
		{
			get
			{
				// Enablement is keyed by the command type, the same value passed to MakeSpacing
				// below. Keep the two in step.
				return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.RemoveVerticalSpacing);
			}
		}
        /// <summary>
        /// executes batch
        /// </summary>
		public void ExecuteBatch(String[] arguments)
		{
			// A null array is a caller error and fails loudly. An empty array is the only valid
			// input.
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			else if (arguments.Length > 0)
			{
				// The expected count is 0, so any argument at all is reported as too many.
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			// Acts only on the editor the helper reports as currently open. That includes one
			// inside a compound element list.
			VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// With no open editor, the batch call does nothing and reports no error.
			if (visualEditor != null)
			{
				visualEditor.MakeSpacing(VisualCommandType.RemoveVerticalSpacing);
			}
		}

        /// <summary>
        /// method for event call 'OnAddingToUI'
        /// </summary>
		public void AddedToUI()
		{
		}

        /// <summary>
        /// small icon
        /// </summary>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
					"PELTELOR.ElreVia.VisualEditor.Resources.RemoveVerticalSpacing.ico");
			}
		}
        /// <summary>
        /// method for event call 'OnCommandRemovedFromUI'
        /// </summary>
		public void RemovedFromUI()
		{
		}

        /// <summary>
        /// A separate resource reader per command instance, reading the same Strings table as the
        /// other commands.
        /// </summary>
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));
        /// <summary>
        /// category guid
        /// </summary>
		public Guid Category
		{
			get
			{
				return VisualEditorCommandCategory.Guid;
			}
		}
        /// <summary>
        /// batch
        /// </summary>
		public string[] BatchCommand
		{
			get
			{
				return VisualRemoveVerticalSpacing.BATCH_COMMAND;
			}
		}
        /// <summary>
        /// Batch scripts call this as "visual removeverticalspacing". Renaming either token breaks
        /// existing scripts.
        /// </summary>
        static readonly String[] BATCH_COMMAND = new String[] { "visual", "removeverticalspacing" };
	}
}
