using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// A model for displaying a list of hotkeys.
	/// </summary>
	public class HotkeysModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="hotkeysConfig">
		/// The hotkeys which the model will show.
		/// </param>
		/// <param name="optElementProvider">
		/// An optional provider of visual elements to which the hotkeys may
		/// refer. May be null.
		/// </param>
		/// <param name="availableHotkeys">
		/// A provider that tells which keys may be referred by the hotkeys (the
		/// key column of the table).
		/// </param>
		/// <param name="nProjectHandle">The current project</param>
		/// <param name="gdObject">The GUID of the currently displayed object</param>
		/// <param name="objProvider">The object provider for duplicating, cutting and pasting hotkeys</param>
		/// <param name="CallerObj">The caller (meta) object</param>
		public HotkeysModel(IHotkeysConfiguration hotkeysConfig, IVisualElementForHotkeysProvider optElementProvider, 
		                    IAvailableHotkeysProvider availableHotkeys, int nProjectHandle, Guid gdObject, IObjectProvider objProvider, IMetaObject CallerObj)
		{
			// Check arguments
			if (hotkeysConfig == null)
				throw new ArgumentNullException("hotkeysConfig");
			if (availableHotkeys == null)
				throw new ArgumentNullException("availableHotkeys");
			if (objProvider == null) 
				throw new ArgumentNullException("objProvider");
			
			_nProjectHandle = nProjectHandle;
			_gdObject = gdObject;
			
			// Copy arguments
			_availableHotkeys = availableHotkeys;
			_optElementProvider = optElementProvider;
			_objectProvider = objProvider;
			
			// Column positions depend on which modifiers are available and whether an element
			// provider exists, matching CreateColumns.
			_columnCalculator = new HotkeysColumnsCalculator(_availableHotkeys, _optElementProvider);

			IHotkeyActionFactory actionFactory = hotkeysConfig.ActionFactory;
			ICollection<InputActionFactoryInfo> infos = 
					InputActionUtils.GetKeyboardAvailableInputActions(
							((_optElementProvider != null) ? true : false), CalledFromVisualObject(),
							actionFactory, _gdObject, CallerObj);
			// Action type cells store an index into this map's list, so the map must match the
			// column's choice list.
			_inputActionsMap = new InputActionsMap(infos);
			
			// Create the columns based on the information in this class
			CreateColumns(CallerObj);

			// Create rows based on the configuration
			Refill(hotkeysConfig); 
			
		}
		
		//here, the input actions in the hotkeys view are updated dynamically (this is dynamic)
		public void UpdateInputActions(IHotkeysConfiguration hotkeysConfig,IMetaObject CallerObjMetaObject)
		{
			IHotkeyActionFactory actionFactory = hotkeysConfig.ActionFactory;
			InputActionsMap inputActMgr = new InputActionsMap(InputActionUtils.GetKeyboardAvailableInputActions(((_optElementProvider != null) ? true : false), CalledFromVisualObject(), actionFactory, _gdObject,CallerObjMetaObject));
			//compare arrays
			int iCount;
			
			// Only rebuild the action type column when the offered action list really changed.
			if (InputActionInfosDiffer(inputActMgr.AllInputActionFactoryInfos, _inputActionsMap.AllInputActionFactoryInfos))
			{
			
					for (iCount = 0; iCount < UnderlyingModel.ColumnCount; iCount++)
					{
						if (UnderlyingModel.GetColumnName(iCount) == HotkeysStrings.ActionType_Name)
						{
							  //sets the new Map
								_inputActionsMap = inputActMgr;
						  
						   //remember the empty node
						   ITreeTableNode ttn= this.GetEmptyNode();
							 
							 //remove the current column
							UnderlyingModel.RemoveColumn(iCount);
							
							// columns creation
							FixedChoiceTreeTableViewRenderer actionTypeRenderer = GetInputActionsRenderer(inputActMgr.AllInputActionFactoryInfos);
							FixedChoiceTreeTableViewEditor actionTypeChoiceEditor = new FixedChoiceTreeTableViewEditor(inputActMgr.AllInputActionFactoryInfos);
							
							//readd the colum
							//we don't allow sorting, due to problems when sorting by index
							UnderlyingModel.InsertColumn(iCount, HotkeysStrings.ActionType_Name, HorizontalAlignment.Left, actionTypeRenderer, actionTypeChoiceEditor, true);
							if(ttn!=null){
								// Removing the old empty node keeps it out of the reset pass;
								// EnsureEmptyNode adds a fresh one afterwards.
								UnderlyingModel.RemoveRootNode(ttn);
							}
							//for each node change to empty, if input action is invalid now
							//so make all invalid titles to empty 
							for (int subI=0;subI < this.Sentinel.ChildCount; subI++)
							{
								ITreeTableNode node = (ITreeTableNode)Sentinel.GetChild(subI);
								if (node!=null)	{
									// Stored values are indices into the action list; any index
									// past the new count becomes -1, meaning no selection. For
									// example, with 3 actions left, a stored 4 becomes -1.
									ResetSelectedInputActionIfOutOfRange(node, iCount, inputActMgr.AllInputActionFactoryInfos.Count);
								}
							}
							
							EnsureEmptyNode();
						 
							return;
						}
					}
			}
		}
		
		private static void ResetSelectedInputActionIfOutOfRange(ITreeTableNode ttn, Int32 iInputActionColumn, Int32 nInputActions)
		{
			Int32 vTest=(Int32)ttn.GetValue(iInputActionColumn);	
			// Only indices beyond the end are reset; an index still in range may now point to a
			// different action.
			if ( vTest >= nInputActions)
			{
				ttn.SetValue(iInputActionColumn,-1);
			}
		}
		
		private static Boolean InputActionInfosDiffer(ICollection infosA, ICollection infosB)
		{
			Boolean bDiffers = false;			
			// Entries are compared pairwise by ToString, so order matters and a reordered list
			// counts as different.
			if (infosA.Count != infosB.Count)// Check lengths of collections
				bDiffers = true;
			else //check length of each entriy
			{
				for (int i = 0; i < infosA.Count; i++)
				{
					// Both collections are assumed to be InputActionFactoryInfo arrays; any other
					// collection type makes this cast throw.
					if (((InputActionFactoryInfo[])infosA)[i].ToString() != ((InputActionFactoryInfo[])infosB)[i].ToString())
						bDiffers = true;
				}
			}
			return bDiffers;
		}
		
		private static FixedChoiceTreeTableViewRenderer GetInputActionsRenderer(ICollection infos)
		{
			//renderer is used, when not necessary attributes == empty
			return new PreferredWidthIfEmptyFixedChoiceTreeTableViewRenderer(infos, 160);
		}
		
		//=== Getters/Setters ==============================================================

		/// <summary>
		/// Gets the provider of the possible key values.
		/// </summary>
		public IAvailableHotkeysProvider KeysProvider
		{
			get 
			{
				return _availableHotkeys;
			}
		}
		
		/// <summary>
		/// Gets the localized key name from a "canonical" key name.
		/// </summary>
		/// <param name="stCanonicalKey"></param>
		/// <returns></returns>
		public string GetKeyName(string stCanonicalKey)
		{
			return _availableHotkeys.GetLocalizedKeyName(stCanonicalKey);
		}
		
		//=== To be called by clients ======================================================

		/// <summary>
		/// Removes the matching node from the model.
		/// </summary>
		/// <param name="lId"></param>
		public void Remove(long lId)
		{
			ITreeTableNode node = FindNodeById(lId);
			// Only HotkeysNode rows are removed; an unknown id leaves the rows untouched but still
			// ensures the trailing empty row.
			if ((node != null) && (node is HotkeysNode))
				this.UnderlyingModel.RemoveRootNode(node);
			EnsureEmptyNode();
		}

		/// <summary>
		/// Removes the row at the given index.
		/// </summary>
		/// <param name="iIndex"></param>
		/// <returns></returns>
		public HotkeysNode RemoveAt(int iIndex)
		{
			HotkeysNode ret = (HotkeysNode)UnderlyingModel.Sentinel.GetChild(iIndex);
			// Does not restore the trailing empty row; callers that remove the last row must
			// handle that.
			UnderlyingModel.RemoveRootNode(iIndex);
			return ret;
		}

		/// <summary>
		/// Inserts a new row at the given index.
		/// </summary>
		/// <param name="iIndex"></param>
		/// <param name="node"></param>
		public void InsertAt(int iIndex, HotkeysNode node)
		{
			this.UnderlyingModel.InsertRootNode(iIndex, node);
		}

		//=== Events =======================================================================
		
		/// <summary>
		/// Raised when a hotkey hast been added in the model.
		/// </summary>
		public event HotkeyEventHandler HotkeyAdded;
		
		/// <summary>
		/// Raised when a hotkey hast been changed in the model.
		/// </summary>
		public event HotkeyEventHandler HotkeyChanged;
		
		/// <summary>
		/// Raised when a hotkey hast been changed to empty in the model.
		/// </summary>
		public event HotkeyEventHandler HotkeyEmptyChanged;
		
		/// <summary>
		/// Raised when a hotkey hast been deleted from the model.
		/// </summary>
		public event HotkeyEventHandler HotkeyDeleted;
		
		/// <summary>
		/// Emits the required notifications when a hotkey has been manipulated.
		/// </summary>
		public void RaiseHotkeyChanged(HotkeysNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			
			// The view is told first, then listeners, split by whether the row is now empty.
			RaiseChanged(CreateEventArgs(node));
			if (!node.IsEmpty)
				DoRaiseHotkeyChanged(node);
			else
				DoRaiseEmptyHotkeyChanged(node);
		}
		
		/// <summary>
		/// Emits the required notifications when a hotkey has been manipulated.
		/// </summary>
		public void RaiseHotkeyAdded(HotkeysNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			
			RaiseChanged(CreateEventArgs(node));
			if (HotkeyAdded != null)
				HotkeyAdded(node);
			// After a row is added the old empty row may now hold data, so a new empty row is
			// appended if needed.
			EnsureEmptyNode();
		}

		/// <summary>
		/// Emits the required notifications when a hotkey has been manipulated.
		/// </summary>
		public void RaiseHotkeyDeleted(HotkeysNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			if (HotkeyDeleted != null)
				HotkeyDeleted(node);
		}

		/// <summary>
		/// Emits the required notifications when a hotkey has been manipulated.
		/// </summary>
		public void RaiseChangedForView(HotkeysNode node)
		{
			RaiseChanged(CreateEventArgs(node));
		}

		/// <summary>
		/// Gets the manager of input actions.
		/// </summary>
		internal InputActionsMap FactoriesInfoMap
		{
			get
			{
				return this._inputActionsMap;
			}
		}

		/// <summary>
		/// Gets the project id
		/// </summary>
		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		/// <summary>
		/// Gets the owning object and the Guid
		/// </summary>
		public Guid OwningObjectGuid
		{
			get
			{
				return _gdObject;
			}
		}

		/// <summary>
		/// Gets the optional element provider
		/// </summary>
		internal IVisualElementForHotkeysProvider OptionalElementsProvider
		{
			get
			{
				return _optElementProvider;
			}
		}

		/// <summary>
		/// Gets the object provider
		/// </summary>
		internal IObjectProvider ObjectProvider
		{
			get
			{
				return _objectProvider;
			}
		}

		//=== To be called by nodes ========================================================

		internal void RefreshHotkeyInput(IHotkeyInput input)
		{
			Debug.Assert(input != null);
			HotkeysNode node = FindNodeById(input.Id);
			Debug.Assert(node != null);
			node.Update(input);
		}

		internal void AddHotkeyInput(IHotkeyInput input, int iInserIndex)
		{
			Debug.Assert(input != null);
			// The empty row must exist first because a negative index inserts just before it, at
			// ChildCount - 1.
			EnsureEmptyNode();
			this.UnderlyingModel.InsertRootNode(iInserIndex >= 0 ? iInserIndex : this.Sentinel.ChildCount - 1, new HotkeysNode(this, input));
		}

		//=== Private methods ==============================================================

		internal HotkeysNode FindNodeById(long lId)
		{
			for (int i = 0; i < this.Sentinel.ChildCount; i++)
			{
				HotkeysNode node = this.Sentinel.GetChild(i) as HotkeysNode;
				if (node != null && node.Id == lId)
					return node;
			}
			return null;
		}

		internal HotkeysColumnsCalculator ColumnCalculator
		{
			get
			{
				return _columnCalculator;
			}
		}

		private void DoRaiseHotkeyChanged(HotkeysNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			
			if (HotkeyChanged != null)
				HotkeyChanged(node);
		}
		
		private void DoRaiseEmptyHotkeyChanged(HotkeysNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			
			if (HotkeyEmptyChanged != null)
				HotkeyEmptyChanged(node);
		}

		/// <summary>
		/// Determines whether this model is created for the visual object editor or not.
		/// </summary>
		/// <returns>True only if it is a IVisualObject, else false.</returns>
		internal Boolean CalledFromVisualObject()
		{
			// Throws if no meta object stub is found for the stored project and object.
			return typeof(IVisualObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _gdObject).ObjectType);
		}
			
		
		private void CreateColumns(IMetaObject CallerObj)
		{
			// Create the rendering/editing parts of the key column
			List<InputHelpComboBoxTreeTableViewEditorData> keysData = new List<InputHelpComboBoxTreeTableViewEditorData>();
			// Each entry keeps the localized name for display and the canonical key as value;
			// sorting is by localized name.
			foreach (String key in _availableHotkeys.AvailableKeys)
			{
				keysData.Add(new InputHelpComboBoxTreeTableViewEditorData(GetKeyName(key), key));
			}			
			// sort the keys
			keysData.Sort(delegate(InputHelpComboBoxTreeTableViewEditorData data1, InputHelpComboBoxTreeTableViewEditorData data2)
			              { return String.Compare(data1.Text, data2.Text); });

			// Add the columns to the model.
			// We don't allow sorting the columns, due to problems when sorting by index,
			UnderlyingModel.AddColumn(
					HotkeysStrings.Key_Name, 
					HorizontalAlignment.Left, 
					new PreferredWidthIfEmptyLabelTreeTableViewRenderer(100), 
					new InputHelpComboBoxTreeTableViewEditor(keysData), 
					true);
			UnderlyingModel.AddColumn(HotkeysStrings.KeyDown_Name, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			// Modifier columns are added in Shift, Ctrl, Alt order only when available;
			// HotkeysColumnsCalculator relies on this exact order.
			if ((_availableHotkeys.AvailableModifiers & HotkeyModifiers.Shift) != 0)
				UnderlyingModel.AddColumn(HotkeysStrings.Shift_Name, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			if ((_availableHotkeys.AvailableModifiers & HotkeyModifiers.Ctrl) != 0)
				UnderlyingModel.AddColumn(HotkeysStrings.Ctrl_Name, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			if ((_availableHotkeys.AvailableModifiers & HotkeyModifiers.Alt) != 0)
				UnderlyingModel.AddColumn(HotkeysStrings.Alt_Name, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);

			ICollection infos = _inputActionsMap.AllInputActionFactoryInfos;

			FixedChoiceTreeTableViewRenderer actionTypeRenderer = GetInputActionsRenderer(infos);

			FixedChoiceTreeTableViewEditor actionTypeChoiceEditor = new FixedChoiceTreeTableViewEditor(infos);

			//we don't allow sorting the columns, due to problems when sorting by index
			UnderlyingModel.AddColumn(HotkeysStrings.ActionType_Name, HorizontalAlignment.Left, actionTypeRenderer, actionTypeChoiceEditor, true);
			UnderlyingModel.AddColumn(HotkeysStrings.Action_Name, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, InputActionEditor.Singleton, true);
			// The element column exists only with an element provider, which shifts the access
			// rights column by one.
			if (_optElementProvider != null)
				UnderlyingModel.AddColumn(HotkeysStrings.ElementId_Name, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(HotkeysStrings.AccessRights_Name, HorizontalAlignment.Left, new AccessRightsHotkeyRenderer(_gdObject, CallerObj), new AccessRightsHotkeyEditor(_gdObject), true);
		}

		private TreeTableModelEventArgs CreateEventArgs(HotkeysNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			return new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node);
		}

		private void Refill(IHotkeysConfiguration hotkeysConfig)
		{
			// Create a node in the model for each hotkey
			foreach (IHotkeyInput input in hotkeysConfig.ConfiguredHotkeys)
				this.UnderlyingModel.AddRootNode(new HotkeysNode(this, input));
			EnsureEmptyNode();
		}
					
		private void EnsureEmptyNode()
		{
			bool bAddEmptyNode = true;
			// The last row is always expected to be an empty HotkeysNode; this keeps exactly one
			// blank row for entering a new hotkey.
			if (this.Sentinel.ChildCount > 0)
			{
				HotkeysNode node = this.Sentinel.GetChild(this.Sentinel.ChildCount - 1) as HotkeysNode;
				Debug.Assert(node != null);
				bAddEmptyNode = !node.IsEmpty;
			}
			// Add another empty node if the last node was not empty or there are
			// no nodes at all.
			if (bAddEmptyNode)
				this.UnderlyingModel.AddRootNode(new HotkeysNode(this));
		}

		internal HotkeysNode GetEmptyNode()
		{
			EnsureEmptyNode();
			// Safe to cast the last child because EnsureEmptyNode just guaranteed an empty
			// HotkeysNode there.
			return (HotkeysNode)Sentinel.GetChild(this.Sentinel.ChildCount - 1);
		}
		
		internal Boolean ReadOnly
		{
			get
			{
				return _readOnly;
			}
			set
			{
				_readOnly = value;
			}
		}

		//=== Fields ========================================================================

		private IAvailableHotkeysProvider				_availableHotkeys;	// The provider of available keys
		private InputActionsMap 						_inputActionsMap;
		private IVisualElementForHotkeysProvider	_optElementProvider;// The element selector or null
		private IObjectProvider _objectProvider;
		
		private HotkeysColumnsCalculator			_columnCalculator;
		private int 	_nProjectHandle; //current project
		private Guid 	_gdObject;//current object Guid
		private Boolean 	_readOnly;// Readonly state
	}
	
}
