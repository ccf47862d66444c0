/*
 * Holds the string keys for the password policy, password expiration and login lock settings as
 * constants, grouped by dotted path.
 */
#region IMPORTS
using System.Diagnostics.CodeAnalysis;
#endregion IMPORTS

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.PasswordPolicy
{
    internal static class PasswordPolicySecuritySettingKeys
    {
        /// <summary>
        /// This is a component name rather than a setting path; all the other constants begin with
        /// the SECURITY segment.
        /// </summary>
        public const string COMPONENT_USER_MANAGEMENT = "CmpUserMgr";
        /// <summary>
        /// Each key after this one, down to NoUsername, extends this path with further dotted
        /// segments.
        /// </summary>
        public const string POLICY_ACTIVE = "SECURITY.UserMgmt.PasswordPolicy";
        public const string POLICY_PW_LENGTH = "SECURITY.UserMgmt.PasswordPolicy.Length";
        public const string POLICY_UNIQUE_CHARS = "SECURITY.UserMgmt.PasswordPolicy.UniqueCharacters";
        public const string POLICY_CHAR_LOWER = "SECURITY.UserMgmt.PasswordPolicy.Characters.Lowercase";
        public const string POLICY_CHAR_UPPER = "SECURITY.UserMgmt.PasswordPolicy.Characters.Uppercase";
        public const string POLICY_CHAR_DIGITS = "SECURITY.UserMgmt.PasswordPolicy.Characters.Digits";
        public const string POLICY_CHAR_SPECIAL = "SECURITY.UserMgmt.PasswordPolicy.Characters.Special";
        public const string POLICY_NOUSERNAME = "SECURITY.UserMgmt.PasswordPolicy.Characters.NoUsername";
        /// <summary>
        /// Expiration and login lock each have a base key with Scope and limit keys under it; each
        /// limit key names its unit, which is days here.
        /// </summary>
        public const string EXPIRATION_ACTIVE = "SECURITY.Password.Expiration";
        public const string EXPIRATION_SCOPE = "SECURITY.Password.Expiration.Scope";
        public const string EXPIRATION_TIMEOUTDAYS = "SECURITY.Password.Expiration.TimeoutDays";
        public const string LOGINLOCK_ACTIVE = "SECURITY.UserLogin.Lock";
        public const string LOGINLOCK_SCOPE = "SECURITY.UserLogin.Lock.Scope";
        public const string LOGINLOCK_MAXRETRIES = "SECURITY.UserLogin.Lock.MaxRetries";
        public const string LOGINLOCK_TIMEOUTSEC = "SECURITY.UserLogin.Lock.TimeoutSec";
    }
}
