using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
	internal class InputEvent : IInputEvent
	{
		IInputAction[] _actions;
		string _stMethod;
		string _stEventName;

		/// <summary>
		/// Constructor for Input Events
		/// </summary>
		/// <param name="actions">An Array of all Input Actions configured for this <see cref="IInputEvent"/></param>
		/// <param name="stMethod">
		/// The Method that calls the <see cref="IInputAction"/>. A qualifying prefix up to and including the first dot is not part of the method name.
		/// </param>
		public InputEvent(IInputAction[] actions, string stMethod)
		{
			if (actions == null)
				throw new ArgumentNullException("actions");

			_actions = actions;
			_stMethod = stMethod;
		}

		public InputEvent (IInputAction[] actions, string stMethod, string stEventName)
			: this (actions, stMethod)
		{
			_stEventName = stEventName;
		}

		#region IInputEvent Members

		public IInputAction[] Actions
		{
			get 
			{
				return _actions;
			}
		}

		public string EventName 
		{
			get
			{
				if (_stEventName != null)
					return _stEventName;
				// Without an explicit name the event is the method name with any leading EXECUTE
				// removed; for example, EXECUTEOnClick gives OnClick.
				if(MethodName.StartsWith("EXECUTE"))
					return MethodName.Remove(0, "EXECUTE".Length);
				else
					return MethodName;
			}
		}

		public string MethodName
		{
			get 
			{
				// Drops everything up to the first dot; for example, P.M.x gives M.x.
				int nDotIndex = _stMethod.IndexOf(".");
				if (nDotIndex != -1)
					return _stMethod.Remove(0, nDotIndex+1);
				return _stMethod;
			}
		}

		#endregion
	}
}
