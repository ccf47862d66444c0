using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using VisualizationProfileVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.VisualizationProfileVersions;
using ExecuteMouseInputAction = PELTELOR.ElreVia.VisualEditor.Hotkeys.ExecuteMouseInputAction;

namespace PELTELOR.ElreVia.VisualObject.Hotkeys
{
	
	#region --- HotkeysCodeGeneration_Base class ---
	
	/// <summary>
	/// Generates code that executes input actions on mouse input or key input.
	/// This class is the common base class for two classes. One is generating the code for visualization
	/// itself. The other is generating the code for external activation of visualization screens.
	/// </summary>
	abstract internal class HotkeysCodeGeneration_Base
	{
		#region --- members ---
		
		private readonly IHotkeysConfiguration _hotkeys;
		private readonly IMetaObject _moProviding;
		private readonly List<string> _lstUsedVariables;
		protected readonly InputHandlingVariableDeclarationTable_Base _varDeclTable;
		protected readonly InputActionsCodeOncePerVisuTableBase _singletonCode;
		private readonly int _iMajorLanguageModelVersion;
		protected readonly ILibraryIdentifiers _idents;
		#endregion --- members ---

		#region --- overridables ---
		
	
		/// <summary>
		/// Create the variable declaration table. This method is called from the constructor.
		/// </summary>
		protected abstract InputHandlingVariableDeclarationTable_Base CreateInputVariableDeclarationTable(IEnumerable<VarInfo> optVisuItfVariables);
		/// <summary>
		/// Create the singleton code. This method is called from the constructor.
		/// </summary>
		protected abstract InputActionsCodeOncePerVisuTableBase CreateSingletonTable();
		/// <summary>
		/// Create the context which is given to the input action when generating ST code.
		/// </summary>
		/// <param name="projectHandle">
		/// the project handle of the visualization to generate ST code for
		/// </param>
		/// <param name="objectGuid">
		/// the Guid of the visualization to generate ST code for
		/// </param>
		/// <param name="basePos">
		/// a position in the visualization instance where the input action can declare
		/// additional variables in its own name space
		/// </param>
		/// <param name="elem">
		/// the visual element instance this action instance shall operate on or null if the
		/// action doesn't operate on a visual element instance.
		/// </param>
		/// <param name="hotkey">the hotkey the input action is assigned to</param>
		/// <param name="inputAction">the input action instance</param>
		/// <param name="lmVersion">the language model version to use</param>
		protected abstract InputActionCodeGenerationDataBase CreateInputActionData(
			int projectHandle, Guid objectGuid, long basePos, IVisualElem elem, IHotkey hotkey, IInputAction inputAction, int lmVersion);
		/// <summary>
		/// Generate code for one hotkey.
		/// </summary>
		protected abstract void GenerateCodeForHotkey(
			IHotkeyInput hotkey, List<HotkeyCode_Base> lstSnippets, VisualElementForHotkeysFinder finder);
		/// <summary>
		/// Generate code for all hot keys. This method is passed one list for the key down code and one list for
		/// key up code.
		/// </summary>
		protected abstract void GenerateHotkeyMethodCode(ICollection<SameKeyGroup> lstKeyInputs, bool bReactToKeyDown);
		#endregion --- overridables ---

		#region --- constructors ---
		
