/*
 * Extension helpers for the setup GUI: they turn a license into a display string, pick the Prism
 * event thread option for the calling thread, sort packages by state and flags, and push the
 * current culture into a WPF element's Language. Each one tolerates a null receiver.
 */
using Lanrovel.Setup.Frame.Contracts.License;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using Lanrovel.Setup.Frame.Contracts;
using Prism.Events;

namespace Lanrovel.Setup.Frame.Gui
{
    public static class Extensions
    {
        public static string GetUiText(this LicenseDescription lic)
        {
            // Null parts join as empty text, then outer spaces and dashes are trimmed. Level "Pro"
            // with an empty Type gives "Pro - ", which becomes "Pro". A null license gives " - ",
            // which becomes an empty string.
            return (lic?.Level + " - " + lic?.Type).Trim(' ', '-');
        }

        public static ThreadOption GetValidThreadOption(this IEventAggregator agg)
        {
            var uiThread = Application.Current?.Dispatcher?.Thread;
            var thisThread = Thread.CurrentThread;

            // With no running WPF application, uiThread is null and the comparison fails, so
            // handlers run on the publisher thread.
            return Equals(uiThread, thisThread) ? ThreadOption.UIThread : ThreadOption.PublisherThread;
        }

        /// <summary>The group of the advanced list a package falls in: present ones are installed, absent ones not.</summary>
        public static CurrentStateType GetCurrentStateType(this IPackage pack)
        {
            switch (pack?.CurrentState)
            {
                case PackageStateType.Present:
                case PackageStateType.Installed:
                    return CurrentStateType.Installed;
                case PackageStateType.Absent:
                case PackageStateType.NotInstalled:
                    return CurrentStateType.NotInstalled;
                // A null package lands here, as does any state not listed above.
                default:
                    return CurrentStateType.Undefined;
            }
        }

        public static bool IsMainPackage(this IPackage pack)
        {
            return pack?.Settings?.Mode.HasFlag(PackageModeFlags.Surface) ?? false;
        }

        public static bool IsRemovable(this IPackage package)
        {
            // NoProductMatch overrides the settings. A null package skips this check and, with no
            // readable NoRemove flag, counts as removable.
            if (package?.Flags.HasFlag(PackageFlags.NoProductMatch) ?? false)
            {
                return false;
            }
            return !(package?.Settings?.Mode.HasFlag(PackageModeFlags.NoRemove) ?? false);
        }

        public static void UpdateLanguage(this FrameworkElement e)
        {
            if (e == null)
            {
                return;
            }

            var language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.Name);
            // Reflection writes the current CultureInfo into a non-public field of XmlLanguage. If
            // that field is not found, ?. skips the write and only the language tag is applied.
            typeof(XmlLanguage)
                .GetField("_compatibleCulture", BindingFlags.NonPublic | BindingFlags.Instance)?
                .SetValue(language, CultureInfo.CurrentCulture);
            e.Language = language;
        }
    }
}
