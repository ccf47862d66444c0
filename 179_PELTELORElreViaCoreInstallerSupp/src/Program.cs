/*
 * Writes plugin information files, or interface checksums, for a single file or for every
 * *.plugin.dll under a directory. Main first answers two one-argument queries that print the name
 * of the AppDomainManager assembly or type. Otherwise it parses four positional arguments and up
 * to four options. All real work is handed to an InstallerAppDomainManager that
 * CreateAppDomainManager gets from a newly created AppDomain rooted at the common folder. Any
 * exception thrown during that work is written as one line to the absolute output file, and the
 * process exits with code 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Policy;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreInstallerSupport
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // The name is written without a trailing newline, so standard output holds exactly the
            // assembly name and nothing else.
            if (args.Length == 1 && args[0] == "-getAppDomainManagerAssembly")
            {
                Console.Out.Write(typeof(InstallerAppDomainManager).Assembly.FullName);
                return;
            }
            if (args.Length == 1 && args[0] == "-getAppDomainManagerType")
            {
                Console.Out.Write(typeof(InstallerAppDomainManager).FullName);
                return;
            }

            // Allows the four positional arguments plus at most four options. Counts of 1, 2, 3 or
            // 9 and more end here with exit code 1.
            if (args.Length < 4 || args.Length > 8)
            {
                Console.Error.WriteLine("Wrong number of arguments.");
                Environment.Exit(1);
                return;
            }

            string root = args[0];      // Directory or file whose information in the DLL must be updated.
            string commonFolder = args[1]; // Common folder of the build target.
            string relativeOutputFile = args[2]; // File with plugmgr2 information, relative to cmake source folder.
            string absoluteOutputFile = args[3]; // Absolute path to the same file.
            string[] gacAssemblyPathArray = null;
            bool disableReferenceChecks = false;
            bool getInterfaceChecksums = false;
            bool omitTypeInformation = false;
            bool perFile = false;
            bool sortResults = false;
            string deferredCommonFolder = null;

            // A second --gacAssemblyPath, --disableReferenceChecks, --omitTypeInformation or
            // --deferedCommonFolder falls through to the "Invalid option" branch. Repeating the
            // other three flags is accepted silently.
            for (int i = 4; i < args.Length; ++i)
            {
                if (gacAssemblyPathArray == null && args[i].StartsWith("--gacAssemblyPath="))
                {
                    // 18 is the length of "--gacAssemblyPath=". For example,
                    // "--gacAssemblyPath=A;B" yields ["A", "B"].
                    gacAssemblyPathArray = args[i].Substring(18).Split(';');
                }
                else if (disableReferenceChecks == false && args[i].Equals("--disableReferenceChecks"))
                {
                    disableReferenceChecks = true;
                }
                else if (args[i].Equals("--getInterfaceChecksums"))
                {
                    getInterfaceChecksums = true;
                }
                else if (args[i].Equals("--sortResults"))
                {
                    sortResults = true;
                }
                else if (omitTypeInformation == false && args[i].Equals("--omitTypeInformation"))
                {
                    omitTypeInformation = true;
                }
                else if (deferredCommonFolder == null && args[i].StartsWith("--deferedCommonFolder="))
                {
                    // 22 is the length of "--deferedCommonFolder=", so only the folder text after
                    // the '=' is kept.
                    deferredCommonFolder = args[i].Substring(22);
                }
                else if (args[i].Equals("--embedded"))
                {
                    perFile = true;
                }
                else
                {
                    // An unknown option only prints a message. Parsing continues and the run goes
                    // ahead.
                    Console.Error.WriteLine("Invalid option '{0}'", args[i]);
                }
            }

            // Search for LAC in the LacBinaries folder next to the target's common folder
            List<string> assemblyPathList = new List<string>() { Path.Combine(new DirectoryInfo(commonFolder).Parent.FullName, "LacBinaries") };
            // Additionally, use any assemblyPath given on the command line
            if (gacAssemblyPathArray != null)
            {
                // The LacBinaries folder stays first in the search order, ahead of any paths from
                // the command line. For example, commonFolder "C:\b\Common" gives
                // "C:\b\LacBinaries".
                assemblyPathList.AddRange(gacAssemblyPathArray);
            }

            // We need an InstallerAppDomainManager in the app domain of this process, to enable sorting and
            // resolving of LAC assemblies.
            InstallerAppDomainManager appDomainManager = CreateAppDomainManager(commonFolder, sortResults);

            try
            {
                if (getInterfaceChecksums)
                {
                    // Checksum mode takes precedence over every other mode, and it ignores the
                    // reference-check, type-information and embedded options.
                    if (!appDomainManager.DumpInterfaceChecksums(root, commonFolder, relativeOutputFile, absoluteOutputFile, assemblyPathList.ToArray()))
                    {
                        Environment.Exit(1);
                        return;
                    }
                }
                else if (Directory.Exists(root))
                {
                    // The deferred folder is used only by the bundle branch. In per-file mode,
                    // each plugin's own directory is passed instead.
                    string actualCommonFolder = deferredCommonFolder == null ? commonFolder : deferredCommonFolder;
                    // The search includes subdirectories, so plugins at any depth under root are
                    // processed.
                    string[] plugins = Directory.GetFiles(root, "*.plugin.dll", SearchOption.AllDirectories);
                    if (perFile)
                    {
                        // Ensure the root has no trailing slashes
                        root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                        foreach (string plugin in plugins)
                        {
                            // For each plugin, this must be a clean AppDomain since we must not keep any references
                            // loaded since these references will get locks on the files and we can get really
                            // troubles when copying plugins to the PLCHandlerPlugins folder.
                            if (appDomainManager == null)
                            {
                                // The first plugin uses the manager created before the try block.
                                // Every later plugin gets a new manager because the loop sets the
                                // variable to null after each pass.
                                appDomainManager = CreateAppDomainManager(commonFolder, sortResults);
                            }
                            appDomainManager.SetCodebaseRoot(root);

                            // The extension is replaced, not appended. For example,
                            // "C:\p\Foo.plugin.dll" with "info.xml" becomes
                            // "C:\p\Foo.plugin.info.xml".
                            string info = Path.ChangeExtension(plugin, relativeOutputFile.Trim());

                            string dir = Path.GetDirectoryName(plugin);
                            // A value containing a directory part, such as "sub\info.xml", moves
                            // the result out of the plugin's directory. Such a value, or a blank
                            // one, is rejected with an exception. The catch block then writes that
                            // exception's message to the output file.
                            if (string.IsNullOrWhiteSpace(relativeOutputFile) || Path.GetDirectoryName(info) != dir)
                            {
                                throw new InvalidOperationException("outputFile must be a valid file extension such as 'info.xml'. The provided value is invalid: '" + relativeOutputFile + "'");
                            }

                            // Generate the information file next to the plugin:
                            Console.Out.WriteLine("Generating " + info + "...");
                            // Environment.Exit ends the process at once, so a failure on one
                            // plugin leaves the remaining plugins unprocessed.
                            if (!appDomainManager.DumpPlugInInfo(plugin, dir, info, absoluteOutputFile, assemblyPathList.ToArray(), disableReferenceChecks, !omitTypeInformation))
                            {
                                // Something went wrong:
                                Environment.Exit(1);
                            }

                            // We must reset the appDomainManager to get a genuinely clean AppDomain.
                            appDomainManager = null;
                        }
                    }
                    else
                    {
                        // All plugins are passed in one call and share the single manager created
                        // earlier.
                        appDomainManager.DumpPlugInInfoBundle(
                                plugins,
                                actualCommonFolder,
                                relativeOutputFile,
                                absoluteOutputFile,
                                assemblyPathList.ToArray(),
                                disableReferenceChecks,
                                !omitTypeInformation);
                    }
                }
                else if (!appDomainManager.DumpPlugInInfo(root, commonFolder, relativeOutputFile, absoluteOutputFile, assemblyPathList.ToArray(), disableReferenceChecks, !omitTypeInformation))
                {
                    // Something went wrong:
                    Environment.Exit(1);
                    return;
                }
            }
            catch (Exception ex)
            {
                // write one line of error information to the output file
                if (File.Exists(absoluteOutputFile))
                {
                    // A StreamWriter opened on a path creates the file or truncates it. Any
                    // partial output is therefore replaced by the single message line.
                    using (StreamWriter failFile = new StreamWriter(absoluteOutputFile))
                    {
                        failFile.WriteLine(ex.Message);
                    }
                }
                else
                {
                    using (StreamWriter failFile = new StreamWriter(absoluteOutputFile))
                    {
                        failFile.WriteLine(ex.Message);
                    }

                }

                // The exit code is 1 whether or not the error text could be placed in the output
                // file.
                Environment.Exit(1);
            }
        }

        private static InstallerAppDomainManager CreateAppDomainManager(string commonFolder, bool sortResults)
        {
            // The manager runs inside a separate AppDomain whose base directory is the common
            // folder, so assemblies are probed from there.
            AppDomainSetup appDomainSetup = new AppDomainSetup();
            appDomainSetup.ApplicationBase = commonFolder;
            // This file name is a relative path, so it resolves against ApplicationBase, which is
            // the common folder.
            appDomainSetup.ConfigurationFile = "CoreInstallerSupport.exe.config";
            appDomainSetup.AppDomainManagerAssembly = typeof(InstallerAppDomainManager).Assembly.FullName;
            appDomainSetup.AppDomainManagerType = typeof(InstallerAppDomainManager).FullName;

            // Setting AppDomainManagerAssembly and AppDomainManagerType makes the runtime
            // instantiate InstallerAppDomainManager inside the new domain. DomainManager then
            // hands that instance back to this domain.
            InstallerAppDomainManager ret = AppDomain.CreateDomain("Installer AppDomain", (Evidence)null, appDomainSetup).DomainManager as InstallerAppDomainManager;
            // Debug.Assert has no effect in release builds. A null there would surface as a
            // NullReferenceException on the SetSorting call.
            System.Diagnostics.Debug.Assert(ret != null);
            ret.SetSorting(sortResults);
            return ret;
        }
    }
}
