/*
 * Names the authentication choices that OpenSession switches on.
 */
namespace Lanrovel.Engineering.StrategyLibrary.Download
{
    public enum SftpAuthenticationType
    {
        /// <summary>
        /// OpenSession rejects this, returning false with LastError 6.
        /// </summary>
        None = 0,
        
        UserPassword = 1,

        PrivateKeyPassphrase = 2
    }
}
