using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	// In no part: the hotkeys configuration of a visualization and of the visualization manager, its hotkey inputs and
	// actions, written from their callers (the visual object and manager create the configuration; the hotkeys editor,
	// its undo actions, clipboard and comparison, the refactoring and the code generators use it). Compiled in the
	// visual object's project (164), whose visualization classes create it.

	/// <summary>
	/// The configured hotkeys in their order. Each hotkey has an id of the range given to Initialize: the range's start
	/// with a number in the bits of the range's mask.
	/// </summary>
	[TypeGuid("{5D3B9F96-753F-4768-BBCC-DBBD5F7B2788}")]
	[StorageVersion("3.3.0.0")]
	public class HotkeyConfiguration : GenericObject2, IHotkeysConfiguration
	{
		private static readonly HotkeyActionFactory s_actionFactory = new HotkeyActionFactory();

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("Hotkeys")]
		[StorageVersion("3.3.0.0")]
		private ArrayList _hotkeys = new ArrayList();

		[DefaultSerialization("IdsStart")]
		[StorageVersion("3.3.0.0")]
		private long _lIdsStart;

		[DefaultSerialization("IdRangeMask")]
		[StorageVersion("3.3.0.0")]
		private long _lIdRangeMask;

		public IHotkeyActionFactory ActionFactory
		{
			get { return s_actionFactory; }
		}

		public ICollection<IHotkeyInput> ConfiguredHotkeys
		{
			get
			{
				List<IHotkeyInput> hotkeys = new List<IHotkeyInput>();
				foreach (IHotkeyInput input in _hotkeys)
					hotkeys.Add(input);
				return hotkeys;
			}
		}

		/// <summary>
		/// The mask that gives a hotkey's id from a position within the object: the range's start and number bits.
		/// </summary>
		public long IdRangeMask
		{
			get { return _lIdsStart | _lIdRangeMask; }
		}

		public void Initialize(long lIdsStart, long lIdRangeMask)
		{
			_lIdsStart = lIdsStart;
			_lIdRangeMask = lIdRangeMask;
		}

		/// <summary>
		/// Adds the input at the end. An input without an id, or with one that another hotkey holds, gets a new id.
		/// </summary>
		public IHotkeyInput AddHotkeyInput(IHotkeyInput input)
		{
			return InsertHotkeyAt(_hotkeys.Count, input);
		}

		public IHotkeyInput InsertHotkeyAt(int iIndex, IHotkeyInput input)
		{
			if (input == null)
				throw new ArgumentNullException("input");
			HotkeyInput hotkeyInput = ToHotkeyInput(input);
			if (hotkeyInput.Id == 0 || GetHotkey(hotkeyInput.Id) != null)
				hotkeyInput.Id = GetFreeId();
			_hotkeys.Insert(iIndex, hotkeyInput);
			return hotkeyInput;
		}

		public IHotkeyInput CreateHotkey(string stCanonicalKeyName, HotkeyModifiers modifiers, bool bReactToDown, IHotkeyAction inputAction, int iOptionalElementId)
		{
			Hotkey hotkey = new Hotkey();
			hotkey.CanonicalKeyName = stCanonicalKeyName;
			hotkey.Modifiers = modifiers;
			hotkey.ReactToKeyDown = bReactToDown;
			return new HotkeyInput(hotkey, inputAction, iOptionalElementId);
		}

		public void SetHotkeyInputId(IHotkeyInput input, long lId)
		{
			ToHotkeyInput(input).Id = lId;
		}

		public IHotkeyInput GetHotkey(long lId)
		{
			foreach (IHotkeyInput input in _hotkeys)
			{
				if (input.Id == lId)
					return input;
			}
			return null;
		}

		/// <summary>
		/// The key of the hotkey at the position, with its modifiers (e.g. "Ctrl+Shift+F1"); empty where no hotkey is.
		/// </summary>
		public string GetPositionText(long lId)
		{
			IHotkeyInput input = GetHotkey(lId & IdRangeMask);
			return input != null ? HotkeyUtils.GetHotkeyText(input.Hotkey) : string.Empty;
		}

		public void RemoveHotkeyInput(long lId)
		{
			IHotkeyInput input = GetHotkey(lId);
			if (input != null)
				_hotkeys.Remove(input);
		}

		public IHotkeyInput RemoveHotkeyAt(int iIndex)
		{
			IHotkeyInput input = (IHotkeyInput)_hotkeys[iIndex];
			_hotkeys.RemoveAt(iIndex);
			return input;
		}

		/// <summary>
		/// The text of the hotkey at the position as the search reads it: the key with its modifiers, from its start.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int Length, bool bWord)
		{
			string stText = GetPositionText(nPosition);
			Length = stText.Length;
			return stText;
		}

		private long GetFreeId()
		{
			long lStep = _lIdRangeMask & -_lIdRangeMask;
			if (lStep == 0)
				lStep = 1;
			for (long lNumber = lStep; _lIdRangeMask == 0 || (lNumber & ~_lIdRangeMask) == 0; lNumber += lStep)
			{
				long lId = _lIdsStart | lNumber;
				if (GetHotkey(lId) == null)
					return lId;
			}
			throw new InvalidOperationException("No free hotkey id in the configuration's range.");
		}

		private static HotkeyInput ToHotkeyInput(IHotkeyInput input)
		{
			HotkeyInput hotkeyInput = input as HotkeyInput;
			if (hotkeyInput == null)
				throw new ArgumentException("The hotkey input was not created by a hotkeys configuration.", "input");
			return hotkeyInput;
		}
	}

	/// <summary>A configured hotkey: the key, the action it starts, the element it acts on (-1: none) and the user groups that may use it.</summary>
	[TypeGuid("{0DC4FC9B-0DE8-429F-ABC3-6969CC418B41}")]
	[StorageVersion("3.3.0.0")]
	public class HotkeyInput : GenericObject2, IHotkeyInput2
	{
		[DefaultSerialization("Id")]
		[StorageVersion("3.3.0.0")]
		private long _lId;

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("Hotkey")]
		[StorageVersion("3.3.0.0")]
		private Hotkey _hotkey = new Hotkey();

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("InputAction")]
		[StorageVersion("3.3.0.0")]
		private IHotkeyAction _inputAction;

		[DefaultSerialization("ElementId")]
		[StorageVersion("3.3.0.0")]
		private int _iElementId = -1;

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("AccessRights")]
		[StorageVersion("3.5.3.0")]
		private ArrayList _accessRights = new ArrayList();

		public HotkeyInput()
		{
		}

		internal HotkeyInput(Hotkey hotkey, IHotkeyAction inputAction, int iElementId)
		{
			_hotkey = hotkey;
			_inputAction = inputAction;
			_iElementId = iElementId;
		}

		public long Id
		{
			get { return _lId; }
			internal set { _lId = value; }
		}

		public IHotkey Hotkey
		{
			get { return _hotkey; }
		}

		public IHotkeyAction InputAction
		{
			get { return _inputAction; }
			set { _inputAction = value; }
		}

		public int ElementId
		{
			get { return _iElementId; }
			set { _iElementId = value; }
		}

		public List<IVisuAccessRightHotkeyInfo> AccessRights
		{
			get
			{
				List<IVisuAccessRightHotkeyInfo> rights = new List<IVisuAccessRightHotkeyInfo>();
				foreach (IVisuAccessRightHotkeyInfo right in _accessRights)
					rights.Add(right);
				return rights;
			}
			set { _accessRights = value != null ? new ArrayList(value) : new ArrayList(); }
		}
	}

	/// <summary>A key with its modifiers, reacting to the key going down or up.</summary>
	[TypeGuid("{79A675E0-CA64-43C5-88D7-BD49FBD679D0}")]
	[StorageVersion("3.3.0.0")]
	public class Hotkey : GenericObject2, IHotkey
	{
		[DefaultSerialization("Modifiers")]
		[StorageVersion("3.3.0.0")]
		private HotkeyModifiers _modifiers;

		[DefaultSerialization("ReactToKeyDown")]
		[StorageVersion("3.3.0.0")]
		private bool _bReactToKeyDown = true;

		[DefaultSerialization("CanonicalKeyName")]
		[StorageVersion("3.3.0.0")]
		private string _stCanonicalKeyName = string.Empty;

		public HotkeyModifiers Modifiers
		{
			get { return _modifiers; }
			set { _modifiers = value; }
		}

		public bool ReactToKeyDown
		{
			get { return _bReactToKeyDown; }
			set { _bReactToKeyDown = value; }
		}

		public string CanonicalKeyName
		{
			get { return _stCanonicalKeyName; }
			set { _stCanonicalKeyName = value; }
		}
	}

	/// <summary>Creates the actions a hotkey starts.</summary>
	public class HotkeyActionFactory : IHotkeyActionFactory
	{
		public IExecuteMouseAction CreateMouseAction()
		{
			return new ExecuteMouseInputAction();
		}

		public IExecuteStandardAction CreateStandardAction(IInputAction inputAction)
		{
			ExecuteStandardAction action = new ExecuteStandardAction();
			action.InputAction = inputAction;
			return action;
		}
	}

	/// <summary>A hotkey that runs an input action of the visualization.</summary>
	[TypeGuid("{3B67F7FF-DE80-48B1-B1B9-D03305009082}")]
	[StorageVersion("3.3.0.0")]
	public class ExecuteStandardAction : GenericObject2, IExecuteStandardAction
	{
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("InputAction")]
		[StorageVersion("3.3.0.0")]
		private IInputAction _inputAction;

		public IInputAction InputAction
		{
			get { return _inputAction; }
			set { _inputAction = value; }
		}
	}

	/// <summary>
	/// A hotkey that acts on its element as a mouse click: the press on the key going down, the release on it going
	/// up. The code generators hand it the input action that helps them generate its code.
	/// </summary>
	[TypeGuid("{D6FAC1C9-1290-403D-893B-F9B53BA51037}")]
	[StorageVersion("3.3.0.0")]
	public class ExecuteMouseInputAction : GenericObject2, IExecuteMouseAction
	{
		public IInputAction CodeGenerationHelp { get; set; }
	}

	/// <summary>Names and texts of hotkeys.</summary>
	public static class HotkeyUtils
	{
		/// <summary>
		/// A canonical key name ("A", "F1", "NUM0", "RETURN_KEY", ...) is not empty and holds only letters, digits and
		/// underscores: the code generators form variable names from it.
		/// </summary>
		public static bool IsValidHotkeyCanonicalName(string stName)
		{
			if (string.IsNullOrEmpty(stName))
				return false;
			foreach (char c in stName)
			{
				if (!((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '_'))
					return false;
			}
			return true;
		}

		/// <summary>The key with its modifiers, e.g. "Shift+Ctrl+F1".</summary>
		public static string GetHotkeyText(IHotkey hotkey)
		{
			StringBuilder sb = new StringBuilder();
			if ((hotkey.Modifiers & HotkeyModifiers.Shift) != 0)
				sb.Append("Shift+");
			if ((hotkey.Modifiers & HotkeyModifiers.Ctrl) != 0)
				sb.Append("Ctrl+");
			if ((hotkey.Modifiers & HotkeyModifiers.Alt) != 0)
				sb.Append("Alt+");
			sb.Append(hotkey.CanonicalKeyName);
			return sb.ToString();
		}
	}

	/// <summary>Checks the canonical key name the hotkeys editor takes for a hotkey.</summary>
	[TypeGuid("{13298E21-8D9A-419C-8963-7CF65EEF4487}")]
	public class HotkeysNameChecker : IHotkeysNameChecker
	{
		public bool Check(string stCanonicalName, bool bThrowException)
		{
			bool bValid = HotkeyUtils.IsValidHotkeyCanonicalName(stCanonicalName);
			if (!bValid && bThrowException)
				throw new ArgumentException(string.Format("'{0}' is no valid key name.", stCanonicalName), "stCanonicalName");
			return bValid;
		}
	}
}
