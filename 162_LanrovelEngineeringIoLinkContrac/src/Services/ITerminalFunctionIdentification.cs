using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.IoLink.Contracts.Services
{
    /// <summary>
    /// Subscribe and Unsubscribe manage the objects notified when a terminal function changes.
    /// </summary>
    [Service]
    public interface ITerminalFunctionIdentification
    {
        /// <summary>
        /// options is optional and defaults to null.
        /// </summary>
        TerminalFunction IdentifyTerminalFunction(IDevice device, int terminalNumber, TerminalFunctionIdentificationOptions options = null);
        void RefreshIoddAssignments(IDevice device);
        /// <summary>
        /// Compares the ids stored in the configuration with those currently present, using the
        /// capabilities of the terminal.
        /// </summary>
        bool ConfiguredIdsAndCurrentIdsAreIdentical(IDevice device, ITerminalCapabilities terminalCapabilities, TerminalFunction terminalFunction);

        /// <summary>
        /// Retrieves values of <see cref="IdentifierValues">Identifiable Values</see>. Identifiers are retrieved whether or not terminal is symbolically set up with communication partner.
        /// For accessing non-symbolic terminals this method uses a temporary symbolic communication partner under the hood.
        /// </summary>
        IdentifierValues DetermineIdentifierValues(IDevice device, int terminalNumber);

        void Subscribe(ITerminalFunctionChangedSubscriber subscriber);

        void Unsubscribe(ITerminalFunctionChangedSubscriber subscriber);
    }
}