		/// <param name="configuration">the hot key configuration</param>
		/// <param name="moProviding">the visualization instance to generate the code for</param>
		/// <param name="optSingletonCode">an optional singleton code table that is shared among several instances.
		/// Using the same instance for different <see cref="HotkeysCodeGeneration_Base"/> instances allows
		/// all action classes used in both hotkey classes to contribute code exactly once.
		/// If <paramref name="optSingletonCode"/> is <c>null</c>, the created instance is only used for this
		/// instance of <see cref="HotkeysCodeGeneration_Base"/>.
		/// </param>
		/// <param name="optVisuItfVariables">
		/// an optional list of variables whose names shall not be generated because they are already declared
		/// in the interface of the visualization. This parameter can be <c>null</c>.
		/// </param>
		/// <param name="lstUsedVariables">
		/// a list which is filled with variable names used by all input actions of the visualization
		/// </param>
		/// <param name="iMajorLanguageModelVersion">the language model version to use</param>
		/// <param name="idents">a helper class that returns language element identifiers which depend
		/// on ElreVia libraries included in configuration</param>
		internal HotkeysCodeGeneration_Base(
			IHotkeysConfiguration configuration, IMetaObject moProviding,
			InputActionsCodeOncePerVisuTableBase optSingletonCode,
			IEnumerable<VarInfo> optVisuItfVariables,
			List<string> lstUsedVariables, int iMajorLanguageModelVersion,
			ILibraryIdentifiers idents)
		{
			if (configuration == null)
				throw new ArgumentNullException("configuration");
			if (moProviding == null)
				throw new ArgumentNullException("moProviding");
			if (lstUsedVariables == null)
				throw new ArgumentNullException("lstUsedVariables");
			if (idents == null)
				throw new ArgumentNullException("idents");

			// A null list is replaced by an empty array so the declaration table never has to
			// check for null.
			if (optVisuItfVariables == null)
				optVisuItfVariables = new VarInfo[0];

			_hotkeys	= configuration;
			_moProviding = moProviding;
			_lstUsedVariables = lstUsedVariables;
			// The derived class's override runs here, before the derived constructor body, so it
			// must not rely on fields the derived class has not yet set.
			_varDeclTable = CreateInputVariableDeclarationTable(optVisuItfVariables);

			_iMajorLanguageModelVersion = iMajorLanguageModelVersion;

			_idents = idents;

			// A shared table lets code that an action class contributes once be emitted only once
			// across several generators; without one, this instance gets a private table.
			if (optSingletonCode != null)
				_singletonCode = optSingletonCode;
			else
				_singletonCode = CreateSingletonTable();
		}
		
		#endregion --- constructors ---

		#region --- methods ---
		
		/// <summary>
		/// Generate hotkey handling methods.
		/// </summary>
		/// <param name="declareFbVariablesForAction">
		/// If this flag is <c>true</c>, the generator checks whether a variable of type CMDS(CSET1(F_TRIG())) needs
		/// to be declared according to CD0150.
		/// </param>
		internal void GenerateCode(bool declareFbVariablesForAction = false)
		{
			// The helper objects assigned below are attached to the configuration's actions, so
			// the finally block must detach them even when generation throws.
			try
			{
				AssignHelperObjects();
				// The variable declaration table can generate variable names based on current max identifier.
				// Therefore collect from hotkeys must be invoked in the beginning.
				_varDeclTable.CollectFromHotkeys(_hotkeys, _moProviding);

				VisualElementForHotkeysFinder finder = new VisualElementForHotkeysFinder(_moProviding);
				List<HotkeyCode_Base> lstSnippets = new List<HotkeyCode_Base>();
				// Every snippet is produced before grouping, because one key's group may collect
				// snippets from hotkeys anywhere in the configured list.
				foreach (IHotkeyInput input in _hotkeys.ConfiguredHotkeys)
				{
					GenerateCodeForHotkey(input, lstSnippets, finder);
				}

				ICollection<SameKeyGroup> lstOnDown, lstOnUp;
				GenerateSortedHotkeys(lstSnippets, out lstOnDown, out lstOnUp);
				// Key down and key up get separate method code; a key configured for both appears
				// in both lists, once under each reaction.
				GenerateHotkeyMethodCode(lstOnDown, true);
				GenerateHotkeyMethodCode(lstOnUp, false);

				// -> CD0150
				if (declareFbVariablesForAction && VisualizationProfileVersions.GE_V35_18)
					DeclareFBVariablesForActionWithVisuProfileGE3518();
			}
			finally
			{
				RemoveHelperObjects();
			}
		}
		
		/// <summary>
		/// Declare variables of type CMDS(CSET1(F_TRIG())) explicitly.
		/// </summary>
		internal virtual void DeclareFBVariablesForActionWithVisuProfileGE3518()
		{
		}
		

