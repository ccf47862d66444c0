namespace PELTELOR.ElreVia.Safety
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.OnlineUI;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// ISafetyUserCodeObject interface
    /// </summary>
    [ReleasedInterface()]
    public interface ISafetyUserCodeObject
    {
        /// <summary>
        /// Gets the allowed operators on boxtrees.
        /// </summary>
        /// <value>The allowed operators.</value>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        string[] AllowedOperators { get; }

        /// <summary>
        /// Gets the allowed conversion on boxtrees.
        /// </summary>
        /// <value>The allowed conversion.</value>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        string[] AllowedConversions { get; }

        /// <summary>
        /// Enters the online mode.
        /// </summary>
        /// <param name="onlineState">The online state.</param>
        /// <returns><c>true</c> if the online mode was entered; otherwise, <c>false</c>.</returns>
        bool EnterOnlineMode(OnlineState onlineState);
    }
}
