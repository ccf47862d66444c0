/*
 * Names thirteen checkbox states, implicitly numbered 0 to 12, where set, reset and not-verified
 * values each have read-error and view-only variants.
 */
namespace Lanrovel.Gui.ParameterToolbox
{
	public enum CheckboxState
	{
		Reset,
		Set,
		WaitingForAcknowledgement,
		WriteErrorVisible,
		ResetReadError,
		SetReadError,
		ResetViewOnlyMode,
		SetViewOnlyMode,
		ResetViewOnlyModeOptionalLink,
		SetViewOnlyModeOptionalLink,
		ValueNotVerified,
		ValueNotVerifiedViewOnlyMode,
		ValueNotVerifiedReadError
	}
}