		/// <summary>
		/// Retrieve the variable names and types that must be defined for the given IInputActionHasDeclaration2 action.
		/// </summary>
		/// <param name="inputActionString">The full name of the requested IInputActionHasDeclaration2 input action type,
		///  e.g. "PELTELOR.ElreVia.VisualElem.IInputActionHasDeclaration2", or "CMDS(CSET1(F_TRIG())".</param>
		/// <returns>The names and types of the variables to define.</returns>
		internal List<VariableNameTypeTuple> GetListOfVariablesToDefine(string inputActionString)
		{
			List<VariableNameTypeTuple> vars = new List<VariableNameTypeTuple>();
			List<IVariableToDeclare[]> varsToDeclare = new List<IVariableToDeclare[]>();

			foreach (IHotkeyInput ihotinp in _hotkeys.ConfiguredHotkeys)
			{
				IExecuteStandardAction standardAction = ihotinp.InputAction as IExecuteStandardAction;
				// Matching is a substring test on the action's string form, so a search string
				// that occurs inside another action name also matches it.
				if (standardAction?.InputAction?.ToString().Contains(inputActionString) == true)
				{
					varsToDeclare.Add(_varDeclTable.GetVariablesToDeclare(standardAction.InputAction));
				}
			}
			foreach (IVariableToDeclare[] iVarToDeclare in varsToDeclare)
			{
				foreach (IVariableToDeclare ivar in iVarToDeclare)
				{
					// Only the first variable name of each declaration is taken; a declaration
					// whose Count is above one yields a single entry.
					vars.Add(new VariableNameTypeTuple(ivar.VariableNames[0], ivar.Type.ToString()));
				}
			}

			return vars;
		}
		

