/*
 * Writes the gradient switch and gradient data only when each was assigned. The GradientView is
 * converted through GradientColourPropertyWrapper into the list stored in m_GradientData.
 */
using System;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualPaintCommands;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	sealed class GradientElementCreatorHelper : IGradientElementCreator
	{
		#region IGradientElementCreator Members

		bool _useGradient;
		GradientView _gv;

		bool _bUseSet;
		bool _bGradientSet;

		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			if (_bUseSet)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_bUseGradient", _useGradient);
			}
			if (_bGradientSet)
			{
				// The conversion happens at write time, so changes to the assigned GradientView
				// before creation are picked up.
				ArrayList list = GradientColourPropertyWrapper.ConvertToArrayObjectS(_gv);
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_GradientData", list);
			}


		}

		public bool UseGradient
		{
			get { return _useGradient; }
			set
			{
				_bUseSet = true;
				_useGradient = value;
			}
		}


		public GradientView Gradient
		{
			get
			{
				throw new Exception("Not yet implemented.");
			}
			set
			{
				_bGradientSet = true;
				_gv = value;
			}
		}

		#endregion
	}
}
