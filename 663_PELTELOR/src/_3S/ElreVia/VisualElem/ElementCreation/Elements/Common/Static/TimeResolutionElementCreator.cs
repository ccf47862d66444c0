/*
 * Holds an optional time resolution and writes its enum name to m_eEnumResolution. The initial -1
 * marks it unset, so nothing is written until a non-negative value is assigned.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	sealed class TimeResolutionElementCreator : ITimeResolutionElementCreator
	{
		VisuEnumResolution _resolution = (VisuEnumResolution)(-1);

		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			if ((int)_resolution >= 0)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, "m_eEnumResolution", _resolution.ToString());
			}
		}

		public VisuEnumResolution Resolution
		{
			get
			{
				throw new Exception("Not yet implemented.");
			}
			set
			{
				_resolution = value;
			}
		}
	}
}
