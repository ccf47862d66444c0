using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Help;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// Ensures that only hotkey actions are used that are allowed for use in the given
	/// project and device context.
	/// </summary>
	internal class InputActionsChecker
	{
		//=== Construction ==================================================================
		
		internal InputActionsChecker(HotkeysEditor parent, HotkeysModel model, IHotkeyActionFactory actionFactory)
		{
			// The allowed action set is computed once here, so later project or device changes are
			// not seen by this checker.
			Debug.Assert(parent != null, "parent != null");
			// The same flag is passed for both leading arguments, unlike the model, which derives
			// the first from whether an element provider exists.
			_allowedActionsInfo = InputActionUtils.GetKeyboardAvailableInputActions(
				model.CalledFromVisualObject(), 
        model.CalledFromVisualObject(), 
			             actionFactory, model.OwningObjectGuid, 
			             null);
		}

		//=== Query the availability of a hotkey/hotkey action =============================
		
		internal bool IsAllowedHotkey(IHotkeyInput hotkey)
		{
			//
			// Hotkeys without action of any type are alwas allowed
			//
			if (hotkey == null)
				return false; // the terminating empty node is not allowed
			// A hotkey with no action at all is allowed; only a null hotkey is rejected.
			if (hotkey.InputAction == null)
				return true;
			
			// Look for the matching created by our current input action factory
			IExecuteMouseAction execMouseAction = hotkey.InputAction as IExecuteMouseAction;
			IExecuteStandardAction execStandardAction = hotkey.InputAction as IExecuteStandardAction;
			// Mouse actions match if the hotkey's concrete type is assignable to an allowed action
			// type, so a derived hotkey type also counts.
			if (execMouseAction != null)
			{				
				// Look among the allowed IInputAction types for one that we can assign
				// the type of the IInputAction that we were asked to check.
				foreach (InputActionFactoryInfo info in _allowedActionsInfo)
				{
					// Note the direction: the hotkey's runtime type must be the same type as, or
					// derived from, the allowed factory type.
					if (info.FactoryWrapper.ActionType.IsAssignableFrom(execMouseAction.GetType()))
						return true;
				}
				return false;
			}
			else if ((execStandardAction != null) && (execStandardAction.InputAction != null))
			{	
				// Look among the allowed IInputAction types for one that directly
				// matches the type of the IInputAction that we were asked to check.
				foreach (InputActionFactoryInfo info in _allowedActionsInfo)
				{
					// Standard actions need an exact type match against an allowed factory type,
					// not an assignable one.
					if (info.FactoryWrapper.ActionType == execStandardAction.InputAction.GetType())
						return true;
				}
				return false;
			}
			// Actions that are neither mouse nor wrapped standard actions are let through
			// unchecked.
			return true;					
		}

		//=== Data =========================================================================

		private ICollection<InputActionFactoryInfo>		_allowedActionsInfo;
	}
}
