/*
 * Holds a device's user-management password rules, password expiration and login lock as flat
 * properties, loaded from a list of ISecuritySetting entries selected by key. It can write changed
 * values back into such a list, check a candidate password and render the rules as text.
 * InitializeFromSecuritySettings and UpdateSecuritySettings act only on "CmpUserMgr" entries and
 * use the same keys. So a policy read from a list and written into a freshly read list flags only
 * the entries whose values were changed in between. The check methods and the formatters read the
 * same switches, so the listed rules follow what IsPasswordConformToPolicy enforces.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.PasswordPolicy
{
    public class RuntimePasswordPolicy : IRuntimePasswordPolicy
    {
        /// <summary>
        /// Defaults for when nothing has been read from a device. The policy itself is off, but
        /// each rule, expiration and login lock start enabled, so turning PasswordPolicyActive on
        /// alone enforces length 8, 4 distinct characters, all four character classes and no user
        /// name. Both scope lists stay null.
        /// </summary>
        [SuppressMessage("Security Hotspot", "S2068:Hard-coded credentials are security-sensitive", Justification = "This is not a security hotspot as 'ADMINS' only represent a default string-value for a list.")]
        public RuntimePasswordPolicy()
        {
            PasswordPolicyActive = false;
            PasswordLength = 8;
            PasswordUniqueCharacters = 4;
            PasswordRequiresLowercase = true;
            PasswordRequiresUppercase = true;
            PasswordRequiresDigits = true;
            PasswordRequiresSpecial = true;
            PasswordNoUsername = true;
            PasswordExpirationActive = true;
            PasswordExpirationScope = "ADMINS";
            PasswordExpirationTimeoutDays = 100;
            LoginLockActive = true;
            LoginLockScope = "ADMINS";
            LoginLockMaxRetries = 5;
            // Bounds for the lock retries and timeout. Only this constructor sets them, so the
            // other two constructors leave them at 0.
            LoginLockMaxRetriesMinimum = 0;
            LoginLockMaxRetriesMaximum = 60;
            LoginLockTimeoutSec = 3600;
            LoginLockTimeoutSecMinimum = 0;
            LoginLockTimeoutSecMaximum = 86400;
        }

        /// <summary>
        /// Starts from the type defaults (false, 0, null), not from the values of the parameterless
        /// constructor, so any property whose key is missing from settings stays false or 0. For
        /// example, without a Length entry PasswordLength is 0 and the length rule is off.
        /// </summary>
        internal RuntimePasswordPolicy(IList<ISecuritySetting> settings)
        {
            InitializeFromSecuritySettings(settings);
        }

        /// <summary>
        /// Copies only the eight password-rule fields, the same subset the Settings property
        /// produces, so new RuntimePasswordPolicy(p.Settings) reproduces p's password checks. The
        /// expiration and login-lock fields are left at false, 0 or null.
        /// </summary>
        internal RuntimePasswordPolicy(RuntimePasswordPolicySettings policy)
        {
            PasswordPolicyActive = policy.PasswordPolicyActive;
            PasswordLength = policy.PasswordLength;
            PasswordUniqueCharacters = policy.PasswordUniqueCharacters;
            PasswordRequiresLowercase = policy.PasswordRequiresLowercase;
            PasswordRequiresUppercase = policy.PasswordRequiresUppercase;
            PasswordRequiresDigits = policy.PasswordRequiresDigits;
            PasswordRequiresSpecial = policy.PasswordRequiresSpecial;
            PasswordNoUsername = policy.PasswordNoUsername;
        }

        /// <summary>
        /// Applies each "CmpUserMgr" entry in list order, so if a key appears twice the last one
        /// wins. Keys not matched below are ignored, and properties without a matching entry keep
        /// their current values. A null list leaves the object unchanged.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "This has to be a big switch-case, otherwise this would just get more difficult to read.")]
        public void InitializeFromSecuritySettings(IList<ISecuritySetting> settings)
        {
            if (settings == null) { return; }
            foreach (ISecuritySetting setting in settings)
            {
                // Entries of any other component are skipped even when their key matches one
                // below.
                if (setting.Component != "CmpUserMgr") { continue; }

                switch (setting.Key)
                {
                    case "SECURITY.UserMgmt.PasswordPolicy":
                        // Compared after lowercasing, so ENABLED, Enabled or enabled all turn the
                        // switch on; any other text, such as DISABLED, turns it off.
                        PasswordPolicyActive = setting.SelectableItemValue.ToLower() == "enabled";
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.Length":
                        // Taken as is; zero or a negative value later switches the length check
                        // off.
                        PasswordLength = setting.EditableItem.IntegerValue;
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.UniqueCharacters":
                        PasswordUniqueCharacters = setting.EditableItem.IntegerValue;
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.Characters.Lowercase":
                        // The yes/no switches follow the same rule: only a value that lowercases
                        // to yes sets the requirement, and anything else clears it.
                        PasswordRequiresLowercase = setting.SelectableItemValue.ToLower() == "yes";
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.Characters.Uppercase":
                        PasswordRequiresUppercase = setting.SelectableItemValue.ToLower() == "yes";
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.Characters.Digits":
                        PasswordRequiresDigits = setting.SelectableItemValue.ToLower() == "yes";
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.Characters.Special":
                        PasswordRequiresSpecial = setting.SelectableItemValue.ToLower() == "yes";
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.Characters.NoUsername":
                        PasswordNoUsername = setting.SelectableItemValue.ToLower() == "yes";
                        break;

                    case "SECURITY.Password.Expiration":
                        PasswordExpirationActive = setting.SelectableItemValue.ToLower() == "enabled";
                        break;

                    case "SECURITY.Password.Expiration.Scope":
                        // The selected scope is kept as text. The names of all offered choices are
                        // collected separately, skipping items with a null name; only the selected
                        // value is written back by UpdateSecuritySettings.
                        PasswordExpirationScope = setting.SelectableItemValue;

                        var passwordExpirationScopes = new List<string>();
                        foreach (var securityItem in setting.SelectableItems)
                        {
                            if (securityItem.Name != null)
                            {
                                passwordExpirationScopes.Add(securityItem.Name);
                            }
                        }

                        PasswordExpirationScopes = passwordExpirationScopes;
                        break;

                    case "SECURITY.Password.Expiration.TimeoutDays":
                        PasswordExpirationTimeoutDays = setting.EditableItem.IntegerValue;
                        break;

                    case "SECURITY.UserLogin.Lock":
                        LoginLockActive = setting.SelectableItemValue.ToLower() == "enabled";
                        break;

                    case "SECURITY.UserLogin.Lock.Scope":
                        // Same handling as the expiration scope: selected value as text plus the
                        // list of offered names.
                        LoginLockScope = setting.SelectableItemValue;

                        var loginLockScopes = new List<string>();
                        foreach (var securityItem in setting.SelectableItems)
                        {
                            if (securityItem.Name != null)
                            {
                                loginLockScopes.Add(securityItem.Name);
                            }
                        }

                        LoginLockScopes = loginLockScopes;
                        break;

                    case "SECURITY.UserLogin.Lock.MaxRetries":
                        LoginLockMaxRetries = setting.EditableItem.IntegerValue;
                        break;

                    case "SECURITY.UserLogin.Lock.TimeoutSec":
                        LoginLockTimeoutSec = setting.EditableItem.IntegerValue;
                        break;
                }
            }
        }

        /// <summary>
        /// Works as InitializeFromSecuritySettings in the other direction. For each "CmpUserMgr"
        /// entry with a known key, it writes the matching property only when it differs and then
        /// sets IsChangedInIDE, so entries that already match stay unflagged. The scope lists and
        /// the min/max bounds are never written.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "This has to be a big switch-case, otherwise this would just get more difficult to read.")]
        public void UpdateSecuritySettings(IList<ISecuritySetting> settings)
        {
            foreach (ISecuritySetting setting in settings)
            {
                if (setting.Component != "CmpUserMgr") { continue; }

                switch (setting.Key)
                {
                    case "SECURITY.UserMgmt.PasswordPolicy":
                        // Boolean entries are compared without regard to case, so a device value
                        // of enabled counts as equal to ENABLED and is not rewritten. A written
                        // value is always the uppercase ENABLED/DISABLED or YES/NO form.
                        if (setting.SelectableItemValue.ToLower() != ConvertBoolToEnabledDisabled(PasswordPolicyActive).ToLower())
                        {
                            setting.SelectableItemValue = ConvertBoolToEnabledDisabled(PasswordPolicyActive);
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.Length":
                        // Integer entries are compared directly, so an equal device value is left
                        // untouched and unflagged.
                        if (setting.EditableItem.IntegerValue != PasswordLength)
                        {
                            setting.EditableItem.IntegerValue = PasswordLength;
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.UniqueCharacters":
                        if (setting.EditableItem.IntegerValue != PasswordUniqueCharacters)
                        {
                            setting.EditableItem.IntegerValue = PasswordUniqueCharacters;
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.Characters.Lowercase":
                        if (setting.SelectableItemValue.ToLower() != ConvertBoolToYesNo(PasswordRequiresLowercase).ToLower())
                        {
                            setting.SelectableItemValue = ConvertBoolToYesNo(PasswordRequiresLowercase);
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.Characters.Uppercase":
                        if (setting.SelectableItemValue.ToLower() != ConvertBoolToYesNo(PasswordRequiresUppercase).ToLower())
                        {
                            setting.SelectableItemValue = ConvertBoolToYesNo(PasswordRequiresUppercase);
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.Characters.Digits":
                        if (setting.SelectableItemValue.ToLower() != ConvertBoolToYesNo(PasswordRequiresDigits).ToLower())
                        {
                            setting.SelectableItemValue = ConvertBoolToYesNo(PasswordRequiresDigits);
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.Characters.Special":
                        if (setting.SelectableItemValue.ToLower() != ConvertBoolToYesNo(PasswordRequiresSpecial).ToLower())
                        {
                            setting.SelectableItemValue = ConvertBoolToYesNo(PasswordRequiresSpecial);
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.UserMgmt.PasswordPolicy.Characters.NoUsername":
                        if (setting.SelectableItemValue.ToLower() != ConvertBoolToYesNo(PasswordNoUsername).ToLower())
                        {
                            setting.SelectableItemValue = ConvertBoolToYesNo(PasswordNoUsername);
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.Password.Expiration":
                        if (setting.SelectableItemValue.ToLower() != ConvertBoolToEnabledDisabled(PasswordExpirationActive).ToLower())
                        {
                            setting.SelectableItemValue = ConvertBoolToEnabledDisabled(PasswordExpirationActive);
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.Password.Expiration.Scope":
                        // Scope text is compared exactly, case included, unlike the boolean
                        // entries.
                        if (setting.SelectableItemValue != PasswordExpirationScope)
                        {
                            setting.SelectableItemValue = PasswordExpirationScope;
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.Password.Expiration.TimeoutDays":
                        if (setting.EditableItem.IntegerValue != PasswordExpirationTimeoutDays)
                        {
                            setting.EditableItem.IntegerValue = PasswordExpirationTimeoutDays;
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.UserLogin.Lock":
                        if (setting.SelectableItemValue.ToLower() != ConvertBoolToEnabledDisabled(LoginLockActive).ToLower())
                        {
                            setting.SelectableItemValue = ConvertBoolToEnabledDisabled(LoginLockActive);
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.UserLogin.Lock.Scope":
                        if (setting.SelectableItemValue != LoginLockScope)
                        {
                            setting.SelectableItemValue = LoginLockScope;
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.UserLogin.Lock.MaxRetries":
                        if (setting.EditableItem.IntegerValue != LoginLockMaxRetries)
                        {
                            setting.EditableItem.IntegerValue = LoginLockMaxRetries;
                            setting.IsChangedInIDE = true;
                        }
                        break;

                    case "SECURITY.UserLogin.Lock.TimeoutSec":
                        if (setting.EditableItem.IntegerValue != LoginLockTimeoutSec)
                        {
                            setting.EditableItem.IntegerValue = LoginLockTimeoutSec;
                            setting.IsChangedInIDE = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true when the password passes. reason holds one line per failed rule, each led
        /// by a newline, and numFailedChecks counts them. maxPossibleChecks is 8: the space check
        /// plus the seven rule checks below. Example with the default rules active and user admin:
        /// abc has no space and does not contain admin, and passes lowercase. It fails length 8, 4
        /// distinct characters, uppercase, digit and special, giving numFailedChecks 5 and false.
        /// </summary>
        public bool IsPasswordConformToPolicy(string password, string userName, out string reason, out int numFailedChecks, out int maxPossibleChecks)
        {
            reason = string.Empty;
            numFailedChecks = 0;
            maxPossibleChecks = 8;
            // Spaces are rejected even when the policy is off, and in that case the method stops
            // here with false. With the policy on, the space counts as one failure and the
            // remaining checks still run.
            if (IsContainingSpace(password))
            {
                numFailedChecks++;
                reason = reason + Environment.NewLine + Strings.InfoPasswordPolicyNoSpacesActive;
                if (!PasswordPolicyActive)
                {
                    return false;
                }
            }

            // Policy off and no space: any other password, including an empty one, is accepted.
            if (!PasswordPolicyActive)
            {
                return true;
            }

            if (!IsPwLengthOkay(password))
            {
                numFailedChecks++;
                reason = reason + Environment.NewLine + string.Format(Strings.InfoPasswordPolicyLengthActive, PasswordLength);
            }

            if (!IsUniqueCharactersOkay(password))
            {
                numFailedChecks++;
                reason = reason + Environment.NewLine + string.Format(Strings.InfoPasswordPolicyUniqueCharactersActive, PasswordUniqueCharacters);
            }

            if (!IsLowercaseOkay(password))
            {
                numFailedChecks++;
                reason = reason + Environment.NewLine + Strings.InfoPasswordPolicyLowercaseActive;
            }

            if (!IsUppercaseOkay(password))
            {
                numFailedChecks++;
                reason = reason + Environment.NewLine + Strings.InfoPasswordPolicyUppercaseActive;
            }

            if (!IsDigitOkay(password))
            {
                numFailedChecks++;
                reason = reason + Environment.NewLine + Strings.InfoPasswordPolicyDigitsActive;
            }

            if (!IsSpecialOkay(password))
            {
                numFailedChecks++;
                reason = reason + Environment.NewLine + Strings.InfoPasswordPolicySpecialsActive;
            }

            if (!IsNoUsername(password, userName))
            {
                numFailedChecks++;
                reason = reason + Environment.NewLine + Strings.InfoPasswordPolicyNoUsernameActive;
            }

            // With the policy on, a space alone already makes this false, because it was counted
            // above.
            return numFailedChecks == 0;
        }

        /// <summary>
        /// Builds a text in which every line is led by a newline. When the policy is off, the
        /// result is only the disabled line. When it is on, the result is the enabled line, the
        /// no-spaces line, then one line per rule in the same order as IsPasswordConformToPolicy:
        /// active rules always, inactive rules only when detailed is true.
        /// </summary>
        public string GetFormattedPasswordPolicy(bool detailed)
        {
            // The enabled line is the default start and is replaced outright below when the policy
            // is off.
            string formattedPasswordPolicy = Environment.NewLine + Strings.InfoPasswordPolicyEnabled;

            if (!PasswordPolicyActive)
            {
                formattedPasswordPolicy = Environment.NewLine + Strings.InfoPasswordPolicyDisabled;
                return formattedPasswordPolicy;
            }

            formattedPasswordPolicy += FormatPasswordPolicyNoSpaces();
            formattedPasswordPolicy += FormatPasswordPolicyLength(detailed);
            formattedPasswordPolicy += FormatPasswordPolicyUniqueCharacters(detailed);
            formattedPasswordPolicy += FormatPasswordPolicyLowercase(detailed);
            formattedPasswordPolicy += FormatPasswordPolicyUppercase(detailed);
            formattedPasswordPolicy += FormatPasswordPolicyDigits(detailed);
            formattedPasswordPolicy += FormatPasswordPolicySpecials(detailed);
            formattedPasswordPolicy += FormatPasswordPolicyNoUsername(detailed);

            return formattedPasswordPolicy;
        }

        /// <summary>
        /// Builds a new snapshot on each read. It carries the eight password-rule fields but not
        /// expiration or login lock, and its values are copied, so changing the returned object
        /// does not change this policy.
        /// </summary>
        public RuntimePasswordPolicySettings Settings
        {
            get
            {
                var settings = new RuntimePasswordPolicySettings
                {
                    PasswordPolicyActive = PasswordPolicyActive,
                    PasswordLength = PasswordLength,
                    PasswordUniqueCharacters = PasswordUniqueCharacters,
                    PasswordRequiresLowercase = PasswordRequiresLowercase,
                    PasswordRequiresUppercase = PasswordRequiresUppercase,
                    PasswordRequiresDigits = PasswordRequiresDigits,
                    PasswordRequiresSpecial = PasswordRequiresSpecial,
                    PasswordNoUsername = PasswordNoUsername,
                };

                return settings;
            }
        }
        #region Private Methods

        /// <summary>
        /// Looks only for the plain space character; tabs or other whitespace do not count here.
        /// </summary>
        internal static bool IsContainingSpace(string password)
        {
            return password.Contains(" ");
        }

        /// <summary>
        /// A length of 0 or less switches the rule off. Otherwise the count is in UTF-16 code
        /// units, so length 8 accepts abcdefgh and rejects abcdefg.
        /// </summary>
        internal bool IsPwLengthOkay(string password)
        {
            if (PasswordLength <= 0) { return true; }
            return password.Length >= PasswordLength;
        }

        /// <summary>
        /// Counts distinct characters case-sensitively: aaAb has a, A and b, so 3, which fails the
        /// default minimum of 4. A minimum of 0 or less switches the rule off.
        /// </summary>
        internal bool IsUniqueCharactersOkay(string password)
        {
            if (PasswordUniqueCharacters <= 0) { return true; }

            List<char> uniqueChars = new List<char>();

            for (int index = 0; index < password.Length; index++)
            {
                if (!uniqueChars.Contains(password[index])) uniqueChars.Add(password[index]);
            }

            return uniqueChars.Count >= PasswordUniqueCharacters;
        }

        /// <summary>
        /// The four character-class checks share one shape: a disabled rule passes, a null or empty
        /// password fails, and otherwise the first matching character ends the scan. char.IsLower
        /// uses Unicode categories, so lowercase letters beyond ASCII such as é count.
        /// </summary>
        internal bool IsLowercaseOkay(string password)
        {
            if (!PasswordRequiresLowercase) { return true; }
            if (string.IsNullOrEmpty(password)) return false;

            bool result = false;
            for (int index = 0; index < password.Length; index++)
            {
                if (char.IsLower(password[index]))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        internal bool IsUppercaseOkay(string password)
        {
            if (!PasswordRequiresUppercase) { return true; }
            if (string.IsNullOrEmpty(password)) return false;

            bool result = false;
            for (int index = 0; index < password.Length; index++)
            {
                if (char.IsUpper(password[index]))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// char.IsDigit accepts any Unicode decimal digit, not only 0 to 9.
        /// </summary>
        internal bool IsDigitOkay(string password)
        {
            if (!PasswordRequiresDigits) { return true; }
            if (string.IsNullOrEmpty(password)) return false;

            bool result = false;
            for (int index = 0; index < password.Length; index++)
            {
                if (char.IsDigit(password[index]))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Any character that is neither a letter nor a digit counts as special, so punctuation,
        /// symbols, underscores and also a space satisfy this rule, though a space already fails
        /// the separate space check.
        /// </summary>
        internal bool IsSpecialOkay(string password)
        {
            if (!PasswordRequiresSpecial) { return true; }
            if (string.IsNullOrEmpty(password)) return false;

            bool result = false;
            for (int index = 0; index < password.Length; index++)
            {
                if (!char.IsLetterOrDigit(password[index]))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Rejects a password that contains the user name anywhere, using an ordinal
        /// case-insensitive search: user admin rejects MyAdmin1!. The check passes when the rule is
        /// off or the user name is null or empty.
        /// </summary>
        internal bool IsNoUsername(string password, string userName)
        {
            if (!PasswordNoUsername) { return true; }
            if (string.IsNullOrEmpty(userName)) { return true; }
            return password.IndexOf(userName, StringComparison.OrdinalIgnoreCase) < 0;
        }

        /// <summary>
        /// Uppercase forms are what gets written into settings; reading accepts any case because
        /// both sides compare lowercased text.
        /// </summary>
        private static string ConvertBoolToYesNo(bool val)
        {
            if (val) { return "YES"; }
            return "NO";
        }

        private static string ConvertBoolToEnabledDisabled(bool val)
        {
            if (val) { return "ENABLED"; }
            return "DISABLED";
        }

        /// <summary>
        /// Always included while the policy is on, matching the space check that runs whatever the
        /// other rules say.
        /// </summary>
        private static string FormatPasswordPolicyNoSpaces()
        {
            return string.Empty + Environment.NewLine + Strings.InfoPasswordPolicyNoSpacesActive;
        }

        /// <summary>
        /// Uses the same threshold as IsPwLengthOkay: a positive length is shown with its value,
        /// while 0 or less appears as the inactive text only in detailed mode.
        /// </summary>
        private string FormatPasswordPolicyLength(bool detailed)
        {
            string formatted = string.Empty;

            if (PasswordLength > 0)
            {
                formatted = formatted + Environment.NewLine + string.Format(Strings.InfoPasswordPolicyLengthActive, PasswordLength);
            }
            else if (detailed)
            {
                formatted = formatted + Environment.NewLine + Strings.InfoPasswordPolicyLengthInactive;
            }

            return formatted;
        }

        private string FormatPasswordPolicyUniqueCharacters(bool detailed)
        {
            string formatted = string.Empty;

            if (PasswordUniqueCharacters > 0)
            {
                formatted = formatted + Environment.NewLine + string.Format(Strings.InfoPasswordPolicyUniqueCharactersActive, PasswordUniqueCharacters);
            }
            else if (detailed)
            {
                formatted = formatted + Environment.NewLine + Strings.InfoPasswordPolicyUniqueCharactersInactive;
            }

            return formatted;
        }

        /// <summary>
        /// Boolean rules are listed when required, and as inactive only in detailed mode; the
        /// remaining formatters follow the same pattern.
        /// </summary>
        private string FormatPasswordPolicyLowercase(bool detailed)
        {
            string formatted = string.Empty;

            if (PasswordRequiresLowercase)
            {
                formatted = formatted + Environment.NewLine + Strings.InfoPasswordPolicyLowercaseActive;
            }
            else if (detailed)
            {
                formatted = formatted + Environment.NewLine + Strings.InfoPasswordPolicyLowercaseInactive;
            }

            return formatted;
        }

        private string FormatPasswordPolicyUppercase(bool detailed)
        {
            string formatted = string.Empty;

            if (PasswordRequiresUppercase)
            {
                formatted = formatted + Environment.NewLine + Strings.InfoPasswordPolicyUppercaseActive;
            }
            else if (detailed)
            {
                formatted = formatted + Environment.NewLine + Strings.InfoPasswordPolicyUppercaseInactive;
            }

            return formatted;
        }

        private string FormatPasswordPolicyDigits(bool detailed)
        {
            string formatted = string.Empty;

            if (PasswordRequiresDigits)
            {
                formatted = formatted + Environment.NewLine + Strings.InfoPasswordPolicyDigitsActive;
            }
            else if (detailed)
            {
                formatted = formatted + Environment.NewLine + Strings.InfoPasswordPolicyDigitsInactive;
            }

            return formatted;
        }

        private string FormatPasswordPolicySpecials(bool detailed)
        {
            string formatted = string.Empty;

            if (PasswordRequiresSpecial)
            {
                formatted = formatted + Environment.NewLine + Strings.InfoPasswordPolicySpecialsActive;
            }
            else if (detailed)
            {
                formatted = formatted + Environment.NewLine + Strings.InfoPasswordPolicySpecialsInactive;
            }

            return formatted;
        }

        private string FormatPasswordPolicyNoUsername(bool detailed)
        {
            string formatted = string.Empty;

            if (PasswordNoUsername)
            {
                formatted = formatted + Environment.NewLine + Strings.InfoPasswordPolicyNoUsernameActive;
            }
            else if (detailed)
            {
                formatted = formatted + Environment.NewLine + Strings.InfoPasswordPolicyNoUsernameInactive;
            }

            return formatted;
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Settable anywhere in this assembly, as the service does with PasswordPolicyActive before
        /// reading. The scope lists stay null until InitializeFromSecuritySettings meets a scope
        /// entry.
        /// </summary>
        internal bool PasswordPolicyActive { get; set; }
        internal int PasswordLength { get; set; }
        internal int PasswordUniqueCharacters { get; set; }
        internal bool PasswordRequiresLowercase { get; set; }
        internal bool PasswordRequiresUppercase { get; set; }
        internal bool PasswordRequiresDigits { get; set; }
        internal bool PasswordRequiresSpecial { get; set; }
        internal bool PasswordNoUsername { get; set; }
        internal bool PasswordExpirationActive { get; set; }
        internal string PasswordExpirationScope { get; set; }
        internal List<string> PasswordExpirationScopes { get; set; }
        internal int PasswordExpirationTimeoutDays { get; set; }
        internal bool LoginLockActive { get; set; }
        internal string LoginLockScope { get; set; }
        internal List<string> LoginLockScopes { get; set; }
        internal int LoginLockMaxRetries { get; set; }
        internal int LoginLockMaxRetriesMinimum { get; set; }
        internal int LoginLockMaxRetriesMaximum { get; set; }
        internal int LoginLockTimeoutSec { get; set; }
        internal int LoginLockTimeoutSecMinimum { get; set; }
        internal int LoginLockTimeoutSecMaximum { get; set; }

        #endregion
    }
}
