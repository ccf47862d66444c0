using System;
using System.Globalization;
using System.Threading;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// The cultures of the application: the language of its texts and the regional settings used
    /// to format values. Until the program sets them they are those of the thread that first asks.
    /// </summary>
    public static class CultureSettings
    {
        private static CultureInfo language;
        private static CultureInfo regionalSettings;

        public static event EventHandler LanguageChanged;

        /// <summary>
        /// Setting the language makes it the UI culture of this thread and of new threads, then
        /// raises <see cref="LanguageChanged"/>.
        /// </summary>
        public static CultureInfo Language
        {
            get { return language ?? (language = Thread.CurrentThread.CurrentUICulture); }
            set
            {
                language = value;
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                LanguageChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Setting the regional settings makes them the culture of this thread and of new threads.
        /// </summary>
        public static CultureInfo RegionalSettings
        {
            get { return regionalSettings ?? (regionalSettings = Thread.CurrentThread.CurrentCulture); }
            set
            {
                regionalSettings = value;
                Thread.CurrentThread.CurrentCulture = value;
                CultureInfo.DefaultThreadCurrentCulture = value;
            }
        }

        public static CultureInfo InvariantSettings => CultureInfo.InvariantCulture;
    }
}
