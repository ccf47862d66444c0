/*
 * Declares the per-device password strategy, which mirrors the password service's operations but
 * takes no device argument. Activation, temporary or full deactivation and master PIN setup each
 * report a protection-state result, while the checks return plain booleans.
 */
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Password.Contracts.Model;


namespace Lanrovel.Engineering.Password.Contracts.Strategies
{
    [Strategy]
    public interface IPasswordStrategy : IDeviceStrategy
    {
        #region Properties
        
        bool HasPasswordFunctionality { get; }
        bool HasMasterPinFunctionality { get; }
        bool IsProtected { get; }

        #endregion

        #region Functions

        bool CheckPassword(string password);
        IProtectionStateResult ActivateProtection(string password);
        IProtectionStateResult DeactivateProtectionTemporarily(string password);
        IProtectionStateResult DeactivateProtection(string password);
        IProtectionStateResult SetMasterPin();

        #endregion
    }
}
