namespace Lanrovel.Safety.View
{
	public enum VerificationType
	{
		/// <summary>
		/// None is zero, so an unset VerificationType means no verification.
		/// </summary>
		None = 0,
		SafetyAddressConfirmation,
		ParametersetRelease,
		SafetyEncoderConfirmation,
		RestartAcknowledge,
		ResetErrorAcknowledge
	}
}
