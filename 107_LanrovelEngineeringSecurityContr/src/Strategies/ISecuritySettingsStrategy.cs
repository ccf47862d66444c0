/*
 * Strategy that answers whether the current communication channel allows a security reset, and
 * whether changing the security level is possible and needs a login.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Engineering.Security.Contracts.Strategies
{
    public interface ISecuritySettingsStrategy : IFunctionStrategy
    {
        bool CurrentlyUsedCommunicationChannelPermitsSecurityReset(IConnectableElement connectableElement);
        bool LoginRequiredChangingSecurityLevel();
        bool CanChangeSecurityLevel();
    }
}
