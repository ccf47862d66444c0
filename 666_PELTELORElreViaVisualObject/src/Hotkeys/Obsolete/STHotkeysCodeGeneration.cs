using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using ObsoleteCodeGeneration = PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;

namespace PELTELOR.ElreVia.VisualObject.Hotkeys.Obsolete
{
	internal class STHotkeysCodeGeneration : HotkeysCodeGeneration_Base
	{
		private ObsoleteCodeGeneration.InputsFbUtil _inputsFb;
		private bool _bHasAccessRights;

		internal STHotkeysCodeGeneration(IHotkeysConfiguration configuration, IMetaObject moProviding, ObsoleteCodeGeneration.InputsFbUtil inputsFb, ObsoleteCodeGeneration.InputActionsCodeOncePerVisuTable_Textual optSingletonCode, VarInfo[] optVisuItfVariables, List<string> lstUsedVariables, int iMajorLanguageModelVersion, ILibraryIdentifiers idents)
			: base(configuration, moProviding, optSingletonCode, optVisuItfVariables, lstUsedVariables, iMajorLanguageModelVersion, idents)
		{
			_inputsFb = inputsFb;
			// The access-rights flag is computed once from the configuration given to the
			// constructor, and it controls every user group check emitted later.
			_bHasAccessRights = CheckAccessRights(configuration);
		}

		private bool CheckAccessRights(IHotkeysConfiguration config)
		{
			// The flag is set when any configured hotkey implements IHotkeyInput2; an empty
			// configuration leaves it false.
			bool bHasAccessRights = false;
			foreach (IHotkeyInput hotkeyInput in config.ConfiguredHotkeys)
			{
				if (hotkeyInput is IHotkeyInput2)
				{
					bHasAccessRights = true;
					break;
				}
			}
			return bHasAccessRights;
		}

		internal InputHandlingVariableDeclarationTable_Base InputHandlingVariableDeclaration
		{
			get
			{
				return _varDeclTable;
			}
		}

		internal override void DeclareFBVariablesForActionWithVisuProfileGE3518()
		{
			// When there are variables, they go into one VAR … END_VAR block appended to the
			// block's extra declarations; the leading line break starts VAR on its own line. With
			// none, nothing is appended.
			IEnumerable<VarInfo> fbVariables = _varDeclTable.FBVariablesForActions((Operator)105);
			if (fbVariables.Any())
			{
				StringBuilder sbDeclarations = new StringBuilder();
				sbDeclarations.AppendLine("\r\nVAR");
				foreach (VarInfo varInfo in fbVariables)
				{
					sbDeclarations.AppendLine(varInfo.GetDeclaration());
				}
				sbDeclarations.AppendLine("END_VAR");
				_inputsFb.AdditionalDeclarations += sbDeclarations.ToString();
			}
		}

