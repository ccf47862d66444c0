using System;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Strategies
{
    /// <summary>
    /// How one device family mutes its safety inputs; the muting manager picks it by <see cref="Name"/>
    /// from the safety option description.
    /// </summary>
    public interface IMutingStrategy
    {
        string Name { get; }

        OperationResult PrepareMuting();

        OperationResult StopPrepareMutingCommand();

        OperationResult StartMuting();

        OperationResult StopMuting();

        void ResetErrorAcknowledge();

        void RestartAcknowledge();

        OperationResult<uint> GetMutingPasswordHash(bool isStoredOnDevice);

        OperationResult SetMutingPassword(string password);

        OperationResult VerifyMutingPassword(string password, bool isStoredOnDevice);

        OperationResult<MutingState> GetMutingState();

        OperationResult<MutingState> ReadMutingState(object engineeringDevice);

        OperationResult<TimeSpan> GetRemainingTime();

        OperationResult<IIdentificationParameters> GetIdentificationParameters(object engineeringDevice);

        void Close();
    }
}
