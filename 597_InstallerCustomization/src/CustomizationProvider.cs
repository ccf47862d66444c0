/*
 * Supplies the installer's fixed branding and service settings as section/name lookups. GetValue
 * answers each known pair with a string, a boolean or, for help links, a delegate that resolves a
 * localized help file path. HasValue returns true for exactly the pairs GetValue answers, so
 * callers can test before reading.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using System.Threading;
using System.Windows;
using PELTELOR.ELREVIA.Installer.Services;


namespace InstallerCustomization;

using PELTELOR.ELREVIA.Installer.Customization;

internal class CustomizationProvider : ICustomizationProvider
{
    public object GetValue(string section, string name)
    {
        if (section == "App" && name == "AppName") return "PLC Designer Installer";
        else if (section == "App" && name == "SingleInstanceMutex") return "PLC Designer";
        else if (section == "App" && name == "CopyrightText") return "PLC Designer Installer" + " - Version " + Assembly.GetExecutingAssembly().GetName().Version + " - 2026";
        else if (section == "Services" && name == "DisableSelfUpdate") return false;
        else if (section == "Services" && name == "EnableDefaultInstallations") return false;
        else if (section == "App" && name == "Publisher") return "Lanrovel";
        else if (section == "App" && name == "SelfUpdateChannel") return "Releases";
        else if (section == "App" && name == "HelpUrls")
            return new Func<string, string>(GetHelpUri);

        return null;
    }

    private string GetHelpUri(string template)
    {
        // The path is built under the common application data folder with a {0} placeholder for
        // the language folder, so one pattern serves both the culture lookup and the English
        // fallback below.
        var helpPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lanrovel", "Help",
                "{0}", "plcd_installer.chm");

        // For example, a German UI culture gives "de", which resolves to
        // ...\Lanrovel\Help\de\plcd_installer.chm.
        var cultureName = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLowerInvariant();
        var result = string.Format(helpPath, cultureName);
        if (File.Exists(result)) return result;

        // When no file exists for the UI language, the English help folder is tried next.
        result = string.Format(helpPath, "en");
        if (File.Exists(result)) return result;

        // With neither file present, the user is told through a modal box, and an empty string is
        // returned instead of a path.
        MessageBox.Show(
            "The Lanrovel help is missing on your system. Please use the EASY Package Manager to get the latest help files.",
            "Help not available", MessageBoxButton.OK, MessageBoxImage.Information);
        return string.Empty;
    }

    /// <summary>
    /// The add-on channel pair is listed explicitly, but it returns false just as any unknown pair
    /// would.
    /// </summary>
    public bool HasValue(string section, string name)
    {
        if (section == "App" && name == "AppName") return true;
        if (section == "App" && name == "CopyrightText") return true;
        if (section == "Services" && name == "DisableSelfUpdate") return true;
        if (section == "Services" && name == "EnableDefaultInstallations") return true;
        if (section == "Services" && name == "DisableDefaultAddOnChannel") return false;
        if (section == "App" && name == "SingleInstanceMutex") return true;
        if (section == "App" && name == "Publisher") return true;
        if (section == "App" && name == "SelfUpdateChannel") return true;
        if (section == "App" && name == "HelpUrls") return true;

        return false;
    }
}
