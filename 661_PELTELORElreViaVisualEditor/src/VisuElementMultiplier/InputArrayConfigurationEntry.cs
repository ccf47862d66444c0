using System;
using System.Linq;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
	/// <summary>
	/// <para><b>!!! INTERNAL INTERFACE, WILL BE REMOVED WITHOUT NOTICE !!!</b></para>
	/// Represents an entry on an IInputAction that is part of an array configuration.
	/// </summary>
	internal sealed class InputArrayConfigurationEntry : AbstractArrayConfigurationEntry
	{
		/// <summary>
		/// The three fields form a path: event index, then action index, then the snippet tag
		/// within that action.
		/// </summary>
		private int _iIndexEvent;
		private int _iIndexAction;
		private byte _byTag;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="arrayInfo">Complete information about the array.</param>
		/// <param name="iIndexEvent">Index of the input event inside the input configuration of the visual element.</param>
		/// <param name="iIndexAction">Index of the input action inside the input event -> identified by its index iIndexEvent.</param>
		/// <param name="byTag">LID value of the corresponding input code snippet inside the input action -> identified by its indices iIndexEvent and iIndexAction.</param>
		internal InputArrayConfigurationEntry(ArrayInformation arrayInfo, int iIndexEvent, int iIndexAction, byte byTag)
			: base(arrayInfo)
		{
			_iIndexEvent = iIndexEvent;
			_iIndexAction = iIndexAction;
			_byTag = byTag;
		}

		/// <summary>
		/// Searches the right input action inside the input action list of the given visual element.
		/// </summary>
		/// <param name="elem">The visual element.</param>
		/// <returns>The resulting IInputAction4, or null, if the input action is not part of the list.</returns>
		private IInputAction4 FindInputAction(IVisualElem elem)
		{
			// Any broken link in the path (no configuration, index past the end, action not an
			// IInputAction4) yields null instead of throwing.
			IInputAction4 retVal = null;
			IInputConfiguration inputConfig = elem.InputConfiguration;
			if (inputConfig != null)
			{
				IInputEvent[] inputEvents = inputConfig.InputEvents;
				// Only the upper bound is checked, so the indices must not be negative.
				if (inputEvents != null && _iIndexEvent < inputEvents.Length)
				{
					IInputAction[] inputActions = inputEvents[_iIndexEvent].Actions;
					if (inputActions != null && _iIndexAction < inputActions.Length)
						retVal = inputActions[_iIndexAction] as IInputAction4;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Retrieves the code snippet from the given element.
		/// </summary>
		/// <param name="elem">The element.</param>
		/// <returns>The code snippet configured on the given element regarding the configuration of the array.</returns>
		public override string GetConfigurationEntry(IVisualElem5 elem)
		{
			string stRetVal = null;
			IInputAction4 inputAction = FindInputAction(elem);
			if (inputAction != null)
			{
				System.Collections.Generic.IEnumerable<IInputCodeSnippet> codeSnippets = inputAction.STSnippets;
				// Only the first snippet with a matching tag is read; later snippets with the same
				// tag are ignored.
				foreach (IInputCodeSnippet cs in codeSnippets)
				{
					// No snippet with the tag leaves the result null, the same as a missing
					// action.
					if (cs.Tag == _byTag)
					{
						stRetVal = cs.Code;
						break;
					}
				}
			}
			return stRetVal;
		}

		/// <summary>
		/// Writes the code snippet to the given element.
		/// </summary>
		/// <param name="elem">The element.</param>
		/// <param name="stValue">The code snippet to write.</param>
		public override void SetConfigurationEntry(IVisualElem5 elem, string stValue)
		{
			IInputAction4 inputAction = FindInputAction(elem);
			if (inputAction != null)
				inputAction.SetSnippetValue(stValue, _byTag);
		}		

		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		public override object Clone()
		{
			// The array information is passed by reference; the copy keeps its own old and new
			// values.
			return new InputArrayConfigurationEntry(_arrayInfo, _iIndexEvent, _iIndexAction, _byTag)
			{
				NewValue = this.NewValue,
				OldValue = this.OldValue
			};
		}
	}
}
