using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// Base class for undo actions that handle a single hotkey input.
	/// </summary>
	public abstract class SingleHotkeyInputUndoAction : AbstractUndoAction
	{
		#region Constructor

		/// <summary>
		/// Constructur to use for an undo action that refers to an input already existing in the model.
		/// </summary>
		/// <param name="editor">The editor might be needed, because adding or removing items can update
		/// the editor window.</param>
		/// <param name="node">The state and values before the change.</param>
		protected SingleHotkeyInputUndoAction (HotkeysEditor editor, HotkeysNode node) : base (editor)
		{
			if (node == null)
			{
				throw new ArgumentNullException ("node");
			}

			// Both branches pass the node's values; a null list is passed as null either way.
			if (node.AccessRights != null)
			{
				Initialize (
					node.Id, node.Key.CanonicalKeyName, node.Key.Modifiers, node.Key.ReactToDown,
						node.InputAction, node.ElementId, node.AccessRights);
			}
			else
			{
				Initialize (
					node.Id, node.Key.CanonicalKeyName, node.Key.Modifiers, node.Key.ReactToDown,
						node.InputAction, node.ElementId, null);
			}
		}

		/// <summary>
		/// Constructor to use for new hotkey inputs, where there is no node, but the input
		/// has to be provided from outside. A new input will be inserted as soon as Redo
		/// is performed. In case of Redo, the coordinates where the input is added or deleted can
		/// be given as well as the input might have to be inserted or added at a given index.
		/// </summary>
		/// <param name="editor"></param>
		/// <param name="hotkeyOrg">This is the hotkey input that will be inserted or deleted with every Redo.
		/// The original instance will never be inserted to the object model, but only copied.</param>
		protected SingleHotkeyInputUndoAction (HotkeysEditor editor, IHotkeyInput hotkeyOrg) : base (editor)
		{
			if (hotkeyOrg == null)
			{
				throw new ArgumentNullException ("hotkeyOrg");
			}

			if (hotkeyOrg is IHotkeyInput2)
			{
				var hotkeyInput2 = hotkeyOrg as IHotkeyInput2;
				Initialize (
					hotkeyOrg.Id, hotkeyOrg.Hotkey.CanonicalKeyName,
						hotkeyOrg.Hotkey.Modifiers, hotkeyOrg.Hotkey.ReactToKeyDown,
							hotkeyOrg.InputAction, hotkeyOrg.ElementId, hotkeyInput2.AccessRights);
			}
			else
			{
				Initialize (
					hotkeyOrg.Id, hotkeyOrg.Hotkey.CanonicalKeyName,
						hotkeyOrg.Hotkey.Modifiers, hotkeyOrg.Hotkey.ReactToKeyDown,
							hotkeyOrg.InputAction, hotkeyOrg.ElementId, null);
			}
		}
	
		#endregion

		#region Member variables
		
		/// <summary>
		/// The action is cloned so later edits to the source row or input do not change what redo
		/// recreates; the rights list is kept by reference, not copied.
		/// </summary>
		void Initialize (long lId, string stCanonicalName, HotkeyModifiers modifiers, bool bReactToDown, 
			IHotkeyAction action, int iElementId, List<IVisuAccessRightHotkeyInfo> AccessRights)
		{
			_lId = lId;
			_stNewCanonicalKeyName = stCanonicalName;
			_newModifiers = modifiers;
			_bNewReactToDown = bReactToDown;
			_newInputAction = action != null ? (IHotkeyAction) ((ICloneable) action).Clone () : null;
			_iElementId = iElementId;
            _accessRightsList = AccessRights;
		}

		#endregion
		
		#region Accessors

		/// <summary>
		/// The id of the input to insert or to remove. This property is for derived undo actions
		/// to conveniently access this information.
		/// </summary>
		protected long HotkeyInputId
		{
			get { return _lId; }
			// Settable so the add action can record the id given to the input on its first redo.
			set { _lId = value; }
		}

		/// <summary>
		/// The canonical name of the Key.
		/// </summary>
		protected string NewCanonicalKeyName
		{
			get { return _stNewCanonicalKeyName; }
		}

		/// <summary>
		/// The modifiers for the hotkey.
		/// </summary>
		protected HotkeyModifiers NewKewModifiers
		{
			get { return _newModifiers; }
		}

		/// <summary>
		/// True if the hotkey shall be invoked when the key is pressed, and false if it happens
		/// when it is released
		/// </summary>
		protected bool NewReactToKeyDown
		{
			get { return _bNewReactToDown; }
		}

		/// <summary>
		/// The action assigned to the hotkey if any, otherwise null.
		/// </summary>
		protected IHotkeyAction NewInputAction
		{
			get { return _newInputAction; }
		}

		/// <summary>
		/// The visualization element id (or possibly -1 if not assigned)
		/// </summary>
		protected int NewVisualizationElementId
		{
			get { return _iElementId; }
		}

		protected List<IVisuAccessRightHotkeyInfo> NewAccessRights
		{
			get { return _accessRightsList; }
		}

		#endregion
	
		#region Member variables
		
		private long _lId;
		private string _stNewCanonicalKeyName;
		private HotkeyModifiers _newModifiers;
		private bool _bNewReactToDown;
		private IHotkeyAction _newInputAction;
		private int _iElementId;
		List<IVisuAccessRightHotkeyInfo> _accessRightsList;
		
		#endregion
	}
}
