/*
 * Scans menu option files in a shared Settings folder and in each user's application data folder,
 * and removes "Single" elements named CommandIconConfiguration from their root element. Main first
 * checks for administrator rights, then walks the lazily produced list from EnumerateMenuOptFiles,
 * loading each file through AuthFile and rewriting it only when something was removed.
 * EnumerateUsers infers other user profiles from the current user's application data path, and
 * GetApplicationDataFolder maps each inferred name back into that path. An error on one file is
 * counted and reported, and the loop moves on to the next file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Xml;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RepairMenuConfig
{
    class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine(((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false)).Title);
            Console.WriteLine(((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute), false)).Copyright);
            Console.WriteLine();

            // This check gates the whole run: it returns 1 before any file is read.
            if (!IsAdministrator())
            {
                Console.WriteLine("Error:");
                Console.WriteLine("You must run this tool with administrative privileges.");
                return 1;
            }

            int totalFiles = 0;
            int repairCounter = 0;
            int errorCounter = 0;

            foreach (string fileName in EnumerateMenuOptFiles())
            {
                ++totalFiles;
                Console.WriteLine();
                Console.WriteLine("Checking {0}...", fileName);
                try
                {
                    var document = new XmlDocument();
                    using (var stream = AuthFile.OpenRead(fileName))
                    {
                        document.Load(stream);
                    }
                    // Only direct children of the root element are matched, so nested elements
                    // with the same name stay in place.
                    IEnumerable<XmlElement> obsoleteElements =
                        from el in document.DocumentElement.OfType<XmlElement>()
                        where el.Name == "Single"
                        where el.GetAttribute("Name") == "CommandIconConfiguration"
                        select el;
                    // A file without matches is never rewritten, so its bytes stay untouched.
                    if (obsoleteElements.Any())
                    {
                        // The query is lazy, so ToList takes a snapshot of the matches before
                        // removal changes the child list being enumerated.
                        foreach (var el in obsoleteElements.ToList())
                            el.ParentNode.RemoveChild(el);
                        using (var stream = AuthFile.OpenWrite(fileName))
                        {
                            // OpenWrite keeps the old bytes: the shorter document must not leave
                            // their tail behind.
                            stream.SetLength(0);
                            document.Save(stream);
                        }
                        ++repairCounter;
                        Console.WriteLine("Repaired successfully.");
                    }
                    else
                    {
                        Console.WriteLine("OK, no reparation required.");
                    }
                }
                catch (Exception ex)
                {
                    ++errorCounter;
                    Console.WriteLine("Error:");
                    Console.WriteLine(ex.Message);
                }
            }

            Console.WriteLine();
            Console.WriteLine("Analyzed {0} file(s)", totalFiles);
            Console.WriteLine("Repaired {0} file(s)", repairCounter);
            Console.WriteLine("{0} error(s)", errorCounter);
            // The result is 0 even when some files produced errors; only the error count shows
            // failures.
            return 0;
        }

        private static bool IsAdministrator()
        {
            try
            {
                // A null identity, or any exception, counts as not being an administrator.
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = identity == null ? null : new WindowsPrincipal(identity);
                return principal != null && principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch
            {
                return false; // don't fail on a broken OS installation
            }
        }

        private static IEnumerable<string> EnumerateMenuOptFiles()
        {
            // one "*.opt.menu" config file for all users in this folder
            string stSettingsFolder = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)), "Settings");
            // The folder sits two levels above the executable, so for C:\App\bin\tool.exe it is
            // C:\App\Settings.
            if (Directory.Exists(stSettingsFolder))
            {
                foreach (string fileName in Directory.GetFiles(stSettingsFolder, "*.opt.menu"))
                    yield return fileName;
            }

            // one "*.opt.menu" config file _for each user_
            var applicationDataFolders =
                from user in EnumerateUsers()
                select Path.Combine(GetApplicationDataFolder(user), "ELREVIA");
            // Missing folders are filtered out, so GetFiles runs only on folders that exist.
            var existingApplicationDataFolders =
                from folder in applicationDataFolders
                where Directory.Exists(folder)
                select folder;
            var menuOptFiles =
                from folder in existingApplicationDataFolders
                from fileName in Directory.GetFiles(folder, "*.opt.menu")
                select fileName;
            foreach (string fileName in menuOptFiles)
                yield return fileName;
        }

        private static IEnumerable<string> EnumerateUsers()
        {
            // Both values are uppercased so the search below does not depend on casing.
            string stCurrentApplicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).ToUpperInvariant();
            string stCurrentUser = Environment.UserName.ToUpperInvariant();

            // For C:\USERS\USER1\APPDATA\ROAMING and USER1, i is 9, the head is C:\USERS\ and the
            // tail is APPDATA\ROAMING; only the first occurrence of the name is used.
            int i = stCurrentApplicationDataFolder.IndexOf(stCurrentUser);
            // If the user name is not part of the path, no other profiles can be inferred, so only
            // the current user is returned.
            if (i < 0)
            {
                yield return stCurrentUser;
                yield break;
            }

            string stHead = stCurrentApplicationDataFolder.Substring(0, i);
            string stTail = stCurrentApplicationDataFolder.Substring(i + stCurrentUser.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            // The head must be an existing directory before its subfolders can be listed as
            // profiles.
            if (!Directory.Exists(stHead))
            {
                yield return stCurrentUser;
                yield break;
            }

            // consider redirected ApplicationData path
            try
            {
                // A tail such as .X\APPDATA loses its first segment and becomes APPDATA; without a
                // backslash, k is -1 and Substring(0) leaves the tail unchanged.
                if (stTail.StartsWith("."))
                {
                    int k = stTail.IndexOf('\\');
                    stTail = stTail.Substring(k + 1);
                }
            }
            catch
            {
            }

            // Each subfolder of the head that contains the tail is yielded as a user name, which
            // can include the current user.
            foreach (string stPath in Directory.GetDirectories(stHead))
            {
                string stUser = Path.GetFileName(stPath);
                if (Directory.Exists(Path.Combine(stPath, stTail)))
                    yield return stUser;
            }
        }

        private static string GetApplicationDataFolder(string stUser)
        {
            string stApplicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // This comparison is case-sensitive, so a name from EnumerateUsers with different
            // casing takes the replacement path below.
            if (stUser == null || stUser == Environment.UserName)
                return stApplicationDataFolder;
            // The result is uppercased: C:\Users\USER1\AppData\Roaming becomes
            // C:\USERS\USER2\APPDATA\ROAMING for USER2.
            return stApplicationDataFolder.ToUpperInvariant().Replace(("\\" + Environment.UserName + "\\").ToUpperInvariant(), ("\\" + stUser + "\\").ToUpperInvariant());
        }
    }
}
