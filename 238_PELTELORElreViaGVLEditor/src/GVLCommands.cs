using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.GVLEditor
{
	/// <summary>
	/// Command category that groups the save, restore and clear commands for persistent variables.
	/// </summary>
	[TypeGuid("{A5AF936C-AEB4-4467-AD07-A8F333E08490}")]
	internal class GVLCommands : ICommandCategory
	{
		/// <summary>
		/// Same value as the TypeGuid on this class. The commands name their category through this
		/// field.
		/// </summary>
		internal static readonly Guid TheGuid = new Guid("{A5AF936C-AEB4-4467-AD07-A8F333E08490}");
		#region ICommandCategory Member

		public string Text
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_PersistentCategory"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_PersistentDescription"); }
		}

		#endregion
	}

	// Saves the current values of a persistent GVL while the editor is online.
	[TypeGuid("{88B99E55-2D0D-4385-8329-104DA9403895}")]
#pragma warning disable 0618, 1591
#region CodeAnalysis
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
#endregion
#pragma warning restore 0618, 1591
	public class SaveActualValues : IStandardCommand
	{
		/// <summary>
		/// Creates the batch create arguments.
		/// </summary>
		/// <returns>System.String[].</returns>
		public string[] CreateBatchArguments()
		{
			// Produces no arguments, and ExecuteBatch rejects any argument.
			return new string[0];
		}
		#region IStandardCommand Member

		/// <summary>
		/// Added the T UI.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// Removeds from UI.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// Gets the category.
		/// </summary>
		/// <value>The category.</value>
		public Guid Category
		{
			get { return GVLCommands.TheGuid;}
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_Save_Name"); }
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_Save_Desc"); }
		}

		/// <summary>
		/// Gets the tool tip text.
		/// </summary>
		/// <value>The tool tip text.</value>
		public string ToolTipText
		{
			get { return Description; }
		}

		/// <summary>
		/// Gets the small icon.
		/// </summary>
		/// <value>The small icon.</value>
		public Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the large icon.
		/// </summary>
		/// <value>The large icon.</value>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="SaveActualValues"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public bool Enabled
		{
			get
			{
				// Enabled only with a focused GVL editor, an available persistent value storage
				// and an online application.
				GVLEditor editor = Common.FocusedGVLEditor;
				if (editor == null)
					return false;
				
				//works only connected with target
				if (APEnvironment.VarPersistentValueStorageOrNull == null)
					return false;

				return editor.OnlineState.OnlineApplication != Guid.Empty;
			}
		}

		/// <summary>
		/// Determines whether visible.
		/// </summary>
		/// <param name="bContextMenu">if set to <c>true</c> [b context menu].</param>
		/// <returns><c>true</c> if visible; otherwise, <c>false</c>.</returns>
		public bool IsVisible(bool bContextMenu)
		{
			// All three commands are shown only when Common.ExtendedPersistent is set.
			return Common.ExtendedPersistent;
		}

		static readonly string[] BATCH_COMMAND = new string[] {
			"Save",
			"acutal",
			"values"
			}; 

		/// <summary>
		/// Gets the batch command.
		/// </summary>
		/// <value>The batch command.</value>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Executes the batch.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <exception cref="ArgumentNullException">arguments</exception>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

			GVLEditor editor = Common.FocusedGVLEditor;
			if (editor == null)
				return;
			// A read-only object is enough here, whereas Restore and Clear request the object for
			// modification.
			IMetaObject metaObj = editor.GetObjectToRead();
			if (metaObj == null)
				return;

			// A GVL that is not persistent is ignored without a message.
			if (metaObj.Object is IPersistentGVLObject2)
			{
				IPersistentGVLObject2 object2 = metaObj.Object as IPersistentGVLObject2;
				int retVal = object2.SaveActualValues();

				// -1 is reported as an error and 1 as a cancellation notice. Every other return
				// value passes without a message.
				const int SAVE_NULL = -1;
				const int SAVE_CANCELLED = 1;

				string message;
				if (retVal == SAVE_NULL)
				{
					message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrMes_Save_Failed");
					APEnvironment.MessageService.Error(message, "ErrMes_Save_Failed", retVal);
				}
				else if (retVal == SAVE_CANCELLED)
				{
					message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrMess_Save_Cancelled");
					APEnvironment.MessageService.Information(message, "ErrMess_Save_Cancelled", retVal);
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Restores the stored values into a persistent GVL while the editor is online.
	/// </summary>
	[TypeGuid("{9FBE59CA-5228-4342-9118-B73CBB065EA4}")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class RestoreValues : IStandardCommand
	{
		/// <summary>
		/// Creates the batch create arguments.
		/// </summary>
		/// <returns>System.String[].</returns>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}
		#region IStandardCommand Member

		/// <summary>
		/// Added the T UI.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// Removeds from UI.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// Gets the category.
		/// </summary>
		/// <value>The category.</value>
		public Guid Category
		{
			get { return GVLCommands.TheGuid; }
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_Restore_Name"); }
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_Restore_Desc"); }
		}

		/// <summary>
		/// Gets the tool tip text.
		/// </summary>
		/// <value>The tool tip text.</value>
		public string ToolTipText
		{
			get { return Description; }
		}

		/// <summary>
		/// Gets the small icon.
		/// </summary>
		/// <value>The small icon.</value>
		public Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the large icon.
		/// </summary>
		/// <value>The large icon.</value>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="SaveActualValues"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public bool Enabled
		{
			get
			{
				GVLEditor editor = Common.FocusedGVLEditor;
				if (editor == null)
					return false;
				
				//works only connected with target
				if (APEnvironment.VarPersistentValueStorageOrNull == null)
					return false;

				return editor.OnlineState.OnlineApplication != Guid.Empty;
			}
		}

		/// <summary>
		/// Determines whether visible.
		/// </summary>
		/// <param name="bContextMenu">if set to <c>true</c> [b context menu].</param>
		/// <returns><c>true</c> if visible; otherwise, <c>false</c>.</returns>
		public bool IsVisible(bool bContextMenu)
		{
			return Common.ExtendedPersistent;
		}

		static readonly string[] BATCH_COMMAND = new string[] {
			"Restore",
			"values",
			}; 

		/// <summary>
		/// Gets the batch command.
		/// </summary>
		/// <value>The batch command.</value>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}


		/// <summary>
		/// Executes the batch.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <exception cref="ArgumentNullException">arguments</exception>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

			GVLEditor editor = Common.FocusedGVLEditor;
			if (editor == null)
				return;
			// Requested for modification, unlike Save, which only reads.
			IMetaObject metaObj = editor.GetObjectToModify();
			if (metaObj == null)
				return;

			if (metaObj.Object is IPersistentGVLObject2)
			{
				bool retVal = (metaObj.Object as IPersistentGVLObject2).RestoreValues();

				// Only a false result produces a message, and that value is passed along with it.
				if (retVal == false)
				{
					string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrMes_Restore_Failed");
					APEnvironment.MessageService.Error(message, "ErrMes_Restore_Failed", retVal);
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Clears the stored list of a persistent GVL. It is available only offline and only when the
	/// list has changed.
	/// </summary>
	[TypeGuid("{E6FD1BFD-16E8-4b72-8674-CBF23A018243}")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class ClearList : IStandardCommand
	{
		/// <summary>
		/// Creates the batch create arguments.
		/// </summary>
		/// <returns>System.String[].</returns>
		public string[] CreateBatchArguments()
		{
			// Runs before ExecuteBatch. The user is asked only when the list has changed.
			// Answering No yields the single argument "cancel", and an empty array means go ahead.
			GVLEditor editor = Common.FocusedGVLEditor;
			if (editor == null)
				return new string[0];
			IMetaObject metaObj = editor.GetObjectToRead();
			if (metaObj == null)
				return new string[0];
			// An object without IPersistentGVLObject3 skips the change check, so the user is
			// always asked.
			if ((metaObj.Object is IPersistentGVLObject3) && !(metaObj.Object as IPersistentGVLObject3).CheckIfListIsChanged())
				return new string[0];
			string query = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
				"Query_ReorderPersistentVariables");
			// Yes is the default answer, so accepting the prompt continues with the clear.
			if (APEnvironment.MessageService.Prompt(query, 
				PromptChoice.YesNo, 
				PromptResult.Yes,
				"Query_ReorderPersistentVariables") == PromptResult.No)
				return new string[] { "cancel" };
			return new string[0];
		}
#region IStandardCommand Member

		/// <summary>
		/// Added the T UI.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// Removeds from UI.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// Gets the category.
		/// </summary>
		/// <value>The category.</value>
		public Guid Category
		{
			get { return GVLCommands.TheGuid; }
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_ClearList_Name"); }
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_ClearList_Desc"); }
		}

		/// <summary>
		/// Gets the tool tip text.
		/// </summary>
		/// <value>The tool tip text.</value>
		public string ToolTipText
		{
			get { return Description; }
		}

		/// <summary>
		/// Gets the small icon.
		/// </summary>
		/// <value>The small icon.</value>
		public Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the large icon.
		/// </summary>
		/// <value>The large icon.</value>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="SaveActualValues"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public bool Enabled
		{
			get
			{
				GVLEditor editor = Common.FocusedGVLEditor;
				if (editor == null)
					return false;
				IMetaObject metaObj = editor.GetObjectToRead();
				if (metaObj == null)
					return false;
				// The same change check as CreateBatchArguments, so the command is disabled when
				// nothing has changed.
				if ((metaObj.Object is IPersistentGVLObject3) && !(metaObj.Object as IPersistentGVLObject3).CheckIfListIsChanged())
					return false;
				// This is the reverse of Save and Restore: clearing is allowed only while no
				// application is online.
				return (editor.OnlineState.OnlineApplication == Guid.Empty);
			}
		}

		/// <summary>
		/// Determines whether visible.
		/// </summary>
		/// <param name="bContextMenu">if set to <c>true</c> [b context menu].</param>
		/// <returns><c>true</c> if visible; otherwise, <c>false</c>.</returns>
		public bool IsVisible(bool bContextMenu)
		{
			return Common.ExtendedPersistent;
		}

		static readonly string[] BATCH_COMMAND = new string[] {
			"Clear"
			}; 

		/// <summary>
		/// Gets the batch command.
		/// </summary>
		/// <value>The batch command.</value>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;

			}
		}

		/// <summary>
		/// Executes the batch.
		/// </summary>
		/// <param name="arguments">The arguments.</param>
		/// <exception cref="ArgumentNullException">arguments</exception>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			// Zero or one argument is allowed. A single argument other than "cancel" is ignored
			// and the clear still runs.
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

			// The comparison is case-sensitive and matches exactly the value produced by
			// CreateBatchArguments.
			if ((arguments.Length == 1) && (arguments[0] == "cancel"))
				return;

			GVLEditor editor = Common.FocusedGVLEditor;
			if (editor == null)
				return;
			IMetaObject metaObj = editor.GetObjectToModify();
			if (metaObj == null)
				return;

			// Only IPersistentGVLObject2 objects are cleared, and nothing happens for any other
			// object.
			if (metaObj.Object is IPersistentGVLObject2)
			{
				(metaObj.Object as IPersistentGVLObject2).CleanList();
			}
		}

		#endregion
	}
}
