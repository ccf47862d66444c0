/*
 * Command-line tool that installs strong-named assemblies into a GAC-like folder tree under a
 * target directory, copies an assembly's referenced assemblies next to it, and refreshes
 * assemblies already in the Global Assembly Cache. RunLACUtil parses the arguments into one
 * command, checks the target directory, then runs that command's branch. InstallLAC builds the
 * destination with GetLacPath, copies satellite resources and calls UpdateGAC.
 * CollectReferencedAssemblies walks references recursively, using a search function chosen by the
 * caller: a local folder for install, search paths for copyrefs. When UpdateGAC needs rights the
 * process lacks, the tool restarts itself elevated with the same arguments and returns that run's
 * exit code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.EnterpriseServices.Internal;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.LACUtil.Properties;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.InstallerSupport;

namespace PELTELOR.ElreVia.LACUtil
{
    internal class Program
    {
        /// <summary>
        /// Main
        /// </summary>
        /// <param name="args">Parameters</param>
        /// <returns>0 - OK, 1 - Error combination (i.e. arguments order), 2 - Error parameters, 3 - Another error</returns>
        private static int Main(string[] args)
        {
            // configure shadow copy to get around Locks on files with System.Reflection in use:
            AppDomain.CurrentDomain.SetShadowCopyFiles();
            // The value returned here becomes the process exit code, so it can also be the exit
            // code of an elevated copy started by ExecuteSelfCallFor.
            return RunLACUtil(args);
        }

        /// <summary>
        /// Parses all arguments in one pass, checks the target, then runs one command branch.
        /// Returns 1 for an unrecognized argument, a second command, a missing target or an
        /// updategac failure; 2 for copyrefs argument problems; 3 when install or installfolder
        /// recorded an exception; otherwise 0, including for null arguments.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be improved by FENVAVEL-97603.")]
        private static int RunLACUtil(string[] args)
        {
            Console.WriteLine(((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false)).Title);
            Console.WriteLine(((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute), false)).Copyright);
            Console.WriteLine();

            if (args != null)
            {
                // Help is shown only for no arguments or a single help flag. A help flag mixed
                // with other arguments reaches the unrecognized-option branch and returns 1.
                if (args.Length == 0 || (args.Length == 1 && (args[0] == "-h" || args[0] == "/?" || args[0] == "--help")))
                {
                    Console.WriteLine("Usage:");
                    Console.WriteLine(@"   lacutil install <path> [--target=<path>]");
                    Console.WriteLine(@"   lacutil installfolder <path> [--target=<path>]");
                    Console.WriteLine(@"   lacutil copyrefs <path> <--gacsearchpath=<path{;path}>> [-v | --verbose]");
                    Console.WriteLine(@"   lacutil updategac <path>");
                    Console.WriteLine();
                    Console.WriteLine(@" <commands>");
                    Console.WriteLine(@"   install       Install specified assembly to local assembly cache.");
                    Console.WriteLine(@"   installfolder Install recursively all assemblies in a given directory.");
                    Console.WriteLine(@"   copyrefs      Copy all referenced assemblies to be along with given assemlby.");
                    Console.WriteLine(@"   updategac     Updates assemblies in GAC if present.");
                    Console.WriteLine();
                    Console.WriteLine(@" [options]");
                    Console.WriteLine(@"   --target        Specify the target directory for local assembly cache.");
                    Console.WriteLine(@"                   If not specified, the %ELREVIA_OUTPUTDIR% assumed.");
                    Console.WriteLine(@"   --gacsearchpath Lookup path with local assembly cache from where");
                    Console.WriteLine(@"                   assemblies should be copied.");
                    Console.WriteLine(@"   -v, --verbose   Dump detailed inforamtion about copied assemblies.");
                    return 0;
                }
            }

            if (args != null && args.Length > 0)
            {
                string stAssembly = string.Empty;
                string stTarget = string.Empty;
                string stSearchPath = string.Empty;
                // bStarted notes that a command was already seen. Any later command sets bError,
                // so "/i:a.dll /f:dir" fails with 1 after parsing.
                bool bStarted = false;
                // Stays true for install and installfolder, which need a target directory. /g:,
                // updateGAC and copyrefs clear it.
                bool bTarget = true;
                bool bTargetSet = false;
                // Only the copyrefs branch reads this flag.
                bool bGacSearchPath = false;
                bool bError = false;
                bool verbose = false;
                // Unknown means no command path was captured. No dispatch branch handles it, so
                // the run ends with 0 unless the target check fails first.
                Action action = Action.Unknown;
                bool parsingInstall = false;       // parsing after /i: /install
                bool parsingInstallFolder = false; // parsing after /f: /installfolder
                bool parsingCopyRefs = false;      // parsing after /r: /copyrefs
            
                // Branch order matters. The path-after-keyword branches come before the /t:,
                // --target=, --gacsearchpath= and verbose checks, so an argument right after a
                // keyword is taken as its path. For example, "install --target=C:\out" sets
                // stAssembly to "--target=C:\out".
                foreach (string st in args)
                {
                    if (st.StartsWith("/i:"))
                    {
                        // Prefix form: the path is carried in the same argument after the
                        // three-character prefix.
                        stAssembly = st.Substring(3);
                        action = Action.InstallFile;

                        if (bStarted)
                            bError = true;

                        bStarted = true;
                    }
                    else if (st.Equals("install"))
                    {
                        // Keyword form: the action is set only when the next argument arrives, so
                        // a trailing "install" leaves the action Unknown.
                        parsingInstall = true;
                        continue; // read next arg
                    }
                    else if (parsingInstall)
                    {
                        stAssembly = st;
                        action = Action.InstallFile;

                        if (bStarted)
                            bError = true;

                        bStarted = true;
                    }
                    else if (st.StartsWith("/f:"))
                    {
                        stAssembly = st.Substring(3);
                        action = Action.InstallFolder;

                        if (bStarted)
                            bError = true;

                        bStarted = true;
                    }
                    else if (st.Equals("installfolder"))
                    {
                        // Unlike install, the action is set on the keyword itself, before the path
                        // is read.
                        action = Action.InstallFolder;
                        parsingInstallFolder = true;
                        continue; // read next arg
                    }
                    else if (parsingInstallFolder)
                    {
                        stAssembly = st;

                        if (bStarted)
                            bError = true;

                        bStarted = true;
                    }
                    else if (st.StartsWith("/g:"))
                    {
                        stAssembly = st.Substring(3);
                        action = Action.UpdateGAC;
                        bTarget = false;

                        if (bStarted)
                            bError = true;

                        bStarted = true;
                    }
                    else if (st.Equals("updateGAC", StringComparison.OrdinalIgnoreCase))
                    {
                        // Reuses the installfolder path flag, so the next argument lands in
                        // stAssembly through the parsingInstallFolder branch. That branch does not
                        // touch the action, so it stays UpdateGAC. Only this keyword is matched
                        // case-insensitively.
                        parsingInstallFolder = true;
                        action = Action.UpdateGAC;
                        bTarget = false;

                        continue; // read next arg
                    }
                    else if (st.Equals("copyrefs"))
                    {
                        // The action is set when the path arrives, in the parsingCopyRefs branch.
                        parsingCopyRefs = true;       // read next arg
                        bTarget = false;
                        continue;
                    }
                    else if (parsingCopyRefs)
                    {
                        stAssembly = st;
                        action = Action.CopyRefs;

                        if (bStarted)
                            bError = true;

                        bStarted = true;
                    }
                    else if (st.StartsWith("/t:"))
                    {
                        // Both target forms run through ExpandEnvironmentVariables, so values like
                        // "%OUT%\lac" are resolved here.
                        stTarget = ExpandEnvironmentVariables(st.Substring(3));
                        bTargetSet = true;
                    }
                    else if (st.StartsWith("--target="))
                    {
                        stTarget = st.Substring("--target=".Length);
                        stTarget = ExpandEnvironmentVariables(stTarget);
                        bTargetSet = true;
                    }
                    else if (st.StartsWith("--gacsearchpath="))
                    {
                        // Kept as one semicolon-separated string and split only in the copyrefs
                        // branch.
                        stSearchPath = st.Substring("--gacsearchpath=".Length);
                        stSearchPath = ExpandEnvironmentVariables(stSearchPath);
                        bGacSearchPath = true;
                    }
                    else if (st.Equals("-v") || st.Equals("--verbose"))
                    {
                        // Used for --copyrefs only
                        verbose = true;
                    }
                    else
                    {
                        // Any unmatched argument ends the run at once with 1, before the
                        // combination and target checks.
                        Console.WriteLine(string.Format(Resources.UnrecognizedOption, st));
                        return 1;
                    }

                    // Clearing the flags means only the argument directly after a keyword counts
                    // as its path. Keyword branches use continue to skip this reset, so their flag
                    // survives into the next iteration.
                    parsingInstall = false;
                    parsingInstallFolder = false;
                    parsingCopyRefs = false;
                }

                // Checked only after the loop. A repeated command is reported even though the
                // later argument has already overwritten stAssembly.
                if (bError)
                {
                    Console.WriteLine(Resources.ErrorCombination);
                    return 1;
                }

                // With no target given, the target falls back to %ELREVIA_OUTPUTDIR%. If the
                // variable is unset, the expansion keeps the literal %...% text, so the emptiness
                // check only fails on a blank value.
                if (bTarget && string.IsNullOrEmpty(stTarget) && !bTargetSet)
                {
                    stTarget = ExpandEnvironmentVariables("%ELREVIA_OUTPUTDIR%");
                    if (string.IsNullOrEmpty(stTarget))
                    {
                        Console.WriteLine(Resources.NoTargetDefined);
                        return 1;
                    }
                }
                else if (bTarget && string.IsNullOrEmpty(stTarget))
                {
                    Console.WriteLine(Resources.NoTargetDefined);
                    return 1;
                }

                // Only the last failure is kept, and only to choose exit code 3. Each install loop
                // carries on past failures.
                Exception lastException = null;
                // If the file does not exist, no branch matches and the run ends with 0 without a
                // message.
                if (action == Action.InstallFile && LongPathFile.Exists(stAssembly))
                {
                    // 1. install asssembly
                    try
                    {
                        // The assembly itself is installed first. If that throws, the outer catch
                        // skips the whole reference step.
                        InstallLAC(stAssembly, stTarget);

                        // 2. install references
                        AssemblyName assemblyName = AssemblyName.GetAssemblyName(stAssembly);
                        // The code base from GetAssemblyName is a file URI. It is normalized to a
                        // local path before loading.
                        if (assemblyName.CodeBase != null)
                        {
                            string stAssemblyPath = AssemblyLoader.NormalizeCodeBase(assemblyName.CodeBase);

                            Assembly assembly = Assembly.LoadFrom(stAssemblyPath);
                            Dictionary<string, string> referencedAssemblies = new Dictionary<string, string>();

                            // For install, references are looked for only as Name.dll in the
                            // assembly's own folder. CollectReferencedAssemblies follows them
                            // recursively.
                            string stBaseDir = Path.GetDirectoryName(stAssemblyPath);
                            CollectReferencedAssemblies(assembly, stBaseDir, referencedAssemblies);
                            foreach (string asmPath in referencedAssemblies.Values)
                            {
                                // Each reference has its own try, so one failing install does not
                                // stop the rest.
                                try
                                {
                                    InstallLAC(asmPath, stTarget);
                                }
                                catch (Exception e)
                                {
                                    lastException = e;
                                    Console.WriteLine(e.Message);
                                }
                            }
                        }
                    }
                    catch (Exception e) 
                    { 
                        lastException = e;
                        Console.WriteLine(e.Message); 
                    }
                }
                else if (action == Action.InstallFolder)
                {
                    // Every *.dll under the folder, at any depth, is examined.
                    string[] assemblies = Directory.GetFiles(stAssembly, "*.dll", SearchOption.AllDirectories);
                    foreach (string asm in assemblies)
                    {
                        try
                        {
                            AssemblyName assemblyName = AssemblyName.GetAssemblyName(asm);

                            // Only files with a non-null public key token are installed. Files
                            // with a culture are also skipped: InstallLAC copies satellite
                            // resource assemblies next to their main assembly.
                            if (assemblyName.GetPublicKeyToken() != null)
                            {
                                if (assemblyName.CultureInfo == null || assemblyName.CultureName.Equals(""))
                                {
                                    InstallLAC(asm, stTarget);
                                }
                            }
                        }
                        catch (Exception e) 
                        {
                            lastException = e;
                            Console.WriteLine(e.Message); 
                        }
                    }
                }
                else if (action == Action.CopyRefs)
                {
                    // Checked in order: option present, assembly file exists, then at least one
                    // non-empty search path. Each failure returns 2.
                    if (!bGacSearchPath)
                    {
                        Console.WriteLine("Mandatory option --gacsearchpath not specified");
                        return 2;
                    }
                    else if (!LongPathFile.Exists(stAssembly))
                    {
                        Console.WriteLine("Assembly '" + stAssembly + "' not found");
                        return 2;
                    }
                    else
                    {
                        // Empty entries are dropped. "C:\a;;C:\b" gives two paths, while ";" alone
                        // gives none and fails below.
                        string[] stSearchPaths = stSearchPath.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        if (stSearchPaths.Length == 0)
                        {
                            Console.WriteLine("Invalid --gacsearchpath option");
                            return 2;
                        }

                        AssemblyName assemblyName = AssemblyName.GetAssemblyName(stAssembly);
                        if (assemblyName.CodeBase != null)
                        {
                            Assembly assembly = Assembly.LoadFrom(AssemblyLoader.NormalizeCodeBase(assemblyName.CodeBase));

                            Dictionary<string, string> referencedAssemblies = new Dictionary<string, string>();
                            // Each reference is searched in the given paths, in their order, using
                            // the two layouts tried by SearchGACAssembly.
                            CollectReferencedAssemblies(assembly, stSearchPaths, referencedAssemblies);

                            // Copies go into the folder of the given assembly, not into any target
                            // directory.
                            string stDirectory = Path.GetDirectoryName(stAssembly);
                            foreach (KeyValuePair<string, string> asmInfo in referencedAssemblies)
                            {
                                string stFilename = Path.GetFileName(asmInfo.Value);
                                // A file of the same name in the destination is kept whatever its
                                // version, and its source folder is not mirrored. A blank line is
                                // printed even without verbose.
                                if (LongPathFile.Exists(Path.Combine(stDirectory, stFilename)))
                                {
                                    if (verbose)
                                        Console.WriteLine("Assembly " + asmInfo.Key + "\r\nexists already in " + stDirectory + ". Skipped.");
                                    Console.WriteLine();
                                    continue;
                                }

                                // Overwrite is off, but the existence check above means the
                                // destination file is absent here.
                                LongPathFile.Copy(asmInfo.Value, Path.Combine(stDirectory, stFilename), false);

                                string stFoundDirectory = Path.GetDirectoryName(asmInfo.Value);
                                if (verbose)
                                    Console.WriteLine("Assembly " + asmInfo.Key + "\r\nfound in " + stFoundDirectory + "\r\ncopied to " + stDirectory);
                                else
                                    Console.WriteLine(stFilename + " added.");

                                // After the DLL, the folder it was found in is mirrored: top-level
                                // subfolders are created and every other file below it is copied
                                // with overwrite. Paths are mapped by text replacement. For
                                // example, "D:\lac\Foo\1.0\de\Foo.resources.dll" becomes
                                // "<dest>\de\Foo.resources.dll".
                                string[] dirs = Directory.GetDirectories(stFoundDirectory, "*", SearchOption.TopDirectoryOnly);
                                foreach (string stDir in dirs)
                                {
                                    Directory.CreateDirectory(stDir.Replace(stFoundDirectory, stDirectory));
                                }

                                string[] files = Directory.GetFiles(stFoundDirectory, "*.*", SearchOption.AllDirectories);
                                foreach (string stFile in files)
                                {
                                    string stFileName = Path.GetFileName(stFile);
                                    // Skips by file name alone, so a same-named file in any
                                    // subfolder is skipped too.
                                    if (stFileName == stFilename) continue;
                                    LongPathFile.Copy(stFile, stFile.Replace(stFoundDirectory, stDirectory), true);
                                    if (verbose)
                                        Console.WriteLine("Resource " + stFile + " copied.");
                                }
                                Console.WriteLine();
                            }
                        }
                    }
                }
                else if (action == Action.UpdateGAC)
                {
                    // Uses the same strong-name and neutral-culture filter as installfolder.
                    string[] assemblies = Directory.GetFiles(stAssembly, "*.dll", SearchOption.AllDirectories);
                    foreach (string gacAssembly in assemblies)
                    {
                        try
                        {
                            AssemblyName assemblyName = AssemblyName.GetAssemblyName(gacAssembly);

                            if (assemblyName.GetPublicKeyToken() != null)
                            {
                                if (assemblyName.CultureInfo == null || assemblyName.CultureName.Equals(""))
                                {
                                    // False means an update is needed but the process is not an
                                    // administrator. The whole command is then rerun elevated and
                                    // its exit code returned, which ends this loop. The elevated
                                    // run starts again from the first file.
                                    if (!UpdateGAC(gacAssembly))
                                    {
                                        return ExecuteSelfCallFor(assemblyName.FullName);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception, including one rethrown by ExecuteSelfCallFor, stops
                            // the loop and returns 1 with the message on standard error.
                            Console.Error.WriteLine(e.Message);
                            return 1;
                        }
                    }
                }

                // lastException is set only by the install and installfolder branches.
                if (lastException != null)
                {
                    return 3;
                }
            }
            
            return 0;
        }

        /// <summary>
        /// Starts this same executable with the "runas" verb and the current arguments minus the
        /// executable name, then waits and returns its exit code. The assembly name is used only in
        /// the message. If starting fails, the message is printed and the exception rethrown, which
        /// the updategac catch turns into 1.
        /// </summary>
        private static int ExecuteSelfCallFor(string assembly)
        {
            var startInfo = new ProcessStartInfo
            {
                Verb = "runas",
                FileName = Process.GetCurrentProcess().MainModule.FileName,
                Arguments = CommandLineWithoutExeName,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };

            try
            {
                Process proc = Process.Start(startInfo);

                proc.WaitForExit();

                return proc.ExitCode;
            }
            catch
            {
                Console.WriteLine(string.Format(Resources.Error_InsufficientRights, assembly));
                throw;
            }
        }

        /// <summary>
        /// Drops the executable token from the raw command line. '"C:\t\lacutil.exe" updategac
        /// C:\bin' yields ' updategac C:\bin', keeping the leading space. 'lacutil updategac x'
        /// yields 'updategac x'.
        /// </summary>
        private static string CommandLineWithoutExeName
        {
            get
            {
                string commandLine = Environment.CommandLine;
                if (string.IsNullOrEmpty(commandLine))
                {
                    return string.Empty;
                }

                int indexOfEndQuoteOfExeName = -1;
                switch (commandLine[0])
                {
                    case '\"':
                        indexOfEndQuoteOfExeName = commandLine.IndexOf('\"', 1);
                        break;

                    case '\'':
                        indexOfEndQuoteOfExeName = commandLine.IndexOf('\'', 1);
                        break;

                    default:
                        indexOfEndQuoteOfExeName = commandLine.IndexOf(' ', 1);
                        break;
                }

                // -1 occurs when a quoted name has no closing quote, or an unquoted name has no
                // space after it, meaning no arguments; an empty string is then returned.
                if (indexOfEndQuoteOfExeName < 0 || indexOfEndQuoteOfExeName >= commandLine.Length)
                {
                    return string.Empty;
                }

                return commandLine.Substring(indexOfEndQuoteOfExeName + 1);
            }
        }
 
        /// <summary>
        /// Returns false only when the GAC holds an older file version and the process is not an
        /// administrator. It returns true both when nothing needs doing and after installing.
        /// InstallLAC ignores the result.
        /// </summary>
        private static bool UpdateGAC(string stFile)
        {
            AssemblyName asmName = AssemblyName.GetAssemblyName(stFile);

            Assembly assemblyInGAC;
            // The GAC lookup matches the full name including version, so the assembly versions are
            // already equal. Only the file version decides whether to update.
            if (IsAssemblyInGAC(asmName.FullName, out assemblyInGAC) &&
                assemblyInGAC != null &&
                IsAssemblyNewerThanGAC(assemblyInGAC.Location, stFile))
            {
                if (IsAdministrator())
                {
                    // Update Assembly in GAC
                    Console.WriteLine(String.Format(Resources.Info_UpdateGAC, asmName.FullName));
                    // Publish.GacInstall from System.EnterpriseServices.Internal puts the file
                    // into the Global Assembly Cache.
                    Publish pub = new Publish();
                    pub.GacInstall(stFile);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Used by copyrefs: references are resolved through the search paths.
        /// </summary>
        public static void CollectReferencedAssemblies(Assembly assembly, string[] stSearchPaths, IDictionary<string, string> referencedAssemblies)
        {
            CollectReferencedAssemblies(
                assembly,
                (AssemblyName asmName) => SearchGACAssembly(asmName, stSearchPaths),
                referencedAssemblies);
        }

        /// <summary>
        /// Used by install: references are resolved as Name.dll in one base folder.
        /// </summary>
        public static void CollectReferencedAssemblies(Assembly assembly, string stBaseDir, IDictionary<string, string> referencedAssemblies)
        {
            CollectReferencedAssemblies(
                assembly,
                (AssemblyName asmName) => SearchLocalGACAssembly(asmName, stBaseDir),
                referencedAssemblies);
        }

        /// <summary>
        /// Depth-first walk of the reference graph. The dictionary maps full name to file path, and
        /// an entry is added before recursing, so each assembly is visited once and cycles end. A
        /// reference that cannot be found is skipped along with its own references. An exception
        /// drops only that reference.
        /// </summary>
        public static void CollectReferencedAssemblies(Assembly assembly, Func<AssemblyName, string> getPathOfExistingAssembly, IDictionary<string, string> referencedAssemblies)
        {
            AssemblyName[] referenceNames = assembly.GetReferencedAssemblies();
            foreach (AssemblyName referenceName in referenceNames)
            {
                try
                {
                    if (IsReferencedAssemblyNecessaryAndNotIncludedYet(referenceName, assembly.FullName, referencedAssemblies))
                    {
                        string assemblyPath = getPathOfExistingAssembly(referenceName);
                        if (assemblyPath != null)
                        {
                            // Loading happens before Add. If the load fails the name is not
                            // recorded, and a later reference to it is tried again.
                            Assembly refAssembly = Assembly.LoadFrom(assemblyPath);
                            referencedAssemblies.Add(referenceName.FullName, assemblyPath);
                            CollectReferencedAssemblies(refAssembly, getPathOfExistingAssembly, referencedAssemblies);
                        }
                    }
                }
                catch
                {
                    // skip wrong reference assemblies
                }
            }
        }

        /// <summary>
        /// true: it is something that we (potentially) want to install
        /// false: not a candidate for installation e.g. a framework assembly, is already in referenceAssemblies dictionary
        /// assembly versions get not checked for this purpose
        /// </summary>
        private static bool IsReferencedAssemblyNecessaryAndNotIncludedYet(AssemblyName referencedAssemblyName, string assemblyFullName, IDictionary<string, string> referencedAssemblies)
        {
            // if the referencedAssemblyName isn't signed, we can skip it
            byte[] bPublicKeyToken = referencedAssemblyName.GetPublicKeyToken();
            // Null and empty tokens both count as unsigned.
            if (bPublicKeyToken == null || bPublicKeyToken.Length == 0)
            {
                return false;
            }

            // Don't copy framework assemblies to our bin folder
            if (AssemblyLoader.IsFrameworkAssembly(referencedAssemblyName))
            {
                return false;
            }

            // don't try to load ourselves as a referenced assembly
            if (referencedAssemblyName.FullName == assemblyFullName)
            {
                return false;
            }

            // Names match by full name. Different versions of one assembly are collected as
            // separate entries.
            if (referencedAssemblies.ContainsKey(referencedAssemblyName.FullName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For each search path in order, tries the GAC layout from GetLacPath, then
        /// Name\Version\Name.dll. The first existing file wins, and null means none was found.
        /// GetLacPath is null for unsigned names, which the collector has already filtered out.
        /// </summary>
        public static string SearchGACAssembly(AssemblyName referencedAssemblyName, string[] stSearchPaths)
        {
            string lacpath = GetLacPath(referencedAssemblyName);

            foreach (string searchpath in stSearchPaths)
            {
                string stPath = Path.Combine(searchpath, lacpath);
                if (LongPathFile.Exists(stPath)) return stPath;

                stPath = Path.Combine(searchpath, referencedAssemblyName.Name, referencedAssemblyName.Version.ToString(), referencedAssemblyName.Name + ".dll");
                if (LongPathFile.Exists(stPath)) return stPath;
            }

            return null;
        }

        /// <summary>
        /// Only the file name is checked. The version of the file found is not compared with the
        /// reference.
        /// </summary>
        public static string SearchLocalGACAssembly(AssemblyName referencedAssemblyName, string stBaseDir)
        {
            string stPath = Path.Combine(stBaseDir, referencedAssemblyName.Name + ".dll");
            return LongPathFile.Exists(stPath) ? stPath : null;
        } 

        /// <summary>
        /// Loads by display name in the reflection-only context and reports whether the result came
        /// from the GAC. Any load failure gives false, with assembly left null.
        /// </summary>
        public static bool IsAssemblyInGAC(string assemblyFullName, out Assembly assembly)
        {
            assembly = null;
            try
            {
                assembly = Assembly.ReflectionOnlyLoad(assemblyFullName);
                return assembly.GlobalAssemblyCache;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Any failure while reading the identity counts as not an administrator. This makes
        /// UpdateGAC fall back to the elevated restart.
        /// </summary>
        private static bool IsAdministrator()
        {
            try
            {
                System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
                System.Security.Principal.WindowsPrincipal principal = identity != null ? new System.Security.Principal.WindowsPrincipal(identity) : null;
                return principal != null ? principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator) : false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Expands the first %...% pair again and again until a pass changes nothing. For example,
        /// "%OUT%\bin" with OUT=C:\o becomes "C:\o\bin". Null or empty input gives an empty string.
        /// </summary>
        private static string ExpandEnvironmentVariables(string stPath)
        {
            if (string.IsNullOrEmpty(stPath)) return string.Empty;

            while (ExpandOneEnvironmentVariable(ref stPath))
            {
                // loop while some variables were expanded
            }

            return stPath;
        }

        /// <summary>
        /// One pass over the first % pair. DESKTOP and DESKTOP_DIRECTORY map to special folders,
        /// and other names come from the environment. An unset variable returns null, which
        /// concatenation treats as empty, so "%NOPE%\x" becomes "\x". Returns whether the text
        /// changed.
        /// </summary>
        private static bool ExpandOneEnvironmentVariable(ref string path)
        {
            int indexStartVar = path.IndexOf('%');
            // With no %, or with one % as the last character such as "50%", there is nothing to
            // expand.
            if (indexStartVar < 0 || indexStartVar + 1 >= path.Length) return false;

            int indexEndVar = path.IndexOf('%', indexStartVar + 1);
            if (indexEndVar < 0) return false;

            string varName = path.Substring(indexStartVar + 1, indexEndVar - indexStartVar - 1);
            // special case - handle all known environment variables
            string envvar;
            switch (varName)
            {
                case "DESKTOP":
                    envvar = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    break;

                case "DESKTOP_DIRECTORY":
                    envvar = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    break;

                default:
                    envvar = Environment.GetEnvironmentVariable(varName);
                    break;
            }

            string oldPath = path;
            // When the closing % is the last character, there is no tail to append.
            if (indexEndVar + 1 < oldPath.Length)
                path = oldPath.Substring(0, indexStartVar) + envvar + oldPath.Substring(indexEndVar + 1);
            else
                path = oldPath.Substring(0, indexStartVar) + envvar;

            return oldPath != path;
        }

        internal static string GetLacPath(AssemblyName assemblyName)
        {
            string lacPath = null;

            string publicKeyToken = GetPublicKeyToken(assemblyName.GetPublicKeyToken());
            if (!string.IsNullOrEmpty(publicKeyToken))
            {
                string arch = string.Empty;
                // None, MSIL and any unlisted architecture map to GAC_MSIL. X86 maps to GAC_32,
                // and both IA64 and Amd64 map to GAC_64.
                switch (assemblyName.ProcessorArchitecture)
                {
                    case ProcessorArchitecture.None:
                    case ProcessorArchitecture.MSIL:
                        arch = "GAC_MSIL";
                        break;

                    case ProcessorArchitecture.X86:
                        arch = "GAC_32";
                        break;

                    case ProcessorArchitecture.IA64:
                    case ProcessorArchitecture.Amd64:
                        arch = "GAC_64";
                        break;

                    default:
                        arch = "GAC_MSIL";
                        break;
                }

                string asmpath = Path.Combine(assemblyName.Name, assemblyName.Version.ToString() + "__" + publicKeyToken, assemblyName.Name + ".dll");
                lacPath = Path.Combine(arch, asmpath);
            }
            return lacPath;
        }

        /// <summary>
        /// Signed assemblies go to &lt;target&gt;\LacBinaries\&lt;GetLacPath result&gt;, followed
        /// by their satellites and a GAC update attempt. Unsigned ones go to
        /// &lt;target&gt;\Common\Name.dll.
        /// </summary>
        internal static void InstallLAC(string stAssemblyPath, string stTarget)
        {
            AssemblyName asmName = AssemblyName.GetAssemblyName(stAssemblyPath);

            Console.WriteLine(string.Format("Installing {0}", asmName.ToString()));

            string lacPath = GetLacPath(asmName);
            if (lacPath != null)
            {
                string target = Path.Combine(stTarget, "LacBinaries", lacPath);
                CreateDirectoryIfNotExisting(Path.GetDirectoryName(target));
                // The source is taken from the code base URI, converted to a local path. Copying
                // is skipped only when the two path strings are exactly equal.
                var source = new Uri(asmName.CodeBase).LocalPath;
                if (!source.Equals(target))
                {
                    LongPathFile.Copy(source, target, true);
                }

                InstallLACSatelliteAssemblies(stAssemblyPath, target);

                // FENVAVEL-75591: Update assemblies in GAC
                UpdateGAC(stAssemblyPath);
            }
            else
            {
                if (string.IsNullOrEmpty(GetPublicKeyToken(asmName.GetPublicKeyToken())))
                {
                    bool doCopy = true;

                    // Existing copy is kept only if its assembly version is strictly higher. An
                    // equal or lower version is overwritten.
                    string addTarget = Path.Combine(stTarget, "Common", asmName.Name + ".dll");
                    if (LongPathFile.Exists(addTarget))
                    {
                        if (AssemblyName.GetAssemblyName(addTarget).Version > asmName.Version)
                        {
                            doCopy = false;
                        }
                    }

                    // unsigned assembly should be in prim. target directory
                    if (doCopy)
                    {
                        LongPathFile.Copy(stAssemblyPath, addTarget, true);
                    }
                }
            }
        }

        /// <summary>
        /// For every culture with a non-empty name, looks for &lt;source
        /// folder&gt;\&lt;culture&gt;\&lt;name&gt;.resources.dll. For example, Foo.dll with "de"
        /// gives "de\Foo.resources.dll". Each one found is copied into the same culture subfolder
        /// beside the destination file. Failures for one culture are ignored.
        /// </summary>
        private static void InstallLACSatelliteAssemblies(string stAssemblyPath, string stDestinationPath)
        {
            CultureInfo[] ci = CultureInfo.GetCultures(CultureTypes.AllCultures);
            string resources = Path.ChangeExtension(Path.GetFileName(stAssemblyPath), ".resources.dll");
            string sourcePath = Path.GetDirectoryName(stAssemblyPath);
            foreach (CultureInfo cultureInfo in ci)
            {
                if (!string.IsNullOrEmpty(cultureInfo.Name))
                {
                    string resourcesSrc = Path.Combine(sourcePath, cultureInfo.Name, resources);
                    if (LongPathFile.Exists(resourcesSrc))
                    {
                        try
                        {
                            string dstPath = Path.Combine(Path.GetDirectoryName(stDestinationPath), cultureInfo.Name, resources);

                            Console.WriteLine(string.Format("Installing {0}-{1}", cultureInfo.Name, resources));

                            CreateDirectoryIfNotExisting(Path.GetDirectoryName(dstPath));

                            if (!resourcesSrc.Equals(dstPath))
                            {
                                LongPathFile.Copy(resourcesSrc, dstPath, true);
                            }
                        }
                        catch
                        { }
                    }
                }
            }
        }

        /// <summary>
        /// Compares file versions read from the version resources. It returns true only when the
        /// GAC copy is strictly older. A missing or unparsable version, or any failure, gives
        /// false, so no update happens.
        /// </summary>
        private static bool IsAssemblyNewerThanGAC(string stGacAssembly, string stAssembly)
        {
            try
            {
                string stGacVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(stGacAssembly).FileVersion;
                string stVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(stAssembly).FileVersion;
                Version gacVersion = Version.Parse(stGacVersion);
                Version version = Version.Parse(stVersion);

                if (gacVersion < version)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Two lowercase hex digits per byte: bytes 0x0A, 0xFF give "0aff". Null or an empty array
        /// gives an empty string, which callers treat as unsigned.
        /// </summary>
        internal static string GetPublicKeyToken(byte[] publicKeyToken)
        {
            string token = string.Empty;
            if (publicKeyToken != null)
            {
                for (int i = 0; i < publicKeyToken.GetLength(0); i++)
                {
                    token += string.Format("{0:x2}", publicKeyToken[i]);
                }
            }

            return token;
        }

        /// <summary>
        /// Creates missing parents first. For "C:\a\b" it recurses to "C:\a" and then "C:". A path
        /// with no separator is treated as a root and not created. Trailing separators are trimmed
        /// before looking for the parent.
        /// </summary>
        private static void CreateDirectoryIfNotExisting(string stDirectory)
        {
            char[] sep = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            if (!LongPathDirectory.Exists(stDirectory))
            {
                int lastIndex = stDirectory.TrimEnd(sep).LastIndexOfAny(sep);
                if (lastIndex < 0) return; // root

                string parentDirectory = stDirectory.Substring(0, lastIndex);
                CreateDirectoryIfNotExisting(parentDirectory);

                LongPathDirectory.CreateDirectory(stDirectory, true, false);
            }
        }

        /// <summary>
        /// Unknown is the starting value. No dispatch branch handles it.
        /// </summary>
        private enum Action
        {
            InstallFile = 0,
            InstallFolder = 1,
            CopyRefs = 2,
            UpdateGAC = 3,
            Unknown = 4
        }
    }
}
