/*
 * Mutable holder for hint entries, an image and parameter names; both lists stay null until
 * assigned.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation
{
	public class HintData
	{
		public List<HintInformation> HintInformation
		{
			get; set;
		}

		public Image		HintBitMap
		{
			get; set;
		}

		public List<string> LedsParameters
		{
			get; set;
		}
	}
}
