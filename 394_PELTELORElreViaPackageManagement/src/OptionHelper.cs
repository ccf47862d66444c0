/*
 * Reads and writes two persisted settings through the environment's option storage: whether
 * updates are searched automatically, kept under the machine root, and a reminder date, kept under
 * the user root. Each property fetches its subkey anew on every access and falls back to a default
 * when no value of the expected type is stored.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.IsolatedAppDomain;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using ELREVIA.InstallerIntegration;
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class OptionHelper
    {
      
        #region AutoUpdateSearch
        private static readonly string SUB_KEY_AUTO_UPDATE = "{114634DE-FAC0-4F08-99FB-B885A9D19FD0}";
        private static readonly string AUTO_UPDATE_SEARCH = "AutoUpdateSearch";

        /// <summary>
        /// Returns true when nothing of type bool is stored, so automatic searching counts as on
        /// until a value is written.
        /// </summary>
        public static bool AutoUpdateSearch
        {
            get
            {
                if (OptionKeyAutoUpdate.HasValue(AUTO_UPDATE_SEARCH, typeof(bool)))
                    return (bool)OptionKeyAutoUpdate[AUTO_UPDATE_SEARCH];
                return true;
            }
            set
            {
                OptionKeyAutoUpdate[AUTO_UPDATE_SEARCH] = value;
            }
        }

        

        /// <summary>
        /// The key is not cached: every get calls CreateSubKey under the CurrentMachine root, so
        /// each read or write of AutoUpdateSearch resolves the subkey afresh.
        /// </summary>
        public static IOptionKey OptionKeyAutoUpdate
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentMachine).CreateSubKey(SUB_KEY_AUTO_UPDATE);
            }
        }

        #endregion AutoUpdateSearch

        #region ReminderDate
        private static readonly string SUB_KEY_RATING_SCHEDULER = "{717FF764-BC0D-4052-A7CF-BF5059A78206}";
        private static readonly string REMINDER_DATE = "ReminderDate";

        /// <summary>
        /// With no stored DateTime this returns DateTime.MaxValue, the latest representable date,
        /// which lies after any real current time.
        /// </summary>
        public static DateTime ReminderDate
        {
            get
            {
                if (OptionKeyRatingScheduler.HasValue(REMINDER_DATE, typeof(DateTime)))
                    return (DateTime)OptionKeyRatingScheduler[REMINDER_DATE];
                return DateTime.MaxValue;
            }
            set
            {
                OptionKeyRatingScheduler[REMINDER_DATE] = value;
            }
        }

    
        /// <summary>
        /// Uses the User root, unlike the auto-update key under CurrentMachine, so this value is
        /// stored apart from the machine-wide setting.
        /// </summary>
        public static IOptionKey OptionKeyRatingScheduler
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY_RATING_SCHEDULER);
            }
        }
        #endregion ReminderDate
    }
}