		/// <summary>
		/// Some input actions modify their behaviour depending on where hot keys are defined.
		/// The simplest way to make them aware of their context is by assigning a helper
		/// property of the input action.
		/// </summary>
		private void AssignHelperObjects()
		{
			// Only ExecuteMouseInputAction gets the helper; every other action kind is left
			// untouched.
			foreach (IHotkeyInput input in _hotkeys.ConfiguredHotkeys)
			{
				ExecuteMouseInputAction execMouseAct = input.InputAction as ExecuteMouseInputAction;
				if (execMouseAct != null)
					execMouseAct.CodeGenerationHelp = new ExecuteMouseEventsDummyInputAction(_idents);
			}
		}
		/// <summary>
		/// Some code generation helpers are only valid while the code is being generated. Therefore
		/// they are finally removed.
		/// </summary>
		private void RemoveHelperObjects()
		{
			foreach (IHotkeyInput input in _hotkeys.ConfiguredHotkeys)
			{
				ExecuteMouseInputAction execMouseAct = input.InputAction as ExecuteMouseInputAction;
				if (execMouseAct != null)
					execMouseAct.CodeGenerationHelp = null;
			}
		}
		/// <summary>
		/// Group the code snippets by key name and split them into key down and key up groups, each sorted by key name.
		/// </summary>
		private void GenerateSortedHotkeys(List<HotkeyCode_Base> lstCodeSnippets, out ICollection<SameKeyGroup> lstOnDown, out ICollection<SameKeyGroup> lstOnUp)
		{
			Dictionary<string, SameKeyGroup> dictDown = new Dictionary<string, SameKeyGroup>();
			Dictionary<string, SameKeyGroup> dictUp = new Dictionary<string, SameKeyGroup>();

			foreach (HotkeyCode_Base snippet in lstCodeSnippets)
			{
				// Down and up snippets are grouped in separate dictionaries, so the same key name
				// may appear as a group in both.
				Dictionary<string, SameKeyGroup> dictCurrent = snippet.Key.ReactToKeyDown ?
					dictDown :
					dictUp;
				SameKeyGroup group;
				if (dictCurrent.TryGetValue(snippet.Key.CanonicalKeyName, out group))
				{
					group.AddHotkeyCode(snippet);
					// Access rights of every snippet of the key are merged into one group, so
					// duplicate group ids can accumulate in the group's list.
					group.AddGroupsForAccessRights(snippet.AccessRights);
				}
				else
				{
					// The group keeps the id of the first snippet seen for this key, so its id
					// depends on the order of the configured hotkeys.
					group = new SameKeyGroup(snippet.Key.CanonicalKeyName, snippet.Id);
					group.AddHotkeyCode(snippet);
					group.AddGroupsForAccessRights(snippet.AccessRights);
					dictCurrent.Add(group.CanonicalKeyName, group);
				}
			}

			List<SameKeyGroup> lstSortedDown = new List<SameKeyGroup>();
			lstSortedDown.AddRange(dictDown.Values);
			// Sorting by canonical key name makes the generated method independent of the
			// dictionary's enumeration order.
			lstSortedDown.Sort();
			lstOnDown = lstSortedDown;

			List<SameKeyGroup> lstSortedUp = new List<SameKeyGroup>();
			lstSortedUp.AddRange(dictUp.Values);
			lstSortedUp.Sort();
			lstOnUp = lstSortedUp;
		}
		/// <summary>
		/// Some actions require an element instance. This method checks whether an element instance is required and
		/// retrieves it.
		/// </summary>
		protected IVisualElem DetermineElementInstanceOrAddError(
			IHotkeyInput hotkeyInput, VisualElementForHotkeysFinder finder, 
			out bool bElementRequired, out string optErrorMessage)
		{
			Debug.Assert(hotkeyInput != null);
			Debug.Assert(finder != null);

			bElementRequired = false;
			optErrorMessage = null;

			// With no input action, no element is required and no error is reported.
			if (hotkeyInput.InputAction == null)
				return null;

			IExecuteMouseAction execMouseAct = hotkeyInput.InputAction as IExecuteMouseAction;
			IExecuteStandardAction execStandardAct = hotkeyInput.InputAction as IExecuteStandardAction;
			
			// Check whether the input action requires the current visual element
			string stActionName = string.Empty;
			if (execMouseAct != null)
			{
				// ExecuteMouseInputAction always requires the element
				bElementRequired = true;
				stActionName = Strings.MouseAction_Name;
			}
			else if(execStandardAct != null && execStandardAct.InputAction != null)
			{
				IInputAction2 act = execStandardAct.InputAction as IInputAction2;
				// Provide backward compatibility: For a IInputAction which is not IInputAction2 we assume its
				// the old behaviour: return element instance
				bElementRequired = act == null || act.RequiresElementInstance;
				stActionName = act != null ? act.LocalizedName : execStandardAct.InputAction.GetType().Name;
			}

			// Retrieve the element instance
			IVisualElem optVisuElem = finder.GetOptionalVisualElement(hotkeyInput.ElementId);

			if (bElementRequired)
			{
				// Create error message if the element is required but not available
				if (optVisuElem == null)
				{
					// The error message ends up in a pragma string delimited by single quotes,
					// so single quotes in the action name are replaced by blanks.
					stActionName = stActionName.Replace('\'', ' ');
					// A negative element id means no element was chosen; a non-negative id that
					// the finder cannot resolve means the element no longer exists.
					if (hotkeyInput.ElementId < 0)
						optErrorMessage = string.Format(Strings.Hotkey_NoElementSelected_Error,
							stActionName);
					else
						optErrorMessage = string.Format(Strings.Hotkey_ElementNotAvailable_Error,
							stActionName);
				}
			}

			return optVisuElem;
		}
		/// <summary>
		/// Generate the ST code for one input action.
		/// </summary>
		protected string GenerateStandardActionCodeSnippet(IHotkeyInput hotkeyInput, VisualElementForHotkeysFinder finder, IInputAction inputAction, long lPosBase)
		{
			Debug.Assert(hotkeyInput != null);
			Debug.Assert(inputAction != null);

			// Init the singleton code table for all action classes that implement IInputActionUsesSingletonCode
			_singletonCode.InsertCodeIfNeeded(inputAction);

			StringBuilder sbCodeSnippet = new StringBuilder();

			// Retrieve the element instance if required
			bool bElementRequired;
			string stErrorMessage;
			IVisualElem optVisuElem = DetermineElementInstanceOrAddError(hotkeyInput, finder, out bElementRequired, out stErrorMessage);

			if (stErrorMessage != null)
			{
				sbCodeSnippet.AppendLine(ErrorMsgAsPragmastatement(stErrorMessage));
			}
			
			if (!bElementRequired || optVisuElem != null)
			{
				string stCurrentAction = inputAction.GenerateSTCode(
					CreateInputActionData(
						_moProviding.ProjectHandle, _moProviding.ObjectGuid, lPosBase,
						optVisuElem, hotkeyInput.Hotkey, inputAction, _iMajorLanguageModelVersion));
				// Collect variables used by the input action
				if(!string.IsNullOrEmpty(stCurrentAction))
				{
					// Variables referenced by the generated code are gathered into the caller's
					// shared list, which grows across all hotkeys.
					VariableExpressionCollector varCollector = new VariableExpressionCollector(stCurrentAction, false);
					varCollector.Collect();
					_lstUsedVariables.AddRange(varCollector.CollectedExpressions);
				}
				sbCodeSnippet.Append(stCurrentAction);
			}

			return sbCodeSnippet.ToString();
		}
		/// <summary>
		/// Convert an error message to a pragmastatement.
		/// </summary>
		/// <param name="msg">the message</param>
		/// <returns>the pragmastatement</returns>
		protected string ErrorMsgAsPragmastatement(string msg)
		{
			Debug.Assert(msg != null, "msg != null");

			// Doubled braces are literal braces in string.Format; for the message "x" this yields
			// {error 'x' show_compile}.
			return string.Format(
				"{{error '{0}' show_compile}}", msg);
		}
		
