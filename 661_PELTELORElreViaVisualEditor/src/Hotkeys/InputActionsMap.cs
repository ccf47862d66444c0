using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.VisualObject;
using VisualModelData = System.Collections.Generic.KeyValuePair<System.Drawing.Image, object>;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	#region InputActionMap helper class
	
	/// <summary>
	/// Maps action types to their factories, keeping the order given to the constructor so indexes
	/// stay stable.
	/// </summary>
	internal class InputActionsMap
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="inputsInfo">This array may not be empty.</param>
		public InputActionsMap (ICollection<InputActionFactoryInfo> inputsInfo)
		{
			if (inputsInfo == null)
			{
				throw new ArgumentNullException ("inputsInfo");
			}
			_allFactoriesOrdered = new InputActionFactoryInfo [inputsInfo.Count];
			inputsInfo.CopyTo (_allFactoriesOrdered, 0);
			
			// Each factory's action type must be unique; Dictionary.Add throws on a duplicate, and
			// InputActionEntry throws when a factory has no image.
			for (int i = 0; i < _allFactoriesOrdered.Length; i++)
			{
				InputActionFactoryInfo info = _allFactoriesOrdered [i];
				_dictActionType2Entry.Add (info.FactoryWrapper.ActionType, new InputActionEntry (i, info, info.FactoryWrapper.Image));
			}
		}

		/// <summary>
		/// Get all input actions in the same order as they were given to the constructor.
		/// </summary>
		public ICollection AllInputActionFactoryInfos
		{
			get { return _allFactoriesOrdered; }
		}

		/// <summary>
		/// Returns the nth InputActionFactory. An index as returned by GetFactoryIndexForAction should be passed in order
		/// to be sure to obtain the action with this type.
		/// </summary>
		/// <param name="iIndex"></param>
		/// <returns></returns>
		public InputActionFactoryInfo GetFactoryByIndex (int iIndex)
		{
			// Indexes run from 0 to count-1; anything else throws IndexOutOfRangeException.
			return _allFactoriesOrdered [iIndex];
		}

		/// <summary>
		/// Returns the image for the action.
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public System.Drawing.Image GetFactoryImageForAction (IHotkeyAction action)
		{
			InputActionEntry entry = GetEntryByAction (action);
			if (entry == null)
			{
				return null;
			}
			return entry.Image;
		}
		
		public int GetFactoryIndexForAction (IHotkeyAction action)
		{
			InputActionEntry entry = GetEntryByAction (action);
			if (entry == null)
			{
				return -1;
			}
			return entry.Index;
		}
		
		public InputActionFactoryInfo GetFactoryForAction (IHotkeyAction action)
		{
			InputActionEntry entry = GetEntryByAction (action);
			if (entry == null)
			{
				return null;
			}
			return entry.FactoryInfo;
		}
		
		/// <summary>
		/// Returns null for action types that have no registered factory.
		/// </summary>
		InputActionEntry GetEntryByAction (IHotkeyAction action)
		{
			if (action == null)
			{
				throw new ArgumentNullException ("action");
			}
			InputActionEntry entry;
			Type actionType = GetEffectiveActionType (action);
			if (actionType != null && _dictActionType2Entry.TryGetValue (actionType, out entry))
			{
				return entry;
			}
			return null;
		}

		private static Type GetEffectiveActionType (IHotkeyAction action)
		{
			if (action == null)
			{
				throw new ArgumentNullException ("action");
			}

			// All mouse actions share one key, while standard actions are keyed by the runtime
			// type of their inner action, so each kind of standard action maps to its own factory.
			if (action is IExecuteMouseAction)
			{
				return typeof (IExecuteMouseAction);
			}
			else if (action is IExecuteStandardAction)
			{
				object inputAction = ((IExecuteStandardAction) action).InputAction;
				return inputAction == null ? null : inputAction.GetType ();
			}
			else
			{
				// Not yet supported since the factories are not prepared for this
				return null;
			}
		}
		
		#region Member variables

		InputActionFactoryInfo[] _allFactoriesOrdered;
		Dictionary<Type, InputActionEntry> _dictActionType2Entry = new Dictionary<Type, InputActionEntry> ();

		#endregion


		#region Helper class InputActionEntry
		
		private class InputActionEntry
		{
			public InputActionEntry (int iIndex, InputActionFactoryInfo info, System.Drawing.Image image)
			{
				if (info == null)
				{
					throw new ArgumentNullException ("info");
				}
				if (image == null)
				{
					throw new ArgumentNullException ("image");
				}
				_info = info;
				_image = image;
				_iIndex = iIndex;
			}
			
			public InputActionFactoryInfo FactoryInfo
			{
				get { return _info; }
			}
			
			public System.Drawing.Image Image
			{
				get { return _image; }
			}
			
			public int Index
			{
				get { return _iIndex; }
			}

			readonly InputActionFactoryInfo _info;
			readonly System.Drawing.Image _image;
			readonly int _iIndex;
		}
		
		#endregion
	}

	#endregion
}
