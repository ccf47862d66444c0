/*
 * Windows Installer custom actions that each take the installer Session, read and write its
 * properties, and return Failure only from their null-session checks. Some actions only compute
 * properties: the install path, registry key paths, a copy of the install folder minus its last
 * character, and branding values read from Configuration.cfg beside the package. Others act on the
 * machine: they close PackageManagerSysTray.exe, stop a service, run an older uninstaller, copy
 * brand.cfg and create a Start menu shortcut. CreateShortcut records the shortcut's path in
 * installInfo.txt in the install folder. CleanUp reads that file back to remove the shortcut and
 * any folders left without files, and both actions take their inputs from CustomActionData.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Deployment.WindowsInstaller;

namespace PackageManagerCustomActions
{
    public partial class CustomActions
    {
        /// <summary>
        /// Property names that ReadOemConfig may set from Configuration.cfg; a key in the file that
        /// is not listed here is ignored. Matching is exact and case-sensitive.
        /// </summary>
        private static readonly string[] OemConfigKeys =
        {
            "COMPANYDIRNAME",
            "OEM_PUBLISHER",
            "APPLICATIONNAME_PM",
            "SHORTCUTNAME_PM",
            "SHORTCUTFOLDER_PM",
            "AUTOSTART_PM",
            "SHORTCUTDESCRIPTION_PM"
        };

        /// <summary>
        /// Sets NEW_INSTALL_PATH from the first non-empty of OLD_INSTALL_PATH and INSTALLFOLDER,
        /// and otherwise builds it from ProgramFilesFolder, COMPANYDIRNAME and
        /// APPLICATIONDIRNAME_PM. For example, with neither path set, C:\Program Files\ plus Co
        /// plus App gives C:\Program Files\Co\App.
        /// </summary>
        [CustomAction]
        public static ActionResult SetPackageManagerPath(Session session)
        {
            if (session == null)
            {
                return ActionResult.Failure;
            }
            session.Log("Begin SetPackageManagerPath");
            
            string installPath = session[@"OLD_INSTALL_PATH"];
            if (installPath == null || String.IsNullOrEmpty(installPath))
            {
                installPath = session["INSTALLFOLDER"];
                // Written even when empty; the fallback below then replaces it.
                session["NEW_INSTALL_PATH"] = installPath;
                if (String.IsNullOrEmpty(installPath))
                {
                    string programFolder = session["ProgramFilesFolder"];
                    programFolder = Path.Combine(programFolder, session["COMPANYDIRNAME"]);
                    programFolder = Path.Combine(programFolder, session["APPLICATIONDIRNAME_PM"]);
                    session["NEW_INSTALL_PATH"] = programFolder;
                }
            }
            else
            {
                session["NEW_INSTALL_PATH"] = installPath;
            }
            return ActionResult.Success;
        }
        
        /// <summary>
        /// Derives both registry key paths from COMPANYDIRNAME; for example, Co gives
        /// Software\Co\PackageManager and Software\Co\PackageManagerSysTray.
        /// </summary>
        [CustomAction]
        public static ActionResult SetProperties(Session session)
        {
            if (session == null)
            {
                return ActionResult.Failure;
            }
            
            session.Log("Begin SetProperties");
            
            session["REGISTRY_PATH"]          = String.Format(@"Software\{0}\PackageManager",session["COMPANYDIRNAME"]);
            session["REGISTRY_PATH_SYSTRAY"]  = String.Format(@"Software\{0}\PackageManagerSysTray",session["COMPANYDIRNAME"]);
        
            return ActionResult.Success;
        }
        
        [CustomAction]
        public static ActionResult RemoveBackslashInInstallpath(Session session)
        {
            if (session == null)
            {
                return ActionResult.Failure;
            }
            
            session.Log("Begin RemoveBackslashInInstallpath");
            
            string installfolder = session["INSTALLFOLDER"];
            if (!String.IsNullOrEmpty(installfolder))
            {
                // Drops the last character whatever it is, so this relies on INSTALLFOLDER ending
                // in a separator; for example, C:\Co\App\ becomes C:\Co\App. An empty value is
                // stored unchanged.
                installfolder = installfolder.Remove(installfolder.Length - 1);
            }
            session["INSTALLFOLDER_WITHOUT_BS"] = installfolder;
        
            return ActionResult.Success;
        }
        
        /// <summary>
        /// Shuts down a previous installation found at OLD_INSTALL_PATH. It asks that folder's tray
        /// program to close, stops a service through net.exe, then runs the folder's unwise.exe
        /// silently if the file exists.
        /// </summary>
        [CustomAction]
        public static ActionResult UninstallOldWiseVersion(Session session)
        {
            if (session == null)
            {
                return ActionResult.Failure;
            }
            session.Log("Begin UninstallOldWiseVersion");

            string oldVersionInstallDir = session["OLD_INSTALL_PATH"];
                
            ProcessStartInfo appInfo = new ProcessStartInfo();

            appInfo.FileName = oldVersionInstallDir + @"\PackageManagerSysTray.exe";
            appInfo.Arguments = "-close";
            appInfo.WindowStyle = ProcessWindowStyle.Hidden;

            // A failure to start PackageManagerSysTray.exe at this path is ignored. Neither this
            // start nor the net stop below is waited for.
            try
            {
                Process.Start(appInfo);
            }
            catch (Exception)
            {
            }

            // The same ProcessStartInfo is reused, so this run and the uninstaller run keep the
            // hidden window style set above.
            appInfo.FileName = @"C:\windows\system32\net.exe";
            appInfo.Arguments = "stop DrameTroManagerService";
            Process.Start(appInfo);

            // The old uninstaller is only looked for when OLD_INSTALL_PATH is set.
            if (!String.IsNullOrEmpty(oldVersionInstallDir))
            {
                appInfo.FileName = oldVersionInstallDir + @"\unwise.exe";

                if (File.Exists(appInfo.FileName))
                {
                    // Builds /S followed by the quoted install.log path of the old folder, for
                    // example /S "C:\Old\install.log".
                    appInfo.Arguments = "/S \"" + oldVersionInstallDir + @"\install.log""";
                    try
                    {
                        // Waits at most five seconds and then goes on whether or not the
                        // uninstaller has finished; a failure to start it is ignored.
                        Process.Start(appInfo).WaitForExit(5000);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            
            return ActionResult.Success;
        }
        
        /// <summary>
        /// Asks PackageManagerSysTray.exe in INSTALLFOLDER to close with -close and waits up to
        /// five seconds. Any exception, including a missing executable, is swallowed, so the action
        /// returns Success whenever the session is non-null.
        /// </summary>
        [CustomAction]
        public static ActionResult StopPackageManagerSysTray(Session session)
        {
            if (session == null)
            {
                return ActionResult.Failure;
            }
            session.Log("Begin StopPackageManagerSysTray");
            
            string installfolder = session["INSTALLFOLDER"];
            
            try
            {
                ProcessStartInfo appInfo = new ProcessStartInfo();

                appInfo.FileName = installfolder + @"\PackageManagerSysTray.exe";
                appInfo.Arguments = "-close";
                appInfo.WindowStyle = ProcessWindowStyle.Hidden;

                try
                {
                    Process.Start(appInfo).WaitForExit(5000);
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
            
            return ActionResult.Success;
        }
        
        /// <summary>
        /// Creates a Start menu shortcut to PackageManager.exe in the install folder. It then
        /// writes the shortcut's full path to installInfo.txt there, which CleanUp later reads.
        /// </summary>
        [CustomAction]
        public static ActionResult CreateShortcut(Session session)
        {
            if (session == null)
            {
                return ActionResult.Failure;
            }

            session.Log("Begin CreateShortcut");

            // CustomActionData must hold five comma-separated fields in this order: install
            // folder, description, shortcut name, shortcut folder name and common start folder. A
            // comma inside any value shifts every later field.
            string[] customActionData = session["CustomActionData"].Split(',');
            string installFolder = customActionData[0];
            string shortcutDescription = customActionData[1];
            string shortcutName = customActionData[2];
            string shortcutFolderName = customActionData[3];
            string commonStartFolder = customActionData[4];

            String shortcutFileName = shortcutName + ".lnk";
            string shortcutIconFile = installFolder + @"\PackageManager.exe";

            // Create the path of the shortcut
            IShellLink link = (IShellLink)new ShellLink();
            link.SetDescription(shortcutDescription);
            link.SetPath(shortcutIconFile);

            // The shortcut is saved through the link object's IPersistFile interface.
            System.Runtime.InteropServices.ComTypes.IPersistFile file = (System.Runtime.InteropServices.ComTypes.IPersistFile)link;

            string CommonStartMenu = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu);
            string subFolder = "Programs";
            // Only the WinXP result changes the location. Any other string, including the
            // not-found message, puts the shortcut under the Programs folder of the common Start
            // menu.
            string windowsClientVersion = GetWindowsClientVersion();
            if (windowsClientVersion.Equals("WinXP"))
            {
                CommonStartMenu = commonStartFolder;
                subFolder = string.Empty;
            }
            // Path.Combine with an empty first part returns the folder name alone. On XP the
            // shortcut therefore goes in commonStartFolder\<folder>, and elsewhere in <common
            // Start menu>\Programs\<folder>.
            subFolder = Path.Combine(subFolder, shortcutFolderName);
            CommonStartMenu = Path.Combine(CommonStartMenu, subFolder);
            if (!Directory.Exists(CommonStartMenu))
            {
                Directory.CreateDirectory(CommonStartMenu);
            }
            string filedir = Path.Combine(CommonStartMenu, shortcutFileName);
            // Passing false means the saved file does not become the link object's current file.
            file.Save(filedir, false);

            string path = Path.Combine(installFolder, "installInfo.txt");

            // installInfo.txt is written into installFolder, so the folder is created first if it
            // does not exist yet.
            if (!Directory.Exists(installFolder))
            {
                Directory.CreateDirectory(installFolder);
            }

            // The file holds only the .lnk path, for example <Start menu>\Programs\Tools\App.lnk,
            // and CleanUp reads it back whole.
            File.WriteAllText(path, filedir);

            return ActionResult.Success;
        }

        /// <summary>
        /// Maps the major, minor and build numbers of Environment.OSVersion to a label; the checks
        /// run in order and the first match wins. Combinations that are not listed, such as 10.0
        /// with a build other than 10240, fall through to the not-found message.
        /// </summary>
        static string GetWindowsClientVersion()
        {
            int majorVersion = Environment.OSVersion.Version.Major;
            int minorVersion = Environment.OSVersion.Version.Minor;
            int buildNumber = Environment.OSVersion.Version.Build;

            if ((majorVersion == 4) && (minorVersion == 0) && (buildNumber == 950))
            {
                return "Win95 Release 1";
            }
            else if ((majorVersion == 4) && (minorVersion == 0) && (buildNumber == 1111))
            {
                return "Win95 Release 2";
            }
            else if ((majorVersion == 4) && (minorVersion == 3) && ((buildNumber == 1212) || (buildNumber == 1213) || (buildNumber == 1214)))
            {
                return "Win95 Release 2.1";
            }
            else if ((majorVersion == 4) && (minorVersion == 10) && (buildNumber == 1998))
            {
                return "Win98";
            }
            else if ((majorVersion == 4) && (minorVersion == 10) && (buildNumber == 2222))
            {
                return "Win98 Second Edition";
            }
            else if ((majorVersion == 4) && (minorVersion == 90))
            {
                return "WinMe";
            }
            else if ((majorVersion == 5) && (minorVersion == 0))
            {
                return "Win2000";
            }
            else if ((majorVersion == 5) && (minorVersion == 1) && (buildNumber == 2600))
            {
                // XP requires build 2600 exactly: 5.1.2600 gives WinXP, while 5.2 with any build
                // falls through.
                return "WinXP";
            }
            else if ((majorVersion == 6) && (minorVersion == 0))
            {
                return "Vista";
            }
            else if ((majorVersion == 6) && (minorVersion == 1))
            {
                return "Win7";
            }
            else if ((majorVersion == 6) && (minorVersion == 2) && (buildNumber == 9200))
            {
                return "Win8 | Win8.1";
            }
            else if ((majorVersion == 6) && (minorVersion == 2) && (buildNumber == 9600))
            {
                return "Win8.1 Update 1";
            }
            else if ((majorVersion == 10) && (minorVersion == 0) && (buildNumber == 10240))
            {
                return "Win10";
            }
            else
            {
                return "Can not find os version.";
            }
        }

        /// <summary>
        /// Reads Configuration.cfg from the folder holding the package (OriginalDatabase). It
        /// copies the values of keys listed in OemConfigKeys into session properties of the same
        /// name, and a missing file leaves those properties untouched.
        /// </summary>
        [CustomAction]
        public static ActionResult ReadOemConfig(Session session)
        {
            if (session == null)
            {
                return ActionResult.Failure;
            }
            
            session.Log("Begin ReadOemConfig");
        
            string path = Path.GetDirectoryName(session["OriginalDatabase"]);
            if (!String.IsNullOrEmpty(path))
            {
                path = Path.Combine(path, "Configuration.cfg");
            }
        
            if (!String.IsNullOrEmpty(path) && File.Exists(path))
            {
                TextReader reader = new StreamReader(path);
                string line;
                do
                {
                    // ReadLine returns null at end of file; a null line skips both checks and ends
                    // the loop.
                    line = reader.ReadLine();
                    if (!String.IsNullOrEmpty(line))
                    {
                        line = line.Trim();
                    }

                    // Lines starting with ';' are comments
                    if (!String.IsNullOrEmpty(line) && line[0] != ';')
                    {
                        // Only parts[0] is used as the key, and the value is the rest of the line,
                        // trimmed. For example, "OEM_PUBLISHER   Some Name" gives the key
                        // OEM_PUBLISHER and the value "Some Name".
                        string[] parts = line.Split(' ');
                        // A key with nothing after it on its line is skipped. If a key appears
                        // twice, the later line wins.
                        if (parts.Length > 1)
                        {
                            foreach (string key in OemConfigKeys)
                            {
                                if (String.Compare(parts[0], key, StringComparison.InvariantCulture) == 0)
                                {
                                    session[key] = line.Substring(parts[0].Length).Trim();
                                }
                            }
                        }
                    }
                } while (line != null);
            }
        
            return ActionResult.Success;
        }
        
        /// <summary>
        /// Copies brand.cfg from SourceDir into INSTALLFOLDER, replacing the installed copy;
        /// nothing happens when SourceDir has no brand.cfg.
        /// </summary>
        [CustomAction]
        public static ActionResult CopyCustomFiles(Session session)
        {
            if (session == null)
            {
                return ActionResult.Failure;
            }
            session.Log("Begin CopyCustomFiles");
            string brandcfgfile = Path.Combine(session["SourceDir"], @"brand.cfg");

            // Try to copy brand.cfg from custom
            if (File.Exists(brandcfgfile))
            {
                string installfolder = session["INSTALLFOLDER"];
                File.Copy(brandcfgfile, Path.Combine(installfolder, @"brand.cfg"), true);   // Overwrite default one!
            }

            return ActionResult.Success;
        }
        
        /// <summary>
        /// Rollback cleanup whose CustomActionData holds the install folder. Unless Engineering.dll
        /// is still there, it deletes the shortcut named in installInfo.txt, that shortcut's folder
        /// when it holds no files, and installInfo.txt. It then deletes the install folder and its
        /// parent when they hold no files.
        /// </summary>
        [CustomAction]
        public static ActionResult CleanUp(Session session)
        {
            if (session == null)
            {
                return ActionResult.Failure;
            }
            
            // Clean Up If Rollback
            
            try
            {
                session.Log("CleanUp: Begin CleanUp");
                                
                string installFolder = session["CustomActionData"];
                session.Log("CleanUp: InstallFolder: " + installFolder);
                    
                string fileName = Path.Combine(installFolder, "Engineering.dll");

                // When Engineering.dll is present, every deletion below is skipped.
                if (!File.Exists(fileName))
                {
                    session.Log("CleanUp: File does not exist: " + fileName);

                    fileName = Path.Combine(installFolder, "installInfo.txt");

                    if (File.Exists(fileName))
                    {
                        session.Log("CleanUp: File exists: " + fileName);

                        // The whole file content is the shortcut path written by CreateShortcut.
                        string filePath = File.ReadAllText(fileName);

                        if (File.Exists(filePath))
                        {
                            session.Log("CleanUp: Trying to delete file: " + fileName);

                            File.Delete(filePath);
                        }

                        string directoryPath = Path.GetDirectoryName(filePath);

                        // GetFiles counts files only, so a folder that still holds subfolders
                        // passes this test. The non-recursive Delete then throws, and the catch
                        // below ends the cleanup.
                        if (directoryPath != null && Directory.GetFiles(directoryPath).Length == 0)
                        {
                            session.Log("CleanUp: Trying to delete directory " + directoryPath);

                            Directory.Delete(directoryPath);
                        }

                        session.Log("CleanUp: Trying to delete file: " + fileName);

                        File.Delete(fileName);
                    }


                    // Check if directory is empty
                    if (Directory.GetFiles(installFolder).Length == 0)
                    {
                        // Directory.Delete is non-recursive and throws when subfolders remain; the
                        // catch then stops the cleanup and reports Success.
                        session.Log("CleanUp: Trying to delete folder: " + installFolder);

                        Directory.Delete(installFolder);                            // delete installation folder
                        // The parent is worked out from the path string, so this still works after
                        // the folder itself has been deleted.
                        DirectoryInfo dirInfo = new DirectoryInfo(installFolder);
                        DirectoryInfo dirParentInfo = dirInfo.Parent;

                        if (dirParentInfo != null && Directory.GetFiles(dirParentInfo.FullName).Length == 0)
                        {
                            session.Log("CleanUp: Trying to delete directory: " + dirParentInfo.FullName);
                            
                            dirParentInfo.Delete();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a missing install folder or a non-empty folder, is logged,
                // the remaining deletions are skipped and the action still reports Success.
                session.Log("CleanUp: Exception while running CleanUp!");
                session.Log("CleanUp: " + e.Message);

                // Don't return an error code because rollback would fail
                return ActionResult.Success;
            }

            return ActionResult.Success;
        }
        
        /// <summary>
        /// Shows a modal message box and returns Success once it is dismissed.
        /// </summary>
        [CustomAction]
        public static ActionResult Test(Session session)
        {
            if (session == null)
            {
                return ActionResult.Failure;
            }
            
            session.Log("Begin Test");
        
            System.Windows.Forms.MessageBox.Show("Test", "Test");
            
            return ActionResult.Success;
        }
        
        /// <summary>
        /// COM interop declaration used by CreateShortcut, which calls only SetDescription and
        /// SetPath. Methods are bound by their position in the COM vtable, so their order must not
        /// change and none may be removed.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214F9-0000-0000-C000-000000000046")]
        internal interface IShellLink
        {
            void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cchMaxPath, out IntPtr pfd, int fFlags);
            void GetIDList(out IntPtr ppidl);
            void SetIDList(IntPtr pidl);
            void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, int cchMaxName);
            void SetDescription([MarshalAs(UnmanagedType.LPWStr)]string pszName);
            void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir, int cchMaxPath);
            void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)]string pszDir);
            void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs, int cchMaxPath);
            void SetArguments([MarshalAs(UnmanagedType.LPWStr)]string pszArgs);
            void GetHotkey(out Int16 pwHotkey);
            void SetHotkey(Int16 wHotkey);
            void GetShowCmd(out int piShowCmd);
            void SetShowCmd(int iShowCmd);
            void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath, int cchIconPath, out int piIcon);
            void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)]string pszIconPath, int iIcon);
            void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)]string pszPathRel, int dwReserved);
            void Resolve(IntPtr hwnd, int fFlags);
            void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
        }
    }
}