		#endregion --- methods ---

		#region --- inner classes ---
		
		/// <summary>
		/// A group of hotkeys that all activate on the same key but different modifiers.
		/// </summary>
		protected class SameKeyGroup : IComparable<SameKeyGroup>
		{
			private string _stCanonicalKeyName;
			private long _lFirstKeyId;
			
			/// <summary>
			/// Subgroups keyed by modifiers
			/// </summary>
			private Dictionary<HotkeyModifiers, SameKeyModifiersGroup> _dictSameModifiers = new Dictionary<HotkeyModifiers, SameKeyModifiersGroup>();

			/// <summary>
			/// The ids of the visualization groups that are operable.
			/// </summary>
			private List<int> _lstOperableGroups = new List<int>();
			
			/// <summary>
			/// Create a new group. The canonical key name and the id of the first hotkey define key, modifier and optional
			/// group assignments.
			/// </summary>
			/// <param name="stCanonicalKeyName">the canonical name of the hotkey</param>
			/// <param name="lFirstKeyId">the id of the first hotkey defining the code stub within the whole method that is currently generated</param>
			public SameKeyGroup(string stCanonicalKeyName, long lFirstKeyId)
			{
				_stCanonicalKeyName = stCanonicalKeyName;
				_lFirstKeyId = lFirstKeyId;
			}
			/// <summary>
			/// The canonical key name of this group.
			/// </summary>
			public string CanonicalKeyName
			{
				get
				{
					return _stCanonicalKeyName;
				}
			}
			/// <summary>
			/// Add an hotkey to this group.
			/// </summary>
			public void AddHotkeyCode(HotkeyCode_Base hotkeyCode)
			{
				Debug.Assert(hotkeyCode.Key.CanonicalKeyName == _stCanonicalKeyName);

				SameKeyModifiersGroup keyModGroup;
				if (_dictSameModifiers.TryGetValue(hotkeyCode.Key.Modifiers, out keyModGroup))
				{
					keyModGroup.AddHotkeyCode(hotkeyCode);
				}
				else
				{
					keyModGroup = new SameKeyModifiersGroup(hotkeyCode.Key.Modifiers);
					keyModGroup.AddHotkeyCode(hotkeyCode);
					_dictSameModifiers.Add(hotkeyCode.Key.Modifiers, keyModGroup);
				}
			}
			/// <summary>
			/// Add ids of visualization groups that are operable
			/// </summary>
			public void AddGroupsForAccessRights(List<IVisuAccessRightHotkeyInfo> AccessRights)
			{
				if (AccessRights == null)
					return;

				// The counter is the position in the access-rights list and is advanced for every
				// entry, operable or not.
				int i = 0; // Needed due different handling for missing groups in CIV3 and CIV5, only used for CIV3.
				foreach (IVisuAccessRightHotkeyInfo rightHotkeys in AccessRights)
				{
					if (rightHotkeys.IsOperable)
					{
						if (CompilerVersions.GE_V35_5)
						{
							// Due different handling of missing groups we need to distinguish between CIV3 and CIV5.
							if (rightHotkeys.GroupId == -1)// if the group id is -1 it means we need to use the index in list, if list doesn't contain this group. Note: This is some kind of special handling for V3 libraries.
							{
								_lstOperableGroups.Add(i);
							}
							else
							{
								_lstOperableGroups.Add(rightHotkeys.GroupId);
							}
						}
						else
						{
							_lstOperableGroups.Add(rightHotkeys.GroupId);
						}
					}
					i++;
				}
			}
			/// <summary>
			/// The list of ids of visualization groups that are operable.
			/// </summary>
			public List<int> OperableGroupIds
			{
				get
				{
					return _lstOperableGroups;
				}
			}
			/// <summary>
			/// The id of the first hotkey of this group.
			/// </summary>
			public long FirstKeyId
			{
				get
				{
					return _lFirstKeyId;
				}
			}
			/// <summary>
			/// The subgroups of this group keyed by modifiers, e.g. 'hotkeys just based on canonical key name',
			/// 'hotkeys based on key name and Alt-modifier', etc.
			/// </summary>
			public ICollection<SameKeyModifiersGroup> SameModifierHotkeyInputs
			{
				get
				{
					List<SameKeyModifiersGroup> lstModGroups = new List<SameKeyModifiersGroup>();
					lstModGroups.AddRange(_dictSameModifiers.Values);
					// Subgroups are returned sorted by modifier value, and each call builds a new
					// list.
					lstModGroups.Sort();
					return lstModGroups;
				}
			}
			#region IComparable Member

