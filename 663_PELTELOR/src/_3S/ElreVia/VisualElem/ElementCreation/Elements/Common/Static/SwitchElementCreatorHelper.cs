using System;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	/// <summary>
	/// This helper class can be used by all visualelements which behave like a switch.
	/// It is used to implement the <see cref="ISwitchElementCreator"/> interface for these kind of elements.
	/// It will set the <see cref="SwitchBehaviour"/> and the <see cref="DeactivateInputs"/> variable.
	/// </summary>
	class SwitchElementCreatorHelper : PELTELOR.ElreVia.VisualElem.ISwitchElementCreator, ICreatorFillingFromElement
	{
		#region ISwitchElementCreator Members

		string _stDeactivateInputs;
		VisuEnumSwitchBehaviour _eSwitchBehaviour;
		bool _bDeactivateInputsSet;
		bool _bSwitchBehaviourSet;

		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			if (_bSwitchBehaviourSet)
			{
				// The behaviour is stored by its enum name, and Fill parses that name back.
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_ElemType", _eSwitchBehaviour.ToString());
			}

			if (_bDeactivateInputsSet)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_pStateVariables..State.bInputDeactivated", _stDeactivateInputs);
			}
		}

		public string DeactivateInputs
		{
			get { return _stDeactivateInputs; }
			set
			{
				_bDeactivateInputsSet = true;
				_stDeactivateInputs = value;
			}
		}

		public VisuEnumSwitchBehaviour SwitchBehaviour
		{
			get { return _eSwitchBehaviour; }
			set
			{
				_bSwitchBehaviourSet = true;
				_eSwitchBehaviour = value;
			}
		}

		#endregion

		#region ICreatorFillingFromElement Members

		public void Fill(GenericVisualElem elem)
		{
			bool b = false;
			// If the stored name no longer parses, the behaviour is left unchanged and stays
			// unset. Fill does not throw in that case.
			string behaviour = AbstractVisualElemCreator.GetVisualElemStringMember2(elem, "m_ElemType", out b);
			if (b)
			{
				try
				{
					_eSwitchBehaviour = (VisuEnumSwitchBehaviour)Enum.Parse(typeof(VisuEnumSwitchBehaviour), behaviour);
					_bSwitchBehaviourSet = true;
				}
				catch (Exception)
				{

				}
			}

			_stDeactivateInputs = AbstractVisualElemCreator.GetVisualElemStringMember2(elem, "m_pStateVariables..State.bInputDeactivated", out _bDeactivateInputsSet);
		}

		#endregion
	}
}
