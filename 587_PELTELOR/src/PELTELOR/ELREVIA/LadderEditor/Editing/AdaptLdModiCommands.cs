/*
 * Commands for the ladder editor that is in front. Each one alters the current selection and gives
 * a batch command path, a display name, an icon and an Enabled check. Three of them set their own
 * Enabled logic and ExecuteBatch: the set/reset switch, link via variable and set output
 * connection. The others only give a RelevantCommand for the base class to use. In this code,
 * ModifyItemByCommand with a third argument of true is the check in Enabled and the "possible"
 * probes, and false applies the change. Link via variable asks for a name and type in a dialog,
 * then declares that variable in the edited object through VarDeclHelper.
 */
using PELTELOR.ELREVIA.LadderEditor.Controls;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Modification;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Breakpoints;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Workspaces;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.MessageStorage;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.UtilitiesContrib;
using PELTELOR.ElreVia.VarDeclObject;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ELREVIA.LadderEditor.Editing
{
	/// <summary>
	/// Moves the selected element through the set/reset storage modifiers, picking the next one
	/// from which modifiers the editor reports as possible.
	/// </summary>
	[TypeGuid("{6F4F8870-625E-4CC2-8869-99F178E660A9}")]
	[AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_set_reset_set.htm")]
	public class SwitchStorageCommand : AbstractModificationShortCutCommand, IStandardCommand, ICommand
	{
		internal override string[] CmdBatchCommand
		{
			get
			{
				// The third element is the token that names this command within the base class's
				// category and subcategory.
				return new string[] { base.BatchCmdCategory, base.BatchCmdSubCategory, "switchstorage" };
			}
		}

		public string[] CreateBatchArguments()
		{
			// No batch arguments are produced, which fits ExecuteBatch rejecting any non-empty
			// argument array.
			return new string[0];
		}

		public override string Name
		{
			get
			{
				return Resource.CommandName_SwitchStorageModifier;
			}
		}

		public override bool Enabled
		{
			get
			{
				LadderEditor ladderEditorInFront = Common.LadderEditorInFront;
				// Enabled as soon as any one of the three probes succeeds; the || stops at the
				// first true.
				return ladderEditorInFront != null && (ladderEditorInFront.ModifyItemByCommand(ModificationCommand.SetResetSet, null, true, null) || ladderEditorInFront.ModifyItemByCommand(ModificationCommand.SetResetReset1, null, true, null) || ladderEditorInFront.ModifyItemByCommand(ModificationCommand.SetResetReset0, null, true, null));
			}
		}

		public SwitchStorageCommand()
		{
		}

		public override void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			if (arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			LadderEditor ladderEditorInFront = Common.LadderEditorInFront;
			if (ladderEditorInFront != null)
			{
				// All three probes run before any change, so the choice below rests on one
				// consistent snapshot of what is possible.
				bool setPossible = ladderEditorInFront.ModifyItemByCommand(ModificationCommand.SetResetSet, null, true, null);
				bool reset1Possible = ladderEditorInFront.ModifyItemByCommand(ModificationCommand.SetResetReset1, null, true, null);
				bool reset0Possible = ladderEditorInFront.ModifyItemByCommand(ModificationCommand.SetResetReset0, null, true, null);
				// Traced with (set, reset1, reset0): (T,?,T) applies Reset0, (T,T,F) applies Set,
				// (T,F,F) applies Set, (F,T,T) applies Reset1, and (F,T,F), (F,F,T) or (F,F,F)
				// change nothing. The flags are already computed, so the non-short-circuit & is
				// harmless.
				if (setPossible & reset0Possible)
				{
					ladderEditorInFront.ModifyItemByCommand(ModificationCommand.SetResetReset0, null, false, null);
				}
				else if (setPossible & reset1Possible)
				{
					ladderEditorInFront.ModifyItemByCommand(ModificationCommand.SetResetSet, null, false, null);
				}
				else if (!(reset1Possible & reset0Possible))
				{
					if (setPossible)
					{
						ladderEditorInFront.ModifyItemByCommand(ModificationCommand.SetResetSet, null, false, null);
					}
				}
				else
				{
					ladderEditorInFront.ModifyItemByCommand(ModificationCommand.SetResetReset1, null, false, null);
				}
			}
		}
	}

	/// <summary>
	/// Has no Enabled or ExecuteBatch of its own, so checking and running depend wholly on the base
	/// class and RelevantCommand.
	/// </summary>
	[TypeGuid("{992FC6F5-ECC1-4FBE-910F-6DDD3E7999C8}")]
	[AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_update_parameters.htm")]
	public class UpdateParametersCommand : AbstractModificationShortCutCommand, IStandardCommand, ICommand
	{
		internal override string[] CmdBatchCommand
		{
			get
			{
				return new string[] { base.BatchCmdCategory, base.BatchCmdSubCategory, "updateparameters" };
			}
		}

		internal override ModificationCommand RelevantCommand
		{
			get
			{
				return ModificationCommand.UpdateParameters;
			}
		}

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public override string Name
		{
			get
			{
				return Resource.CommandName_UpdateParameters;
			}
		}

		public override System.Drawing.Icon SmallIcon
		{
			get
			{
				return Resource.LDUpdateParamSmall;
			}
		}

		public UpdateParametersCommand()
		{
		}
	}

	/// <summary>
	/// Built like UpdateParametersCommand: the base class handles the work, keyed by
	/// RelevantCommand.
	/// </summary>
	[TypeGuid("{0E7BF2B1-7831-4D3B-87BC-66E1C8DBAA49}")]
	[AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_remove_unused_fb_call_parameters.htm")]
	public class RemoveUnusedFBCallParametersCommand : AbstractModificationShortCutCommand, IStandardCommand, ICommand
	{
		internal override string[] CmdBatchCommand
		{
			get
			{
				// This token is kept exactly as written, capital R included, as the batch path
				// element.
				return new string[] { base.BatchCmdCategory, base.BatchCmdSubCategory, "Removeunusedfbcallparameters" };
			}
		}

		internal override ModificationCommand RelevantCommand
		{
			get
			{
				return ModificationCommand.RemoveUnusedFBCallParameters;
			}
		}

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public override string Name
		{
			get
			{
				return Resource.CommandName_RemoveUnusedPins;
			}
		}

		public override System.Drawing.Icon SmallIcon
		{
			get
			{
				return Resource.LDRemoveUnusedParamSmall;
			}
		}

		public RemoveUnusedFBCallParametersCommand()
		{
		}
	}

	[TypeGuid("{FFDD8AA4-7BBA-4B8B-93DC-3648D99E2D10}")]
	[AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_link_via_variable.htm")]
	public class LinkViaVariableCommand : AbstractModificationShortCutCommand, IStandardCommand, ICommand
	{
		internal override string[] CmdBatchCommand
		{
			get
			{
				return new string[] { base.BatchCmdCategory, base.BatchCmdSubCategory, "linkviavariable" };
			}
		}

		internal override ModificationCommand RelevantCommand
		{
			get
			{
				return ModificationCommand.LinkViaVariable;
			}
		}

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public override bool Enabled
		{
			get
			{
				LadderEditor ladderEditorInFront = Common.LadderEditorInFront;
				// The probe passes the last used connection variable name as its single argument,
				// just as execution passes the chosen name.
				return ladderEditorInFront != null && ladderEditorInFront.ModifyItemByCommand(this.RelevantCommand, null, true, new string[] { ladderEditorInFront.LastConnectionVariableName });
			}
		}

		public override string Name
		{
			get
			{
				return Resource.CommandName_LinkViaVariable;
			}
		}

		public override System.Drawing.Icon SmallIcon
		{
			get
			{
				return Resource.LinkViaVariable;
			}
		}

		public LinkViaVariableCommand()
		{
		}

		public override void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			if (arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			LadderEditor ladderEditorInFront = Common.LadderEditorInFront;
			if (ladderEditorInFront == null)
			{
				return;
			}
			EditorState currentEditorState = ladderEditorInFront.GetCurrentEditorState(null, true);
			// Linking needs exactly two selected objects; with any other count the command returns
			// without a dialog or a change.
			if (currentEditorState.Selection.Length != 2)
			{
				return;
			}
			// The type suggested for each end is looked up with the remembered variable name as
			// context.
			string preselectedTypeForLDObject = ladderEditorInFront.GetPreselectedTypeForLDObject(currentEditorState.Selection[0], ladderEditorInFront.LastConnectionVariableName, true);
			string preselectedTypeOfSecond = ladderEditorInFront.GetPreselectedTypeForLDObject(currentEditorState.Selection[1], ladderEditorInFront.LastConnectionVariableName, true);
			bool bothNull = preselectedTypeForLDObject == null && preselectedTypeOfSecond == null;
			// The suggested type is kept only when both ends agree on a non-null type. For
			// example, INT and INT keep INT, while INT and null, or null and null, fall back to
			// BOOL.
			if (preselectedTypeForLDObject != preselectedTypeOfSecond | bothNull)
			{
				preselectedTypeForLDObject = "BOOL";
			}
			// The name suggestion comes from the whole editor state, not from a single selected
			// object.
			string preselectedNameForLinkViaVar = ladderEditorInFront.GetPreselectedNameForLinkViaVar(currentEditorState);
			LinkViaVariablesDialog linkViaVariablesDialog = new LinkViaVariablesDialog();
			linkViaVariablesDialog.Initialize(preselectedNameForLinkViaVar, preselectedTypeForLDObject);
			linkViaVariablesDialog.ShowDialog();
			// The link is applied only after OK, and the variable is declared only if the
			// modification succeeds, so a failed link never leaves a new declaration behind.
			if (linkViaVariablesDialog.DialogResult == System.Windows.Forms.DialogResult.OK && ladderEditorInFront.ModifyItemByCommand(this.RelevantCommand, null, false, new string[] { linkViaVariablesDialog.VariableName }))
			{
				VarDeclaration varDeclaration = new VarDeclaration(linkViaVariablesDialog.VariableName, linkViaVariablesDialog.DataType);
				// The declaration is skipped inside the helper if the name already resolves to a
				// variable, so linking through an existing variable adds no duplicate.
				VarDeclHelper.DeclareVariableSilent(ladderEditorInFront.ProjectHandle, ladderEditorInFront.ObjectGuid, varDeclaration);
				// Remembering the name feeds the next Enabled probe and the next type suggestion.
				ladderEditorInFront.LastConnectionVariableName = linkViaVariablesDialog.VariableName;
			}
		}
	}

	[TypeGuid("{5595B245-A4EB-451F-966F-A4E56A823BA2}")]
	[AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_set_output_connection.htm")]
	public class SetOutputConnectionCommand : AbstractModificationShortCutCommand, IStandardCommand, ICommand
	{
		internal override string[] CmdBatchCommand
		{
			get
			{
				return new string[] { base.BatchCmdCategory, base.BatchCmdSubCategory, "setoutputconnection" };
			}
		}

		internal override ModificationCommand RelevantCommand
		{
			get
			{
				return ModificationCommand.SetOutputConnection;
			}
		}

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public override bool Enabled
		{
			get
			{
				bool enabled;
				LadderEditor ladderEditorInFront = Common.LadderEditorInFront;
				if (ladderEditorInFront != null)
				{
					// SetOutputConnection(true) is the probe form; ExecuteBatch calls it with
					// false to apply the change.
					enabled = ladderEditorInFront.SetOutputConnection(true);
				}
				else
				{
					enabled = false;
				}
				return enabled;
			}
		}

		public override string Name
		{
			get
			{
				return Resource.CommandName_SetOutputConnection;
			}
		}

		public override System.Drawing.Icon SmallIcon
		{
			get
			{
				return Resource.LDSetOutputSmall;
			}
		}

		public SetOutputConnectionCommand()
		{
		}

		public override void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			if (arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			LadderEditor ladderEditorInFront = Common.LadderEditorInFront;
			if (ladderEditorInFront != null)
			{
				ladderEditorInFront.SetOutputConnection(false);
			}
		}
	}

	public class VarDeclaration : IVarDeclaration4, IVarDeclaration3, IVarDeclaration2, IVarDeclaration
	{
		private readonly string _varName;

		private readonly string _type;

		public string Address
		{
			get
			{
				return string.Empty;
			}
		}

		public string Comment
		{
			get
			{
				return string.Empty;
			}
		}

		public VarDeclarationFlags Flags
		{
			get
			{
				return VarDeclarationFlags.None;
			}
		}

		public bool Implicit
		{
			get
			{
				return false;
			}
		}

		public string InitValue
		{
			get
			{
				// Null here, unlike the empty strings that Address and Comment return.
				return null;
			}
		}

		public bool InstancePath
		{
			get
			{
				return false;
			}
		}

		public string Name
		{
			get
			{
				return this._varName;
			}
		}

		public string[] Pragmas
		{
			get
			{
				return Array.Empty<string>();
			}
		}

		public VarDeclarationScope Scope
		{
			get
			{
				return VarDeclarationScope.Local;
			}
		}

		public VarDeclarationScope2 Scope2
		{
			get
			{
				return VarDeclarationScope2.Local;
			}
		}

		public string Type
		{
			get
			{
				return this._type;
			}
		}

		public VarDeclaration(string varName, string type)
		{
			this._varName = varName;
			this._type = type;
		}
	}

	/// <summary>
	/// Declares a variable in an object without any dialog, so the ladder commands can add a
	/// declaration on their own.
	/// </summary>
	internal static class VarDeclHelper
	{
		/// <summary>
		/// Opens the object for modification and declares the variable in its first embedded
		/// declaration object, but only when the name does not already resolve to a variable. The
		/// object is always handed back in finally, with the declared flag telling whether it
		/// changed.
		/// </summary>
		internal static void DeclareVariableSilent(int projecthandle, Guid objectGuid, VarDeclaration decl)
		{
			IMetaObject objectToModify = null;
			bool declared = false;
			try
			{
				objectToModify = APEnvironment.ObjectMgr.GetObjectToModify(projecthandle, objectGuid);
				// The object's Object may be null; GetVarDeclObjOrNull then returns null and
				// nothing is declared.
				IVarDeclObject2 varDeclObjOrNull = VarDeclHelper.GetVarDeclObjOrNull(objectToModify.Object);
				if (varDeclObjOrNull != null)
				{
					IPreCompileContext preCompileContext;
					// The compile context can come back null. Then identifierInfo is null and the
					// name counts as unknown, so it gets declared.
					APEnvironment.LanguageModelMgr.FindSignature(objectGuid, out preCompileContext);
					IIdentifierInfo[] identifierInfo = (preCompileContext == null ? null : preCompileContext.GetIdentifierInfo(objectGuid, decl.Name));
					bool nameIsUnknown = true;
					if (identifierInfo != null)
					{
						IIdentifierInfo[] identifierInfoArray = identifierInfo;
						for (int i = 0; i < identifierInfoArray.Length; i++)
						{
							// Only an identifier that resolves to a variable blocks the
							// declaration; other matches for the same name do not.
							if (identifierInfoArray[i].Variable != null)
							{
								nameIsUnknown = false;
								break;
							}
						}
					}
					if (nameIsUnknown)
					{
						varDeclObjOrNull.Declare(decl);
						declared = true;
					}
				}
			}
			finally
			{
				// The object is released even when something above throws. If GetObjectToModify
				// itself throws, objectToModify stays null and nothing is released.
				if (objectToModify != null)
				{
					// declared is false when nothing was added or when an exception was thrown
					// before Declare finished.
					APEnvironment.ObjectMgr.SetObject(objectToModify, declared, null);
				}
			}
		}

		/// <summary>
		/// Returns the first embedded object that implements IVarDeclObject2. It returns null when
		/// obj is null, when EmbeddedObjects is null, or when no embedded object qualifies.
		/// </summary>
		private static IVarDeclObject2 GetVarDeclObjOrNull(IObject obj)
		{
			if (obj == null)
			{
				return null;
			}
			IVarDeclObject2 found = null;
			IEmbeddedObject[] embeddedObjects = obj.EmbeddedObjects;
			if (embeddedObjects == null)
			{
				return null;
			}
			IEmbeddedObject[] embeddedObjectArray = embeddedObjects;
			int index = 0;
			while (index < embeddedObjectArray.Length)
			{
				// Non-matching entries only move the index forward; the first match ends the loop,
				// so later declaration objects are never looked at.
				IVarDeclObject2 item = embeddedObjectArray[index] as IVarDeclObject2;
				if (item == null)
				{
					index++;
				}
				else
				{
					found = item;
					break;
				}
			}
			return found;
		}
	}
}
