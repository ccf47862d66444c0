/*
 * Holds an element's complex inputs and input events, and whether standard input handling applies.
 * Null arrays become empty ones, and when CompilerVersions.GE_V35_1 is set the passed arrays are
 * sorted in place by name. The standard-handling flag is either fixed at construction or, through
 * GetButNotYetDecidedAboutStdHandling, worked out on the first read of StandardInputhandling and
 * then cached. Setting input actions goes straight to the owning GenericVisualElem.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualElem
{
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.ObjectManagerUtilities;

	internal class InputConfigurationImpl: IInputConfiguration2
	{
		IComplexInput[] _complInputs;
		IInputEvent[] _eventInputs;
		bool _stdHandling;
		bool _bToDecideAboutStdHandling;
		GenericVisualElem _elem;
		ITypeNodeTree _tnt;

		public InputConfigurationImpl(IComplexInput[] comp, IInputEvent[] events, GenericVisualElem elem)
		{
			_elem = elem;

			if (comp != null)
			{
				// Array.Sort reorders the caller's own array, so the caller sees the same order;
				// string.CompareTo compares culture-sensitively.
				if (CompilerVersions.GE_V35_1)
					Array.Sort(comp, (IComplexInput lhs, IComplexInput rhs) => lhs.ImplementationName.CompareTo(rhs.ImplementationName));
				_complInputs = comp;
			}
			else
				_complInputs = new IComplexInput[0];

			if (events != null)
			{
				if (CompilerVersions.GE_V35_1)
					Array.Sort(events, (IInputEvent lhs, IInputEvent rhs) => lhs.MethodName.CompareTo(rhs.MethodName));
				_eventInputs = events;
			}
			else
				_eventInputs = new IInputEvent[0];
		}

		public InputConfigurationImpl(bool bStdHandling, GenericVisualElem elem)
			: this((IComplexInput[])null, (IInputEvent[])null, elem)
		{
			_stdHandling = bStdHandling;
		}

		#region IInputConfiguration Members
		/// <summary>
		/// Leaves the flag undecided; the type node tree is kept only for the two table and
		/// combo-box-array type names, and all other elements fall back to the element member
		/// lookup.
		/// </summary>
		public static InputConfigurationImpl GetButNotYetDecidedAboutStdHandling(ITypeNodeTree tnt, GenericVisualElem elem)
		{
			InputConfigurationImpl inputConfigurationImpl = new InputConfigurationImpl(false, elem);
			inputConfigurationImpl._bToDecideAboutStdHandling = true;
			if (ElemWithTooltipNeedsDescriptionTree(elem))
				inputConfigurationImpl._tnt = tnt;
			return inputConfigurationImpl;
		}

		public IComplexInput[] ComplexInputs
		{
			get 
			{
				return _complInputs;
			}
		}

		public IInputEvent[] InputEvents
		{
			get 
			{
				return _eventInputs;
			}
		}

		public Boolean StandardInputhandling
		{
			get
			{
				// The flag is cleared before deciding, so the work runs once and later reads
				// return the cached result, even when it stayed false.
				if (_bToDecideAboutStdHandling)
				{
					_bToDecideAboutStdHandling = false;
					if (_tnt != null)
						_stdHandling = FindStandardInputHandlingTypeNodes(_tnt);
					else
					{
						// The member counts only when its value's text is non-empty; otherwise the
						// flag keeps its false value.
						IVisualElemMember trigger = _elem.GetVisualElemMember(1759708742L);
						if (trigger != null
							&& trigger.Value != null
							&& trigger.Value.ToString().Length > 0)
							_stdHandling = true;
					}
				}
				return _stdHandling;
			}
		}

		private static bool ElemWithTooltipNeedsDescriptionTree(GenericVisualElem elem)
		{
			string typeName = elem.TypeName;
			return typeName.Equals("VisuFbElemTable") || typeName.Equals("VisuFbComboBoxArray");
		}

		private bool FindStandardInputHandlingTypeNodes(ITypeNodeTree descriptionTree)
		{
			// Stops at the first basic type node whose TriggerStandardInput value has non-empty
			// text; the result is also stored in _stdHandling.
			foreach (ITypeNode typeNode1 in Utilities.FindTypeNodesByCommonAttribute(descriptionTree, CommonAttributes.DeviceSymbolConfiguration, Common.CurrentLanguageModelVersionOr0, "TriggerStandardInput"))
			{
				IBasicTypeNode typeNode = typeNode1 as IBasicTypeNode;
				if (typeNode != null && typeNode.Value != null && typeNode.Value.ToString().Length > 0)
				{
					_stdHandling = true;
					break;
				}
			}
			return _stdHandling;
		}
		#endregion
		
		#region IInputConfiguration2 Members

		public void SetInputActions(IInputEvent intputEvent, IEnumerable<IInputAction> inputActions)
		{
			_elem.SetInputActions(intputEvent, inputActions);
		}

		#endregion
	}
}
