/*
 * Login tag numbers as uint, covering credentials, the reply, the nonce exchange, password change
 * and client identification.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum DeviceLoginTags : uint
    {
        Credentials = 129,
        Username = 16,
        Password = 17,
        Reply = 130,
        Result = 32,
        SessionId = 33,
        CryptType = 34,
        Challenge = 35,
        Flags = 36,
        ObjectInfo = 131,
        ObjectName = 3,
        ObjectRights = 8,

        // NonceResponse
        Step = 37,
        Nonce = 38,
        PubKey = 39,
        NonceNew = 40,
        ChallengeNew = 41,
        /// <summary>
        /// The four online-access tags lie above 0xff00, far from the 16 to 70 range of the others.
        /// </summary>
        OnlineAccessReplyCryptType = 0xff22,
        OnlineAccessReplyCryptChallenge = 0xff23,
        OnlineAccessResult = 0xff82,
        OnlineAccessObject = 0xff83,

        NewPassword = 18,
        UsrMgmtBackupFile = 19,

        LoginPwPolicy = 42,

        /// <summary>
        /// ClienIdentifier shares 131 with ObjectInfo, so a value of 131 cannot tell them apart and
        /// Enum.ToString may return either name.
        /// </summary>
        ClienIdentifier = 131,
        ClientType = 64,
        ClientName = 65,
        ClientVendor = 66,
        ClientHostname = 67,
        ClientVersion = 68,
        ClientFENVAVELVersion = 69,
        ClientAuthType = 70,
    }
}
