/*
 * Names parameter-selection scenarios, with fixed values 0, 1 and 2.
 */
namespace Engineering.Services.IoLink
{
	public enum ParameterSelectionScenario
	{
		DirectInputMapping = 0,
		DirectOutputMapping = 1,
		SourceParameterForOutputSav = 2
	}
}