			/// <summary>
			/// Compare two SameKeyGroup
			/// </summary>
			public int CompareTo(SameKeyGroup other)
			{
				if (other == null)
					return 1;
				// Ordering uses culture-sensitive string comparison of the canonical key names.
				return string.Compare(_stCanonicalKeyName, other._stCanonicalKeyName);
			}

			#endregion
		}
		/// <summary>
		/// A group of hotkeys that all activate on the same key and have identical modifiers.
		/// </summary>
		protected class SameKeyModifiersGroup : IComparable<SameKeyModifiersGroup>
		{
			/// <summary>
			/// The modifiers of the group.
			/// </summary>
			private HotkeyModifiers _modifier;
			/// <summary>
			/// Input code for each hot key of this group
			/// </summary>
			private List<HotkeyCode_Base> _lstCodeSnippets = new List<HotkeyCode_Base>();
			/// <summary>
			/// Create a group of hotkeys that all activate on the same key and have identical modifiers.
			/// </summary>
			public SameKeyModifiersGroup(HotkeyModifiers modifier)
			{
				_modifier = modifier;
			}
			/// <summary>
			/// Add a hotkey code snippet to this group.
			/// </summary>
			internal void AddHotkeyCode(HotkeyCode_Base hotkeyCode)
			{
				Debug.Assert(hotkeyCode.Key.Modifiers == _modifier);
				_lstCodeSnippets.Add(hotkeyCode);
			}
			/// <summary>
			/// The input code for each hot key of this group
			/// </summary>
			public ICollection<HotkeyCode_Base> CodeSnippets
			{
				get
				{
					return _lstCodeSnippets;
				}
			}
			/// <summary>
			/// The modifier keys of the hotkeys of this group.
			/// </summary>
			public HotkeyModifiers Modifier
			{
				get
				{
					return _modifier;
				}
			}
			#region IComparable Member
			/// <summary>
			/// compare based on modifier
			/// </summary>
			public int CompareTo(SameKeyModifiersGroup other)
			{
				if (other == null)
					return 1;
				// Subtraction of the modifier values gives ascending modifier order; it relies on
				// the values staying small enough not to overflow int.
				return (int)_modifier - (int)other._modifier;
			}
			#endregion
		}
		/// <summary>
		/// Base class for hotkey groups.
		/// </summary>
		protected abstract class HotkeyCode_Base
		{
			private IHotkey _key;
			private long _lHotkeyId;
			private List<IVisuAccessRightHotkeyInfo> _accessRights;

			/// <summary>
			/// Initialize a key to input code mapping.
			/// </summary>
			/// <param name="hotkey">the hotkey</param>
			/// <param name="lId">the id of the hotkey</param>
			/// <param name="AccessRights">a list of visualization groups and its operable status.</param>
			protected HotkeyCode_Base(IHotkey hotkey, long lId, List<IVisuAccessRightHotkeyInfo> AccessRights)
			{
				if (hotkey == null)
					throw new ArgumentNullException("hotkey");

				_key = hotkey;
				_lHotkeyId = lId;
				// Access rights may be null; AddGroupsForAccessRights then adds no groups.
				_accessRights = AccessRights;
			}
			/// <summary>
			/// The id of the hotkey.
			/// </summary>
			public long Id
			{
				get
				{
					return _lHotkeyId;
				}
			}
			/// <summary>
			/// The modified key exactly specified by user.
			/// </summary>
			public IHotkey Key
			{
				get
				{
					return _key;
				}
			}
			/// <summary>
			/// Access rights
			/// </summary>
			public List<IVisuAccessRightHotkeyInfo> AccessRights
			{
				get
				{
					return _accessRights;
				}
			}
		}

		#endregion --- inner classes ---
	}
	#endregion --- HotkeysCodeGeneration_Base class ---

}
