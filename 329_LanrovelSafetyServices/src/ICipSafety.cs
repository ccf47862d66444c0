/*
 * CIP Safety operations on a device: creating and updating safety settings, reading the
 * configuration signature, the TUNID and verification parameters, and checking for a CIP Safety
 * password on the device. Resetting output connection ownership is split into Start, which takes a
 * cancel callback, Cancel, and Confirm, which takes the IVerificationParameters that
 * GetResetCipSafetyConnectionOwnershipVerificationParameters supplies for the same engineering
 * device.
 */
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Model.CipSafety;

namespace Lanrovel.Safety.Services;

public interface ICipSafety
{
	T CreateCipSafetySetting<T>() where T : ICipSafetySetting;
	bool IsCipSafety { get; }
	bool IsSafetyBusCipSafety { get; }
	SafetyConfigurationSignatureData GetSafetyConfigurationSignature();
	TunId GetVerificationParameters( object engineeringDevice );
	TunId TunId { get; }
	void UpdateCipSafetySetting( ICipSafetySetting setting );
	IVerificationParameters GetResetCipSafetyConnectionOwnershipVerificationParameters( object engineeringDevice );
	OperationResult StartResetCipSafetyConnectionOwnership( object engineeringDevice, Action cancelCallback );
	OperationResult CancelResetCipSafetyConnectionOwnership( object engineeringDevice );
	OperationResult ConfirmResetCipSafetyConnectionOwnership( object engineeringDevice, IVerificationParameters parameters );
	OperationResult<bool> IsCipSafetyPasswordOnDevice( object engineeringDevice );
}
