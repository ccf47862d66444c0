/*
 * Validates the argument count, parses the arguments into a parameter set and passes it to one of
 * four assembly analyzer dumps. Main rejects two retired switches and any count outside four to
 * eight. ParseCommandLineParameters then fills the set, and DoIt picks a mode in a fixed order:
 * interface checksums, checksum bundle, plug-in folder, then single plug-in. A dump that returns
 * false exits with code 1. An exception is written to the exception file and exits with code 251.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.CoreInstallerSupport
{
    static class Program
    {
        static void Main(string[] args)
        {
            // Turns on shadow copying for this application domain, so assemblies it loads run from
            // cached copies instead of being loaded in place.
            AppDomain.CurrentDomain.SetShadowCopyFiles();

            // Retired switches are checked before the count check, since a single argument would
            // otherwise just fail as a wrong count.
            if(args.Length == 1 && args[0] == "-getAppDomainManagerAssembly")
            {
                Console.Out.Write("Command line argument is not supported any more.");
                Environment.Exit(1);
                return;
            }
            if(args.Length == 1 && args[0] == "-getAppDomainManagerType")
            {
                Console.Out.Write("Command line argument is not supported any more.");
                Environment.Exit(1);
                return;
            }

            // Four positional arguments are required and up to four options may follow, so five
            // arguments means one option.
            if(args.Length < 4 || args.Length > 8)
            {
                Console.Error.WriteLine("Wrong number of arguments.");
                Environment.Exit(1);
                return;
            }

            CommandLineParameterSet cmdlineParameters = ParseCommandLineParameters(args);
            DoIt(cmdlineParameters);
        }

        private static CommandLineParameterSet ParseCommandLineParameters(string[] args)
        {
            CommandLineParameterSet ret = new CommandLineParameterSet();
            // Positions are fixed: input file or folder, common folder, output file, exception
            // file.
            ret.FilesOrFolder = args[0];
            ret.CommonFolder = args[1];
            ret.OutputFile = args[2];
            ret.ExceptionFile = args[3];
            string[] gacSearchPaths = null;
            List<string> assemblySearchPaths = new List<string>();
            // Options are matched by exact text or by prefix. An unrecognized one is reported on
            // standard error and parsing continues.
            for(int n = 4; n < args.Length; n++)
            {
                if(ret.GacSearchPaths == null && args[n].StartsWith("--gacAssemblyPath="))
                    gacSearchPaths = args[n].Substring("--gacAssemblyPath=".Length).Split(new char[] { ';' });
                else if(!ret.DisableReferenceChecks && args[n].Equals("--disableReferenceChecks"))
                    ret.DisableReferenceChecks = true;
                else if(args[n].Equals("--getInterfaceChecksums"))
                    ret.GetInerfaceChecksums = true;
                else if(args[n].Equals("--getInterfaceChecksumsBundle"))
                    ret.GetInerfaceChecksumsBundle = true;
                else if(args[n].Equals("--sortResults"))
                    ret.SortResults = true;
                else if(!ret.OmitTypeInformation && args[n].Equals("--omitTypeInformation"))
                    ret.OmitTypeInformation = true;
                else if(ret.DeferredInstallCommonFolder == null && args[n].StartsWith("--deferedCommonFolder="))
                    ret.DeferredInstallCommonFolder = args[n].Substring("--deferedCommonFolder=".Length);
                else
                    Console.Error.WriteLine("Invalid option '{0}'", args[n]);

                if(gacSearchPaths != null)
                    assemblySearchPaths.AddRange(gacSearchPaths);
            }

            // The parent of the common folder gets "LacBinaries" appended, so a common folder
            // X\Common gives X\LacBinaries. This runs before DoIt's handler, so an exception here
            // is not written to the exception file.
            assemblySearchPaths.Add(Path.Combine(new DirectoryInfo(ret.CommonFolder).Parent.FullName, "LacBinaries"));
            ret.GacSearchPaths = assemblySearchPaths.ToArray();

            return ret;
        }

        private static void DoIt(CommandLineParameterSet parameters)
        {
            try
            {
                // The flag is copied only when set, so a false value leaves the analyzer's static
                // setting as it was.
                if(parameters.SortResults)
                    ELREVIA.AssemblyAnalyzer.AssemblyAnalyzer.SortResults = parameters.SortResults;

                // Interface checksums win over the bundle mode if both flags are given. Each mode
                // returns after its dump, so later modes don't run.
                if(parameters.GetInerfaceChecksums)
                {
                    if(!ELREVIA.AssemblyAnalyzer.AssemblyAnalyzer.DumpInterfaceChecksums(parameters.FilesOrFolder, parameters.CommonFolder, parameters.OutputFile, parameters.ExceptionFile, parameters.GacSearchPaths))
                        Environment.Exit(1);
                    return;
                }

                if(parameters.GetInerfaceChecksumsBundle)
                {
                    // The input is a '|'-separated list with empty entries dropped, so
                    // "a.dll||b.dll" yields two files. This mode gets no search paths.
                    if(!ELREVIA.AssemblyAnalyzer.AssemblyAnalyzer.DumpInterfaceComponentsBundle(parameters.FilesOrFolder.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries), parameters.CommonFolder, parameters.OutputFile, parameters.ExceptionFile))
                        Environment.Exit(1);
                    return;
                }

                // An existing directory is searched recursively for files ending in ".plugin.dll".
                // Any other input goes to the single-file dump below.
                if(Directory.Exists(parameters.FilesOrFolder))
                {
                    string commonFolderToDump = null;
                    // The deferred-install folder, when given, replaces the common folder only in
                    // this folder mode.
                    commonFolderToDump = parameters.DeferredInstallCommonFolder ?? parameters.CommonFolder;

                    // The last argument is inverted, so omitting type information passes false to
                    // the analyzer.
                    if(!ELREVIA.AssemblyAnalyzer.AssemblyAnalyzer.DumpPlugInInfoBundle(Directory.GetFiles(parameters.FilesOrFolder, "*.plugin.dll", SearchOption.AllDirectories), commonFolderToDump, parameters.OutputFile, parameters.ExceptionFile, parameters.GacSearchPaths, parameters.DisableReferenceChecks, !parameters.OmitTypeInformation))
                        Environment.Exit(1);
                    return;
                }

                if(!ELREVIA.AssemblyAnalyzer.AssemblyAnalyzer.DumpPlugInInfo(parameters.FilesOrFolder, parameters.CommonFolder, parameters.OutputFile, parameters.ExceptionFile, parameters.GacSearchPaths, parameters.DisableReferenceChecks, !parameters.OmitTypeInformation))
                    Environment.Exit(1);
            }
            catch(Exception e)
            {
                try
                {
                    // Only the exception message is written, not its stack trace.
                    using(StreamWriter file = new StreamWriter(new AuthFileStream(parameters.ExceptionFile, FileMode.OpenOrCreate, FileAccess.Write)))
                    {
                        file.WriteLine(e.Message);
                    }
                }
                catch(Exception e2)
                {
                    // Reached when writing the exception file itself fails. Both exceptions go to
                    // standard error with their stack traces: the write failure first, and the
                    // original one labeled as inner.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("The following exception occured: " + e2.Message);
                    if(!string.IsNullOrEmpty(e2.StackTrace))
                        sb.AppendLine("Stacktrace: " + e2.StackTrace);
                    sb.AppendLine("Inner exception: " + e.Message);
                    if(!string.IsNullOrEmpty(e.StackTrace))
                        sb.AppendLine("Stacktrace: " + e.StackTrace);

                    Console.Error.WriteLine(sb.ToString());
                }
                // Code 251 marks an unexpected exception, distinct from code 1 for a dump that
                // returned false.
                Environment.Exit(251);
            }
        }
    }
}
