namespace Lanrovel.Safety.Common.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up the texts shared by the safety parts.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Safety.Common.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up the caption of the safety editor's message boxes.
        /// </summary>
        public static string Title => ResourceManager.GetString("Title");

        /// <summary>
        ///   Looks up a localized string similar to The password could not be changed.
        /// </summary>
        public static string ChangePasswordFailed => ResourceManager.GetString("ChangePasswordFailed");

        /// <summary>
        ///   Looks up a localized string similar to The password change is prepared.
        /// </summary>
        public static string ChangePasswordPreparationSuccess => ResourceManager.GetString("ChangePasswordPreparationSuccess");

        /// <summary>
        ///   Looks up a localized string similar to Please confirm the new password.
        /// </summary>
        public static string ConfirmPasswordEmpty => ResourceManager.GetString("ConfirmPasswordEmpty");

        /// <summary>
        ///   Looks up a localized string similar to The new password and its confirmation differ.
        /// </summary>
        public static string NewConfirmEqual => ResourceManager.GetString("NewConfirmEqual");

        /// <summary>
        ///   Looks up a localized string similar to Please enter a new password.
        /// </summary>
        public static string NewPasswordEmpty => ResourceManager.GetString("NewPasswordEmpty");

        /// <summary>
        ///   Looks up a localized string similar to The new password must differ from the old one.
        /// </summary>
        public static string OldNewUnequal => ResourceManager.GetString("OldNewUnequal");

        /// <summary>
        ///   Looks up a localized string similar to Please enter the old password.
        /// </summary>
        public static string OldPasswordEmpty => ResourceManager.GetString("OldPasswordEmpty");

        /// <summary>
        ///   Looks up a localized string similar to The old password is wrong.
        /// </summary>
        public static string OldPasswordVerificationFailed => ResourceManager.GetString("OldPasswordVerificationFailed");

        /// <summary>
        ///   Looks up a localized string similar to The password is too long or too short.
        /// </summary>
        public static string PasswordLength => ResourceManager.GetString("PasswordLength");

        /// <summary>
        ///   Looks up a localized string similar to Please enter the password.
        /// </summary>
        public static string PasswordNotEmpty => ResourceManager.GetString("PasswordNotEmpty");

        /// <summary>
        ///   Looks up a localized string similar to The password could not be verified.
        /// </summary>
        public static string PasswordVerificationFailed => ResourceManager.GetString("PasswordVerificationFailed");

        /// <summary>
        ///   Looks up a localized string similar to The password is wrong.
        /// </summary>
        public static string VerifyPasswordFailed => ResourceManager.GetString("VerifyPasswordFailed");
    }
}
