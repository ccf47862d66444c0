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
	/// Represents the inset label command.
	/// </summary>	
	[TypeGuid("{16D28123-6CB5-480f-A353-223A4B1C5F85}")]
	[StorageVersion("3.4.4.70")]
	[AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_fbd_insert_label.htm")]
	public class InsertLabel : NetworkCommandBase, PELTELOR.ElreVia.Core.Commands.IStandardCommand
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="InsertLabel"/> class.
		/// </summary>
		public InsertLabel()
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
				return Strings.InsertLabelCommand_Description;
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
				return PELTELOR.ElreVia.Safety.Resources.NWLLabelSmall;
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
				return Strings.InsertLabelCommand_Name;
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
					// As with returns, basic POU objects never take a label, even on a network
					// cell.
					if (Editor.Adapter.IsSafetyBasicPOUObject)
					{
						return false;
					}

					// Any cell is accepted in IL debug mode; in other modes only a network cell
					// will do.
					return (Cell is NWLNetworkCell) || Mode == NWLDisplayMode.IL_Debug;
				}

				// Reached only when the base command is disabled.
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
			// Arguments pass unchanged to the editor, which parses and checks them.
			editor.InsertLabel(arguments);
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
				// Returns the shared static array, so changing it alters the batch words for all
				// instances.
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// The batch command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "network", "insertlabel" };

		#endregion
		#endregion
	}
}
