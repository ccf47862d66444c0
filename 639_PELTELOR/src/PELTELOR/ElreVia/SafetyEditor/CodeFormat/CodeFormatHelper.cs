/*
 * Provides an empty static method that callers invoke from otherwise empty else branches; it does
 * nothing.
 */
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyEditor.CodeFormat
{
	#region class CodeFormatHelper

	[ConditionalActivateMessages("AP.Safety")]
	internal static class CodeFormatHelper 
	{
		#region methods

		internal static void DoNothingButRespectCodingRules()
		{
		}
		#endregion
	}
	#endregion
}
