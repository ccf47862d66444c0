/*
 * Represents one hotkey input as a leaf row of a tree table, holding a copy of its key, action,
 * element id and access rights. Every column call first maps the physical column index to a
 * logical column through the model's column calculator. GetValue and IsEditable read the local
 * state, while SetValue edits it and reports the change to the model as an added, deleted or
 * changed hotkey. Update reloads everything from an input and only asks the model to refresh the
 * view. Whether access rights follow the assigned element depends on
 * Utilities.GetCurrentVisuElemsVersion being at least 3.5.5.0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// Implementation of ITreeTableNode for hotkeys
	/// </summary>
	public class HotkeysNode : ITreeTableNode
	{
		/// <summary>
		/// The chained constructor runs first, so the model check and the default empty KeyInfo are
		/// in place before the input's data overwrites them.
		/// </summary>
		public HotkeysNode (HotkeysModel model, IHotkeyInput input) : this (model)
		{
			if (input == null)
			{
				throw new ArgumentNullException ("input");
			}
			AssignInfoFromInput (input);
		}

		#region Member Variables

		/// <summary>
		/// A value of -1 in these fields means none: no action factory chosen, no element assigned,
		/// or no id given yet.
		/// </summary>
		private int _iActionFactoryIndex = -1;
		private int _iElementId = -1;

		private KeyInfo _key;
		private HotkeysModel _model;
		private long _iHotkeyId = -1;
		private IHotkeyAction _action;
		List<IVisuAccessRightHotkeyInfo> _AccessRights = new List<IVisuAccessRightHotkeyInfo> ();

		#endregion

		#region Constructors

		public HotkeysNode (HotkeysModel model)
		{
			if (model == null)
			{
				throw new ArgumentNullException ("model");
			}
			_key = new KeyInfo ();
			_model = model;
		}

		#endregion

		#region Hotkey Stuff
		
		public KeyInfo Key
		{
			get { return _key; }
		}
		
		public IHotkeyAction InputAction
		{
			get { return _action; }
		}
		
		public bool IsEmpty
		{
			get { return _key.IsEmpty; }
		}
		
		public long Id
		{
			get { return _iHotkeyId; }
			// The id can be set only while it is still -1, so a node loaded from an input keeps
			// its id; setting it to -1 leaves it settable again.
			set 
			{
				if (_iHotkeyId != -1)
				{
					throw new InvalidOperationException ("The Id must not be set on an already existing node");
				}
				_iHotkeyId = value;
			}
		}

		public int ElementId
		{
			get { return _iElementId; }
		}

		public List<IVisuAccessRightHotkeyInfo> AccessRights
		{
			get { return _AccessRights; }
			set { _AccessRights = value; }
		}
		
		/// <summary>
		/// All fields are reloaded from the input, and the model only refreshes the view, so none
		/// of the hotkey added, deleted or changed events are raised here.
		/// </summary>
		internal void Update (IHotkeyInput input)
		{
			AssignInfoFromInput (input);
			_model.RaiseChangedForView (this);
		}
		
		#endregion
		
		#region ITreeTableNode Members
		
		public int ChildCount
		{
			get { return 0; }
		}
		
		public ITreeTableNode GetChild (int nIndex)
		{
			throw new InvalidOperationException ("HotkeysNode does not have children");
		}
		
		/// <summary>
		/// A leaf node has no children, so the index is asked of the model's Sentinel, the parent
		/// of all rows.
		/// </summary>
		public int GetIndex (ITreeTableNode node)
		{
			return _model.Sentinel.GetIndex (node);
		}
		
		/// <summary>
		/// Key and Element show an empty string while the key is empty; an element id of 5 is shown
		/// as "#5", and -1 shows nothing.
		/// </summary>
		public object GetValue (int nColumnIndex)
		{
			switch (GetLogicalColumn (nColumnIndex))
			{
				case HotkeysModelLogicalColumn.Alt :
					return _key.HasModifier (HotkeyModifiers.Alt);
				case HotkeysModelLogicalColumn.Ctrl :
					return _key.HasModifier (HotkeyModifiers.Ctrl);
				case HotkeysModelLogicalColumn.Shift :
					return _key.HasModifier (HotkeyModifiers.Shift);
				case HotkeysModelLogicalColumn.ReactToKeyDown :
					return _key.ReactToDown;
				case HotkeysModelLogicalColumn.Key :
					if (_key.IsEmpty)
					{
						return string.Empty;
					}
					return _model.GetKeyName (_key.CanonicalKeyName);
				case HotkeysModelLogicalColumn.Element :
					if (_key.IsEmpty)
					{
						return string.Empty;
					}
					if (_iElementId == -1)
					{
						return string.Empty;
					}
					return string.Format ("#{0}", _iElementId);
				case HotkeysModelLogicalColumn.ActionType : 
					return _iActionFactoryIndex;
				case HotkeysModelLogicalColumn.Action : 
					return GetInputActionCellData (_action);
				case HotkeysModelLogicalColumn.AccessRight : return _AccessRights;
				default :
					throw new ArgumentOutOfRangeException ("nColumnIndex");
				
			}
		}

		public bool HasChildren
		{
			get { return false; }
		}
		
		public bool IsEditable (int nColumnIndex)
		{
			if (_model.ReadOnly)
			{
				return false;
			}

			switch (GetLogicalColumn (nColumnIndex))
			{
				case HotkeysModelLogicalColumn.Key :
				case HotkeysModelLogicalColumn.ReactToKeyDown :
				case HotkeysModelLogicalColumn.Shift :
				case HotkeysModelLogicalColumn.Ctrl :
				case HotkeysModelLogicalColumn.Alt :
				case HotkeysModelLogicalColumn.ActionType :
					return true;
				case HotkeysModelLogicalColumn.AccessRight :
                    if(Utilities.GetCurrentVisuElemsVersion() >= new Version(3,5,5,0))
                    {
					    if (_iElementId == -1)
					    {
						    return true;
					    }

					    return false;
					    
                    }
		            return true;
				case HotkeysModelLogicalColumn.Action :
					if (_action != null)
					{
						return _model.FactoriesInfoMap.GetFactoryForAction (_action) != null;
					}
					return _iActionFactoryIndex >= 0;
				default :
					return false;
			}
        }

		public ITreeTableNode Parent
		{
			get { return null; }
		}
		
		public void SetValue (int nColumnIndex, object value)
		{

			// For Key, an empty key that stays empty raises nothing; empty to filled raises added,
			// filled to empty raises deleted, and any other change raises changed. An invalid name
			// throws from ValidateKey with the old key restored.
			switch (GetLogicalColumn (nColumnIndex))
			{
				case HotkeysModelLogicalColumn.Key :
					if (value == null)
					{
						throw new ArgumentNullException ("value");
					}
					string stKey = (string) value;
					bool bWasEmpty = IsEmpty;
					if (ValidateKey (stKey, bWasEmpty))
					{
						if (bWasEmpty)
						{
							_model.RaiseHotkeyAdded (this);
						}
						else
						{
							if (IsEmpty)
							{
								_model.RaiseHotkeyDeleted (this);
							}
							else
							{
								_model.RaiseHotkeyChanged (this);
							}
                        
						}
					}
					break;
				// The old flag is kept so that only a real change raises an event, whereas the
				// modifier columns below raise changed even when the value is the same.
				case HotkeysModelLogicalColumn.ReactToKeyDown :
					bool b1 = _key.ReactToDown;
					_key.ReactToDown = (bool) value;
					if (b1 != _key.ReactToDown)
					{
						_model.RaiseHotkeyChanged (this);
					}
					break;
				case HotkeysModelLogicalColumn.Shift :
				case HotkeysModelLogicalColumn.Ctrl :
				case HotkeysModelLogicalColumn.Alt :
				{
					HotkeyModifiers mod;
					if (GetLogicalColumn (nColumnIndex) == HotkeysModelLogicalColumn.Alt)
					{
						mod = HotkeyModifiers.Alt;
					}
					else if (GetLogicalColumn (nColumnIndex) == HotkeysModelLogicalColumn.Ctrl)
					{
						mod = HotkeyModifiers.Ctrl;
					}
					else
					{
						mod = HotkeyModifiers.Shift;
					}
					_key.SetModifier (mod, (bool) value);
					_model.RaiseHotkeyChanged (this);
					break;
				}
				case HotkeysModelLogicalColumn.ActionType :
					int iOldActionTypeIndex = _iActionFactoryIndex;
					_iActionFactoryIndex = (int) value;
					if (iOldActionTypeIndex != _iActionFactoryIndex)
					{
						_action = null;
						if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 5, 0))
						{
    						if (_iElementId != -1)
						    {
							    _AccessRights = new List<IVisuAccessRightHotkeyInfo> ();
						    }

    						_iElementId = -1;

						}
						_model.RaiseHotkeyChanged (this);
					}
					break;
				// A new element id replaces the access rights with those read from the element;
				// removing the element empties them.
				case HotkeysModelLogicalColumn.Action :
					InputActionData inputActionData = (InputActionData) value;
					_action = inputActionData.ActionWrapper.Action;
					int oldElementId = _iElementId;
					_iElementId = inputActionData.ElementId;

					if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 5, 0))
					{  
					    if (_iElementId > -1 && _iElementId != oldElementId)
					    {
						    UpdateAccessRights();
					    }
					    else if (oldElementId > -1 && _iElementId == -1)
					    {
						    // This is a backup in case we don't get the SetValue for AccessRigths
						    _AccessRights = new List<IVisuAccessRightHotkeyInfo>();
					    }
					}
					
					_model.RaiseHotkeyChanged (this);
					break;
				case HotkeysModelLogicalColumn.AccessRight :
					_AccessRights = (List<IVisuAccessRightHotkeyInfo>) value;
					_model.RaiseHotkeyChanged (this);
                    break;
			}
		}

		/// <summary>
		/// Each access right of the element becomes one hotkey entry whose IsOperable is true only
		/// for VisuAccessRightType.Operable. An item that fails the cast is skipped by the empty
		/// catch, and an element that is not found or is not an IVisualElem14 gives an empty list.
		/// </summary>
		private void UpdateAccessRights()
		{
			IVisualElem14 _NewVisElem = FindElementById(_iElementId) as IVisualElem14;
			List<IVisuAccessRightHotkeyInfo> _Result = new List<IVisuAccessRightHotkeyInfo>();
			if (_NewVisElem != null && _NewVisElem.UserMgmtAccesRights != null)
			{
				foreach (object item in _NewVisElem.UserMgmtAccesRights)
				{
					try
					{
						IVisuAccessRightHotkeyInfo _OutElem = APEnvironment.CreateVisuAccessRightHotkeyInfo();
						IVisuAccessRightInfo _ScrElem = (IVisuAccessRightInfo)item;
						_OutElem.GroupId = _ScrElem.GroupId;
						_OutElem.GroupName = _ScrElem.GroupName;
						_OutElem.IsOperable = _ScrElem.AccessRight == VisuAccessRightType.Operable;
						_Result.Add(_OutElem);
					}
					catch {  /* Element doesn't support type IVisuAccessRightInfo */ }
				}
			}
			_AccessRights = _Result;
		}

		/// <summary>
		/// Reads the model's owning object from the object manager, flattens its element list and
		/// returns the first IVisualElem6 with the given id, or null when none matches.
		/// </summary>
		private IVisualElem FindElementById(int iId)
		{
			IFlatVisualElementList ElemList = APEnvironment.CreateFlatVisualElementWrapper();


            IVisualObject visObj = (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(_model.ProjectHandle, _model.OwningObjectGuid).Object;
			ElemList.Initialize(visObj.VisualElemList);
			foreach (IVisualElem visElem in ElemList)
			{
				IVisualElem6 visElem3 = visElem as IVisualElem6;
				if (visElem3 != null && visElem3.Id == iId) return visElem3;
			}
			return null;
		}

		/// <summary>
		/// The new key is put in place before checking, so IsEmpty reflects it; any exception
		/// restores the previous key and is rethrown. False is returned only when the key was empty
		/// before and is still empty, in which case the name check is skipped.
		/// </summary>
		private bool ValidateKey (string stKey, bool bWasEmpty)
		{
			KeyInfo info = _key;
			try
			{
				KeyInfo info2 = new KeyInfo (stKey, _key.ReactToDown, _key.Modifiers);
				_key = info2;
				if (bWasEmpty && bWasEmpty == IsEmpty)
				{
					return false;
				}
				CheckValidKeyName (stKey);
				return true;
			}
			catch
			{
				_key = info;
				throw;
			}
		}
		
		public void SwapChildren (int nIndex1, int nIndex2)
		{
			throw new InvalidOperationException ("HotkeysNode does not have children");
		}
		
		#endregion
		
		#region Other Members
		
		private void CheckValidKeyName (string st)
		{
			Debug.Assert (st != null);
			APEnvironment.CreateHotkeysNameChecker ().Check (st, true);
		}
		
		/// <summary>
		/// The factory index changes only when the input has an action, so a null action keeps the
		/// previous index. Access rights are replaced only by an IHotkeyInput2 with a non-null
		/// list; otherwise the current list stays.
		/// </summary>
		private void AssignInfoFromInput (IHotkeyInput input)
		{
			Debug.Assert (input != null);
			_key = new KeyInfo (input.Hotkey.CanonicalKeyName, input.Hotkey.ReactToKeyDown, input.Hotkey.Modifiers);
			_iHotkeyId = input.Id;
			_action = input.InputAction;
			if (_action != null)
			{
				_iActionFactoryIndex = _model.FactoriesInfoMap.GetFactoryIndexForAction (_action);
			}
			_iElementId = input.ElementId;

			if (input is IHotkeyInput2)
			{
				var hotkeyInput2 = input as IHotkeyInput2;
				if (hotkeyInput2.AccessRights != null)
				{
					_AccessRights = hotkeyInput2.AccessRights;
				}
			}
		}
		
		/// <summary>
		/// With no action and no chosen type, or with an action whose factory is unknown, the cell
		/// is empty. With no action but a chosen type, the cell shows that factory's image and
		/// carries a null action, so the editor can create one.
		/// </summary>
		private IconLabelTreeTableViewCellData GetInputActionCellData (IHotkeyAction action)
		{
			System.Drawing.Image image;
			InputActionFactoryInfo info;
			if (action == null)
			{
				// The object has not been initialized yet 
				if (_iActionFactoryIndex < 0)
				{
					return new IconLabelTreeTableViewCellData (null, null);
				}
				info = _model.FactoriesInfoMap.GetFactoryByIndex (_iActionFactoryIndex);
				image = info.FactoryWrapper.Image;
			}
			else
			{
				image = _model.FactoriesInfoMap.GetFactoryImageForAction (action);
				info = _model.FactoriesInfoMap.GetFactoryForAction (action);
				if (info == null)
				{
					return new IconLabelTreeTableViewCellData (null, null);
				}
			}
			var data = new InputActionData (
				_model.ProjectHandle, _model.OwningObjectGuid, action, info,
					_iElementId, _model.OptionalElementsProvider, _model.ObjectProvider);
			return new IconLabelTreeTableViewCellData (image, data);
		}
		
		private HotkeysModelLogicalColumn GetLogicalColumn (int nColumnIndex)
		{
			return _model.ColumnCalculator.GetLogicalColumn (nColumnIndex);
		}

		#endregion
	}
}
