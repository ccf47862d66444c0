/*
 * High-level safety device operations: moving a parameter set to and from the device, download
 * passwords, service state, optical tracking, the error file, and five verified confirmations
 * (safety address, parameter set release, safety encoder, restart acknowledge, reset error
 * acknowledge). Each confirmation family has the same shape: an Is...Supported query, a Start call
 * taking a cancel callback, a Cancel call, a Confirm or Release call taking
 * IVerificationParameters, and a Get... method that supplies those parameters for the same
 * engineering device. The password manager, dialog factory and adapter controller are exposed as
 * settable dependencies.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public interface IDeviceFunctions
{
	/// <summary>
	/// The to-device transfer returns a Checksum on success, while the from-device transfer takes a
	/// mutable IList rather than returning the values.
	/// </summary>
	OperationResult<Checksum> TransferParametersetToDevice( ReadOnlyCollection<IParameterValue> parameterset );
	OperationResult TransferParametersetFromDevice( IList<IParameterValue> parameterset );

	OperationResult<bool> VerifyParameterSetVersion( ReadOnlyCollection<IParameterValue> parameterSet );

	OperationResult SetDownloadPassword( string password );
	/// <summary>
	/// One overload takes a plain password plus a flag for also checking the default password; the
	/// other takes a precomputed hash.
	/// </summary>
	OperationResult VerifyDownloadPassword( string password, bool verifyDefaultPassword );
	OperationResult VerifyDownloadPassword( byte[] passwordHash );
	bool IsDownloadPasswordRequired { get; }

	bool HasSafetyAddressValidation { get; }

	IPasswordManager PasswordManager { get; set; }
	IDialogFactory DialogFactory { get; set; }
	IAdapterController AdapterController { get; set; }

	OperationResult<ushort> ValidateModuleId( ushort parametersetModuleId );
	/// <summary>
	/// Takes one flag for confirming the download and another for retrying a rejected request.
	/// </summary>
	OperationResult FinalizeTransferToDevice( bool confirmDownload, bool retryRequestRejected );
	OperationResult VerifyDeviceServiceState( bool isDoubleAxis );
	OperationResult SetDeviceIntoServiceState();
	OperationResult SetDeviceState( bool state );
	OperationResult ResetParameterset();
	OperationResult StopBackgroundCommunication();
	OperationResult RestartBackgroundCommunication();

	OperationResult ActivateOpticalTracking( object engineeringDevice );
	OperationResult DeactivateOpticalTracking( object engineeringDevice );

	bool IsAddressConfirmationSupported( object engineeringDevice );
	OperationResult StartSafetyAddressConfirmation( object engineeringDevice, Action cancelCallback );
	OperationResult CancelSafetyAddressConfirmation( object engineeringDevice );
	OperationResult ConfirmSafetyAddress( object engineeringDevice, IVerificationParameters parameters );
	/// <summary>
	/// Stands outside the start and confirm pattern: it takes no device object and returns a
	/// SafetyAddressPair.
	/// </summary>
	OperationResult<SafetyAddressPair> VerifySafetyAddressISeries();
	IVerificationParameters GetAddressVerificationParameters( object engineeringDevice );

	bool IsParametersetReleaseSupported( object engineeringDevice );
	/// <summary>
	/// In this family the final step is ReleaseParameterset, where the other families use a Confirm
	/// method.
	/// </summary>
	OperationResult StartReleaseParameterset( object engineeringDevice, Action cancelCallback );
	OperationResult CancelReleaseParameterset( object engineeringDevice );
	OperationResult ReleaseParameterset( object engineeringDevice, IVerificationParameters parameters );
	IVerificationParameters GetParametersetReleaseParameters( object engineeringDevice );

	OperationResult<IEnumerable<SafetyError>> ReadErrorFile();
	/// <summary>
	/// Has the same signature as IChecksumCalculation.DecodeChecksum.
	/// </summary>
	Checksum DecodeChecksum( Checksum checksum );

	bool IsSafetyEncoderConfirmationSupported( object engineeringDevice );
	OperationResult StartSafetyEncoderConfirmation( object engineeringDevice, Action cancelCallback );
	OperationResult CancelSafetyEncoderConfirmation( object engineeringDevice );
	OperationResult ConfirmSafetyEncoder( object engineeringDevice, IVerificationParameters parameters );
	IVerificationParameters GetEncoderVerificationParameters( object engineeringDevice );

	bool IsRestartAcknowledgeSupported( object engineeringDevice );
	OperationResult StartRestartAcknowledge( object engineeringDevice, Action cancelCallback );
	OperationResult CancelRestartAcknowledge( object engineeringDevice );
	OperationResult ConfirmRestartAcknowledge( object engineeringDevice, IVerificationParameters parameters );
	IVerificationParameters GetRestartAcknowledgeVerificationParameters( object engineeringDevice );

	bool IsResetErrorAcknowledgeSupported( object engineeringDevice );
	OperationResult StartResetErrorAcknowledge( object engineeringDevice, Action cancelCallback );
	OperationResult CancelResetErrorAcknowledge( object engineeringDevice );
	OperationResult ConfirmResetErrorAcknowledge( object engineeringDevice, IVerificationParameters parameters );
	IVerificationParameters GetResetErrorAcknowledgeVerificationParameters( object engineeringDevice );
}
