using System;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using System.Globalization;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// command 'Make Same Width'
	/// </summary>
	[TypeGuid("{C48E34A3-BCAE-44E0-9241-1289B50C587B}")]
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_MakeSameWidth.htm")]
	public class VisualMakeSameWidth : IStandardCommand
	{
		/// <summary>
		/// creates batch arguments
		/// </summary>
		public String[] CreateBatchArguments()
		{
			// Takes no parameters, so recorded batch lines carry only the keyword.
			return new String[0];
		}
        /// <summary>
        /// tooltip text
        /// </summary>
		public String ToolTipText
		{
			get
			{
				return Name;
			}
		}
        /// <summary>
        /// determine if command is visible
        /// </summary>
        /// <param name="bContextMenu">Flag if it is for context menu</param>
		public bool IsVisible(bool bContextMenu)
		{
			// Shares the screen editor visibility rule used by every command in this file.
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

        /// <summary>
        /// large icon
        /// </summary>
		public Icon LargeIcon
		{
			get
			{
				// Reuses the small icon, so both sizes come from one resource file.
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
				// Resource key. It must match an entry in the Strings resources.
				return _resourceMgr.GetString("VisualMakeSameWidth_Description", CultureInfo.CurrentUICulture);
			}
		}
        /// <summary>
        /// name
        /// </summary>
		public String Name
		{
			get
			{
				return _resourceMgr.GetString("VisualMakeSameWidth_Name", CultureInfo.CurrentUICulture);
			}
		}
        /// <summary>
        /// is command enabled
        /// </summary>
		public bool Enabled
		{
			get
			{
				// The enabled check and the ChangeSize call below both use MakeSameWidth. Changing
				// one without the other lets the menu state and the action disagree.
				return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.MakeSameWidth);
			}
		}
        /// <summary>
        /// executes batch
        /// </summary>
		public void ExecuteBatch(String[] arguments)
		{
			if (arguments == null)
			{
				// Null is rejected outright. Only an empty array runs the command.
				throw new ArgumentNullException("arguments");
			}
			else if (arguments.Length > 0)
			{
				// Zero arguments are allowed, so any argument counts as too many.
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			// Resolves the open screen editor at run time, including one inside a compound element
			// list.
			VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// With no editor open, the call returns quietly with no error.
			if (visualEditor != null)
			{
				visualEditor.ChangeSize(VisualCommandType.MakeSameWidth);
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
					"PELTELOR.ElreVia.VisualEditor.Resources.MakeSameWidth.ico");
			}
		}
        /// <summary>
        /// method for event call 'OnCommandRemovedFromUI'
        /// </summary>
		public void RemovedFromUI()
		{
		}

        /// <summary>
        /// Per-instance reader over the shared Strings resource table.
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
				return VisualMakeSameWidth.BATCH_COMMAND;
			}
		}
        /// <summary>
        /// Script keyword "visual makesamewidth". Existing batch files depend on these exact
        /// tokens.
        /// </summary>
        static readonly String[] BATCH_COMMAND = new String[] { "visual", "makesamewidth" };
	}

	/// <summary>
	/// command 'Make Same Heigth'
	/// </summary>
	[TypeGuid("{DD45C127-14D2-47E3-90EC-D0FFB009A6F5}")]
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_MakeSameHeight.htm")]
	public class VisualMakeSameHeigth : IStandardCommand
	{
		/// <summary>
		/// creates batch arguments
		/// </summary>
		public String[] CreateBatchArguments()
		{
			// No parameters, so the batch form is the keyword alone.
			return new String[0];
		}
        /// <summary>
        /// tooltip text
        /// </summary>
		public String ToolTipText
		{
			get
			{
				return Name;
			}
		}
        /// <summary>
        /// determine if command is visible
        /// </summary>
        /// <param name="bContextMenu">Flag if it is for context menu</param>
		public bool IsVisible(bool bContextMenu)
		{
			// Same visibility rule as the other screen editor commands.
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

        /// <summary>
        /// large icon
        /// </summary>
		public Icon LargeIcon
		{
			get
			{
				// One icon file serves both sizes.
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
				// The resource key, icon file and batch keyword all use the spelling "Heigth".
				// They must keep matching the resource and icon names as they stand.
				return _resourceMgr.GetString("VisualMakeSameHeigth_Description", CultureInfo.CurrentUICulture);
			}
		}
        /// <summary>
        /// name
        /// </summary>
		public String Name
		{
			get
			{
				return _resourceMgr.GetString("VisualMakeSameHeigth_Name", CultureInfo.CurrentUICulture);
			}
		}
        /// <summary>
        /// is command enabled
        /// </summary>
		public bool Enabled
		{
			get
			{
				// The enum member is MakeSameHeigth. It must match the value passed to ChangeSize
				// below.
				return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.MakeSameHeigth);
			}
		}
        /// <summary>
        /// executes batch
        /// </summary>
		public void ExecuteBatch(String[] arguments)
		{
			if (arguments == null)
			{
				// Null is a caller error. Only an empty array is accepted.
				throw new ArgumentNullException("arguments");
			}
			else if (arguments.Length > 0)
			{
				// The expected argument count is 0.
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			// Targets the currently open screen editor, including one inside a compound element
			// list.
			VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// If no editor is open, the command is a silent no-op.
			if (visualEditor != null)
			{
				visualEditor.ChangeSize(VisualCommandType.MakeSameHeigth);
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
				// The file name carries the "Heigth" spelling and must match the embedded resource
				// exactly.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
					"PELTELOR.ElreVia.VisualEditor.Resources.MakeSameHeigth.ico");
			}
		}
        /// <summary>
        /// method for event call 'OnCommandRemovedFromUI'
        /// </summary>
		public void RemovedFromUI()
		{
		}

        /// <summary>
        /// Per-instance reader over the shared Strings resource table.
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
				return VisualMakeSameHeigth.BATCH_COMMAND;
			}
		}
        /// <summary>
        /// Scripts must write "makesameheigth" with this spelling. Changing it breaks existing
        /// batch files.
        /// </summary>
        static readonly String[] BATCH_COMMAND = new String[] { "visual", "makesameheigth" };
	}

	/// <summary>
	/// command 'Make Same Size'
	/// </summary>
	[TypeGuid("{04AFCB66-352F-495E-83B4-BED29EEB4ECF}")]
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_MakeSameSize.htm")]
	public class VisualMakeSameSize : IStandardCommand
	{
		/// <summary>
		/// creates batch arguments
		/// </summary>
		public String[] CreateBatchArguments()
		{
			// No parameters, so the batch form is the keyword alone.
			return new String[0];
		}
        /// <summary>
        /// tooltip text
        /// </summary>
		public String ToolTipText
		{
			get
			{
				return Name;
			}
		}
        /// <summary>
        /// determine if command is visible
        /// </summary>
        /// <param name="bContextMenu">Flag if it is for context menu</param>
		public bool IsVisible(bool bContextMenu)
		{
			// Same visibility rule as the other screen editor commands.
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

        /// <summary>
        /// large icon
        /// </summary>
		public Icon LargeIcon
		{
			get
			{
				// Both icon sizes come from the same resource.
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
				// Must match a key in the Strings resources.
				return _resourceMgr.GetString("VisualMakeSameSize_Description", CultureInfo.CurrentUICulture);
			}
		}
        /// <summary>
        /// name
        /// </summary>
		public String Name
		{
			get
			{
				return _resourceMgr.GetString("VisualMakeSameSize_Name", CultureInfo.CurrentUICulture);
			}
		}
        /// <summary>
        /// is command enabled
        /// </summary>
		public bool Enabled
		{
			get
			{
				// Enablement and the ChangeSize call below both use MakeSameSize.
				return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.MakeSameSize);
			}
		}
        /// <summary>
        /// executes batch
        /// </summary>
		public void ExecuteBatch(String[] arguments)
		{
			if (arguments == null)
			{
				// Null is rejected. An empty array is the only valid input.
				throw new ArgumentNullException("arguments");
			}
			else if (arguments.Length > 0)
			{
				// Any argument is too many, since the expected count is 0.
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			// Acts only on the currently open screen editor.
			VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// No open editor means nothing happens and no error is raised.
			if (visualEditor != null)
			{
				visualEditor.ChangeSize(VisualCommandType.MakeSameSize);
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
					"PELTELOR.ElreVia.VisualEditor.Resources.MakeSameSize.ico");
			}
		}
        /// <summary>
        /// method for event call 'OnCommandRemovedFromUI'
        /// </summary>
		public void RemovedFromUI()
		{
		}

        /// <summary>
        /// Per-instance reader over the shared Strings resource table.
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
				return VisualMakeSameSize.BATCH_COMMAND;
			}
		}
        /// <summary>
        /// Batch keyword "visual makesamesize". Scripts depend on it.
        /// </summary>
        static readonly String[] BATCH_COMMAND = new String[] { "visual", "makesamesize" };
	}

    /// <summary>
    /// command 'Size To Grid'
    /// </summary>
    [TypeGuid("{DEC2E780-98E8-4F46-9BDC-D02B70DE060E}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_alignment.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_SizeToGrid.htm")]
    public class VisualSizeToGrid : IStandardCommand
    {
        /// <summary>
        /// creates batch arguments
        /// </summary>
        public String[] CreateBatchArguments()
        {
            // No parameters, so the batch form is the keyword alone.
            return new String[0];
        }
        /// <summary>
        /// tooltip text
        /// </summary>
        public String ToolTipText
        {
            get
            {
                return Name;
            }
        }
        /// <summary>
        /// determine if command is visible
        /// </summary>
        /// <param name="bContextMenu">Flag if it is for context menu</param>
        public bool IsVisible(bool bContextMenu)
        {
            // Same visibility rule as the other screen editor commands.
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        /// <summary>
        /// large icon
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                // Both icon sizes come from the same resource.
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
                // Must match a key in the Strings resources.
                return _resourceMgr.GetString("VisualSizeToGrid_Description", CultureInfo.CurrentUICulture);
            }
        }
        /// <summary>
        /// name
        /// </summary>
        public String Name
        {
            get
            {
                return _resourceMgr.GetString("VisualSizeToGrid_Name", CultureInfo.CurrentUICulture);
            }
        }
        /// <summary>
        /// is command enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Enabled by the SizeToGrid command type, the same value passed to ChangeSize
                // below.
                return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.SizeToGrid);
            }
        }
        /// <summary>
        /// executes batch
        /// </summary>
        public void ExecuteBatch(String[] arguments)
        {
            if (arguments == null)
            {
                // Null is rejected. An empty array is the only valid input.
                throw new ArgumentNullException("arguments");
            }
            else if (arguments.Length > 0)
            {
                // Any argument is too many, since the expected count is 0.
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            // Acts on the open editor only, including one inside a compound element list.
            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // No editor open means a silent no-op.
            if (visualEditor != null)
            {
                // Goes through the same ChangeSize path as the equal-size commands. Only the
                // command type differs.
                visualEditor.ChangeSize(VisualCommandType.SizeToGrid);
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
                    "PELTELOR.ElreVia.VisualEditor.Resources.SizeToGrid.ico");
            }
        }
        /// <summary>
        /// method for event call 'OnCommandRemovedFromUI'
        /// </summary>
        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Per-instance reader over the shared Strings resource table.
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
                return VisualSizeToGrid.BATCH_COMMAND;
            }
        }
        /// <summary>
        /// Batch keyword "visual sizetogrid". Scripts depend on it.
        /// </summary>
        static readonly String[] BATCH_COMMAND = new String[] { "visual", "sizetogrid" };
    }
}
