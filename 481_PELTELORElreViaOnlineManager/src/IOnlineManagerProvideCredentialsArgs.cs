/*
 * Extends IProvideCredentialsArgs with settable permitted credential source kinds and a
 * context-queried flag.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal interface IOnlineManagerProvideCredentialsArgs : IProvideCredentialsArgs
    {
        CredentialSourceKind PermittedSourceKinds { get; set; }
        bool ContextQueried { get; set; }
    }
}
