/*
 * Reads .NET assemblies through System.Reflection.Metadata, follows their assembly references, and
 * writes XML reports on plug-in, interface and GAC components: their released types, checksums,
 * related files, log entries and failed dependencies. The public Dump methods call Analyze, which
 * walks references breadth-first and has ProcessAssembly build one AssemblyInfo per file.
 * UpdateBaseTypes then merges inherited interfaces and members into each type before the private
 * Dump helpers write everything out. The Process*AsMembers methods flatten type shapes into
 * signature strings, and the checksums are computed from those strings. SortResults and the two
 * shared type providers are static state that all calls see, and run failures go to a separate
 * exception file with a false return.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Text;
using System.Xml;
using System.Reflection.PortableExecutable;
using PELTELOR.ElreVia.Utilities;
using System.Runtime.InteropServices;
using System.Globalization;

namespace ELREVIA.AssemblyAnalyzer
{
    /// <summary>
    /// Stateless apart from the static switches and providers below; every public entry point opens
    /// its own output file and returns true on success or false after writing an exception file.
    /// </summary>
    public static class AssemblyAnalyzer
    {
        /// <summary>
        /// Sorts the entries of all arrays of the result structure for better comparison results with file comparision tools. 
        /// This might reduce the performance, but is used in tests mainly. 
        /// </summary>
        public static bool SortResults { get; set; }

        /// <summary>
        /// Base type names that mark a type as a delegate. They are matched in three forms: the
        /// unscoped name produced for a TypeDefinition, and the scoped "[.assembly X] Name" form
        /// that GetFullName builds for a TypeReference without full assembly qualification, for
        /// both core library names.
        /// </summary>
        private readonly static HashSet<string> s_delegateTypes = new HashSet<string>()
        {
            "System.Delegate",
            "System.MulticastDelegate",
            "[.assembly mscorlib] System.Delegate",
            "[.assembly mscorlib] System.MulticastDelegate",
            "[.assembly System.Runtime] System.Delegate",
            "[.assembly System.Runtime] System.MulticastDelegate"
        };

        /// <summary>
        /// Enum base names in the same three forms as the delegate set. GetBaseTypesOfType tests
        /// membership to route a type to ProcessEnumValues instead of member processing.
        /// </summary>
        private readonly static HashSet<string> s_enumTypes = new HashSet<string>()
        {
            "System.Enum",
            "[.assembly mscorlib] System.Enum",
            "[.assembly System.Runtime] System.Enum"
        };

        /// <summary>
        /// ValueType base names in the same three forms; a hit makes ProcessClass build a
        /// StructInfo. An enum also derives indirectly from ValueType, but the walk stops at the
        /// first TypeReference, so an enum sees System.Enum only.
        /// </summary>
        private readonly static HashSet<string> s_structTypes = new HashSet<string>()
        {
            "System.ValueType",
            "[.assembly mscorlib] System.ValueType",
            "[.assembly System.Runtime] System.ValueType"
        };

        /// <summary>
        /// One decoder instance shared by every attribute decode; GetAttributeValues and the
        /// GetFirstFixedValue helpers compare its type strings with "System.String[]" to detect
        /// string arrays.
        /// </summary>
        private readonly static ICustomAttributeTypeProvider<string> s_attributeTypeProvider = new CustomAttributeTypeProvider();

        /// <summary>
        /// Shared signature decoder. GetInterfacesOfType toggles its BuildAssemblyQualifiedName and
        /// HasGenericTemplateParameters flags and resets them afterwards, so every other
        /// DecodeSignature call here runs with the defaults.
        /// </summary>
        private readonly static DisassemblingTypeProvider s_disassemblingTypeProvider = new DisassemblingTypeProvider();

        /// <summary>
        /// Analyzes a list of interface assemblies without probing their references. Each file is
        /// read on its own, base types are resolved only within this set, and a single
        /// InterfaceComponents XML document is written.
        /// </summary>
        public static bool DumpInterfaceComponentsBundle(IEnumerable<string> interfaceComponents, string stCommonFolder, string stOutputFile, string stExceptionFile)
        {
            Dictionary<string, AssemblyInfo> dict = new Dictionary<string, AssemblyInfo>();
            // The flag passed here is the one the plug-in entry points call
            // disableReferenceChecks.
            LogEntryList logEntries = new LogEntryList(true);
            try
            {
                foreach (var itf in interfaceComponents)
                {
                    // Paths that do not exist are skipped silently, so an empty or fully missing
                    // list still produces an empty InterfaceComponents element and returns true.
                    if (AuthFile.Exists(itf))
                    {
                        // isMainPlugin is false, so a file that turns out to be a plug-in is
                        // logged as a reference-check problem.
                        AssemblyInfo asm = ProcessAssembly(false, itf, true, logEntries);
                        if (asm != null)
                        {
                            // Keyed by assembly full name; a second file with the same full name
                            // makes Add throw, which lands in the general catch and returns false.
                            dict.Add(asm.FullName, asm);
                        }
                    }
                }
                foreach (AssemblyInfo asm in dict.Values)
                {
                    // The assembly is passed as its own externalAssembly, so base type names
                    // without an assembly prefix are searched in that same assembly. The empty set
                    // means no assembly counts as framework when an unresolved base type is
                    // reported.
                    UpdateBaseTypes(asm, asm, dict, new HashSet<string>(), logEntries);
                }

                // Base types must be merged before this point, because DumpTypeInfo writes
                // InterfaceRefNames as they stand after UpdateBaseTypes.
                using (var fs = new AuthFileStream(stOutputFile, FileMode.Create, FileAccess.Write))
                using (var xmlWriter = new XmlTextWriter(fs, Encoding.UTF8))
                {
                    xmlWriter.Formatting = Formatting.Indented;
                    DumpInterfaceComponents(dict.Values, true, logEntries, stCommonFolder, xmlWriter);
                }
                return true;
            }
            catch (BadImageFormatException biex)
            {
                // The "BIFE|" prefix sets a BadImageFormatException apart from other failures in
                // the exception file; other exceptions are written without a prefix.
                using (var ds = AuthFile.OpenWrite(stExceptionFile))
                using (var dw = new StreamWriter(ds))
                {
                    dw.Write("BIFE|" + Helper.GetExceptionText(biex));
                    dw.Close();
                }
                return false;
            }
            catch (Exception ex)
            {
                using (var ds = AuthFile.OpenWrite(stExceptionFile))
                using (var dw = new StreamWriter(ds))
                {
                    dw.Write(Helper.GetExceptionText(ex));
                    dw.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Writes the type checksums of a single interface assembly. Its references are probed from
        /// the assembly's own folder, and base types are merged before the checksums are taken.
        /// </summary>
        public static bool DumpInterfaceChecksums(string stInterfacePath, string stCommonFolder, string stOutputFile, string stExceptionFile, string[] gacSearchPath)
        {
            try
            {
                var stBaseDir = Path.GetDirectoryName(stInterfacePath);
                // The log list, failed-dependency map and GAC set are throwaway instances, so
                // reference problems found here are not reported anywhere.
                var allAssemblies = AssemblyAnalyzer.Analyze(stInterfacePath, stBaseDir, true, gacSearchPath, new LogEntryList(false), new Dictionary<string, string>(), new HashSet<string>());
                // First throws InvalidOperationException when no analyzed assembly has exactly
                // this Location, and that exception ends up in the general catch below.
                var interface_asm = allAssemblies.Values.First((ai) => { return ai.Location == stInterfacePath; });

                using (var outputStream = AuthFile.OpenWrite(stOutputFile))
                using (var xmlWriter = new XmlTextWriter(outputStream, null))
                {
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.WriteStartElement("InterfaceInformation");
                    if (interface_asm != null)
                    {
                        xmlWriter.WriteElementString("AssemblyName", interface_asm.FullName);
                        xmlWriter.WriteElementString("CodeBase", interface_asm.Location);
                        // The architecture written here is read again through
                        // AssemblyName.GetAssemblyName on the file, not taken from the string
                        // stored by ProcessAssembly.
                        var name = AssemblyName.GetAssemblyName(interface_asm.Location);
                        xmlWriter.WriteElementString("ProcessorArchitecture", name.ProcessorArchitecture.ToString());
                        xmlWriter.WriteElementString("RuntimeVersion", interface_asm.RuntimeVersion);
                        xmlWriter.WriteStartElement("TypeInfos");
                        foreach (var item in interface_asm.Types)
                        {
                            // Passing true as bInterfaceComponent writes every type, including
                            // those without a TypeGuid.
                            DumpTypeInfo(item, true, false, xmlWriter);
                        }
                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();
                }
                return true;
            }
            catch (BadImageFormatException biex)
            {
                using (var ds = AuthFile.OpenWrite(stExceptionFile))
                using (var dw = new StreamWriter(ds))
                {
                    dw.Write("BIFE|" + Helper.GetExceptionText(biex));
                    dw.Close();
                }
                return false;
            }
            catch (Exception ex)
            {
                using (var ds = AuthFile.OpenWrite(stExceptionFile))
                using (var dw = new StreamWriter(ds))
                {
                    dw.Write(Helper.GetExceptionText(ex));
                    dw.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Writes one TypeInformation element. The checksum form depends on the kind: the joined
        /// member text for classes and structs, an integer hash for interfaces and delegates, and a
        /// released member list for enums. Implemented interface names are written last.
        /// </summary>
        private static void DumpTypeInfo(TypeInfo typeInfo, bool bInterfaceComponent, bool forwarded, XmlTextWriter xmlWriter)
        {
            // In plug-in output only types with a TypeGuid are written; interface components write
            // all types that ProcessType kept.
            if (typeInfo.TypeGuid == Guid.Empty && !bInterfaceComponent)
            {
                return;
            }

            xmlWriter.WriteStartElement("TypeInformation");
            xmlWriter.WriteElementString("TypeGuid", typeInfo.TypeGuid.ToString());
            // Type names are written in the converted old-style form used throughout the report
            // and checksums.
            xmlWriter.WriteElementString("TypeName", Helper.ConvertTypeToOldStyle(typeInfo.FullName));

            var classInfo = typeInfo as ClassInfo;
            if (classInfo != null)
            {
                if (classInfo.SystemInterface != null)
                {
                    xmlWriter.WriteElementString("SystemItf", classInfo.SystemInterface);
                }
            }

            // forwarded is true only when DumpInterfaceComponents writes a type that another
            // interface assembly forwards; TypeForwardedTo then names the assembly that actually
            // defines the type.
            if (forwarded)
            {
                xmlWriter.WriteElementString("TypeForwardedTo", typeInfo.AssemblyInfo.FullName);
            }

            // Taken from APTypeForwardedFromAttribute in ProcessType and written whenever present,
            // independent of the forwarded flag.
            if (!String.IsNullOrEmpty(typeInfo.APTypeForwardFrom))
            {
                xmlWriter.WriteElementString("TypeForwardedFrom", typeInfo.APTypeForwardFrom);
            }

            switch (typeInfo.Type)
            {
                // classInfo is the result of the "as" cast above; for a class the checksum is null
                // when the type is not released, and then no Checksum element is written.
                case FoundType.Class:
                    string classChecksum = CalculateClassChecksum(classInfo);
                    if (!string.IsNullOrEmpty(classChecksum))
                    {
                        xmlWriter.WriteStartElement("Checksum");
                        xmlWriter.WriteAttributeString("kind", "Class");
                        xmlWriter.WriteString(classChecksum);
                        xmlWriter.WriteEndElement();
                    }
                    break;
                // Structs go through the same text checksum as classes and are written with the
                // same "Class" kind attribute.
                case FoundType.Struct:
                    string structChecksum = CalculateClassChecksum((StructInfo)typeInfo);
                    if (!string.IsNullOrEmpty(structChecksum))
                    {
                        xmlWriter.WriteStartElement("Checksum");
                        xmlWriter.WriteAttributeString("kind", "Class");
                        xmlWriter.WriteString(structChecksum);
                        xmlWriter.WriteEndElement();
                    }
                    break;
                case FoundType.Interface:
                    int? interfaceChecksum = CalculateInterfaceChecksum((InterfaceInfo)typeInfo);
                    if (interfaceChecksum != null)
                    {
                        xmlWriter.WriteStartElement("Checksum");
                        xmlWriter.WriteAttributeString("kind", "Interface");
                        xmlWriter.WriteString(interfaceChecksum.Value.ToString(CultureInfo.InvariantCulture));
                        xmlWriter.WriteEndElement();
                    }
                    break;
                // Enums get no Checksum element; only fields marked as released enum members are
                // listed, with their values as strings. A released member without a constant has a
                // null Value, and WriteAttributeString then writes an empty value.
                case FoundType.Enum:
                    EnumInfo enumInfo = (EnumInfo)typeInfo;
                    xmlWriter.WriteStartElement("ReleasedEnumMembers");
                    IEnumerable<KeyValuePair<string, string>> values = enumInfo.Values;
                    // Values keep metadata order unless SortResults asks for a key sort, which
                    // keeps diffs of test output stable.
                    if (SortResults)
                    {
                        values = enumInfo.Values.OrderBy((kvp) => kvp.Key);
                    }
                    foreach (var kvp in values)
                    {
                        xmlWriter.WriteStartElement("EnumMember");
                        xmlWriter.WriteAttributeString("Name", kvp.Key);
                        xmlWriter.WriteAttributeString("Value", kvp.Value);
                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();
                    break;
                case FoundType.Delegate:
                    int? delegateChecksum = CalculateDelegateChecksum((DelegateInfo)typeInfo);
                    if (delegateChecksum.HasValue)
                    {
                        xmlWriter.WriteStartElement("Checksum");
                        xmlWriter.WriteAttributeString("kind", "Delegate");
                        xmlWriter.WriteString(delegateChecksum.Value.ToString(CultureInfo.InvariantCulture));
                        xmlWriter.WriteEndElement();
                    }
                    break;
            }

            // ItfTypes is always written, even when empty. It holds the implemented interfaces
            // together with those merged in from base types by UpdateBaseTypesRecursive.
            xmlWriter.WriteStartElement("ItfTypes");
            IList<string> itfs = typeInfo.InterfaceRefNames;
            if (SortResults)
            {
                itfs = typeInfo.InterfaceRefNames.OrderBy((p) => Helper.ConvertTypeToOldStyle(p)).ToList();
            }
            foreach (var itfType in itfs)
            {
                xmlWriter.WriteElementString("ItfType", Helper.ConvertTypeToOldStyle(itfType));
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Breadth-first walk from assemblyPath over assembly references. Each found file is read
        /// once by ProcessAssembly and the results are keyed by full name. References with a
        /// framework key token are only collected, not loaded. Unresolved references are logged and
        /// recorded in failedDependencies, and strong-named ones that Assembly.Load still finds in
        /// the GAC are queued anyway. Finally, base types are merged into interface assemblies
        /// first and then into the main assembly.
        /// </summary>
        private static Dictionary<string, AssemblyInfo> Analyze(string assemblyPath, string baseDir, bool includeTypeInfos, string[] gacSearchPaths, LogEntryList logEntries, 
            Dictionary<string, string> failedDependencies, HashSet<string> failedButFoundInGac)
        {
            // Holds file paths to read; the same path can be queued twice, so the Location check
            // below skips those already processed.
            var queue = new Queue<string>();
            // Names of references that are queued but not yet processed. This stops a second queue
            // entry for the same reference while the first is still pending; processing removes
            // the name again.
            var visitedAssemblyNames = new HashSet<string>();

            // Key FullName, value assemblyInfo
            var result = new Dictionary<string, AssemblyInfo>();

            // Full names of references with a framework key token. They are never probed, and
            // UpdateBaseTypesRecursive uses them to stay quiet about base types it cannot resolve
            // from these assemblies.
            var frameworkAssemblies = new HashSet<string>();

            queue.Enqueue(assemblyPath);
            while (queue.Count > 0)
            {
                var currentAsmPath = queue.Dequeue();
                // Location is compared case-insensitively, so the same file reached with different
                // casing is read only once.
                if (!result.Values.Any((p) => { return p.Location.Equals(currentAsmPath, StringComparison.InvariantCultureIgnoreCase); }))
                {
                    // Only the starting file counts as the main plug-in; any other plug-in found
                    // while following references is reported by ProcessAssembly.
                    var asmInfo = ProcessAssembly(assemblyPath == currentAsmPath, currentAsmPath, includeTypeInfos, logEntries);
                    result.Add(asmInfo.FullName, asmInfo);
                    visitedAssemblyNames.Remove(asmInfo.FullName);
                    foreach (var assemblyRef in asmInfo.AssemblyReferences)
                    {
                        // References already processed (by full name) or already queued are
                        // ignored, which also ends cycles between assemblies.
                        if (!result.ContainsKey(assemblyRef) && !visitedAssemblyNames.Contains(assemblyRef))
                        {
                            var assemblyName = new AssemblyName(assemblyRef);
                            if (Helper.IsFrameworkKeyToken(assemblyName))
                            {
                                frameworkAssemblies.Add(assemblyName.FullName);
                                continue;
                            }
                            string stProbingFile = null;
                            // Whether the reference carries a public key token decides how strict
                            // the probing below is.
                            bool publicToken = assemblyName.GetPublicKeyToken().Length != 0;
                            // Every existing candidate overwrites stProbingFile. An unsigned
                            // reference takes the first existing file. A signed one stops at the
                            // first file whose version equals the requested version; if none
                            // matches, the last existing candidate is kept. Example: candidates A
                            // (1.0) and B (2.0) both exist and 1.5 is requested, so B is queued.
                            foreach (var probingPath in Helper.CreateProbingPaths(baseDir, assemblyName, gacSearchPaths))
                            {
                                if (AuthFile.Exists(probingPath))
                                {
                                    stProbingFile = probingPath;
                                    var probingAssemblyName = AssemblyName.GetAssemblyName(probingPath);
                                    if (!publicToken)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (publicToken && assemblyName.Version == probingAssemblyName.Version)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            // Marking the reference as visited before it is processed stops
                            // another assembly from queueing it again in the meantime.
                            if (stProbingFile != null)
                            {
                                visitedAssemblyNames.Add(assemblyRef);
                                queue.Enqueue(stProbingFile);
                            }
                            else
                            {
                                // No probing path existed. Strong-named non-framework references
                                // get a GAC fallback; everything else counts as a plain missing
                                // dependency.
                                byte[] keyToken = assemblyName.GetPublicKeyToken();
                                if (keyToken != null && keyToken.Length > 0 && !Helper.IsFrameworkKeyToken(assemblyName))
                                {
                                    string assemblyError = "Did not find any matching assembly in the search path while searching for " + assemblyName.FullName + ".";
                                    try
                                    {
                                        // Assembly.Load is tried only to learn whether the GAC has
                                        // the assembly and where it lives; the file found there is
                                        // queued and analyzed like any probed file.
                                        stProbingFile = Assembly.Load(assemblyName.FullName).Location;
                                        assemblyError += " However, the Assembly was found in the Global Assembly Cache.";
                                        failedButFoundInGac.Add(assemblyName.FullName);
                                        logEntries.AddWarning(assemblyError);
                                        visitedAssemblyNames.Add(assemblyRef);
                                        queue.Enqueue(stProbingFile);
                                    }
                                    catch
                                    {
                                        logEntries.AddReferenceCheckProblem(assemblyError);
                                    }
                                    // The dependency counts as failed even when the GAC had it;
                                    // failedButFoundInGac later lets the report say
                                    // FoundInGac=True for it.
                                    failedDependencies[assemblyName.FullName] = assemblyError;
                                }
                                else
                                {
                                    // Unsigned references are recorded under the reference string
                                    // as read from metadata, while signed ones above are recorded
                                    // under AssemblyName.FullName.
                                    string stError = "Error: No assembly found for: " + assemblyRef;
                                    logEntries.AddReferenceCheckProblem(stError);
                                    failedDependencies[assemblyRef] = stError;
                                }
                            }
                        }
                    }
                }
            }

            // Matched by exact Location, so the main assembly must have been processed under the
            // very path the caller passed in.
            var mainAssembly = result.Values.First((ai) => { return ai.Location == assemblyPath; });
            // An interface assembly resolves unprefixed base type names against itself, so its
            // types are completed before the main assembly copies members from them.
            foreach (var interfaceItem in result.Values.Where((p) => { return p.IsInterface; }))
            {
                UpdateBaseTypes(interfaceItem, interfaceItem, result, frameworkAssemblies, logEntries);
            }
            // With a null externalAssembly, unprefixed base names resolve inside the main
            // assembly, and unresolved names in GAC assemblies are not reported.
            UpdateBaseTypes(mainAssembly, null, result, frameworkAssemblies, logEntries);
            return result;
        }

        /// <summary>
        /// Runs Analyze for each plug-in file with commonFolder as the probing base and merges all
        /// results into one bundle document. A failing file is remembered and the others still go
        /// into the bundle; the method returns false if any file failed, even though the bundle was
        /// written.
        /// </summary>
        public static bool DumpPlugInInfoBundle(IEnumerable<string> pluginFiles, string commonFolder, string outputFile, string exceptionFile, 
            string[] gacSearchPath, bool disableReferenceChecks = false, bool includeTypeInfos = true)
        {
            // The folder of the first plug-in serves as baseDir for module paths of interface and
            // GAC components. When the first file fails during analysis, its folder is still used.
            string firstPluginPath = null;
            var logEntries = new LogEntryList(disableReferenceChecks);
            var failedDependencies = new Dictionary<string, string>();
            var failedButFoundInGac = new HashSet<string>();

            IDictionary<string, AssemblyInfo> allAssemblies = new Dictionary<string, AssemblyInfo>();
            var fileExceptions = new Dictionary<string, Exception>();
            try
            {
                using (var outputStream = AuthFile.OpenWrite(outputFile))
                using (var xmlWriter = new XmlTextWriter(outputStream, null))
                {
                    xmlWriter.Formatting = Formatting.Indented;

                    foreach (var itf in pluginFiles)
                    {
                        try
                        {
                            if (String.IsNullOrEmpty(firstPluginPath))
                            {
                                firstPluginPath = Path.GetDirectoryName(itf);
                            }
                            // logEntries, failedDependencies and failedButFoundInGac are shared
                            // across all files, so the bundle reports them as one combined list.
                            var allAssembliesOfAssembly = AssemblyAnalyzer.Analyze(itf, commonFolder, includeTypeInfos, gacSearchPath, logEntries, failedDependencies, failedButFoundInGac);
                            foreach (var asm in allAssembliesOfAssembly)
                            {
                                // Check for duplicates
                                if (!allAssemblies.ContainsKey(asm.Key))
                                {
                                    allAssemblies.Add(asm);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A file that fails is recorded under its path, and the loop continues
                            // with the next file.
                            fileExceptions[itf] = ex;
                        }
                    }

                    xmlWriter.WriteStartElement("PlugInInformationBundle");

                    xmlWriter.WriteStartElement("PlugInComponents");
                    // IsPlugin is a property of each AssemblyInfo, so every plug-in reached
                    // through any file's analysis is written, not only the files passed in.
                    foreach (var asmInfoOfPlugin in allAssemblies.Values.Where((p) => {return p.IsPlugin;}))
                    {
                        xmlWriter.WriteStartElement("PlugInInformation");

                        DumpSinglePlugInInfo(asmInfoOfPlugin, includeTypeInfos, xmlWriter);
                        DumpRelatedFiles(xmlWriter, asmInfoOfPlugin, logEntries, Path.GetDirectoryName(asmInfoOfPlugin.Location));

                        xmlWriter.WriteEndElement();
                    }
                    xmlWriter.WriteEndElement();

                    // The Where filters are lazy; DumpInterfaceComponents enumerates its argument
                    // several times, and each pass filters again over the same dictionary.
                    DumpInterfaceComponents(allAssemblies.Values.Where((p) => {return p.IsInterface;}), includeTypeInfos, logEntries, firstPluginPath, xmlWriter);

                    DumpGacComponents(allAssemblies.Values.Where((p) => {return p.IsGAC;}), logEntries, firstPluginPath, xmlWriter);

                    // License resource names are reported only for dependencies, that is interface
                    // and GAC components; plug-ins write their own through DumpSinglePlugInInfo.
                    DumpDependentLicenseAgreementResourceInfos(allAssemblies.Where((ai) => { return ai.Value.IsInterface || ai.Value.IsGAC; }).ToDictionary((p) => p.Key, (p) => p.Value), xmlWriter);

                    DumpLogEntries(logEntries, xmlWriter);
                    DumpFailedDependencies(failedDependencies, failedButFoundInGac, xmlWriter);

                    xmlWriter.WriteEndElement();
                }

            }
            catch (Exception ex)
            {
                using (var fsExceptionFile = new AuthFileStream(exceptionFile, FileMode.Create, FileAccess.Write))
                using (var swExceptionFile = new StreamWriter(fsExceptionFile))
                {
                    swExceptionFile.Write(ex.Message);
                }
                return false;
            }
            // Runs only after the output document is closed, so failures of single files end up in
            // the exception file next to a complete bundle.
            if (fileExceptions.Any())
            {
                using (var fsExceptionFile = AuthFile.OpenWrite(exceptionFile))
                using (var swExceptionFile = new StreamWriter(fsExceptionFile))
                {
                    foreach (var keyValuePair in fileExceptions)
                    {
                        // Each line is "path:" followed by the exception text, with the same
                        // "BIFE|" marker as the single-file methods for unreadable images.
                        swExceptionFile.WriteLine(keyValuePair.Value is BadImageFormatException ? keyValuePair.Key + ":BIFE|" + Helper.GetExceptionText(keyValuePair.Value) : keyValuePair.Key + ":" + Helper.GetExceptionText(keyValuePair.Value));
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Single plug-in variant of the bundle method. References are probed from the plug-in's
        /// own folder, and the same sections are written under a PlugInInformation root.
        /// </summary>
        public static bool DumpPlugInInfo(string stPlugInPath, string stCommonFolder, string stOutputFile, string stExceptionFile, 
            string[] gacSearchPath, bool bDisableReferenceChecks = false, bool includeTypeInfos = true)
        {
            // This folder is both the probing base for references and the baseDir for module paths
            // of the plug-in, interfaces and GAC components.
            var stBaseDir = Path.GetDirectoryName(stPlugInPath);
            var logEntries = new LogEntryList(bDisableReferenceChecks);
            var failedDependencies = new Dictionary<string, string>();
            var failedButFoundInGac = new HashSet<string>();
            try
            {
                var allAssemblies = AssemblyAnalyzer.Analyze(stPlugInPath, stBaseDir, includeTypeInfos, gacSearchPath, logEntries, failedDependencies, failedButFoundInGac);
                // First throws when the plug-in is not in the result under exactly this path; the
                // general catch then writes only the message.
                var plugin_asm = allAssemblies.Values.First((ai) => { return ai.Location == stPlugInPath; });
                using (var outputStream = new AuthFileStream(stOutputFile, FileMode.Create, FileAccess.Write))
                using (var xmlWriter = new XmlTextWriter(outputStream, Encoding.UTF8))
                {
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.WriteStartElement("PlugInInformation");

                    DumpSinglePlugInInfo(plugin_asm, includeTypeInfos, xmlWriter);
                    DumpRelatedFiles(xmlWriter, plugin_asm, logEntries, stBaseDir);

                    DumpInterfaceComponents(allAssemblies.Values.Where((ai) => { return ai.IsInterface; }), includeTypeInfos, logEntries, stBaseDir, xmlWriter);
                    DumpGacComponents(allAssemblies.Values.Where((ai) => { return ai.IsGAC; }), logEntries, stBaseDir, xmlWriter);

                    DumpDependentLicenseAgreementResourceInfos(allAssemblies.Where((ai) => { return ai.Value.IsInterface || ai.Value.IsGAC; }).ToDictionary((p) => p.Key, (p) => p.Value), xmlWriter);

                    DumpLogEntries(logEntries, xmlWriter);
                    DumpFailedDependencies(failedDependencies, failedButFoundInGac, xmlWriter);
                    xmlWriter.WriteEndElement();
                }
                return true;
            }
            catch (BadImageFormatException biex)
            {
                using (var ds = AuthFile.OpenWrite(stExceptionFile))
                using (var dw = new StreamWriter(ds))
                {
                    dw.Write("BIFE|" + Helper.GetExceptionText(biex));
                    dw.Close();
                }
                return false;
            }
            catch (Exception ex)
            {
                using (var fsExceptionFile = new AuthFileStream(stExceptionFile, FileMode.Create, FileAccess.Write))
                using (var swExceptionFile = new StreamWriter(fsExceptionFile))
                {
                    swExceptionFile.Write(ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Writes the assembly identity and descriptive attributes of a plug-in, then its license
        /// data, GUID, version and key, and finally its type infos. Optional text attributes are
        /// left out when empty.
        /// </summary>
        private static void DumpSinglePlugInInfo(AssemblyInfo asmInfoOfPlugin, bool includeTypeInfos, XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteElementString("AssemblyName", asmInfoOfPlugin.FullName);
            xmlWriter.WriteElementString("CodeBase", asmInfoOfPlugin.Location);
            xmlWriter.WriteElementString("ProcessorArchitecture", asmInfoOfPlugin.ProcessorArchitecture);
            if (!string.IsNullOrEmpty(asmInfoOfPlugin.Title))
            {
                xmlWriter.WriteElementString("Title", asmInfoOfPlugin.Title);
            }
            if (!string.IsNullOrEmpty(asmInfoOfPlugin.Description))
            {
                xmlWriter.WriteElementString("Description", asmInfoOfPlugin.Description);
            }
            if (!string.IsNullOrEmpty(asmInfoOfPlugin.Company))
            {
                xmlWriter.WriteElementString("Company", asmInfoOfPlugin.Company);
            }
            if (!string.IsNullOrEmpty(asmInfoOfPlugin.Product))
            {
                xmlWriter.WriteElementString("Product", asmInfoOfPlugin.Product);
            }
            if (!string.IsNullOrEmpty(asmInfoOfPlugin.Copyright))
            {
                xmlWriter.WriteElementString("Copyright", asmInfoOfPlugin.Copyright);
            }
            if (!string.IsNullOrEmpty(asmInfoOfPlugin.Trademark))
            {
                xmlWriter.WriteElementString("Trademark", asmInfoOfPlugin.Trademark);
            }
            // PluginInfo is read without a null check, so callers must pass an assembly that
            // ProcessAssembly marked as a plug-in (one with a plug-in GUID).
            if (asmInfoOfPlugin.PluginInfo.APLayer != null)
            {
                xmlWriter.WriteElementString("AutomationPlatformLayer", asmInfoOfPlugin.PluginInfo.APLayer.Value.ToString());
            }
            if (asmInfoOfPlugin.PluginInfo.LicenseProtection != null)
            {
                xmlWriter.WriteStartElement("LicenseProtectionData");
                foreach (var item in asmInfoOfPlugin.PluginInfo.LicenseProtection)
                {
                    xmlWriter.WriteElementString("Data", item);
                }
                xmlWriter.WriteEndElement();
            }
            if (asmInfoOfPlugin.PluginInfo.AlternateLicenseProtection != null)
            {
                xmlWriter.WriteStartElement("AlternativeLicenseProtectionData");
                foreach (var item in asmInfoOfPlugin.PluginInfo.AlternateLicenseProtection)
                {
                    xmlWriter.WriteElementString("Data", item);
                }
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteStartElement("Name");
            xmlWriter.WriteElementString("Guid", asmInfoOfPlugin.PluginInfo.Guid.ToString());
            xmlWriter.WriteElementString("Version", asmInfoOfPlugin.Version.ToString());
            xmlWriter.WriteEndElement();
            // Key flags are written only together with a key; a PlugInKeyAttribute with only the
            // key argument yields an empty flags array, and PlugInKeyFlag is then written as an
            // empty string.
            if (!string.IsNullOrEmpty(asmInfoOfPlugin.PluginInfo.Key))
            {
                xmlWriter.WriteElementString("PlugInKey", asmInfoOfPlugin.PluginInfo.Key);
                if (asmInfoOfPlugin.PluginInfo.KeyFlags != null)
                {
                    xmlWriter.WriteElementString("PlugInKeyFlag", string.Join(";", asmInfoOfPlugin.PluginInfo.KeyFlags));    // the flag names are seperated by a semicolon for the product info
                }
            }
            // Both values come from the first two fixed arguments of
            // AlternativeLicenseInformationTextAttribute.
            if (asmInfoOfPlugin.PluginInfo.HasAlternativeLicenseInformationText)
            {
                xmlWriter.WriteElementString("AlternativeLicenseInformationTextResourceName", asmInfoOfPlugin.PluginInfo.AlternativeLicenseInformationTextName);
                xmlWriter.WriteElementString("AlternativeLicenseInformationTextResourceIdentifier", asmInfoOfPlugin.PluginInfo.AlternativeLicenseInformationTextIdenifier);
            }
            if (!string.IsNullOrEmpty(asmInfoOfPlugin.LicenseAgreementResourceName))
            {
                xmlWriter.WriteElementString("LicenseAgreementResourceName", asmInfoOfPlugin.LicenseAgreementResourceName);
            }
            // With includeTypeInfos false, ProcessAssembly never reads types, so this section
            // would be empty anyway and is left out.
            if (includeTypeInfos)
            {
                xmlWriter.WriteStartElement("TypeInfos");
                foreach (var item in asmInfoOfPlugin.Types)
                {
                    DumpTypeInfo(item, false, false, xmlWriter);
                }
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Lists each unresolved reference with its error text, and whether Assembly.Load found it
        /// in the GAC. With SortResults the entries are ordered by name through a fresh dictionary.
        /// </summary>
        private static void DumpFailedDependencies(Dictionary<string, string> failedDependencies, HashSet<string> failedButFoundInGac, XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("FailedDependencies");
            foreach (var item in SortResults ? failedDependencies.OrderBy((p) => p.Key).ToDictionary((kvp) => kvp.Key, (kvp) => kvp.Value) : failedDependencies)
            {
                xmlWriter.WriteStartElement("FailedDependency");
                xmlWriter.WriteElementString("Name", item.Key);
                xmlWriter.WriteElementString("Cause", item.Value);
                // Written as "True" or "False" through bool.ToString.
                xmlWriter.WriteElementString("FoundInGac", failedButFoundInGac.Contains(item.Key).ToString());
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The LogEntries element is always present, but with SortResults set its content is left
        /// out, so test output does not depend on the order in which messages were logged.
        /// </summary>
        private static void DumpLogEntries(LogEntryList logEntries, XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("LogEntries");
            if (!SortResults)
            {
                foreach (var item in logEntries)
                {
                    xmlWriter.WriteStartElement("LogEntry");
                    xmlWriter.WriteAttributeString("type", item.Type.ToString());
                    xmlWriter.WriteString(item.Text);
                    xmlWriter.WriteEndElement();
                }
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes one entry per dependency that has a license agreement resource name; dependencies
        /// without one are skipped.
        /// </summary>
        private static void DumpDependentLicenseAgreementResourceInfos(Dictionary<string, AssemblyInfo> dependentLicenseAgreementResourceInfos, XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("DependentLicenseAgreementResourceInfos");
            var resourceInfos = dependentLicenseAgreementResourceInfos;
            if (SortResults)
            {
                resourceInfos = resourceInfos.OrderBy((kvp) => kvp.Value.FullName).ToDictionary((kvp) => kvp.Key, (kvp) => kvp.Value);
            }
            foreach (var kvp in resourceInfos)
            {
                var assemblyInfo = kvp.Value;
                if (!string.IsNullOrEmpty(assemblyInfo.LicenseAgreementResourceName))
                {
                    xmlWriter.WriteStartElement("LicenseAgreementResourceInfo");
                    xmlWriter.WriteAttributeString("AssemblyName", assemblyInfo.FullName);
                    xmlWriter.WriteAttributeString("LicenseAgreementResourceName", assemblyInfo.LicenseAgreementResourceName);
                    xmlWriter.WriteEndElement();
                }
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes name, codebase and related files for each GAC assembly that was analyzed. baseDir
        /// only affects how module file names are matched against related files.
        /// </summary>
        private static void DumpGacComponents(IEnumerable<AssemblyInfo> gacComponents, LogEntryList logEntries, string baseDir, XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("GacComponents");
            var gacs = gacComponents;
            if (SortResults)
            {
                gacs = gacComponents.OrderBy((gac) => gac.FullName);
            }
            foreach (var gac in gacs)
            {
                xmlWriter.WriteStartElement("GacComponent");
                xmlWriter.WriteElementString("Name", gac.FullName);
                xmlWriter.WriteElementString("Codebase", gac.Location);
                DumpRelatedFiles(xmlWriter, gac, logEntries, baseDir);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes each interface assembly with its own types, followed by the types it forwards to
        /// other interface assemblies in this set, and then its related files.
        /// </summary>
        private static void DumpInterfaceComponents(IEnumerable<AssemblyInfo> interfaceAssemblies, bool includeTypeInfos, LogEntryList logEntries, string baseDir, XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("InterfaceComponents");
            foreach (var itf in interfaceAssemblies)
            {
                xmlWriter.WriteStartElement("InterfaceComponent");
                xmlWriter.WriteElementString("Name", itf.FullName);
                xmlWriter.WriteElementString("Codebase", itf.Location);
                xmlWriter.WriteElementString("RuntimeVersion", itf.RuntimeVersion);
                if (includeTypeInfos)
                {
                    xmlWriter.WriteStartElement("TypeInfos");
                    foreach (var typeInfo in itf.Types)
                    {
                        DumpTypeInfo(typeInfo, true, false, xmlWriter);
                    }
                    // Each forwarded type name is looked up in all interface assemblies by
                    // old-style full name, and the first match is taken. Names that no assembly in
                    // this set defines are dropped, so forwarding to an assembly outside the set
                    // produces no entry.
                    foreach (var item in itf.ExportedTypes.Select((forwardedTypeName) => { return interfaceAssemblies.Select((asm) => { return asm.Types.FirstOrDefault((t) => { return Helper.ConvertTypeToOldStyle(t.FullName) == Helper.ConvertTypeToOldStyle(forwardedTypeName); }); }).FirstOrDefault((type) => { return type != null; }); }).Where((type) => { return type != null; }))
                    {
                        DumpTypeInfo(item, true, true, xmlWriter);
                    }
                    xmlWriter.WriteEndElement();
                }
                DumpRelatedFiles(xmlWriter, itf, logEntries, baseDir);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Lists three kinds of files that ship with an assembly: declared additional file
        /// references, separate module files and satellite resource assemblies.
        /// </summary>
        private static void DumpRelatedFiles(XmlTextWriter xmlWriter, AssemblyInfo assemblyInfo, LogEntryList logEntries, string baseDir)
        {
            xmlWriter.WriteStartElement("RelatedFiles");
            // The absolute paths come back as an out list so the module loop can skip modules
            // already listed as linked resources.
            var resolvedAdditionalRelatedFiles = ResolveRelatedFilesEntries(assemblyInfo, logEntries, out var absolutePathsOfRelatedFiles);
            foreach (var relativePathOfRelatedFile in resolvedAdditionalRelatedFiles)
            {
                xmlWriter.WriteElementString("LinkedResource", relativePathOfRelatedFile);
            }
            foreach (var module in assemblyInfo.ModuleFiles)
            {
                var absoluteModulePath = Path.Combine(baseDir, module);
                // A module is tested both as a path combined with baseDir and as its raw name. For
                // the bundle, baseDir is the first plug-in's folder and not necessarily the folder
                // of this assembly.
                if (!absolutePathsOfRelatedFiles.Contains(absoluteModulePath) && !absolutePathsOfRelatedFiles.Contains(module))
                {
                    xmlWriter.WriteElementString("ModuleFile", module);
                }
            }
            foreach (var satelliteAssembly in GetSatteliteAssemblies(assemblyInfo.Location, logEntries))
            {
                xmlWriter.WriteElementString("SatelliteAssembly", satelliteAssembly);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Looks one level below the assembly folder for culture-named folders that hold
        /// "&lt;name&gt;.resources.dll". Example: for "C:\p\Foo.dll" it checks
        /// "C:\p\de\Foo.resources.dll" and returns "de\Foo.resources.dll" when that file is a real
        /// assembly.
        /// </summary>
        private static IEnumerable<string> GetSatteliteAssemblies(string assemblyLocation, LogEntryList logEntries)
        {
            var assemblyFolder = Path.GetDirectoryName(assemblyLocation);
            var assemblySimpleFileName = Path.GetFileName(assemblyLocation);
            // ChangeExtension replaces only the last extension, so "Foo.dll" becomes
            // "Foo.resources.dll".
            var satelliteFileName = Path.ChangeExtension(assemblySimpleFileName, ".resources.dll");
            var satelliteAssemblies = new List<string>();
            foreach (var directory in System.IO.Directory.GetDirectories(assemblyFolder))
            {
                var directoryInfo = new DirectoryInfo(directory);
                CultureInfo cultureInfo = null;
                try
                {
                    // Folder names that are not cultures make GetCultureInfo throw, and they are
                    // skipped silently.
                    cultureInfo = CultureInfo.GetCultureInfo(directoryInfo.Name);
                }
                catch
                {
                }
                // An empty culture name (the invariant culture) is skipped, so only
                // language-specific folders count.
                if (cultureInfo != null && !string.IsNullOrEmpty(cultureInfo.Name))
                {
                    var relativeSatellitePath = Path.Combine(cultureInfo.Name, satelliteFileName);   // path relative to location of the main assembly
                    var absoluteSatellitePath = Path.Combine(assemblyFolder, relativeSatellitePath); // absolute path to satellite assembly
                    if (AuthFile.Exists(absoluteSatellitePath))
                    {
                        try
                        {
                            using (var fs = new FileStream(absoluteSatellitePath, FileMode.Open, FileAccess.Read))
                            using (var pe = new PEReader(fs))
                            {
                                // A file with metadata but no assembly manifest, such as a plain
                                // module, is not listed as a satellite.
                                if (pe.GetMetadataReader().IsAssembly)
                                {
                                    satelliteAssemblies.Add(relativeSatellitePath);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            logEntries.AddWarning($"Exception {ex.Message} while trying to load satellite assembly {absoluteSatellitePath}");
                        }
                    }
                }
            }
            return satelliteAssemblies;
        }

        /// <summary>
        /// Resolves every AdditionalFileReferencesAttribute entry against the assembly's folder. It
        /// returns paths relative to that folder and, through the out list, the absolute paths
        /// found. Errors are logged per reference and do not stop the others.
        /// </summary>
        private static IEnumerable<string> ResolveRelatedFilesEntries(AssemblyInfo assemblyInfo, LogEntryList logEntries, out IList<string> absolutePathsOfRelatedFiles)
        {
            // An assembly without additional file references yields two empty collections, never
            // null.
            if (assemblyInfo.AdditionalFileReferences.Entries == null)
            {
                absolutePathsOfRelatedFiles = new List<string>();
                return new string[0];
            }
            var assemblyFolder = Path.GetDirectoryName(assemblyInfo.Location);
            var relativePathsOfRelatedFiles = new List<string>();
            absolutePathsOfRelatedFiles = new List<string>();
            foreach (var additionalFileEntries in assemblyInfo.AdditionalFileReferences.Entries)
            {
                try
                {
                    foreach (var relativeFilePathOfAssemblyDeclaredRelatedFile in additionalFileEntries.FileReferences)
                    {
                        try
                        {
                            // Rooted paths are rejected and logged as errors, because every entry
                            // must be relative to the assembly folder.
                            if (Path.IsPathRooted(relativeFilePathOfAssemblyDeclaredRelatedFile))
                            {
                                logEntries.AddError("While checking the additional references for Assembly " + assemblyInfo.Location + 
                                    ", the absolute path '" + relativeFilePathOfAssemblyDeclaredRelatedFile + "' was found, only relative paths are allowed.");
                            }
                            else if (additionalFileEntries.UsePatternMatching)
                            {
                                // GetFilesRecursively returns absolute paths; each one is made
                                // relative again by cutting off the assembly folder prefix.
                                IList<string> relativePathsOfDiscoveredFilesForPattern = GetFilesRecursively(assemblyFolder, relativeFilePathOfAssemblyDeclaredRelatedFile);
                                foreach (var absolutePathOfDiscoveredFileForPattern in relativePathsOfDiscoveredFilesForPattern)
                                {
                                    absolutePathsOfRelatedFiles.Add(absolutePathOfDiscoveredFileForPattern);
                                    var relativeFilePathOfDiscoveredFile = GetRelativePath(assemblyFolder, absolutePathOfDiscoveredFileForPattern);
                                    relativePathsOfRelatedFiles.Add(relativeFilePathOfDiscoveredFile);
                                }
                                // A pattern with no match is an error unless the entry was
                                // declared with Optional=true.
                                if (relativePathsOfDiscoveredFilesForPattern.Count == 0 && !additionalFileEntries.Optional)
                                {
                                    logEntries.AddError("While checking the additional references for Assembly " + assemblyInfo.Location + 
                                        ", the wildcard '" + relativeFilePathOfAssemblyDeclaredRelatedFile + "' did not match any files.");
                                }
                            }
                            else
                            {
                                //Only file path reference
                                string relativeFilePathOfDiscoveredFile = relativeFilePathOfAssemblyDeclaredRelatedFile;
                                // A plain entry is kept as written when the file exists, so the
                                // relative path in the report is the declared text, not a
                                // normalized one.
                                var absoluteFilePathOfDiscoveredFile = Path.Combine(assemblyFolder, relativeFilePathOfDiscoveredFile);
                                if (AuthFile.Exists(absoluteFilePathOfDiscoveredFile))
                                {
                                    absolutePathsOfRelatedFiles.Add(absoluteFilePathOfDiscoveredFile);
                                    relativePathsOfRelatedFiles.Add(relativeFilePathOfDiscoveredFile);
                                }
                                else if (!additionalFileEntries.Optional)
                                {
                                    logEntries.AddError("While checking the additional references for Assembly " + assemblyInfo.Location + 
                                        ", the reference '" + relativeFilePathOfDiscoveredFile + "' was not found at '" + absoluteFilePathOfDiscoveredFile + "'.");
                                }
                            }
                        }
                        catch (Exception ex)
                        {                    
                            // Catches failures on one reference, such as a pattern folder that
                            // cannot be read or a relative path error, and goes on with the next
                            // reference.
                            logEntries.AddError("Exception " + ex.Message + " while trying to check additional reference '" + relativeFilePathOfAssemblyDeclaredRelatedFile + "' of assembly '" + assemblyInfo.Location + "'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures while enumerating an entry's FileReferences, which skips
                    // the rest of that entry.
                    logEntries.AddError("Exception " + ex.Message + " while trying to check additional references of " + assemblyInfo.Location);
                }
            }
            return relativePathsOfRelatedFiles;
        }

        /// <summary>
        /// Cuts the root and one separator off the front. Example: root "C:\p" and full path
        /// "C:\p\sub\a.txt" give "sub\a.txt" (Substring(5)). The prefix test is case-sensitive and
        /// throws when the path is not below the root.
        /// </summary>
        private static string GetRelativePath(string stRootPath, string stFullPath)
        {
            if (!stFullPath.StartsWith(stRootPath))
            {
                throw new InvalidOperationException("Relative path calculation: " + stFullPath + " is no sub path of " + stRootPath);
            }
            return stFullPath.Substring(stRootPath.Length + 1);
        }

        /// <summary>
        /// Splits a relative pattern on both separator kinds and matches it part by part from
        /// stBaseDir. Example: "res\*.xml" looks for folders named "res" and returns absolute paths
        /// of the .xml files directly inside them.
        /// </summary>
        private static IList<string> GetFilesRecursively(string stBaseDir, string referencedFile)
        {
            var relativeDirs = referencedFile.Split(new[]{Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar});
            if (relativeDirs.Length == 0)
            {
                return new string[0];
            }

            List<string> results = new List<string>();
            GetFilesRecursively(stBaseDir, relativeDirs, 0, results);
            return results;
        }

        /// <summary>
        /// Each part except the last is matched against directory names and the last against file
        /// names. A "**" part also matches zero folders, and is tried again one level deeper, so it
        /// matches any number of directory levels.
        /// </summary>
        private static void GetFilesRecursively(string stBaseDir, string[] patternParts, int level, List<string> result)
        {
            // The last part is a file-name pattern, searched only in the current folder, so "**"
            // in last position matches every file of one folder and does not recurse.
            var newLevel = level + 1;
            var searchPattern = patternParts[level];
            if (newLevel == patternParts.Length)
            {
                var files = Directory.GetFiles(stBaseDir, searchPattern, SearchOption.TopDirectoryOnly);
                result.AddRange(files);
                return;
            }
            // Lets "**" stand for zero folders by trying the next part in the current folder
            // first.
            if (searchPattern == "**")
            {
                GetFilesRecursively(stBaseDir, patternParts, newLevel, result);
            }
            // Other parts are used as folder-name patterns; "**" passed as a pattern matches every
            // subfolder, which lets the recursion below visit the whole tree.
            var subDirectories = Directory.GetDirectories(stBaseDir, searchPattern, SearchOption.TopDirectoryOnly);
            foreach (var dir in subDirectories)
            {
                var subDirectory = Path.Combine(stBaseDir, dir);
                // The same "**" part is applied again below this directory, which also tries the
                // next part there, so "a\**\x.txt" finds "a\x.txt" and "a\b\c\x.txt".
                if (searchPattern == "**")
                {
                    GetFilesRecursively(subDirectory, patternParts, level, result);
                }
                else
                {
                    GetFilesRecursively(subDirectory, patternParts, newLevel, result);
                }
            }
        }

        /// <summary>
        /// For a released class or struct this returns the members as "member: &lt;old-style
        /// signature&gt;" joined with ";". It is plain text, not a hash, and it includes members
        /// merged in from base types. Other types, or types that are not released, give null.
        /// </summary>
        private static string CalculateClassChecksum(BaseTypeWithMembersInfo typeInfo)
        {
            if (!(typeInfo is ClassInfo) && !(typeInfo is StructInfo))
            {
                return null;
            }

            if (!typeInfo.Released)
            {
                return null;
            }

            // Without sorting, the text follows the order in which members were added to the type;
            // SortResults sorts the lines to keep them stable in tests.
            if (SortResults)
            {
                return string.Join(";", typeInfo.Members.Select((m) => { return "member: " + Helper.ConvertMemberToOldStyle(m); }).OrderBy((p) => p));
            }
            return string.Join(";", typeInfo.Members.Select((m) => { return "member: " + Helper.ConvertMemberToOldStyle(m); }));
        }

        /// <summary>
        /// Builds one line per implemented interface and per member, sorts them, joins them with
        /// newlines and hashes the text with string.GetHashCode. Interfaces come from
        /// InterfaceRefNamesForChecksum, which was built without full assembly qualification.
        /// Returns null when the interface is not released.
        /// </summary>
        private static int? CalculateInterfaceChecksum(InterfaceInfo itfInfo)
        {
            if (itfInfo == null)
            {
                return null;
            }

            if (!itfInfo.Released)
            {
                return null;
            }

            List<string> signatureLines = new List<string>();
            foreach (var interfaceRefName in itfInfo.InterfaceRefNamesForChecksum)
            {
                signatureLines.Add("interface: " + Helper.ConvertTypeToOldStyle(interfaceRefName));
            }
            foreach (var member in itfInfo.Members)
            {
                signatureLines.Add("member: " + Helper.ConvertMemberToOldStyle(member));
            }

            // We have to sort them, since we get out values different between several executions
            signatureLines.Sort();
            var sb = new StringBuilder();
            foreach (var item in signatureLines)
            {
                sb.AppendLine(item);
            }
            // The hash comes from string.GetHashCode, so the value depends on the runtime's string
            // hashing.
            return sb.ToString().GetHashCode();
        }

        /// <summary>
        /// Hashes the old-style form of the delegate's Invoke signature as stored by
        /// ProcessDelegate; unreleased delegates give null.
        /// </summary>
        private static int? CalculateDelegateChecksum(DelegateInfo delegateInfo)
        {
            if (!delegateInfo.Released)
            {
                return null;
            }

            return Helper.ConvertMemberToOldStyle(delegateInfo.Method).GetHashCode();
        }

        /// <summary>
        /// Opens one file and reads its identity, architecture, assembly attributes, references,
        /// type references, forwarded types and modules into a new AssemblyInfo. Type details are
        /// read only when includeTypeInfos is set. Reference-check problems are logged for plug-ins
        /// referenced from another assembly and for interface assemblies that reference
        /// strong-named non-framework assemblies.
        /// </summary>
        private static AssemblyInfo ProcessAssembly(bool isMainPlugin, string assemblyPath, bool includeTypeInfos, LogEntryList logEntries)
        {
            using (var fsAsm = AuthFile.OpenRead(assemblyPath))
            {
                var peReader = new PEReader(fsAsm);
                var metaReader = peReader.GetMetadataReader();
                
                var asmDef = metaReader.GetAssemblyDefinition();
                // The token is derived from the full public key in the assembly definition and
                // written in lower-case hex.
                var publicKeyToken = Helper.ToHexToken(Helper.GetKeyTokenFromFullKey(metaReader.GetBlobBytes(asmDef.PublicKey))).ToLower();
                var asmName = metaReader.GetString(asmDef.Name);
                var culture = GetCulture(metaReader, asmDef.Culture);
                
                var header = peReader.PEHeaders;

                System.Reflection.ProcessorArchitecture architecture;
                // Maps the PE machine type to a ProcessorArchitecture name. I386 without
                // Requires32Bit counts as MSIL (AnyCPU), I386 with it as X86, and Amd64 as Amd64.
                // Any other machine type throws, which ends the whole analysis of this file.
                switch (header.CoffHeader.Machine)
                {
                    case Machine.I386:
                        if ((header.CorHeader.Flags & CorFlags.Requires32Bit) != 0)
                        {
                            architecture = System.Reflection.ProcessorArchitecture.X86;
                        }
                        else
                        {
                            architecture = System.Reflection.ProcessorArchitecture.MSIL;
                        }
                        break;
                    case Machine.Amd64:
                        architecture = System.Reflection.ProcessorArchitecture.Amd64;
                        break;
                    default:
                        throw new InvalidOperationException(string.Format("Unhandled machine type: {0}", header.CoffHeader.Machine));
                }

                // The metadata version string becomes the RuntimeVersion written for interface
                // components.
                var asmInfo = new AssemblyInfo(assemblyPath, asmName, asmDef.Version, culture, publicKeyToken, architecture.ToString(), metaReader.MetadataVersion);
                
                ProcessAssemblyAttributes(metaReader, asmInfo, asmDef);
                // Must run after ProcessAssemblyAttributes, because IsPlugin depends on the
                // plug-in info it attaches.
                if (!isMainPlugin && asmInfo.IsPlugin)
                {
                    logEntries.AddReferenceCheckProblem("Plug-in component '" + asmInfo.FullName + "' is directly referenced. This is not allowed!");
                }
                // A license resource name from the assembly attribute takes priority. Next comes a
                // manifest resource with the license-text suffix, and last the attribute scan
                // below.
                if (string.IsNullOrEmpty(asmInfo.LicenseAgreementResourceName))
                {
                    asmInfo.LicenseAgreementResourceName = GetLicenseAgreementResourceName(metaReader);
                    if (string.IsNullOrEmpty(asmInfo.LicenseAgreementResourceName))
                    {
                        // Scans the assembly attributes a second time just for the license
                        // attribute; it can only change the result when ProcessAssemblyAttributes
                        // did not already set the name.
                        ProcessAttributes(metaReader, asmDef.GetCustomAttributes(), (fullName, attrib) =>
                        {
                            switch (fullName)
                            {
                                case "_3S.ElreVia.Core.Components.LicenseAgreementResourceNameAttribute":
                                    asmInfo.LicenseAgreementResourceName = GetFirstFixedValueAsString(attrib);
                                    break;
                            }
                        });
                    }
                }

                // Each reference is rebuilt into a full name from name, version, culture and the
                // hex form of its key or token, so the Analyze queue can compare it with
                // AssemblyInfo.FullName.
                foreach (var assemblyRef in metaReader.AssemblyReferences)
                {
                    var aRef = metaReader.GetAssemblyReference(assemblyRef);
                    var culture2 = GetCulture(metaReader, aRef.Culture);
                    var key = Helper.ToHexToken(metaReader.GetBlobBytes(aRef.PublicKeyOrToken));
                    var fullName = AssemblyInfo.GetAssemblyFullName(metaReader.GetString(aRef.Name), aRef.Version, culture2, key);
                    // References whose simple name is also declared as an additional file
                    // reference are not recorded as assembly references, so Analyze does not probe
                    // them.
                    var name = new AssemblyName(fullName);
                    // Add assembly only as reference, if it's not an additional relative file reference
                    if (!Helper.IsAdditionalFileReference(asmInfo, name.Name))
                    {
                        // The hex text "null" marks a reference without key or token; such
                        // unsigned references are allowed from interface components.
                        if (asmInfo.IsInterface && !key.Equals("null", StringComparison.InvariantCultureIgnoreCase) && !Helper.IsFrameworkKeyToken(name))
                        {
                            logEntries.AddReferenceCheckProblem("Interface component '" + asmInfo.FullName + "' references strong named assembly '" + fullName + "'. This is not allowed!");
                        }
                        asmInfo.AddAssemblyReferences(fullName);
                    }
                }

                // Every type reference name is recorded without scope, so two references with the
                // same name in different assemblies give the same string.
                foreach (var typeRefHandle in metaReader.TypeReferences)
                {
                    var typeRef = metaReader.GetTypeReference(typeRefHandle);
                    string fullName = GetFullName(metaReader, typeRef, false);
                    asmInfo.AddTypeReference(fullName);
                }

                // Only forwarders are kept; DumpInterfaceComponents later resolves them against
                // the types of other interface assemblies.
                foreach (var typeRefHandle in metaReader.ExportedTypes)
                {
                    var typeRef = metaReader.GetExportedType(typeRefHandle);
                    if (typeRef.IsForwarder)
                    {
                        var fullName = GetFullName(metaReader, typeRef);
                        asmInfo.AddExportedType(fullName);
                    }
                }

                // Modules
                var assemblyDir = Path.GetDirectoryName(assemblyPath);
                // The manifest module's own file usually resolves to assemblyPath and is then not
                // added; a different file name that exists next to the assembly is recorded as a
                // module.
                var moduleDef = metaReader.GetModuleDefinition();
                var moduleFileName = metaReader.GetString(moduleDef.Name);
                var modulePath = Path.Combine(assemblyDir, moduleFileName);

                if (assemblyPath != modulePath && AuthFile.Exists(modulePath))
                {
                    asmInfo.AddModule(moduleFileName);
                }

                // Only file entries with metadata count as modules; plain resource files in the
                // file table are ignored.
                foreach (var fileHandle in metaReader.AssemblyFiles)
                {
                    var assemblyFile = metaReader.GetAssemblyFile(fileHandle);
                    if (assemblyFile.ContainsMetadata)
                    {
                        moduleFileName = metaReader.GetString(assemblyFile.Name);
                        modulePath = Path.Combine(assemblyDir, moduleFileName);
                        if (assemblyPath != modulePath && AuthFile.Exists(modulePath))
                        {
                            asmInfo.AddModule(moduleFileName);
                        }
                    }
                }

                // Nil handles are skipped, and ProcessType itself drops the "<Module>" pseudo
                // type.
                if (includeTypeInfos)
                {
                    foreach (var typeDefHandle in metaReader.TypeDefinitions)
                    {
                        if (!typeDefHandle.IsNil)
                        {
                            ProcessType(metaReader, typeDefHandle, asmInfo);
                        }
                    }
                }
                return asmInfo;
            }
        }

        /// <summary>
        /// Builds "Outer+Inner" names by walking up the declaring types. Example: Inner nested in
        /// Mid nested in NS.Outer gives "NS.Outer+Mid+Inner"; only the outermost type adds its
        /// namespace.
        /// </summary>
        private static string GetNestedTypeFullName(MetadataReader metaReader, TypeDefinitionHandle typeDefHandle)
        {
            var typeDef = metaReader.GetTypeDefinition(typeDefHandle);
            if (typeDef.IsNested)
            {
                var typeName = metaReader.GetString(typeDef.Name);
                //If the type is nested we have a + in the type description
                typeName = GetNestedTypeFullName(metaReader, typeDef.GetDeclaringType()) + "+" + typeName;
                return typeName;
            }
            return GetFullName(metaReader, typeDef);
        }

        /// <summary>
        /// Decides whether a type is reported and turns it into an InterfaceInfo or a class-like
        /// info. Before that it reads the type GUID, the released marker, the system interface name
        /// and the forwarded-from name from the type's attributes.
        /// </summary>
        private static void ProcessType(MetadataReader metaReader, TypeDefinitionHandle typeDefHandle, AssemblyInfo assemblyInfo)
        {
            var typeDef = metaReader.GetTypeDefinition(typeDefHandle);

            string typeFullName;
            if (typeDef.IsNested)
            {
                typeFullName = GetNestedTypeFullName(metaReader, typeDefHandle);
            }
            else
            {
                typeFullName = GetFullName(metaReader, typeDef);
            }

            // "<Module>" holds module-level members and is never reported as a type.
            if (typeFullName == "<Module>")
            {
                return;
            }

            // These are bit tests on the visibility field with TypeAttributes values Public=1,
            // NestedPublic=2 and NestedPrivate=3, so a nested private type passes both tests.
            bool bPublic = typeDef.Attributes.HasFlag(TypeAttributes.Public);
            bool bNestedPublic = typeDef.Attributes.HasFlag(TypeAttributes.NestedPublic);
            // TypeAttributes.Interface and ClassSemanticsMask have the same value, so this is the
            // interface test.
            bool bIsInterface = (typeDef.Attributes & TypeAttributes.ClassSemanticsMask) == TypeAttributes.ClassSemanticsMask;
            bool bIsClass = (typeDef.Attributes & TypeAttributes.NotPublic) == 0;
            bool bAbstract = typeDef.Attributes.HasFlag(TypeAttributes.Abstract);
            bool isReleased = false;
            Guid typeGuid = Guid.Empty;

            string systemInterface = null;
            string typeForwardedFrom = null;

            ProcessAttributes(metaReader, typeDef.GetCustomAttributes(), (fullName, attrib) =>
            {
                switch (fullName)
                {
                    case "_3S.ElreVia.Core.Components.TypeGuidAttribute":
                        // Guid.Parse throws on a malformed or empty argument, and that aborts
                        // processing of the whole assembly.
                        typeGuid = Guid.Parse(GetFirstFixedValueAsString(attrib));
                        break;
                    case "_3S.ElreVia.Core.Components.ReleasedClassAttribute":
                    case "_3S.ElreVia.Core.Components.ReleasedInterfaceAttribute":
                    case "_3S.ElreVia.Core.Components.ReleasedDelegateAttribute":
                        isReleased = true;
                        break;
                    case "_3S.ElreVia.Core.Components.SystemInterfaceAttribute":
                        systemInterface = GetFirstFixedValueAsString(attrib);
                        break;
                    case "_3S.ElreVia.Core.Components.APTypeForwardedFromAttribute":
                        typeForwardedFrom = GetFirstFixedValueAsString(attrib);
                        break;
                }
            });

            if (!assemblyInfo.IsInterface)
            {
                // Trace: a top-level public type (visibility 1) passes only the Public test, so
                // the XOR is true and it is kept; a top-level internal type (0) and a nested
                // private type (3) give false and are dropped unless abstract or given a GUID.
                if (!(bPublic ^ bNestedPublic) // pub XOR nested pub
                && !bAbstract
                && typeGuid == Guid.Empty)
                {
                    return;
                }
                // In non-interface assemblies a nested type is kept only when it has its own GUID.
                if (typeDef.IsNested && typeGuid == Guid.Empty)
                {
                    return;
                }
            }
            // its an interface assembly
            else
            {
                // In interface assemblies only interfaces are filtered, by the case where both
                // visibility tests agree, for example a top-level internal interface. With
                // SortResults set this filter is skipped and those interfaces are kept.
                if (!SortResults
                && (bPublic == bNestedPublic)
                && bIsInterface)
                {
                    return;
                }
            }

            // Anything that is not an interface goes through ProcessClass, which then decides
            // between enum, delegate, struct and class from the base type.
            TypeInfo typeInfo = null;
            if (bIsInterface)
            {
                typeInfo = ProcessInterface(metaReader, typeDef, typeFullName, assemblyInfo);
                typeInfo.Released = isReleased;
                typeInfo.TypeGuid = typeGuid;
                typeInfo.APTypeForwardFrom = typeForwardedFrom;
            }
            else if (bIsClass)
            {
                typeInfo = ProcessClass(metaReader, typeDef, typeFullName, assemblyInfo);
                typeInfo.Released = isReleased;
                typeInfo.TypeGuid = typeGuid;
                typeInfo.APTypeForwardFrom = typeForwardedFrom;

                if (typeInfo.Type == FoundType.Class)
                {
                    if (systemInterface != null)
                    {
                        ((ClassInfo)typeInfo).SystemInterface = systemInterface;
                    }
                }
            }

            if (typeInfo != null)
            {
                assemblyInfo.AddType(typeInfo);
            }
        }

        /// <summary>
        /// Returns the names of the directly implemented interfaces without duplicates. Referenced
        /// ones are scoped "[.assembly X]" names, local ones are plain full names, and generic
        /// instantiations are decoded signatures in old-style form. buildAssemblyQualifiedName
        /// switches between simple and full assembly names in the scope, the two forms used for
        /// display and for checksums.
        /// </summary>
        private static List<string> GetInterfacesOfType(MetadataReader metaReader, TypeDefinition typeDef, ImmutableArray<string> genericTypeParameters, bool buildAssemblyQualifiedName)
        {
            // Sets state on the shared provider for this call only; it is reset before returning
            // so later decodes use the default.
            s_disassemblingTypeProvider.BuildAssemblyQualifiedName = buildAssemblyQualifiedName;

            var result = new HashSet<string>();
            // For TypeReference handles the scope name is taken unqualified here; only
            // TypeSpecification decoding is affected by the provider's BuildAssemblyQualifiedName
            // flag.
            foreach (var itfHandle in typeDef.GetInterfaceImplementations())
            {
                var itfDef = metaReader.GetInterfaceImplementation(itfHandle);
                var handle = itfDef.Interface;

                switch (handle.Kind)
                {
                    case HandleKind.TypeReference:
                        var itfRef = metaReader.GetTypeReference((TypeReferenceHandle)handle);
                        var itfName = GetFullName(metaReader, itfRef, false, true);
                        result.Add(itfName);
                        break;
                    case HandleKind.TypeDefinition:
                        var itfTypeDef = metaReader.GetTypeDefinition((TypeDefinitionHandle)handle);
                        var itfTypeName = GetFullName(metaReader, itfTypeDef);
                        result.Add(itfTypeName);
                        break;
                    case HandleKind.TypeSpecification:
                        // Tells the decoder whether the interface can refer to the type's own
                        // generic parameters; the flag is cleared again right after the decode.
                        s_disassemblingTypeProvider.HasGenericTemplateParameters = genericTypeParameters.Any();
                        var itfSpec = metaReader.GetTypeSpecification((TypeSpecificationHandle)handle);
                        var itfContext = new DisassemblingGenericContext(genericTypeParameters, ImmutableArray<string>.Empty);
                        string itfSigName = itfSpec.DecodeSignature(s_disassemblingTypeProvider, itfContext);
                        itfSigName = TrimEndForAssemblyQualifiedName(itfSigName, buildAssemblyQualifiedName);
                        result.Add(Helper.ConvertMemberToOldStyle(itfSigName));
                        s_disassemblingTypeProvider.HasGenericTemplateParameters = false;
                        break;
                }
            }
            // The HashSet has dropped duplicate names but does not keep a defined order, so
            // callers sort when stable output matters.
            s_disassemblingTypeProvider.BuildAssemblyQualifiedName = false;
            return result.ToList();
        }

        /// <summary>
        /// Only for assembly-qualified generic names: drops trailing text after the last ']' when
        /// the string contains "]]" but does not end with it. Example: "G`1[[X, A]], B" becomes
        /// "G`1[[X, A]]".
        /// </summary>
        private static string TrimEndForAssemblyQualifiedName(string type, bool buildAssemblyQualifiedName)
        {
            if (!buildAssemblyQualifiedName)
            {
                return type;
            }
            var index = type.LastIndexOf(']');
            if (type.Contains("]]") && !type.EndsWith("]]") && index > 0 && index + 1 <= type.Length)
            {
                type = type.Substring(0, index + 1);
            }
            return type;
        }

        /// <summary>
        /// Reads the base chain once to classify the type, then fills an EnumInfo, DelegateInfo,
        /// StructInfo or ClassInfo. Classes and structs collect public methods, fields and
        /// properties as member strings; classes also collect events and public nested types.
        /// </summary>
        private static TypeInfo ProcessClass(MetadataReader metaReader, TypeDefinition typeDef, string typeFullName, AssemblyInfo info)
        {
            var genericTypeParameters = typeDef.GetGenericParameters().Select((h) => metaReader.GetString(metaReader.GetGenericParameter(h).Name)).ToImmutableArray();

            bool isEnum, isDelegate, isStruct;
            // The out flags come from the first base found outside this assembly or from local
            // bases along the chain, so an enum is detected whether System.Enum is referenced or
            // defined locally.
            var classBaseTypes = GetBaseTypesOfType(metaReader, typeDef.BaseType, genericTypeParameters, out isEnum, out isDelegate, out isStruct);

            TypeInfo result;
            // An enum or delegate gets no member list; only its released values or its Invoke
            // signature matter for the report.
            if (isEnum)
            {
                var enumInfo = new EnumInfo(typeFullName, info);
                result = enumInfo;
                ProcessEnumValues(metaReader, typeDef, genericTypeParameters, enumInfo);
            }
            else if (isDelegate)
            {
                var delegateInfo = new DelegateInfo(typeFullName, info);
                result = delegateInfo;
                ProcessDelegate(metaReader, typeDef, genericTypeParameters, delegateInfo);
            }
            else if (isStruct)
            {
                StructInfo structInfo = new StructInfo(typeFullName, info);
                result = structInfo;
                ProcessMethodsAsMembers(metaReader, typeDef, genericTypeParameters, structInfo);
                ProcessFieldsAsMembers(metaReader, typeDef, genericTypeParameters, structInfo);
                ProcessPropertiesAsMembers(metaReader, typeDef, genericTypeParameters, structInfo);
            }
            else
            {
                ClassInfo classInfo = new ClassInfo(typeFullName, info);
                result = classInfo;

                // The class reads its GUID and system interface directly, and ProcessType then
                // sets them again from the same attributes.
                ProcessAttributes(metaReader, typeDef.GetCustomAttributes(), (fullName, attrib) =>
                {
                    switch (fullName)
                    {
                        case "_3S.ElreVia.Core.Components.TypeGuidAttribute":
                            classInfo.TypeGuid = Guid.Parse(GetFirstFixedValueAsString(attrib));
                            break;
                        case "_3S.ElreVia.Core.Components.SystemInterfaceAttribute":
                            classInfo.SystemInterface = GetFirstFixedValueAsString(attrib);
                            break;
                    }
                });

                result.BaseTypeRefNames = classBaseTypes;
                ProcessMethodsAsMembers(metaReader, typeDef, genericTypeParameters, classInfo);
                ProcessPropertiesAsMembers(metaReader, typeDef, genericTypeParameters, classInfo);
                ProcessFieldsAsMembers(metaReader, typeDef, genericTypeParameters, classInfo);
                ProcessEventsAsMembers(metaReader, typeDef, genericTypeParameters, classInfo);
                ProcessNestedTypesAsMemebers(metaReader, typeDef, classInfo);
            }
            // Every kind gets its base chain and interfaces; UpdateBaseTypesRecursive later
            // follows BaseTypeRefNames to merge inherited data.
            result.BaseTypeRefNames = classBaseTypes;
            result.InterfaceRefNames = GetInterfacesOfType(metaReader, typeDef, genericTypeParameters, true);
            return result;
        }

        /// <summary>
        /// Walks the base chain starting at handle. Local TypeDefinitions are followed, and the
        /// walk stops at the first TypeReference or TypeSpecification. Example: class C : B
        /// (local), B : Base from another assembly gives ["NS.B", "[.assembly &lt;full name&gt;]
        /// NS.Base"]. A nil handle, as for interfaces and System.Object, gives an empty list.
        /// </summary>
        private static List<string> GetBaseTypesOfType(MetadataReader metaReader, EntityHandle handle, System.Collections.Immutable.ImmutableArray<string> genericTypeParameters, out bool isEnum, out bool isDelegate, out bool isStruct)
        {
            isEnum = false;
            isDelegate = false;
            isStruct = false;

            List<string> result = new List<string>();
            while (!handle.IsNil)
            {
                switch (handle.Kind)
                {
                    // Classification uses the scope with the simple assembly name, which matches
                    // the sets above; the list entry uses the fully qualified scope so the base
                    // assembly can be resolved later.
                    case HandleKind.TypeReference:
                        var tr = metaReader.GetTypeReference((TypeReferenceHandle)handle);
                        string baseTypeName = GetFullName(metaReader, tr, false, true);
                        if (!isEnum)
                        {
                            isEnum = s_enumTypes.Contains(baseTypeName);
                        }
                        if (!isDelegate)
                        {
                            isDelegate = s_delegateTypes.Contains(baseTypeName);
                        }
                        if (!isStruct)
                        {
                            isStruct = s_structTypes.Contains(baseTypeName);
                        }
                        result.Add(GetFullName(metaReader, tr, true, true));
                        return result;
                    // A local base is stored without scope; UpdateBaseTypesRecursive treats such
                    // names as living in the current or external assembly.
                    case HandleKind.TypeDefinition:
                        var td = metaReader.GetTypeDefinition((TypeDefinitionHandle)handle);
                        string tdFullname = GetFullName(metaReader, td);
                        if (!isEnum)
                        {
                            isEnum = s_enumTypes.Contains(tdFullname);
                        }
                        if (!isDelegate)
                        {
                            isDelegate = s_delegateTypes.Contains(tdFullname);
                        }
                        if (!isStruct)
                        {
                            isStruct = s_structTypes.Contains(tdFullname);
                        }
                        result.Add(tdFullname);
                        handle = td.BaseType;
                        break;
                    // A generic base instantiation is stored as its decoded signature, and the
                    // enum, delegate and struct flags stay false.
                    case HandleKind.TypeSpecification:
                        var ts = metaReader.GetTypeSpecification((TypeSpecificationHandle)handle);
                        var context = new DisassemblingGenericContext(genericTypeParameters, ImmutableArray<string>.Empty);
                        string baseName = ts.DecodeSignature(s_disassemblingTypeProvider, context);
                        result.Add(baseName);
                        return result;
                    default:
                        // Other handle kinds are not valid base types; the exception aborts
                        // processing of the assembly.
                        throw new InvalidOperationException("Unhandled base type");
                }
            }
            return result;
        }

        /// <summary>
        /// Interfaces get two interface lists: the assembly-qualified one for the ItfTypes output
        /// and base merging, and the one with simple assembly names for the checksum. Only methods,
        /// properties and events become members; interfaces have no public fields to collect.
        /// </summary>
        private static InterfaceInfo ProcessInterface(MetadataReader metaReader, TypeDefinition typeDef, string typeFullName, AssemblyInfo info)
        {
            var genericTypeParameters = typeDef.GetGenericParameters().Select((h) => metaReader.GetString(metaReader.GetGenericParameter(h).Name)).ToImmutableArray();
            var itfInfo = new InterfaceInfo(typeFullName, info);
            itfInfo.InterfaceRefNames = GetInterfacesOfType(metaReader, typeDef, genericTypeParameters, true);
            // The second call decodes without full assembly names, so the checksum does not change
            // when only the version or token of a referenced assembly changes.
            itfInfo.InterfaceRefNamesForChecksum = GetInterfacesOfType(metaReader, typeDef, genericTypeParameters, false);
            bool bIsEnum, bIsDelegate, bIsStruct;
            itfInfo.BaseTypeRefNames = GetBaseTypesOfType(metaReader, typeDef.BaseType, genericTypeParameters, out bIsEnum, out bIsDelegate, out bIsStruct);
            ProcessMethodsAsMembers(metaReader, typeDef, genericTypeParameters, itfInfo);
            ProcessPropertiesAsMembers(metaReader, typeDef, genericTypeParameters, itfInfo);
            ProcessEventsAsMembers(metaReader, typeDef, genericTypeParameters, itfInfo);
            return itfInfo;
        }

        /// <summary>
        /// Shortens nested type names to their innermost part unless the name is generic. Example:
        /// "NS.Outer+Inner" gives "Inner", while "List`1+Enumerator" is kept, because the backtick
        /// blocks shortening.
        /// </summary>
        private static string GetLastNestedTypeIfAny(string type)
        {
            int index = type.LastIndexOf('+');
            if (index > 0 && !type.Contains('`'))
            {
                return type.Substring(index + 1);
            }
            return type;
        }

        /// <summary>
        /// Adds one member string per public method, in the form "&lt;return&gt;
        /// &lt;name&gt;[&lt;generic params&gt;](&lt;param types&gt;), &lt;param name&gt;
        /// [attributes]...". Example: a method M(A a, B b) returning R gives "R M(A, B), a, b".
        /// Property accessors and constructors are public methods too and are listed here as well.
        /// </summary>
        private static void ProcessMethodsAsMembers(MetadataReader metaReader, TypeDefinition typeDef, ImmutableArray<string> genericTypeParameters, BaseTypeWithMembersInfo typeInfo)
        {
            foreach (var methodDefHandle in typeDef.GetMethods())
            {
                var methodDef = metaReader.GetMethodDefinition(methodDefHandle);
                var methodName = metaReader.GetString(methodDef.Name);
                
                // MethodAttributes.Public (6) is the only access value with both bits set inside
                // the access mask, so family and assembly methods are excluded.
                if ((methodDef.Attributes & MethodAttributes.Public) == MethodAttributes.Public)
                {
                    var genericMethodParameters = methodDef.GetGenericParameters().Select((h) => metaReader.GetString(metaReader.GetGenericParameter(h).Name)).ToImmutableArray();
                    var context = new DisassemblingGenericContext(genericTypeParameters, genericMethodParameters);
                    var methodSig = methodDef.DecodeSignature(s_disassemblingTypeProvider, context);
                    // Return and parameter types are shortened to their innermost nested name;
                    // field and indexer types elsewhere are not.
                    StringBuilder sb = new StringBuilder($"{GetLastNestedTypeIfAny(methodSig.ReturnType)} {methodName}");
                    if (genericMethodParameters.Length > 0)
                    {
                        sb.Append("[" + string.Join(",", genericMethodParameters) + "]");
                    }
                    sb.Append("(" + string.Join(", ", methodSig.ParameterTypes.Select((p) => GetLastNestedTypeIfAny(p))) + ")");
                    var pars = methodDef.GetParameters();
                    foreach (var paramHandle in pars)
                    {
                        var param = metaReader.GetParameter(paramHandle);
                        var name = metaReader.GetString(param.Name);
                        // Parameter rows without a name are skipped, so the list of names and
                        // attributes covers named parameters only.
                        if (!string.IsNullOrEmpty(name))
                        {
                            sb.Append(", " + name);
                            ProcessCustomParameterAttributes(sb, metaReader, param);
                        }
                    }
                    typeInfo.AddMember(sb.ToString());
                }
            }
        }

        /// <summary>
        /// Adds one member per property whose first accessor is public, checking the getter first
        /// and then the setter. The type comes from the getter's return value or the setter's first
        /// parameter. Only getters add generic parameters, indexer types and parameter names, so a
        /// setter-only indexer is recorded as just "&lt;type&gt; &lt;name&gt;".
        /// </summary>
        private static void ProcessPropertiesAsMembers(MetadataReader metaReader, TypeDefinition typeDef, ImmutableArray<string> genericTypeParameters, BaseTypeWithMembersInfo typeInfo)
        {
            foreach (var propertyDefHandle in typeDef.GetProperties())
            {
                var propertyDef = metaReader.GetPropertyDefinition(propertyDefHandle);
                var propertyName = metaReader.GetString(propertyDef.Name);
                var accessors = propertyDef.GetAccessors();
                var isGetter = false;
                MethodDefinitionHandle? methodHandle = null;
                if (!accessors.Getter.IsNil)
                {
                    methodHandle = accessors.Getter;
                    isGetter = true;
                }
                else if (!accessors.Setter.IsNil)
                {
                    methodHandle = accessors.Setter;
                }
                if (methodHandle.HasValue)
                {
                    var methodDef = metaReader.GetMethodDefinition(methodHandle.Value);
                    if ((methodDef.Attributes & MethodAttributes.Public) == MethodAttributes.Public)
                    {
                        var genericMethodParameters = methodDef.GetGenericParameters().Select((h) => metaReader.GetString(metaReader.GetGenericParameter(h).Name)).ToImmutableArray();
                        var context = new DisassemblingGenericContext(genericTypeParameters, genericMethodParameters);
                        var methodSig = methodDef.DecodeSignature(s_disassemblingTypeProvider, context);

                        // For a setter-only property the first setter parameter is the value type,
                        // or the first index type of an indexer.
                        var sb = new StringBuilder(GetLastNestedTypeIfAny(isGetter ? methodSig.ReturnType : methodSig.ParameterTypes.First()) + " " + propertyName);
                        if (isGetter)
                        {
                            if (genericMethodParameters.Length > 0)
                            {
                                sb.Append("[" + string.Join(", ", genericMethodParameters) + "]");
                            }
                            if (methodSig.ParameterTypes.Any())
                            {
                                // Indexer parameter types are written in full, unlike method
                                // parameter types, which are shortened.
                                sb.Append(" [" + string.Join(", ", methodSig.ParameterTypes) + "]");    // index-parameter!
                            }
                            var pars = methodDef.GetParameters();
                            foreach (var paramHandle in pars)
                            {
                                var param = metaReader.GetParameter(paramHandle);
                                var name = metaReader.GetString(param.Name);
                                sb.Append(", " + name);
                                ProcessCustomParameterAttributes(sb, metaReader, param);
                            }
                        }
                        typeInfo.AddMember(sb.ToString());
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds "&lt;type&gt; &lt;name&gt;" for each public field, in the order the fields appear
        /// in metadata.
        /// </summary>
        private static void ProcessFieldsAsMembers(MetadataReader metaReader, TypeDefinition typeDef, ImmutableArray<string> genericTypeParameters, BaseTypeWithMembersInfo typeInfo)
        {
            foreach (var fieldDefHandle in typeDef.GetFields())
            {
                var fieldDef = metaReader.GetFieldDefinition(fieldDefHandle);
                var fieldName = metaReader.GetString(fieldDef.Name);
                // Same access mask test as for methods: FieldAttributes.Public is the only access
                // value that has both bits.
                if ((fieldDef.Attributes & FieldAttributes.Public) == FieldAttributes.Public)
                {
                    var context = new DisassemblingGenericContext(genericTypeParameters, ImmutableArray<string>.Empty);
                    var typeName = fieldDef.DecodeSignature(s_disassemblingTypeProvider, context);
                    typeInfo.AddMember(typeName + " " + fieldName);
                }
            }
        }

        /// <summary>
        /// Stores the public Invoke signature in the same form as method members, with types not
        /// shortened; the first matching Invoke wins. A delegate without one keeps Method unset.
        /// </summary>
        private static void ProcessDelegate(MetadataReader metaReader, TypeDefinition typeDef, ImmutableArray<string> genericTypeParameters, DelegateInfo delegateInfo)
        {
            foreach (var methodDefHandle in typeDef.GetMethods())
            {
                var methodDef = metaReader.GetMethodDefinition(methodDefHandle);
                if ((methodDef.Attributes & MethodAttributes.Public) == MethodAttributes.Public)
                {
                    var methodName = metaReader.GetString(methodDef.Name);
                    if (methodName == "Invoke")
                    {
                        var genericMethodParameters = methodDef.GetGenericParameters().Select((h) => metaReader.GetString(metaReader.GetGenericParameter(h).Name)).ToImmutableArray();
                        var context = new DisassemblingGenericContext(genericTypeParameters, genericMethodParameters);
                        var methodSig = methodDef.DecodeSignature(s_disassemblingTypeProvider, context);
                        StringBuilder sb = new StringBuilder(methodSig.ReturnType + " " + methodName);
                        if (genericMethodParameters.Length > 0)
                        {
                            sb.Append("[" + string.Join(", ", genericMethodParameters) + "]");
                        }
                        sb.Append("(" + string.Join(", ", methodSig.ParameterTypes) + ")");
                        var pars = methodDef.GetParameters();
                        foreach (var paramHandle in pars)
                        {
                            var param = metaReader.GetParameter(paramHandle);
                            var name = metaReader.GetString(param.Name);
                            sb.Append(", " + name);
                            ProcessCustomParameterAttributes(sb, metaReader, param);
                        }

                        delegateInfo.Method = sb.ToString();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Appends the default-value and Optional markers of one parameter to the signature, in
        /// attribute order. "[Optional]" is added once, either from the attribute or from the
        /// metadata flag.
        /// </summary>
        private static void ProcessCustomParameterAttributes(StringBuilder sb, MetadataReader metaReader, Parameter param)
        {
            // Set inside the callback so the flag check below does not add a second "[Optional]"
            // when both the attribute and the flag are present.
            bool optionalHandled = false;
            ProcessAttributes(metaReader, param.GetCustomAttributes(), (fullName, attrib) =>
            {
                if (fullName == Constants.TYPENAME_DEFAULT_PARAM_VALUE)
                {
                    sb.Append(" [DefaultParameterValue=" + GetFirstFixedValueAsString(attrib) + "]");
                }
                else if (fullName == Constants.TYPENAME_OPTIONAL)
                {
                    optionalHandled = true;
                    sb.Append(" [Optional]");
                }
            });
            // if Optional was not added as attribute but is declared in metadata, add [Optional] to parameter
            if (!optionalHandled && param.Attributes.HasFlag(ParameterAttributes.Optional))
            {
                sb.Append(" [Optional]");
            }
        }

        /// <summary>
        /// Reads a parameter's constant default and returns it as text, using culture-sensitive
        /// ToString for numbers. Example: a boolean constant yields "True". Null references give
        /// "null", a missing constant gives null, and any other type code throws.
        /// </summary>
        private static string GetDefaultValue(MetadataReader metaReader, Parameter param)
        {
            var constHandle = param.GetDefaultValue();
            if (!constHandle.IsNil)
            {
                var constant = metaReader.GetConstant(constHandle);
                var br = metaReader.GetBlobReader(constant.Value);
                string value = null;
                switch (constant.TypeCode)
                {
                    case ConstantTypeCode.Int32:
                        value = br.ReadInt32().ToString();
                        break;
                    case ConstantTypeCode.Int64:
                        value = br.ReadInt64().ToString();
                        break;
                    case ConstantTypeCode.Int16:
                        value = br.ReadInt16().ToString();
                        break;
                    case ConstantTypeCode.UInt32:
                        value = br.ReadUInt32().ToString();
                        break;
                    case ConstantTypeCode.UInt64:
                        value = br.ReadUInt64().ToString();
                        break;
                    case ConstantTypeCode.UInt16:
                        value = br.ReadUInt16().ToString();
                        break;
                    case ConstantTypeCode.SByte:
                        value = br.ReadSByte().ToString();
                        break;
                    case ConstantTypeCode.Byte:
                        value = br.ReadByte().ToString();
                        break;
                    case ConstantTypeCode.Boolean:
                        value = br.ReadBoolean().ToString();
                        break;
                    case ConstantTypeCode.Single:
                        value = br.ReadSingle().ToString();
                        break;
                    case ConstantTypeCode.NullReference:
                        value = "null";
                        break;
                    // ReadConstant decodes the UTF-16 string blob; a null string constant is
                    // written with the NullReference type code and is handled by the case above.
                    case ConstantTypeCode.String:
                        value = br.ReadConstant(constant.TypeCode).ToString();
                        break;
                    case ConstantTypeCode.Double:
                        value = br.ReadDouble().ToString();
                        break;
                    case ConstantTypeCode.Char:
                        value = br.ReadChar().ToString();
                        break;
                    default:
                        throw new InvalidOperationException(string.Format("<Unhandled type code: {0}>", constant.TypeCode));
                }
                return value;
            }
            return null;
        }

        /// <summary>
        /// Records only fields marked ReleasedEnumMemberAttribute, with their constant as decimal
        /// text. Example: a released byte member with value 4 is stored as ("Name", "4").
        /// </summary>
        private static void ProcessEnumValues(MetadataReader metaReader, TypeDefinition typeDef, ImmutableArray<string> genericTypeParameters, EnumInfo enumInfo)
        {
            foreach (var fieldDefHandle in typeDef.GetFields())
            {
                var fieldDef = metaReader.GetFieldDefinition(fieldDefHandle);
                var fieldName = metaReader.GetString(fieldDef.Name);
                bool isReleaseEnumValue = false;
                // The special value__ field has no such attribute and is therefore skipped like
                // any unreleased member.
                ProcessAttributes(metaReader, fieldDef.GetCustomAttributes(), (fullName, attrib) =>
                {
                    if (fullName == "_3S.ElreVia.Core.Components.ReleasedEnumMemberAttribute")
                    {
                        isReleaseEnumValue = true;
                    }
                });
                // A released field without a constant is added with a null value.
                if (isReleaseEnumValue)
                {
                    string value = null;
                    // Enum fields can hold only integral constants; a float, string or other code
                    // throws and aborts processing of the assembly.
                    var constHandle = fieldDef.GetDefaultValue();
                    if (!constHandle.IsNil)
                    {
                        var constant = metaReader.GetConstant(constHandle);
                        var br = metaReader.GetBlobReader(constant.Value);
                        switch (constant.TypeCode)
                        {
                            case ConstantTypeCode.Int32:
                                value = br.ReadInt32().ToString();
                                break;
                            case ConstantTypeCode.Int64:
                                value = br.ReadInt64().ToString();
                                break;
                            case ConstantTypeCode.Int16:
                                value = br.ReadInt16().ToString();
                                break;
                            case ConstantTypeCode.UInt32:
                                value = br.ReadUInt32().ToString();
                                break;
                            case ConstantTypeCode.UInt64:
                                value = br.ReadUInt64().ToString();
                                break;
                            case ConstantTypeCode.UInt16:
                                value = br.ReadUInt16().ToString();
                                break;
                            case ConstantTypeCode.SByte:
                                value = br.ReadSByte().ToString();
                                break;
                            case ConstantTypeCode.Byte:
                                value = br.ReadByte().ToString();
                                break;
                            default:
                                throw new InvalidOperationException(string.Format("<Unhandled type code: {0}>", constant.TypeCode));
                        }
                    }
                    enumInfo.AddValue(fieldName, value);
                }
            }
        }

        /// <summary>
        /// Adds "&lt;event type&gt; &lt;name&gt;" for every event regardless of accessor
        /// visibility, because events carry no accessibility of their own and their accessors are
        /// not checked here.
        /// </summary>
        private static void ProcessEventsAsMembers(MetadataReader metaReader, TypeDefinition typeDef, ImmutableArray<string> genericTypeParameters, BaseTypeWithMembersInfo typeInfo)
        {
            foreach (var item in typeDef.GetEvents())
            {
                var ev = metaReader.GetEventDefinition(item);
                var name = metaReader.GetString(ev.Name);
                bool bIsEnum, bIsDelegate, bIsStruct;
                // The base-type walker is used as a type-name resolver: the first entry is the
                // event type itself, qualified with its assembly when it is referenced.
                var eventType = GetBaseTypesOfType(metaReader, ev.Type, genericTypeParameters, out bIsEnum, out bIsDelegate, out bIsStruct).FirstOrDefault();
                typeInfo.AddMember(Helper.ConvertTypeToOldStyle(eventType) + " " + name);

            }
        }

        /// <summary>
        /// Records public nested types as members named "&lt;outer&gt;+&lt;nested&gt;", so adding
        /// or removing such a type changes the class checksum.
        /// </summary>
        private static void ProcessNestedTypesAsMemebers(MetadataReader metaReader, TypeDefinition typeDef, ClassInfo classInfo)
        {
            var nestedTypes = typeDef.GetNestedTypes();
            foreach (var nestedType in nestedTypes)
            {
                var td = metaReader.GetTypeDefinition(nestedType);
                if (td.Attributes.HasFlag(TypeAttributes.NestedPublic) && !td.Attributes.HasFlag(TypeAttributes.NestedPrivate))
                {
                    string nestedFullName = classInfo.FullName + "+" + metaReader.GetString(td.Name);
                    classInfo.AddMember(nestedFullName);
                }
            }
        }

        /// <summary>
        /// Names a referenced type, optionally with a scope prefix "[.module  X]" or "[.assembly
        /// X]". buildAssemblyQualifiedName chooses between Helper's full assembly name and the
        /// simple name; the simple form is what the enum, delegate and struct sets expect.
        /// </summary>
        private static string GetFullName(MetadataReader metaReader, TypeReference typeRef, bool buildAssemblyQualifiedName, bool withScope = false)
        {
            var name = metaReader.GetString(typeRef.Name);

            string ns;
            if (!typeRef.Namespace.IsNil)
            {
                ns = metaReader.GetString(typeRef.Namespace);
            }
            else
            {
                // A type without namespace, such as a nested type reference, is returned bare,
                // without scope even when withScope is set.
                return name;
            }
            if (withScope && !typeRef.ResolutionScope.IsNil)
            {
                switch (typeRef.ResolutionScope.Kind)
                {
                    case HandleKind.ModuleReference:
                        var mr = metaReader.GetModuleReference((ModuleReferenceHandle)typeRef.ResolutionScope);
                        var modName = metaReader.GetString(mr.Name);
                        // The module form has two spaces after ".module"; strings compared with it
                        // must match exactly.
                        return $"[.module  {modName}] {ns}.{name}";
                    case HandleKind.AssemblyReference:
                        var ar = metaReader.GetAssemblyReference((AssemblyReferenceHandle)typeRef.ResolutionScope);
                        var arName = Helper.GetAssemblyFullName(metaReader, ar);
                        var arName2 = metaReader.GetString(ar.Name);
                        if (buildAssemblyQualifiedName)
                        {
                            return $"[.assembly {arName}] {ns}.{name}";
                        }
                        else
                        {
                            return $"[.assembly {arName2}] {ns}.{name}";
                        }
                    default:
                        throw new InvalidOperationException("Unhandled resolution scope for base type");
                }
            }
            return $"{ns}.{name}";
        }

        /// <summary>
        /// Names a forwarded or exported type. Nested ones are built recursively through their
        /// containing exported type. Example: Inner inside exported NS.Outer gives
        /// "NS.Outer+Inner".
        /// </summary>
        private static string GetFullName(MetadataReader metaReader, ExportedType exportedType)
        {
            var name = metaReader.GetString(exportedType.Name);
            if (exportedType.Implementation.Kind == HandleKind.ExportedType)
            {
                var containingForwardedType = metaReader.GetExportedType((ExportedTypeHandle)exportedType.Implementation);
                //If the type is nested we have a + in the type description
                return GetFullName(metaReader, containingForwardedType) + "+" + name;
            }
            if (exportedType.Namespace.IsNil)
            {
                return name;
            }
            return metaReader.GetString(exportedType.Namespace) + "." + name;
        }

        /// <summary>
        /// Namespace plus name for a local definition; nested definitions get no outer prefix here,
        /// which is why ProcessType uses GetNestedTypeFullName for them.
        /// </summary>
        private static string GetFullName(MetadataReader metaReader, TypeDefinition typeDef)
        {
            var name = metaReader.GetString(typeDef.Name);
            if (typeDef.Namespace.IsNil)
            {
                return name;
            }
            return metaReader.GetString(typeDef.Namespace) + "." + name;
        }

        /// <summary>
        /// A nil or empty culture becomes "neutral", as assembly full names expect.
        /// </summary>
        private static string GetCulture(MetadataReader metaReader, StringHandle cultureHandle)
        {
            string culture = null;
            if (!cultureHandle.IsNil)
            {
                culture = metaReader.GetString(cultureHandle);
            }
            if (string.IsNullOrEmpty(culture))
            {
                culture = "neutral";
            }
            return culture;
        }

        /// <summary>
        /// Resolves each custom attribute to its type's full name from its constructor and passes
        /// the name together with the raw attribute to processAttrib. Callers switch on that name,
        /// so attribute types are matched by name only, with no assembly check.
        /// </summary>
        private static void ProcessAttributes(MetadataReader metaReader, CustomAttributeHandleCollection handles, Action<string, CustomAttribute> processAttrib)
        {
            foreach (var item in handles)
            {
                var attrib = metaReader.GetCustomAttribute(item);
                // A MethodDefinition constructor means the attribute type is defined in this
                // assembly; a MemberReference means it is referenced from another one.
                switch (attrib.Constructor.Kind)
                {
                    case HandleKind.MethodDefinition:
                        var ctorDefHandle = metaReader.GetMethodDefinition((MethodDefinitionHandle)attrib.Constructor);
                        var typeHandle = ctorDefHandle.GetDeclaringType();
                        if (typeHandle.IsNil)
                        {
                            continue;
                        }
                        var typeDef = metaReader.GetTypeDefinition(typeHandle);
                        var fullName = GetFullName(metaReader, typeDef);
                        processAttrib(fullName, attrib);
                        break;
                    case HandleKind.MemberReference:
                        var memberRef = metaReader.GetMemberReference((MemberReferenceHandle)attrib.Constructor);
                        // Constructors on other parents, such as a TypeSpecification for a generic
                        // attribute, are skipped.
                        if (memberRef.Parent.Kind != HandleKind.TypeReference)
                        {
                            continue;
                        }
                        var typeRef = metaReader.GetTypeReference((TypeReferenceHandle)memberRef.Parent);
                        var attribName = GetFullName(metaReader, typeRef, false);
                        processAttrib(attribName, attrib);
                        break;
                    default:
                        // Any other constructor handle kind throws and aborts processing of the
                        // assembly.
                        throw new InvalidOperationException("Unhandled attribute kind");
                }
            }
        }

        /// <summary>
        /// Copies descriptive assembly attributes into AssemblyInfo and collects plug-in data in a
        /// temporary PluginInfo. Later attributes of the same kind overwrite earlier ones.
        /// </summary>
        private static void ProcessAssemblyAttributes(MetadataReader metaReader, AssemblyInfo assemblyInfo, AssemblyDefinition asmDef)
        {
            var pluginInfo = new PluginInfo();
            ProcessAttributes(metaReader, asmDef.GetCustomAttributes(), (fullName, attrib) =>
            {
                if (fullName == "_3S.ElreVia.Core.Components.PlugInGuidAttribute")
                {
                    pluginInfo.Guid = Guid.Parse(GetFirstFixedValueAsString(attrib));
                }
                else if (fullName == Constants.TYPENAME_COMPANY)
                {
                    assemblyInfo.Company = GetFirstFixedValueAsString(attrib);
                }
                else if (fullName == Constants.TYPENAME_COPYRIGHT)
                {
                    assemblyInfo.Copyright = GetFirstFixedValueAsString(attrib);
                }
                else if (fullName == Constants.TYPENAME_DESC)
                {
                    assemblyInfo.Description = GetFirstFixedValueAsString(attrib);
                }
                else if (fullName == Constants.TYPENAME_PRODUCT)
                {
                    assemblyInfo.Product = GetFirstFixedValueAsString(attrib);
                }
                else if (fullName == Constants.TYPENAME_TITLE)
                {
                    assemblyInfo.Title = GetFirstFixedValueAsString(attrib);
                }
                else if (fullName == Constants.TYPENAME_TRADEMARK)
                {
                    assemblyInfo.Trademark = GetFirstFixedValueAsString(attrib);
                }
                else if (fullName == "_3S.ElreVia.Core.Components.PlugInKeyAttribute")
                {
                    // The first fixed argument is the plug-in key and all further fixed arguments
                    // are copied into KeyFlags; with a single argument KeyFlags is an empty array.
                    IDictionary<string, string> ignoredNamedValues;
                    var allValues = GetAttributeValues(attrib, out ignoredNamedValues);
                    var key = (string)allValues[0];
                    pluginInfo.Key = key;
                    var keyflags = new string[allValues.Length - 1];
                    Array.Copy(allValues, 1, keyflags, 0, allValues.Length - 1);
                    pluginInfo.KeyFlags = keyflags;
                }
                else if (fullName == "_3S.ElreVia.Core.Licensing.LicenseProtectionAttribute")
                {
                    pluginInfo.LicenseProtection = GetFirstFixedValueAsStringArray(attrib);
                }
                else if (fullName == "_3S.ElreVia.Core.Licensing.AlternativeLicenseProtectionAttribute")
                {
                    pluginInfo.AlternateLicenseProtection = GetFirstFixedValueAsStringArray(attrib);
                }
                else if (fullName == "_3S.ElreVia.Core.Components.AdditionalFileReferencesAttribute")
                {
                    // Several AdditionalFileReferencesAttribute instances add separate entries,
                    // each with its own Optional and UsePatternMatching flags; an attribute whose
                    // first argument is not a string array is ignored.
                    var fileRefs = GetAdditionalFileRefs(attrib, out var optional, out var usePatternMatching);
                    if (fileRefs != null)
                        assemblyInfo.AdditionalFileReferences.Add(fileRefs, optional, usePatternMatching);
                }
                else if (fullName == "_3S.ElreVia.Core.Components.PlugInLayerAttribute")
                {
                    // A layer value that does not parse as an integer leaves APLayer unset instead
                    // of failing.
                    int iLayer;
                    if (int.TryParse(GetFirstFixedValueAsString(attrib), out iLayer))
                    {
                        pluginInfo.APLayer = iLayer;
                    }
                }
                else if (fullName == "_3S.ElreVia.Core.Components.LicenseAgreementResourceNameAttribute")
                {
                    assemblyInfo.LicenseAgreementResourceName = GetFirstFixedValueAsString(attrib);
                }
                else if (fullName == "_3S.ElreVia.Core.Components.AlternativeLicenseInformationTextAttribute")
                {
                    IDictionary<string, string> namedParams;
                    var values = GetAttributeValues(attrib, out namedParams);
                    pluginInfo.AlternativeLicenseInformationTextName = (string)values[0];
                    pluginInfo.AlternativeLicenseInformationTextIdenifier = (string)values[1];
                }
            });
            // Plug-in data is attached only when a non-empty plug-in GUID was read, so key, layer
            // or license attributes on an assembly without a GUID are dropped.
            if (pluginInfo.Guid != Guid.Empty)
            {
                assemblyInfo.PluginInfo = pluginInfo;
            }
        }

        /// <summary>
        /// Returns the string-array first argument and reads the Optional and UsePatternMatching
        /// named arguments, both false when absent.
        /// </summary>
        private static string[] GetAdditionalFileRefs(CustomAttribute attrib, out bool optional, out bool usePatternMatching)
        {
            IDictionary<string, string> namedValues;
            object[] values = GetAttributeValues(attrib, out namedValues);
            optional = false;
            usePatternMatching = false;
            if (namedValues != null)
            {
                foreach (var item in namedValues)
                {
                    switch (item.Key)
                    {
                        case "Optional":
                            // Named boolean values arrive as "True" or "False" from ToString,
                            // which bool.Parse accepts.
                            optional = bool.Parse(item.Value);
                            break;
                        case "UsePatternMatching":
                            usePatternMatching = bool.Parse(item.Value);
                            break;
                    }
                }
            }
            // Returns null when the first argument is not a string array; an attribute without
            // fixed arguments makes this index throw.
            return values[0] as string[];
        }

        /// <summary>
        /// Decodes all fixed arguments into an object array and all named arguments into a
        /// name-to-text dictionary. String arrays become string[], and every other value becomes
        /// its ToString text or null.
        /// </summary>
        private static object[] GetAttributeValues(CustomAttribute attrib, out IDictionary<string, string> namedValues)
        {
            var decoded = attrib.DecodeValue(s_attributeTypeProvider);
            List<object> values = new List<object>(decoded.FixedArguments.Length);
            foreach (var item in decoded.FixedArguments)
            {
                // The type name compared here is the one produced by CustomAttributeTypeProvider
                // for single-dimension string arrays.
                if (item.Type == "System.String[]")
                {
                    var val = (ImmutableArray<CustomAttributeTypedArgument<string>>)item.Value;
                    values.Add(val.Select((e) => { return (string)e.Value; }).ToArray());
                }
                else
                {
                    // Non-string values are converted with ToString, so booleans become "True" or
                    // "False" and numbers use the current culture.
                    values.Add(item.Value?.ToString());
                }
            }
            namedValues = new Dictionary<string, string>();
            foreach (var item in decoded.NamedArguments)
            {
                namedValues.Add(item.Name, item.Value?.ToString());
            }
            return values.ToArray();
        }

        /// <summary>
        /// Normalizes the first fixed argument to a string array: an array argument is copied
        /// element by element, and a single string is wrapped into a one-element array.
        /// </summary>
        private static string[] GetFirstFixedValueAsStringArray(CustomAttribute attrib)
        {
            var decoded = attrib.DecodeValue(s_attributeTypeProvider);
            var val = decoded.FixedArguments.First();
            return val.Type == "System.String[]" ? ((ImmutableArray<CustomAttributeTypedArgument<string>>)val.Value).Select((e) => { return (string)e.Value; }).ToArray() : new[] { (string)val.Value };
        }

        /// <summary>
        /// Returns the first fixed argument as text, with a null argument mapped to an empty
        /// string; an attribute without fixed arguments makes First throw.
        /// </summary>
        private static string GetFirstFixedValueAsString(CustomAttribute attrib)
        {
            return attrib.DecodeValue(s_attributeTypeProvider).FixedArguments.First().Value?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Returns the first manifest resource whose name ends with the license-text suffix,
        /// compared case-insensitively, or null when there is none.
        /// </summary>
        private static string GetLicenseAgreementResourceName(MetadataReader metaReader)
        {
            foreach (var manifestResourcesHandle in metaReader.ManifestResources)
            {
                var currentManifestResource = metaReader.GetManifestResource(manifestResourcesHandle);
                var name = metaReader.GetString(currentManifestResource.Name);
                if (name.EndsWith("._3S_About_License.txt", StringComparison.OrdinalIgnoreCase))
                {
                    return name;
                }
            }
            return null;
        }

        /// <summary>
        /// Completes a type with what it inherits. For each base type name it resolves the base,
        /// either as a runtime Type through reflection or as a TypeInfo among the analyzed
        /// assemblies. It then adds interfaces that are still missing and copies the members of the
        /// base. Analyzed bases are handled recursively with the base's own assembly as
        /// externalAssembly, so unprefixed names further up the chain resolve there. Failures are
        /// logged unless the base lives in a framework, GAC or additional-file assembly.
        /// </summary>
        private static void UpdateBaseTypesRecursive(AssemblyInfo assemblyInfo, TypeInfo targetTypeInfo, AssemblyInfo externalAssembly, Dictionary<string, AssemblyInfo> doneAssemblies, HashSet<string> frameworkAssemblies, LogEntryList logEntries)
        {
            BaseTypeWithMembersInfo targetBaseTypeInfo = targetTypeInfo as BaseTypeWithMembersInfo;
            foreach (var baseRefName in targetTypeInfo.BaseTypeRefNames)
            {
                // Splits a base name like "[.assembly X] NS.T" into the old-style type name and
                // the text inside the brackets.
                string typeFullName = Helper.ConvertTypeToOldStyle(baseRefName);
                string typeAssemblyName = GetAssemblyFrom(baseRefName);

                string assemblyRefName = string.Empty;
                AssemblyName aName = null;
                // Only a full assembly name (one with a token) is parsed into an AssemblyName;
                // otherwise the bracket text is used as it is as the simple name.
                if (typeAssemblyName.Contains("PublicKeyToken"))
                {
                    aName = new AssemblyName(typeAssemblyName);
                    assemblyRefName = aName.Name;
                }
                else
                {
                    assemblyRefName = typeAssemblyName;
                }

                Type type = null;

                // Reflection is tried first, so bases from runtime or framework assemblies are
                // expanded from their live Type instead of from analyzed metadata.
                if (Helper.IsTypeReference(baseRefName))
                {
                    type = Type.GetType(typeFullName);
                    if (type == null)
                    {
                        // Falls back to an already loaded assembly with the same simple name,
                        // whatever its version.
                        var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault((p) => { return p.GetName().Name == assemblyRefName; });
                        if (asm == null && aName != null)
                        {
                            // Only framework assemblies are loaded reflection-only on demand; a
                            // failing load is ignored and the metadata lookup below is tried next.
                            if (Helper.IsFrameworkKeyToken(aName))
                            {
                                try
                                {
                                    asm = Assembly.ReflectionOnlyLoad(aName.FullName);
                                }
                                catch
                                {
                                }
                            }
                        }
                        if (asm != null)
                        {
                            type = Type.GetType(typeFullName + ", " + asm.FullName);
                        }
                    }
                }
                // No runtime type was found, so the base is looked up among the analyzed
                // AssemblyInfos.
                if (type == null)
                {
                    AssemblyInfo foundAssembly = null;
                    // An unprefixed name is a local definition: it is searched in externalAssembly
                    // when set, else in the assembly being updated. Prefixed names are searched by
                    // simple assembly name among all analyzed assemblies.
                    if (!Helper.IsTypeReference(baseRefName) && externalAssembly != null)
                    {
                        foundAssembly = externalAssembly;
                    }
                    else if (!Helper.IsTypeReference(baseRefName))
                    {
                        foundAssembly = assemblyInfo;
                    }
                    else
                    {
                        foundAssembly = doneAssemblies.Values.FirstOrDefault((p) => { return p.Name.Equals(assemblyRefName, StringComparison.InvariantCulture); });
                    }
                    //Remove nested generic arguments to find base type
                    typeFullName = Helper.RemoveGenericArguments(typeFullName);
                    // Generic arguments are removed first, so "NS.Base<X>" matches the TypeInfo
                    // stored as the open generic type.
                    TypeInfo baseTypeInfo = foundAssembly != null ? foundAssembly.Types.FirstOrDefault((p) => { return p.FullName == typeFullName; }) : null;
                    if (baseTypeInfo != null)
                    {
                        // Interfaces already present are matched by old-style name, so the same
                        // interface written with different scope text is not added twice.
                        foreach (var foundTypeInterfaceRefName in baseTypeInfo.InterfaceRefNames)
                        {
                            if (!targetTypeInfo.InterfaceRefNames.Any((p) => { return Helper.ConvertTypeToOldStyle(p).Equals(Helper.ConvertTypeToOldStyle(foundTypeInterfaceRefName)); }))
                            {
                                targetTypeInfo.InterfaceRefNames.Add(foundTypeInterfaceRefName);
                            }
                        }
                        // Members are copied only when both target and base carry member lists;
                        // enums and delegates neither give nor take members.
                        if (targetBaseTypeInfo != null)
                        {
                            if (baseTypeInfo is BaseTypeWithMembersInfo baseTypeWithMemberInfo)
                            {
                                //If we have inheritance we add all members of the super type
                                foreach (var item in baseTypeWithMemberInfo.Members)
                                {
                                    targetBaseTypeInfo.AddMember(item);
                                }
                            }
                        }
                        // Recursion runs on the base's TypeInfo, so its own bases are merged into
                        // the base itself, not into the target. Only what the base held before
                        // this call has been copied above, and the recursion ends at a base whose
                        // names resolve nowhere.
                        UpdateBaseTypesRecursive(assemblyInfo, baseTypeInfo, foundAssembly, doneAssemblies, frameworkAssemblies, logEntries);
                    }
                    else
                    {
                        //A Framework type will be searched not in the current assembly path
                        if (externalAssembly == null && foundAssembly != null && foundAssembly.IsGAC)
                        {
                            //Types deriving from framework types should not be a problem later
                            continue;
                        }

                        //If we have a plug-in we have additional file references which might belong to the plug-in and might not be referenced in the manifest, but only at runtime.
                        if (assemblyInfo.IsPlugin && targetTypeInfo.TypeGuid == Guid.Empty && Helper.IsAdditionalFileReference(assemblyInfo, assemblyRefName))
                        {
                            continue;
                        }

                        // Prefix match on framework full names: for example assemblyRefName
                        // "System" also matches "System.Xml, Version=...", so such misses stay
                        // silent.
                        if (!frameworkAssemblies.Any((p) => { return p.StartsWith(assemblyRefName); }))
                        {
                            logEntries.AddError("Exception while loading type " + typeFullName + " of assembly '" + assemblyRefName + "'");
                        }
                    }
                }
                else
                {
                    var memberList = new Dictionary<string, object>();
                    //Search all base classes until we have top base class System.Object

                    List<string> otherMembersList = new List<string>();
                    // Depth-first walk over the runtime type, its base classes and every interface
                    // found on the way. memberList only serves as a set of interface names that
                    // have already been visited.
                    Stack<Type> types = new Stack<Type>();
                    types.Push(type);
                    while (types.Count > 0)
                    {
                        var baseType = types.Pop();
                        if (baseType.BaseType != null)
                        {
                            types.Push(baseType.BaseType);
                        }

                        //Find implemented interfaces of type itself
                        foreach (var itfType in baseType.GetInterfaces())
                        {
                            // FullName is null for some generic forms; namespace plus name is used
                            // then.
                            var assemblyItfTypeName = itfType.FullName ?? itfType.Namespace + "." + itfType.Name;
                            if (!memberList.ContainsKey(assemblyItfTypeName))
                            {
                                memberList[assemblyItfTypeName] = null;
                                types.Push(itfType);
                            }
                        }

                        // Find members
                        if (targetBaseTypeInfo != null)
                        {
                            // Members are collected from classes only, and GetMembers returns only
                            // public members, so interface members are not added through this
                            // path.
                            if (baseType.IsClass)
                            {
                                foreach (var item in baseType.GetMembers())
                                {
                                    otherMembersList.Add(GetClassicMemberString(item));
                                }
                            }
                        }
                    }

                    // Interfaces added here get the prefix "[.assembly <aName>]"; aName is null
                    // for unqualified names and then gives an empty assembly part.
                    foreach (var itfTypeName in memberList)
                    {
                        if (!targetTypeInfo.InterfaceRefNames.Any((p) => { return Helper.ConvertTypeToOldStyle(p).Equals(Helper.ConvertTypeToOldStyle(itfTypeName.Key)); }))
                        {
                            targetTypeInfo.InterfaceRefNames.Add(string.Format("[.assembly {0}] {1}", aName, itfTypeName.Key));
                        }
                    }
                    if (targetBaseTypeInfo != null)
                    {
                        otherMembersList.ForEach((member) => { targetBaseTypeInfo.AddMember(member); });
                    }
                }
            }
        }

        /// <summary>
        /// Runs base-type completion for every type of one assembly; externalAssembly decides where
        /// unprefixed base names are searched.
        /// </summary>
        private static void UpdateBaseTypes(AssemblyInfo assembly, AssemblyInfo externalAssembly, Dictionary<string, AssemblyInfo> doneAssemblies, HashSet<string> frameworkAssemblies, LogEntryList logEntries)
        {
            foreach (var ti in assembly.Types)
            {
                UpdateBaseTypesRecursive(assembly, ti, externalAssembly, doneAssemblies, frameworkAssemblies, logEntries);
            }
        }

        /// <summary>
        /// Returns the text inside the leading "[.assembly ...]" scope, an empty string for names
        /// without a scope, and null or empty input unchanged. Example: "[.assembly mscorlib]
        /// System.Enum" has ']' at index 19, so Substring(11, 8) gives "mscorlib".
        /// </summary>
        private static string GetAssemblyFrom(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                return fullName;
            }
            if (fullName[0] == '[')
            {
                var index = fullName.IndexOf(']');
                if (index > 0)
                {
                    // The fixed offset assumes the ".assembly" form; a module scope would be cut
                    // at the same offset.
                    return fullName.Substring(11, index - 11);  //11: "[.assembly".Length + 1 for " "
                }
                else
                {
                    throw new InvalidOperationException("No end bracket for assembly or module found.");
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Formats a reflected member like the metadata member strings: the member's ToString text,
        /// then each parameter's name with "[Optional]" and "[DefaultParameterValue=...]" markers.
        /// This lets inherited framework members sit next to analyzed ones. Example: "Void
        /// Foo(Int32), x [Optional]".
        /// </summary>
        private static string GetClassicMemberString(MemberInfo member)
        {
            ParameterInfo[] paramInfos;
            if (member is ConstructorInfo)
            {
                paramInfos = ((ConstructorInfo)member).GetParameters();
            }
            else if (member is MethodInfo)
            {
                paramInfos = ((MethodInfo)member).GetParameters();
            }
            else if (member is PropertyInfo)
            {
                paramInfos = ((PropertyInfo)member).GetIndexParameters();
            }
            else
            {
                paramInfos = null;
            }
            
            // MemberInfo.ToString already includes the parameter types, so only names and markers
            // are appended.
            StringBuilder result = new StringBuilder(member.ToString());
            if (paramInfos != null && paramInfos.Length > 0)
            {
                foreach (var param in paramInfos)
    	        {
	                result.Append(", ");
                    result.Append(param.Name);
                    // Only the OptionalAttribute custom attribute is checked here, not the
                    // Optional flag of the parameter.
                    var optionalAttrib = param.GetCustomAttributes(typeof(System.Runtime.InteropServices.OptionalAttribute), false);
                    if (optionalAttrib != null && optionalAttrib.Length > 0)
                    {
                        result.Append(" [Optional]");
                    }

                    // A null default value is written as "null", matching the metadata path of
                    // GetDefaultValue.
                    var defaultValue = param.GetCustomAttributes(typeof(System.Runtime.InteropServices.DefaultParameterValueAttribute), false);
                    var defaultParamValueAttrib = defaultValue != null && defaultValue.Length > 0 ? defaultValue[0] as System.Runtime.InteropServices.DefaultParameterValueAttribute : null;
                    if (defaultParamValueAttrib != null)
                    {
                        result.Append(" [DefaultParameterValue=");
                        result.Append(defaultParamValueAttrib.Value != null ? defaultParamValueAttrib.Value.ToString() : "null");
                        result.Append("]");
                    }
	            }
            }
	        return result.ToString();
        }
    }
}
