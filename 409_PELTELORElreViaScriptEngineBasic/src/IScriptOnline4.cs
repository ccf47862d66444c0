using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.OnlineUI;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Interface for <see cref="IScriptOnline3"/>, which additionally provides access to IScriptGateway- and IScriptGatewayDriver collections.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.8.0")]
    public interface IScriptOnline4 : IScriptOnline3, IScriptOnline2, IScriptOnline
    {
        /// <summary>
        /// the collection of configured gateways
        /// </summary>
        IScriptGateways gateways { get; }
        /// <summary>
        /// the collection of gateway drivers which may be used to manage gateways
        /// </summary>
        IScriptGatewayDrivers gateway_drivers { get; }
    }
}
