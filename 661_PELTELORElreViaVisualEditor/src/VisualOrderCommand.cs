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
	/// command 'bring to front'
	/// </summary>
	[TypeGuid("{85B7C280-5694-4dcb-919E-04D29148D982}")]
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_order.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/Bring_to_front.htm")]
	[AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Bring_to_front.htm")]
	public class VisualBringToFront : IStandardCommand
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
				// Must match a key in the Strings resources.
				return _resourceMgr.GetString("VisualBringToFront_Description", CultureInfo.CurrentUICulture);
			}
		}
        /// <summary>
        /// name
        /// </summary>
		public String Name
		{
			get
			{
				return _resourceMgr.GetString("VisualBringToFront_Name", CultureInfo.CurrentUICulture);
			}
		}
        /// <summary>
        /// is command enabled
        /// </summary>
		public bool Enabled
		{
			get
			{
				// All four ordering commands share one enabled state from OrderHelper. They are
				// enabled or disabled together, whatever the direction.
				return VisualCommandHelper.OrderHelper.Enabled;
			}
		}
        /// <summary>
        /// executes batch
        /// </summary>
		public void ExecuteBatch(String[] arguments)
		{
			// Null is rejected. An empty array is the only valid input.
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			else if (arguments.Length > 0)
			{
				// Any argument is too many, since the expected count is 0.
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			// Acts on the currently open screen editor, including one inside a compound element
			// list.
			VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// With no editor open, nothing happens and no error is raised.
			if (visualEditor != null)
			{
				// true moves the selection fully to the front. Send to back passes false to the
				// same method.
				visualEditor.Order(true);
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
					"PELTELOR.ElreVia.VisualEditor.Resources.BringToFront.ico");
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
				return VisualBringToFront.BATCH_COMMAND;
			}
		}
        /// <summary>
        /// Batch keyword "visual bringtofront". Scripts depend on it.
        /// </summary>
        static readonly String[] BATCH_COMMAND = new String[] { "visual", "bringtofront" };
	}

	/// <summary>
	/// command 'send to back'
	/// </summary>
	[TypeGuid("{6332A20E-28FE-4a3b-9034-85D4916CE35F}")]
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_order.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_send_to_back.htm")]
	[AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/visu_send_to_back.htm")]
	public class VisualSendToBack : IStandardCommand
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
				// Both icon sizes come from one resource.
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
				return _resourceMgr.GetString("VisualSendToBack_Description", CultureInfo.CurrentUICulture);
			}
		}
        /// <summary>
        /// name
        /// </summary>
		public String Name
		{
			get
			{
				return _resourceMgr.GetString("VisualSendToBack_Name", CultureInfo.CurrentUICulture);
			}
		}
        /// <summary>
        /// is command enabled
        /// </summary>
		public bool Enabled
		{
			get
			{
				// Shares the OrderHelper enabled state with the other three ordering commands.
				return VisualCommandHelper.OrderHelper.Enabled;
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
				// The expected argument count is 0.
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			// Targets the open screen editor only.
			VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// No editor open means a silent no-op.
			if (visualEditor != null)
			{
				// false is the opposite direction of Order(true) in bring to front.
				visualEditor.Order(false);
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
					"PELTELOR.ElreVia.VisualEditor.Resources.SendToBack.ico");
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
				return VisualSendToBack.BATCH_COMMAND;
			}
		}
        /// <summary>
        /// Batch keyword "visual sendtoback". Scripts depend on it.
        /// </summary>
        static readonly String[] BATCH_COMMAND = new String[] { "visual", "sendtoback" };
	}

    /// <summary>
    /// command 'Bring one to front'
    /// </summary>
    [TypeGuid("{88A3E153-32C6-4cf6-BC37-EC58877A4852}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_order.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/Bring_one_to_front.htm")]
    [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Bring_one_to_front.htm")]
    public class VisualBringOneToFront : IStandardCommand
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
                // Both icon sizes come from one resource.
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
                return _resourceMgr.GetString("VisualBringOneToFront_Description", CultureInfo.CurrentUICulture);
            }
        }
        /// <summary>
        /// name
        /// </summary>
        public String Name
        {
            get
            {
                return _resourceMgr.GetString("VisualBringOneToFront_Name", CultureInfo.CurrentUICulture);
            }
        }
        /// <summary>
        /// is command enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Uses the same OrderHelper state as the full front and back commands.
                return VisualCommandHelper.OrderHelper.Enabled;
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
            // Acts on the open screen editor, including one inside a compound element list.
            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // Without an open editor the call does nothing.
            if (visualEditor != null)
            {
                // OrderByOne moves one step rather than all the way. true is the toward-front
                // direction.
                visualEditor.OrderByOne(true);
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
                    "PELTELOR.ElreVia.VisualEditor.Resources.BringOneToFront.ico");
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
                return VisualBringOneToFront.BATCH_COMMAND;
            }
        }
        /// <summary>
        /// Batch keyword "visual bringonetofront". Scripts depend on it.
        /// </summary>
        static readonly String[] BATCH_COMMAND = new String[] { "visual", "bringonetofront" };
    }

    /// <summary>
    /// command 'Send one To back'
    /// </summary>
    [TypeGuid("{83C320B9-49CA-4fbc-846A-1F685656C6AE}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_order.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/Send_one_to_back.htm")]
    [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Send_one_to_back.htm")]
    public class VisualSendOneToBack : IStandardCommand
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
                // Both icon sizes come from one resource.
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
                return _resourceMgr.GetString("VisualSendOneToBack_Description", CultureInfo.CurrentUICulture);
            }
        }
        /// <summary>
        /// name
        /// </summary>
        public String Name
        {
            get
            {
                return _resourceMgr.GetString("VisualSendOneToBack_Name", CultureInfo.CurrentUICulture);
            }
        }
        /// <summary>
        /// is command enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Shares the single OrderHelper enabled state.
                return VisualCommandHelper.OrderHelper.Enabled;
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
                // The expected argument count is 0.
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            // Targets the open screen editor only.
            VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // No editor open means a silent no-op.
            if (visualEditor != null)
            {
                // Single-step move in the toward-back direction, the counterpart of
                // OrderByOne(true).
                visualEditor.OrderByOne(false);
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
                    "PELTELOR.ElreVia.VisualEditor.Resources.SendOneToBack.ico");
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
                return VisualSendOneToBack.BATCH_COMMAND;
            }
        }
        /// <summary>
        /// Batch keyword "visual sendonetoback". Scripts depend on it.
        /// </summary>
        static readonly String[] BATCH_COMMAND = new String[] { "visual", "sendonetoback" };
    }
}
