/*
 * Muting control for a device: prepare, start and stop calls plus a command that stops
 * preparation, both acknowledgements, muting password handling, state and remaining-time queries,
 * and Close. The password hash and verify calls take a flag saying whether the password is the one
 * stored on the device, and hashes come back as uint.
 */
using System;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public interface IMuting
{
	bool IsMutingSupported { get; }

	OperationResult PrepareMuting();
	OperationResult StartMuting();
	OperationResult StopMuting();
	OperationResult StopPrepareMutingCommand();
	void ResetErrorAcknowledge();
	void RestartAcknowledge();

	OperationResult<uint> GetMutingPasswordHash( bool isStoredOnDevice );
	OperationResult SetMutingPassword( string password );
	OperationResult VerifyMutingPassword( string password, bool isStoredOnDevice );
	OperationResult<MutingState> GetMutingState();
	OperationResult<MutingState> ReadMutingState( object engineeringDevice );

	OperationResult<TimeSpan> GetRemainingTime();
	OperationResult<IIdentificationParameters> GetIdentificationParameters( object engineeringDevice );

	void Close();
}
