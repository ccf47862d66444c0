/*
 * Lists the kinds of verification, with None as zero.
 */
namespace Lanrovel.Safety.View
{
	public enum VerificationType
	{
		None = 0,
		SafetyAddressConfirmation,
		ParametersetRelease,
		SafetyEncoderConfirmation,
		RestartAcknowledge,
		ResetErrorAcknowledge,
		// The names the verification module uses.
		Confirmation = SafetyAddressConfirmation,
		Release = ParametersetRelease,
		Encoder = SafetyEncoderConfirmation,
		Restart = RestartAcknowledge,
		ResetError = ResetErrorAcknowledge
	}
}
