using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// Represents the insert return command.
	/// </summary>	
	[TypeGuid("{7F011038-A7E3-4790-AD95-E929E944A068}")]
	[StorageVersion("3.4.4.70")]
	[AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_fbd_insert_return.htm")]
	public class InsertReturn : NetworkCommandBase, PELTELOR.ElreVia.Core.Commands.IStandardCommand
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="InsertReturn"/> class.
		/// </summary>
		public InsertReturn()
		{
		}

		#endregion		

		#region IStandardCommand Members

		#region Description

		/// <summary>
		/// Gets the localized command description.
		/// </summary>
		/// <value>The localized command description.</value>
		public string Description
		{
			get
			{
				return Strings.InsertReturnCommand_Description;
			}
		}

		#endregion
		#region SmallIcon

		/// <summary>
		/// Gets the small icon for this command.
		/// </summary>
		/// <value>The icon.</value>
		public override System.Drawing.Icon SmallIcon
		{
			get
			{
				return PELTELOR.ElreVia.Safety.Resources.NWLReturnSmall;			
			}
		}

		#endregion

		#endregion

		#region ICommand Members

		#region Name

		/// <summary>
		/// Gets the localized command name.
		/// </summary>
		/// <value>The localized command name.</value>
		public override string Name
		{
			get
			{
				return Strings.InsertReturnCommand_Name;
			}
		}

		#endregion
		#region Enabled

		/// <summary>
		/// Gets a value indicating whether this instance is enabled.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
		/// </value>
		public override bool Enabled
		{
			get
			{
				if (base.Enabled)
				{
					// Basic POU objects never accept a return, whatever cell is selected, so this
					// check runs before any cell test.
					if (Editor.Adapter.IsSafetyBasicPOUObject) 
					{
						return false;
					}

					// add new return by right-click a Network Label or Network output
					AbstractNWLConnectorCell abstractConnectorCell = Cell as AbstractNWLConnectorCell;
					if (abstractConnectorCell != null)
					{
						// Connector cells decide for themselves; their answer is final and the
						// later checks are not reached.
						return abstractConnectorCell.AcceptsReturn;
					}

					// add new return by right-click a Contact, only for a coil
					NWLContactCell contactCell = Cell as NWLContactCell;
					// A contact qualifies only when it is a coil; any other contact falls through
					// and ends disabled.
					if (contactCell != null && contactCell.Coil)
					{
						return true;
					}

					// add new return by right-click a IL in IL editor
					NWLTextCell textCell = Cell as NWLTextCell;					
					// Text cells count only in IL debug mode and only when the line is an IL line.
					if ( Mode == NWLDisplayMode.IL_Debug && textCell != null && textCell.IsILLine)
					{
						return true;
					}

					// add new return by right-click the Network			
					if ( Cell is NWLNetworkCell && (((NWLNetworkCell)Cell).HiddenInsertion & Pos.End) == 0 )
					{
						return true;
					}

					// add new return by right-click an execution control cell
					if (Cell is NWLExecutionControlCell)
					{
						return true;
					}
				}

				// Reached when the base disables the command or no cell type above matched.
				return false;
			}
		}

		#endregion

		#endregion

		#region ICommandBatch Members

		#region ExecuteBatch

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="editor">The editor.</param>
		/// <param name="arguments">The command arguments.</param>
		public override void ExecuteBatchSpecific(NWLEditor editor, string[] arguments)
		{
			// The batch form goes through the editor's assignment insertion. The return variant is
			// chosen by the modifier argument "return" and the Pos.End default below.
			editor.InsertAssign(arguments);
		}

		#endregion
		#region BatchCommand
        
		/// <summary>
		/// Gets the command for batch execution.
		/// </summary>
		/// <value>The command.</value>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public string[] BatchCommand
		{
			get
			{
				// Returns the shared static array itself, so a caller that changes it changes the
				// command words for every instance.
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// The batch command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "network", "insertreturn" };

		#endregion

		#region OptionalPositionArgument

		/// <summary>
		/// Gets the optional position command argument.
		/// </summary>
		/// <value>The optional position.</value>
		public override Pos OptionalPositionArgument
		{
			get
			{
				// When the batch call gives no position, the return is placed at the end.
				return Pos.End;
			}
		}
	
		#endregion
		#region OptionalNameArgument

		/// <summary>
		/// Gets the optional name command argument.
		/// </summary>
		/// <value>The name argument.</value>
		public override string OptionalNameArgument
		{
			get
			{
				// An empty default name means a return needs no name argument.
				return string.Empty;
			}
		}

		#endregion

		#region OptionalModifierArgument

		/// <summary>
		/// Gets the optional modifier command argument.
		/// </summary>
		/// <value>The optional modifier argument.</value>
		public override string OptionalModifierArgument
		{
			get
			{
				return "return"; /*$NON-NLS$*/
			}
		}

		#endregion
		#endregion
	}
}
