/*
 * Exposes one long constant, and C# copies a const's value into each caller at compile time.
 */
namespace PELTELOR.ElreVia.SafetyESIConverter.SK1
{
	using PELTELOR.ElreVia.SafetyESIConverter.SK1.CodingRules;

	[ConditionalActivateMessages("AP.Safety")]
	internal static class TestHelperConstants
	{
		public const long TWO = 2;
	}
}
