/*
 * Decides whether a URL may be loaded and picks the folder for browser option data. IsKosherUrl
 * tries its allow rules in order and returns on the first match: empty URL, an OEM unrestricted
 * flag, inline HTML when local browsing is allowed, fixed hosts, OEM or stored news and home
 * hosts, the online help address, then fixed-drive files. Any exception denies the URL.
 * GetBrowserOptionsFolder builds a path from the engine's user option location, else a temporary
 * folder.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using System.Configuration;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.WebBrowserIntegration
{
    static class WebBrowserHelper
    {
        static void ForceSystemNumericsVectors()
        {
        }

        /// <summary>
        /// Its default string form is the leaf folder name in both the option path and the
        /// temporary fallback, so changing it moves where browser data is kept.
        /// </summary>
        private static readonly Guid OPTION_FOLDER = new Guid("{0CEF0CEF-ED6E-ED6E-ED6E-123456789ABC}");
        internal static bool LocalFileBrowsingAllowed = CodeAccessSecurity.CheckKeyFlagForType(new Guid("{40F797E6-7C26-4C30-B0B4-3AD538FBEDD8}"), "LocalFileBrowsing");

        internal static bool IsKosherUrl(string stUrl)
        {
            if (string.IsNullOrEmpty(stUrl))
                return true;

            try
            {
                IOEMCustomization oem = APEnvironment.Engine.OEMCustomization;
                if (oem != null && oem.HasValue("Security", "UnrestrictedWebBrowsing") && oem.GetBoolValue("Security", "UnrestrictedWebBrowsing"))
                {
                    return true;
                }

                // Checked before the Uri parse with a case-sensitive prefix match, so inline pages
                // pass only when local file browsing is allowed.
                if (LocalFileBrowsingAllowed && stUrl.StartsWith("data:text/html"))
                    return true;

                // Relative or malformed text throws here; for example, "example.org/page" has no
                // scheme, so the catch returns false.
                Uri uriPage = new Uri(stUrl);
                if (uriPage.Host.EndsWith(".vendor-site.example") || uriPage.Host.EndsWith(".vendor-site-cn.example") || uriPage.Host.EndsWith(".vendor-help.example") || uriPage.Host == "localhost" || IsOemCustomizedHost(uriPage) || IsOptionValueHost(uriPage) || IsValidOnlineHelpUri(uriPage))
                    return true;

                // Only files on fixed drives pass; removable and network drive types fall through
                // to false, and a DriveInfo exception is caught as a denial.
                if (LocalFileBrowsingAllowed && uriPage.IsFile && new DriveInfo(uriPage.LocalPath).DriveType == DriveType.Fixed)
                    return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception occurred in IsKosherUrl: " + ex.Message + ".");
                return false;
            }
            return false;
        }
        static bool IsOemCustomizedHost(Uri uriPage)
        {
            // A null engine gives null here, but an engine that lacks IEngine3 makes the cast
            // throw outside the try; that exception reaches the caller's catch and denies the URL.
            var oem = ((IEngine3)APEnvironment.Engine)?.OEMCustomization;
            if (oem == null || uriPage == null)
                return false;

            try
            {
                if (oem.HasValue("FileCommands", "Homepage"))
                {
                    string stUrl = oem.GetStringValue("FileCommands", "Homepage");
                    if(stUrl != null && !string.IsNullOrEmpty(stUrl) && new Uri(stUrl).Host == uriPage.Host)
                        return true;
                }
                if (oem.HasValue("FileCommands", "NewsPage"))
                {
                    string stUrl = oem.GetStringValue("FileCommands", "NewsPage");
                    if (stUrl != null && !string.IsNullOrEmpty(stUrl) && new Uri(stUrl).Host == uriPage.Host)
                        return true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occured in IsOemCustomizedHost: '" + e.Message + "'");
            }
            return false;
        }
        static bool IsOptionValueHost(Uri uriPage)
        {
            if (uriPage == null)
                return false;

            try
            {
                var optionKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.AbstractInstance).CreateSubKey("{A45C4DEC-304A-491c-BB07-0413896AA152}");
                if (optionKey.HasValue("NewsPage", typeof(string)))
                {
                    string stUrl = optionKey["NewsPage"] as string;
                    // An empty stored value makes the Uri constructor throw, and the catch turns
                    // that into false.
                    if (stUrl != null && new Uri(stUrl).Host == uriPage.Host)
                        return true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occured in IsOptionValueHost: '" + e.Message + "'");
            }
            return false;
        }
        /// <summary>
        /// Unlike the host checks, this needs the page's normalized AbsoluteUri to equal the
        /// configured string exactly, so a deeper path on the help server does not match.
        /// </summary>
        static bool IsValidOnlineHelpUri(Uri uriPage)
        {
            // get values directly as we put them in app.config and no other source 
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["WebHelpServerUrl"]) && ConfigurationManager.AppSettings["WebHelpServerUrl"] == uriPage.AbsoluteUri)
                return true;

            if (!string.IsNullOrEmpty("https://content.vendor-help.example/") && "https://content.vendor-help.example/" == uriPage.AbsoluteUri)
                return true;

            return false;
        }

        internal static string GetBrowserOptionsFolder(bool bWithProxy)
        {
            try
            {
                string stOptionsFolder = OPTION_FOLDER.ToString();
                IOptionFileHandler optionFileHandler = APEnvironment.Engine as IOptionFileHandler;
                if(optionFileHandler != null)
                { 
                    //Move browser options to AppData folder, aswell as other options
                    string stRootFolderOptions = optionFileHandler.GetNativeOptionFilePath(OptionFileLocation.User);

                    //Make OEM versions work with default elrevia.exe as well as the options will be stored wrong
                    string opt = "";
                    string newRootPath;
                    string currentRootFolder = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.RootFolder;
                    // For installs under a program folder, the options go beside the user option
                    // path in a folder suffixed from its name. Otherwise they go inside that path
                    // with no suffix, for example optionsPath\WebViewOptions\<guid>.
                    if (currentRootFolder.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), StringComparison.InvariantCultureIgnoreCase) ||
                        currentRootFolder.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), StringComparison.InvariantCultureIgnoreCase) ||
                        currentRootFolder.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.Programs), StringComparison.InvariantCultureIgnoreCase))
                    {
                        opt = Path.GetFileName(stRootFolderOptions);

                        // Example: a name "Elrevia-OEM" gives "-OEM", so the folder becomes
                        // "WebViewOptions-OEM" beside the options path. With no hyphen, IndexOf
                        // returns -1 and the whole name is kept after a leading hyphen.
                        opt = opt.Substring(opt.IndexOf("-") + 1);
                        opt = "-" + opt;
                        newRootPath = Path.GetDirectoryName(stRootFolderOptions).ToString();
                    }
                    else
                    {
                        newRootPath = stRootFolderOptions;
                    }

                    string browserFolder = Path.Combine(newRootPath, "WebViewOptions" + opt, stOptionsFolder);
                    return Path.Combine(browserFolder, bWithProxy ? "_px" : string.Empty);
                }
            }
            catch(Exception e)
            {
                Console.WriteLine("Exception occured in GetBrowserOptionsFolder: '" + e.Message + "'");
            }

            //Fallback on e.g. Choco version
            var tempFolder = APEnvironment.Engine.TemporaryFileService.GetTempFolder(OPTION_FOLDER.ToString());
            return tempFolder;
           
        }
    }
}
