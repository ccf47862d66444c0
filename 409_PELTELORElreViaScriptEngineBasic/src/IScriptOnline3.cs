using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using System.Runtime.InteropServices;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="IScriptOnline2"/> with added manual specification (as an alternative to using <see cref="ISecureCredentialManager">secure credential management</see>) of credentials for logging in to online applications and devices
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.3.0")]
    public interface IScriptOnline3 :  IScriptOnline2, IScriptOnline
    {
        /// <summary>
        /// sets default credentials for logging in to any target
        /// </summary>
        void set_default_credentials(string username, [Optional]string password);
        
        /// <summary>
        /// sets specific credentials to use for logging in to the given target
        /// </summary>
        void set_specific_credentials(object target, string username, [Optional]string password);
        
        /// <summary>
        /// clears all previously set credentials, including the default
        /// </summary>
        void clear_all_credentials();

        /// <summary>
        /// defines a fallback behaviour for logging in, if the target's required username is not set or invalid
        /// </summary>
        CredentialSourceKind auth_fallback_modes{ get; set; }
    }
}