		protected override void GenerateHotkeyMethodCode(ICollection<SameKeyGroup> lstKeyInputs, bool bReactToKeyDown)
		{
			// An empty group list adds neither code nor declarations to the method.
			if (lstKeyInputs.Count == 0)
			{
				return;
			}
			bool bUserGroupNeeded = false;
			string stMethod = ObsoleteCodeGeneration.InputsFbUtil.GetMethodByHotkeyKeyDirection(bReactToKeyDown);
			StringBuilder sbCode = new StringBuilder(lstKeyInputs.Count * 1000);
			// Code reading _dwUserGroup is emitted only when some key group lists operable group
			// ids, and only runs when the user management variable is defined.
			if (_bHasAccessRights)
			{
				foreach (SameKeyGroup keyGroup in lstKeyInputs)
				{
					if (keyGroup.OperableGroupIds.Count > 0)
					{
						bUserGroupNeeded = true;
						break;
					}
				}
				if (bUserGroupNeeded)
				{
					sbCode.AppendLine("{IF defined(variable:Visu__VisualManager__GVL__3.__VisuUserMgmt_Exist)}");
					sbCode.AppendLine("_dwUserGroup := pClientData^.GlobalData.CurrentUserGroupId;");
					sbCode.AppendLine("{END_IF}");
				}
			}
			foreach (SameKeyGroup keyGroup in lstKeyInputs)
			{
				string stKeyVariable = HotkeysMappingTable.GetQualifiedKeyVariableName(keyGroup.CanonicalKeyName);
				sbCode.AppendLine(string.Format("{{IF defined(variable:{0})}}", stKeyVariable));
				bool bAccessCheckOpened = false;
				if (_bHasAccessRights && keyGroup.OperableGroupIds.Count > 0)
				{
					string stCondition;
					// The first comparison term depends on the compiler version. Each group id is
					// then OR-ed in, so ids 1 and 3 give "IF (_dwUserGroup = -1 OR _dwUserGroup =
					// 1 OR _dwUserGroup = 3) THEN".
					if (CompilerVersions.GE_V35_5)
					{
						stCondition = "IF (_dwUserGroup = 4294967295";
					}
					else
					{
						stCondition = "IF (_dwUserGroup = -1";
					}
					foreach (int groupId in keyGroup.OperableGroupIds)
					{
						stCondition += string.Format(" OR _dwUserGroup = {0}", groupId);
					}
					stCondition += ") THEN";
					sbCode.AppendLine(stCondition);
					bAccessCheckOpened = true;
				}
				sbCode.AppendLine(string.Format("\tIF {0} = {1} THEN", ObsoleteCodeGeneration.InputsFbUtil.KeyCodeVariable, stKeyVariable));
				foreach (SameKeyModifiersGroup modifierGroup in keyGroup.SameModifierHotkeyInputs)
				{
					// The modifier variable is masked with 16#7 and compared to the group's
					// modifier in hex, so for modifier 2 the line reads "IF (… AND 16#7) = 16#2
					// THEN".
					sbCode.AppendLine(string.Format("\t\tIF ({0} AND 16#{1:X}) = 16#{2:X} THEN", ObsoleteCodeGeneration.InputsFbUtil.KeyModifiersVariable, 7, (int)modifierGroup.Modifier));
					foreach (HotkeyCode snippet in modifierGroup.CodeSnippets)
					{
						sbCode.AppendLine(snippet.Code);
					}
					// RETURN follows the first matching modifier group's snippets, so no later
					// group or key is handled for the same event.
					sbCode.AppendLine("\t\t\tRETURN;");
					sbCode.AppendLine("\t\tEND_IF");
				}
				sbCode.AppendLine("\tEND_IF");
				// The access check's END_IF is closed only when one was opened, which keeps the IF
				// and END_IF blocks balanced.
				if (bAccessCheckOpened)
				{
					sbCode.AppendLine("END_IF");
				}
				sbCode.AppendLine("{ELSE}");
				string stMessage = string.Format(Strings.Hotkey_KeyNotDefined_Message, keyGroup.CanonicalKeyName);
				// The warning position points at the group's first key and is flagged as a key
				// position.
				VisualSourcePosition position = new VisualSourcePosition(keyGroup.FirstKeyId);
				position.IsHotkeyKeyPosition = true;
				sbCode.AppendLine(string.Format("\t{1}{{warning '{0}' show_compile}}", stMessage, position.PositionPragma));
				sbCode.AppendLine("{END_IF}");
			}
			// The method content is only checked by a debug assert. The cast below expects
			// _varDeclTable to be the textual table that CreateInputVariableDeclarationTable
			// builds.
			ObsoleteCodeGeneration.InputsMethodContent methodContent = _inputsFb[stMethod];
			Debug.Assert(methodContent != null);
			methodContent.AddMethodCode(-1, sbCode.ToString());
			methodContent.Declare(((ObsoleteCodeGeneration.VariableDeclarationTable_Textual)_varDeclTable)[stMethod]);
		}

		protected override InputHandlingVariableDeclarationTable_Base CreateInputVariableDeclarationTable(IEnumerable<VarInfo> optVisuItfVariables)
		{
			return new ObsoleteCodeGeneration.VariableDeclarationTable_Textual(Fun.ToArr<VarInfo>(optVisuItfVariables));
		}

		protected override InputActionsCodeOncePerVisuTableBase CreateSingletonTable()
		{
			return new ObsoleteCodeGeneration.InputActionsCodeOncePerVisuTable_Textual();
		}

		protected override InputActionCodeGenerationDataBase CreateInputActionData(int projectHandle, Guid objectGuid, long basePos, IVisualElem elem, IHotkey hotkey, IInputAction inputAction, int lmVersion)
		{
			// The action's variables are collected twice: from the entry for the method the hotkey
			// maps to, and from the table as a whole. Both sets go to the textual generation data.
			InputHandlingMethodVariables methodVariables = _varDeclTable[ObsoleteCodeGeneration.InputsFbUtil.GetMethodByHotkey(hotkey)];
			Debug.Assert(methodVariables != null);
			IVariableToDeclare[] methodVariablesToDeclare = methodVariables.GetVariablesToDeclare(inputAction);
			IVariableToDeclare[] variablesToDeclare = _varDeclTable.GetVariablesToDeclare(inputAction);
			return new ObsoleteCodeGeneration.InputActionCodeGenerationData_Textual(projectHandle, objectGuid, basePos, elem, methodVariablesToDeclare, variablesToDeclare, lmVersion);
		}

