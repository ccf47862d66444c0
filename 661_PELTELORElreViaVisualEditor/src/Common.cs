/*
 * Shared helpers for the visual editor: a check for whether an application in the primary project
 * is logged in online, lookup of a visualization's qualified path, one-time reporting of missing
 * element types, and turning an element's hotkey configuration changes into edits of a hotkeys
 * configuration. HotkeysFromElementHelper sends both of its public entry points into DoUpdate.
 * DoUpdate converts the access rights once and then dispatches to one Update* method per changed
 * value, each working on the inputs found for the element id. VisuEditorClipboardData carries an
 * element and its hotkeys through storage. VisualScheduler runs many periodic callbacks from one
 * Windows Forms timer and speeds it to 40 ms while any client is boosted.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ApplicationObject;
using Elem = PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Declared abstract and holding only static members, so it is never instantiated.
	/// </summary>
	abstract class Common
	{
		/// <summary>
		/// Returns true only when the guid is non-empty, names an object in the primary project
		/// that is an IApplicationObject, and the online manager reports that application as logged
		/// in. appState is written only in that case and otherwise keeps its incoming value, so
		/// callers must check the return value before reading it.
		/// </summary>
		public static bool IsApplicationOnline(Guid appguid, ref ApplicationState appState)
		{
			if (appguid == Guid.Empty)
				return false;
			if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, appguid))
			{
				// is the app logged in
				IApplicationObject applicationObj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, appguid).Object as IApplicationObject;
				if (applicationObj != null)
				{
					// The online lookup uses the guid taken from the application's meta object,
					// not appguid directly.
					IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(applicationObj.MetaObject.ObjectGuid);
					if (onlineApp != null && onlineApp.IsLoggedIn)
					{
						appState = onlineApp.ApplicationState;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Throws ArgumentNullException for a null stub. Otherwise it asks the algorithm helper for
		/// the visualization's path as seen from the given project handle and application. The
		/// direct cast to IVisualObjectSearchAlgorithms2 throws InvalidCastException if the helper
		/// lacks that interface.
		/// </summary>
		public static string GetQualifiedName(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mosVisu, int iSearchingProjectHandle, Guid gdSearchingApp)
		{
			if (mosVisu == null)
				throw new ArgumentNullException("mosVisu");
			return ((PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2)APEnvironment.CreateVisualizationAlgorithmHelper()).GetVisualizationPathWithContext(mosVisu.ProjectHandle, mosVisu.ObjectGuid, iSearchingProjectHandle, gdSearchingApp);
		}
	}

	/// <summary>
	/// Helper class to report not installed elements
	/// </summary>
	class NotInstalledElementsReporting
	{
		/// <summary>
		/// Reports each element name at most once per instance. The first call for a name adds a
		/// message with the given severity, object guid and project handle. Later calls with the
		/// same name are ignored, even when they name a different object or project.
		/// </summary>
		public void ReportMissing(string stName, int nProjectHandle, Guid gdObject, Core.Messages.Severity severity)
		{
			if (!_ht.Contains(stName))
			{
				_ht.Add(stName, null);
				string message = string.Format(global::PELTELOR.ElreVia.VisualEditor.Strings.ElementNotInstalled_Pattern, stName);
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(severity, message, gdObject, nProjectHandle));
			}
		}

		/// <summary>
		/// Used as a set of already reported names; every stored value is null.
		/// </summary>
		private System.Collections.Hashtable _ht = new System.Collections.Hashtable();
	}

	/// <summary>
	/// Helper to adapt changes in the configuration from an element to the hotkeys configuration
	/// </summary>
	class HotkeysFromElementHelper
	{
		private readonly IHotkeysConfiguration _config;

		public HotkeysFromElementHelper(IHotkeysConfiguration hotkeysConfig)
		{
			if (hotkeysConfig == null)
				throw new ArgumentNullException("hotkeysConfig");
			_config = hotkeysConfig;
		}

		/// <summary>
		/// Updates the hotkey configuration from a visuelement
		/// </summary>
		/// <param name="e"></param>
		/// <param name="bUpdatePropertyView"></param>
		/// <returns>true, if changes were made</returns>
		internal bool Update(Elem.VisualElementHotkeyConfigurationChangedEventArgs e, out bool bUpdatePropertyView)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			bUpdatePropertyView = false;
			// A negative element id means no element, so nothing is changed, false is returned and
			// bUpdatePropertyView stays false.
			if (e.ElementId < 0)
				return false;
			return DoUpdate(e.ElementId, e.KeyName, e.Alt, e.Shift, e.Control, e.ChangedValue, e.HotkeyEvents, null, out bUpdatePropertyView);
		}

		/// <summary>
		/// Same as Update, but also passes on the element's access rights, which new inputs from a
		/// key name change and an AccessRight change receive.
		/// </summary>
		internal bool UpdateWithAccessRights(Elem.VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights e, out bool bUpdatePropertyView)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			bUpdatePropertyView = false;
			if (e.ElementId < 0)
				return false;
			return DoUpdate(e.ElementId, e.KeyName, e.Alt, e.Shift, e.Control, e.ChangedValue, e.HotkeyEvents, e.HotkeyAccessRightsFromElement, out bUpdatePropertyView);
		}

		/// <summary>
		/// Fetches the element's hotkey inputs, converts the element's access rights, then
		/// dispatches on ChangedValue to exactly one Update* method. Only the argument matching
		/// ChangedValue is used, and an unknown value returns false with no changes.
		/// </summary>
		private bool DoUpdate(int ElementId, string KeyName, bool bAlt, bool bShift, bool bControl, Elem.VisualElementHotkeyConfigurationChangedValue ChangedValue, Elem.HotkeyRaiseEvents HotkeyEvents, System.Collections.Generic.ICollection<Elem.IVisuAccessRightInHotkey> HotkeyAccessRightsFromElement, out bool bUpdatePropertyView)
		{
			bUpdatePropertyView = false;

			System.Collections.Generic.List<IHotkeyInput> lstHotkeysToUpdate = GetHotkeysByElement(ElementId);

			System.Collections.Generic.List<IVisuAccessRightHotkeyInfo> vaccessRightslist = new System.Collections.Generic.List<VisualObject.IVisuAccessRightHotkeyInfo>();
			// A null collection becomes a null list, while an empty collection yields an empty
			// list, so "none supplied" and "supplied but empty" stay distinguishable when assigned
			// to inputs.
			if (HotkeyAccessRightsFromElement != null)
			{
				foreach (object o in HotkeyAccessRightsFromElement)
				{
					// An entry that throws while being created or cast is left out, and the
					// remaining entries are still converted.
					try
					{
						IVisuAccessRightHotkeyInfo ainfo = APEnvironment.CreateVisuAccessRightHotkeyInfo();
						Elem.IVisuAccessRightInHotkey ainfo1 = (Elem.IVisuAccessRightInHotkey)o;
						ainfo.GroupId = ainfo1.GroupId;
						ainfo.GroupName = ainfo1.GroupName;
						ainfo.IsOperable = ainfo1.IsOperable;
						vaccessRightslist.Add(ainfo);
					}
					catch
					{
					}
				}
			}
			else
			{
				vaccessRightslist = null;
			}

			switch (ChangedValue)
			{
				case Elem.VisualElementHotkeyConfigurationChangedValue.KeyName:
					return UpdateKeyName(lstHotkeysToUpdate, KeyName, ElementId, out bUpdatePropertyView, vaccessRightslist);
				case Elem.VisualElementHotkeyConfigurationChangedValue.AltState:
					return UpdateModifiers(lstHotkeysToUpdate, HotkeyModifiers.Alt, bAlt);
				case Elem.VisualElementHotkeyConfigurationChangedValue.ShiftState:
					return UpdateModifiers(lstHotkeysToUpdate, HotkeyModifiers.Shift, bShift);
				case Elem.VisualElementHotkeyConfigurationChangedValue.CtrlState:
					return UpdateModifiers(lstHotkeysToUpdate, HotkeyModifiers.Control, bControl);
				case Elem.VisualElementHotkeyConfigurationChangedValue.HotkeyEvents:
					return UpdateEvents(lstHotkeysToUpdate, HotkeyEvents, out bUpdatePropertyView);
				case Elem.VisualElementHotkeyConfigurationChangedValue.AccessRight:
					return UpdateAccessRights(lstHotkeysToUpdate, vaccessRightslist);
				default:
					return false;
			}
		}

		/// <summary>
		/// Makes the element's inputs match the requested events, keyed on each input's
		/// ReactToKeyDown flag. With only KeyDown requested, inputs with the flag set are removed
		/// and one with it clear counts as present, and with only KeyUp it is the reverse. With
		/// both requested nothing is removed and each flag value seen counts as present; with
		/// neither, every input is removed.
		/// </summary>
		private bool UpdateEvents(System.Collections.Generic.List<IHotkeyInput> lstHotkeysToUpdate, Elem.HotkeyRaiseEvents hotkeyRaiseEvents, out bool bUpdatePropertyView)
		{
			bool bKeyDown = (hotkeyRaiseEvents & Elem.HotkeyRaiseEvents.KeyDown) != 0;
			bool bKeyUp = (hotkeyRaiseEvents & Elem.HotkeyRaiseEvents.KeyUp) != 0;
			bUpdatePropertyView = false;


			// get hotkeys for pressed and released events as follows:
			// KeyUp: If there is no keyup input, create it. If there is a keydown input with same hotkey and action, remove it.
			// KeyDown: If there is no keydown input, create it. If there is a keyup input with same hotkey and action, remove it.
			bool bHasKeyDown = false, bHasKeyUp = false;
			IHotkeyInput oldHotkeyInput = null;
			bool bChanges = false;

			foreach (IHotkeyInput hki in lstHotkeysToUpdate)
			{
				oldHotkeyInput = hki;
				if (bKeyDown && !bKeyUp)
				{
					if (hki.Hotkey.ReactToKeyDown)
					{
						_config.RemoveHotkeyInput(hki.Id);
						bChanges = true;
					}
					else
					{
						bHasKeyDown = true;
					}
				}
				else if (!bKeyDown && bKeyUp)
				{
					if (!hki.Hotkey.ReactToKeyDown)
					{
						_config.RemoveHotkeyInput(hki.Id);
						bChanges = true;
					}
					else
					{
						bHasKeyUp = true;
					}
				}
				else if (bKeyDown && bKeyUp)
				{
					// nothing to remove, turn on remaining events
					oldHotkeyInput = hki;
					bHasKeyDown = bHasKeyDown || !hki.Hotkey.ReactToKeyDown;
					bHasKeyUp = bHasKeyUp || hki.Hotkey.ReactToKeyDown;
				}
				else // no event?? -> remove input
				{
					_config.RemoveHotkeyInput(hki.Id);
					bUpdatePropertyView = true; // in this case new entries can be added => update propertyview
					bChanges = true;
				}
			}

			// A requested event that is still missing gets one new input copied from the last
			// input in the list, even if that one was just removed, with the flag inverted.
			// Example: a single input with the flag set and only KeyDown requested is removed,
			// bHasKeyDown stays false, so a copy with the flag clear is added. An empty list adds
			// nothing.
			if (oldHotkeyInput != null)
			{
				if ((bKeyDown && !bHasKeyDown) || (bKeyUp && !bHasKeyUp)) // the oldHotkeyInput was not reused
				{
					// The action must implement ICloneable for this cast; a null action stays
					// null.
					IHotkeyAction clonedAction = oldHotkeyInput.InputAction != null ? (IHotkeyAction)((ICloneable)oldHotkeyInput.InputAction).Clone() : null;
					_config.AddHotkeyInput(_config.CreateHotkey(oldHotkeyInput.Hotkey.CanonicalKeyName, oldHotkeyInput.Hotkey.Modifiers, !oldHotkeyInput.Hotkey.ReactToKeyDown, clonedAction, oldHotkeyInput.ElementId)); //oldHotkeyInput.Hotkey.ReactToKeyDown == false => KeyDown == true
					bChanges = true;
				}
			}

			return bChanges;
		}

		/// <summary>
		/// Changes modifiers of hotkeys in hotkey configuration
		/// </summary>
		/// <param name="lstHotkeysToUpdate"></param>
		/// <param name="hotkeyModifiers"></param>
		/// <param name="bModifierUsed"></param>
		/// <returns>true, if something was changed</returns>
		private bool UpdateModifiers(System.Collections.Generic.List<IHotkeyInput> lstHotkeysToUpdate, HotkeyModifiers hotkeyModifiers, bool bModifierUsed)
		{
			// Sets or clears one modifier bit on every input; e.g. Alt|Shift with Shift cleared
			// becomes Alt.
			foreach (IHotkeyInput hki in lstHotkeysToUpdate)
			{
				if (bModifierUsed)
					hki.Hotkey.Modifiers = hki.Hotkey.Modifiers | hotkeyModifiers; // bitwise "|" with hotkeymodifier enum
				else
					hki.Hotkey.Modifiers = hki.Hotkey.Modifiers & (~hotkeyModifiers); // bitwise "inverter" and "and" with hotkeymodifier enum
			}
			// True is returned whenever inputs exist, even if the bit already had the requested
			// state.
			return lstHotkeysToUpdate.Count > 0; // changes where made, if elements are here to be updated
		}

		/// <summary>
		/// A null or empty key name removes all the element's inputs. Otherwise existing inputs are
		/// renamed, and bChanges turns true once any old name differed and stays true through the
		/// ||. With no inputs, one input with the flag true and one with it false are created, with
		/// no modifiers and a mouse action; access rights are attached only when the current visual
		/// elements version is at least 3.5.5.0.
		/// </summary>
		private bool UpdateKeyName(System.Collections.Generic.List<IHotkeyInput> lstHotkeysToUpdate, string stKeyName, int iElementId, out bool bUpdatePropertyView, System.Collections.Generic.List<VisualObject.IVisuAccessRightHotkeyInfo> HotkeyAccessRightsFromElement)
		{
			bUpdatePropertyView = false;
			bool bChanges = false;
			try
			{
				if (string.IsNullOrEmpty(stKeyName)) // empty keyname => remove all input hotkeys of element
				{
					foreach (IHotkeyInput hki in lstHotkeysToUpdate)
					{
						_config.RemoveHotkeyInput(hki.Id);
						bUpdatePropertyView = true;
						bChanges = true;
					}
				}
				else
				{
					if (lstHotkeysToUpdate.Count > 0)
					{
						foreach (IHotkeyInput hki in lstHotkeysToUpdate)
						{
							bChanges = bChanges || hki.Hotkey.CanonicalKeyName != stKeyName;
							hki.Hotkey.CanonicalKeyName = stKeyName;
							bUpdatePropertyView = bUpdatePropertyView || bChanges;
						}
					}
					else // none found => create a new one
					{
						IHotkeyInput hotkeyInput = _config.CreateHotkey(stKeyName, HotkeyModifiers.None, true, _config.ActionFactory.CreateMouseAction(), iElementId);
						if (Utilities.GetCurrentVisuElemsVersion() >= new System.Version("3.5.5.0"))
						{
							IHotkeyInput2 hki2 = (IHotkeyInput2)hotkeyInput;
							hki2.AccessRights = HotkeyAccessRightsFromElement;
							_config.AddHotkeyInput(hki2);
						}
						else
						{
							_config.AddHotkeyInput(hotkeyInput); // press-event
						}
						hotkeyInput = _config.CreateHotkey(stKeyName, HotkeyModifiers.None, false, _config.ActionFactory.CreateMouseAction(), iElementId);

						if (Utilities.GetCurrentVisuElemsVersion() >= new System.Version("3.5.5.0"))
						{
							IHotkeyInput2 hki2 = (IHotkeyInput2)hotkeyInput;
							hki2.AccessRights = HotkeyAccessRightsFromElement;
							_config.AddHotkeyInput(hki2);
						}
						else
						{
							_config.AddHotkeyInput(hotkeyInput); // release-event
						}
						bChanges = true;
						bUpdatePropertyView = true;
					}
				}
			}
			catch (Exception x)
			{
				// Any exception, including a failed IHotkeyInput2 cast, is shown as an error, and
				// the call still reports a change and asks for a property view refresh.
				APEnvironment.MessageService.Error(x.Message, "VisualEditor_UpdateKeyName_Error");
				bUpdatePropertyView = true;
				bChanges = true;
			}

			return bChanges;
		}

		/// <summary>
		/// Assigns the same list to every input, and that list is null when the element supplied
		/// none. Every input must implement IHotkeyInput2 because the cast is direct. Returns true
		/// whenever inputs exist.
		/// </summary>
		private bool UpdateAccessRights(System.Collections.Generic.List<IHotkeyInput> lstHotkeysToUpdate, System.Collections.Generic.List<VisualObject.IVisuAccessRightHotkeyInfo> HotkeyAccessRightsFromElement)
		{
			bool bChanges = false;
			if (lstHotkeysToUpdate.Count > 0)
			{
				foreach (IHotkeyInput hki in lstHotkeysToUpdate)
				{
					((IHotkeyInput2)hki).AccessRights = HotkeyAccessRightsFromElement;
					bChanges = true;
				}
			}
			return bChanges;
		}

		/// <summary>
		/// Returns all hotkeys for a visuelement
		/// </summary>
		/// <param name="iElementId"></param>
		/// <returns></returns>
		private System.Collections.Generic.List<IHotkeyInput> GetHotkeysByElement(int iElementId)
		{
			return Utilities.GetHotkeysForElement(_config, iElementId, true);
		}
	}

	/// <summary>
	/// Helper class to invoke methods on objects in metaobjects than can give info about read and write access of elements in this visu/project
	/// </summary>
	class VisualObjectAccess
	{
		private VisualEditor _usingEditor;
		/// <summary>
		/// Remembers the last object handed out, so AssignToElementsForReading runs only when a
		/// different instance is seen.
		/// </summary>
		private IVisualObject _currentInstance = null;

		public VisualObjectAccess(VisualEditor usingEditor)
		{
			if (usingEditor == null)
				throw new ArgumentNullException("usingEditor");
			_usingEditor = usingEditor;
		}

		/// <summary>
		/// Returns the visualobject of the metaobject
		/// </summary>
		/// <param name="metaObject"></param>
		/// <returns></returns>
		public IVisualObject GetObject(IMetaObject metaObject)
		{
			// Direct cast: an Object that is not an IVisualObject throws InvalidCastException.
			// Comparison is by reference, so returning the same instance again does not reattach
			// it.
			IVisualObject vo = (IVisualObject)metaObject.Object;
			if (vo != _currentInstance)
			{
				_currentInstance = vo;
				AttachReading(vo);
			}
			return vo;
		}

		private void AttachReading(IVisualObject vo)
		{
			_usingEditor.AssignToElementsForReading(vo);
		}
	}

	/// <summary>
	/// Clipboard payload holding one visual element, its optional hotkey inputs and the guid of the
	/// compound editor active at creation. The storage versions on the fields let data stored
	/// without an editor guid load with a null guid.
	/// </summary>
	[TypeGuid("{11E21B55-AD96-4a26-93EE-D77F4590FF42}")]
	[StorageVersion("3.3.1.0")]
	public class VisuEditorClipboardData : GenericObject2
	{
		#region fields
		public const string Keyword = "VisuEditorClipboard";
		/// <summary>
		/// Not serialized directly; it is stored through HotkeysToStore as a plain object array.
		/// </summary>
		IHotkeyInput[] _hotkeys;
		[DefaultSerialization("Elem")]
		[StorageVersion("3.3.1.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		Elem.IVisualElem _elem;
		[DefaultSerialization("EditorGuid")]
		[StorageVersion("4.1.0.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Reference)]
		Nullable<Guid> _editorGuid;
		#endregion

		#region constructor

		public VisuEditorClipboardData()
		{
		}

		public VisuEditorClipboardData(Elem.IVisualElem elem, IHotkeyInput[] optionalHotkeys)
		{
			if (elem == null)
				throw new ArgumentNullException("elem");
			_elem = elem;
			_hotkeys = optionalHotkeys;
			// The editor guid is captured only when the active view at construction is a
			// CompoundVisualEditor; otherwise it stays null.
			if (APEnvironment.Engine.Frame.ActiveView is CompoundVisualEditor)
				_editorGuid = ((CompoundVisualEditor)APEnvironment.Engine.Frame.ActiveView).ObjectGuid;
		}
		#endregion

		#region properties

		public IHotkeyInput[] Hotkeys
		{
			get { return _hotkeys; }
		}

		public Elem.IVisualElem VisualElement
		{
			get { return _elem; }
		}

		public Nullable<Guid> EditorGuid
		{
			get { return _editorGuid; }
		}
		#endregion

		/// <summary>
		/// Copies the hotkeys into a new object[] when storing and into a new IHotkeyInput[] when
		/// loading, so null stays null and the stored array is never the live field. Array.Copy
		/// casts each element on load, so every stored entry must be an IHotkeyInput.
		/// </summary>
		[DefaultSerialization("Hotkeys")]
		[StorageVersion("3.3.1.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		object[] HotkeysToStore
		{
			get
			{
				if (_hotkeys == null) return null;
				object[] os = new object[_hotkeys.Length];
				Array.Copy(_hotkeys, os, _hotkeys.Length);
				return os;
			}
			set
			{
				if (value == null)
					_hotkeys = null;
				else
				{
					_hotkeys = new IHotkeyInput[value.Length];
					Array.Copy(value, _hotkeys, value.Length);
				}
			}
		}
	}

	/// <summary>
	/// Helper class to store target constraint
	/// </summary>
	class VisualElemTargetConstraint : Elem.IVisualElemTargetConstraint, ICloneable
	{
		string _stTargetConstraint;
		object _tag;
		string _stElementList;
		PELTELOR.ElreVia.VisualElem.VisualElemTargetContraintFlags _flags;
		bool _bActive;

		/// <summary>
		/// Stores the values as given, without checks; only Active can change after construction.
		/// </summary>
		public VisualElemTargetConstraint(string stTargetConstraint, object tag, string stElementList, PELTELOR.ElreVia.VisualElem.VisualElemTargetContraintFlags flags, bool bActive)
		{
			_stTargetConstraint = stTargetConstraint;
			_tag = tag;
			_stElementList = stElementList;
			_flags = flags;
			_bActive = bActive;
		}

		#region IVisualElemTargetConstraint Members

		public string Name
		{
			get { return _stTargetConstraint; }
		}

		public string ElementList
		{
			get { return _stElementList; }
		}

		public object Tag
		{
			get { return _tag; }
		}

		public PELTELOR.ElreVia.VisualElem.VisualElemTargetContraintFlags Flag
		{
			get { return _flags; }
		}

		public bool Active
		{
			get
			{
				return _bActive;
			}
			set
			{
				_bActive = value;
			}
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Shallow copy: the tag object is shared with the clone, while Active is copied by value
		/// so each copy can be toggled on its own.
		/// </summary>
		public object Clone()
		{
			return new VisualElemTargetConstraint(_stTargetConstraint, _tag, _stElementList, _flags, _bActive);
		}

		#endregion

	}

	/// <summary>
	/// Runs every attached callback from one Windows Forms timer whose interval is the smallest
	/// requested rate, so callbacks run on the UI thread.
	/// </summary>
	class VisualScheduler
	{
		public delegate void TimerTickDelegate();

		private class TimerInfo
		{
			uint _requestedUpdateRateMs;
			TimerTickDelegate _callback;
			/// <summary>
			/// Compared with unsigned subtraction, so the elapsed time in InvokeIfRequired stays
			/// correct when the tick counter wraps.
			/// </summary>
			uint _lastCall;
			bool _boosted;
			uint _endBoostTicks;

			public TimerInfo(int iRequestedUpdateRateMs, TimerTickDelegate callback)
			{
				System.Diagnostics.Debug.Assert(callback != null);
				System.Diagnostics.Debug.Assert(iRequestedUpdateRateMs > 0);
				this._requestedUpdateRateMs = (uint)iRequestedUpdateRateMs;
				this._callback = callback;
			}

			internal bool Boosted
			{
				get { return _boosted; }
			}

			internal int UpdateRateMs
			{
				get { return (int)_requestedUpdateRateMs; }
			}

			internal TimerTickDelegate Callback
			{
				get { return _callback; }
			}

			/// <summary>
			/// The boost lasts twice the requested rate from now; e.g. rate 500 ends it 1000 ticks
			/// later.
			/// </summary>
			internal void StartBoost()
			{
				_boosted = true;
				_endBoostTicks = Utilities.TickCount + _requestedUpdateRateMs*2;
			}

			public void InvokeIfRequired(uint now)
			{
				// A client is due after 80% of its rate, which lets a tick that arrives slightly
				// early still count; e.g. rate 100 gives 80. While boosted, it runs on every tick,
				// and the boost ends after the first call at or past the end time.
				uint iCallDelay = (uint)(_requestedUpdateRateMs * 0.8);

				if (_boosted || (now - _lastCall) >= iCallDelay) //enough time passed => reinvoke
				{
					_lastCall = now;
					_callback.Invoke();

					if (_boosted && now >= _endBoostTicks)
					{
						_boosted = false;
					}
				}
			}
		}

		/// <summary>
		/// Set by Boost and cleared by the first tick that finds no boosted client; while set, the
		/// timer runs at 40 ms.
		/// </summary>
		bool _boosted = false;
		System.Collections.Generic.List<TimerInfo> _lstActiveClients = new System.Collections.Generic.List<TimerInfo>();
		System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();

		public VisualScheduler()
		{
			_timer.Tick += new EventHandler(OnTimerTick);
		}

		public void AttachToTimer(int iRequestedUpdateRateMs,TimerTickDelegate callback)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");

			_lstActiveClients.Add(new TimerInfo(iRequestedUpdateRateMs, callback));
			AdaptTimer();
		}

		public void DetachFromTimer(TimerTickDelegate callback)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");

			// Removes every registration of this callback, not just one, then recomputes the
			// interval.
			_lstActiveClients.RemoveAll(param => callback == param.Callback);
			AdaptTimer();
		}

		/// <summary>
		/// Boosts every registration of the callback. The 40 ms interval is set even if the
		/// callback is not attached and is undone on the next tick that finds no boosted client.
		/// The timer is not enabled here, so a boost has no effect while no client is attached.
		/// </summary>
		public void Boost(TimerTickDelegate callback)
		{
			foreach(TimerInfo infoStore in _lstActiveClients.Where(infoStore => infoStore.Callback == callback))
			{
				infoStore.StartBoost();
			}
			_boosted = true;
			// change timer refresh rate to 40ms
			_timer.Interval = 40;
		}

		/// <summary>
		/// The interval becomes the smallest requested rate; e.g. clients at 100 and 250 give 100.
		/// With no clients, int.MaxValue is assigned but the timer is disabled.
		/// </summary>
		private void AdaptTimer()
		{
			int iMinTimeout = int.MaxValue;

			foreach (var client in _lstActiveClients)
			{
				iMinTimeout = Math.Min(iMinTimeout, client.UpdateRateMs);
			}

			_timer.Interval = iMinTimeout;
			_timer.Enabled = _lstActiveClients.Count > 0;
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			uint now = Utilities.TickCount;

			bool bBoostedRunning = false;

			// Iterates a snapshot because callbacks may attach or detach clients; the Contains
			// check skips a client detached by an earlier callback in the same tick.
			foreach (var info in _lstActiveClients.ToArray())
			{
				if (_lstActiveClients.Contains(info))
					info.InvokeIfRequired(now);

				bBoostedRunning |= info.Boosted;
			}

			// Once no client is boosted any more, AdaptTimer restores the normal interval.
			if(_boosted && !bBoostedRunning)
			{ //boosting is over => set timer back to standard values
				_boosted = false;
				AdaptTimer();
			}
		}
	}
}
