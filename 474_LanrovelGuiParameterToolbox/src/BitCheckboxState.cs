/*
 * Names thirteen bit checkbox states, implicitly numbered 0 to 12, in the same order as the
 * corresponding CheckboxState members.
 */
namespace Lanrovel.Gui.ParameterToolbox
{
	public enum BitCheckboxState
	{
		BitReset,
		BitSet,
		WaitingForAcknowledgement,
		WriteErrorVisible,
		BitResetReadError,
		BitSetReadError,
		BitResetViewOnlyMode,
		BitSetViewOnlyMode,
		BitResetViewOnlyModeOptionalLink,
		BitSetViewOnlyModeOptionalLink,
		BitValueNotVerified,
		BitValueNotVerifiedViewOnlyMode,
		BitValueNotVerifiedReadError
	}
}