		protected override void GenerateCodeForHotkey(IHotkeyInput hotkey, List<HotkeyCode_Base> lstSnippets, VisualElementForHotkeysFinder finder)
		{
			Debug.Assert(hotkey != null);
			Debug.Assert(lstSnippets != null);
			Debug.Assert(finder != null);
			VisualSourcePosition position = new VisualSourcePosition(hotkey.Id);
			position.IsHotkeyActionPosition = true;
			StringBuilder sbCode = new StringBuilder();
			sbCode.Append(position.PositionPragma);
			IExecuteMouseAction mouseAction = hotkey.InputAction as IExecuteMouseAction;
			IExecuteStandardAction standardAction = hotkey.InputAction as IExecuteStandardAction;
			// A standard action with an inner action takes precedence, then a mouse action; a
			// hotkey with neither gets a warning.
			if (standardAction != null && standardAction.InputAction != null)
			{
				sbCode.Append(GenerateStandardActionCodeSnippet(hotkey, finder, standardAction.InputAction, position.Position));
			}
			else if (mouseAction != null)
			{
				GenerateMouseActionCode(sbCode, hotkey, finder);
			}
			else
			{
				position.IsHotkeyKeyPosition = true;
				sbCode.AppendFormat("{1}{{warning '{0}' show_compile}}", string.Format(Strings.Hotkey_NoInputActionConfigured, hotkey.Hotkey.CanonicalKeyName), position.PositionPragma);
			}
			if (sbCode.Length > 0)
			{
				// Only hotkeys that implement IHotkeyInput2 carry access rights into the snippet;
				// all others get null.
				IHotkeyInput2 hotkeyInput2 = hotkey as IHotkeyInput2;
				if (hotkeyInput2 != null)
				{
					lstSnippets.Add(new HotkeyCode(hotkey.Hotkey, hotkey.Id, sbCode.ToString(), hotkeyInput2.AccessRights));
					return;
				}
				lstSnippets.Add(new HotkeyCode(hotkey.Hotkey, hotkey.Id, sbCode.ToString(), null));
			}
		}

		private void GenerateMouseActionCode(StringBuilder sb, IHotkeyInput hotkeyInput, VisualElementForHotkeysFinder finder)
		{
			bool bFound;
			string stError;
			IVisualElem elem = DetermineElementInstanceOrAddError(hotkeyInput, finder, out bFound, out stError);
			if (stError != null)
			{
				sb.AppendLine(ErrorMsgAsPragmastatement(stError));
			}
			VisualEditor.Hotkeys.ExecuteMouseInputAction mouseInputAction = hotkeyInput.InputAction as VisualEditor.Hotkeys.ExecuteMouseInputAction;
			if (elem != null && mouseInputAction != null)
			{
				Debug.Assert(bFound);
				InputHandlingMethodVariables methodVariables = _varDeclTable[ObsoleteCodeGeneration.InputsFbUtil.GetMethodByHotkey(hotkeyInput.Hotkey)];
				Debug.Assert(methodVariables != null);
				// Exactly two variables with one name each are expected, checked only by debug
				// asserts: first the event temporary, then the parent pointer.
				IVariableToDeclare[] variablesToDeclare = methodVariables.GetVariablesToDeclare((IInputAction)mouseInputAction.CodeGenerationHelp);
				Debug.Assert(variablesToDeclare.Length == 2);
				Debug.Assert(variablesToDeclare[0].VariableNames.Length == 1);
				Debug.Assert(variablesToDeclare[1].VariableNames.Length == 1);
				string stEventVariable = variablesToDeclare[0].VariableNames[0];
				string stParentVariable = variablesToDeclare[1].VariableNames[0];
				sb.AppendFormat("{0} := {1};", stParentVariable, ObsoleteCodeGeneration.InputsFbUtil.SpecialVariablesSingleton.ParentVisuVariable);
				// The element is reached through the parent pointer by instance name, for example
				// "parentVar^.Instance".
				string stElementAccess = string.Format("{0}^.{1}", stParentVariable, elem.InstanceName);
				// bUp is the inverse of ReactToKeyDown, so a hotkey that reacts on key down builds
				// a mouse down event.
				GenerateHandleMouseEvent(sb, stElementAccess, stEventVariable, !hotkeyInput.Hotkey.ReactToKeyDown);
			}
		}

		private void GenerateHandleMouseEvent(StringBuilder sb, string stElementAccess, string stTempEventVar, bool bUp)
		{
			Debug.Assert(sb != null);
			Debug.Assert(stElementAccess != null);
			Debug.Assert(stTempEventVar != null);
			// The function fills the temporary event for the element, passing FALSE as the second
			// argument and TRUE or FALSE for the up flag; the element's HandleInput then receives
			// the event's address.
			sb.AppendLine(string.Format("{0}({1}, FALSE, {2}, {3});", _idents.Visu_FctBuildMouseEventOnElem, stElementAccess, bUp ? "TRUE" : "FALSE", stTempEventVar));
			sb.AppendLine(string.Format("{0}.{1}(ADR({2}));", stElementAccess, "HandleInput", stTempEventVar));
		}

		protected class HotkeyCode : HotkeyCode_Base
		{
			private string _stCode;

			public HotkeyCode(IHotkey hotkey, long lId, string stCode, List<IVisuAccessRightHotkeyInfo> AccessRights)
				: base(hotkey, lId, AccessRights)
			{
				// A null code string is replaced by an empty one, so Code is never null.
				if (stCode == null)
				{
					stCode = string.Empty;
				}
				_stCode = stCode;
			}

			public string Code
			{
				get
				{
					return _stCode;
				}
			}
		}
	}
}
