/*
 * Reads an EDS text file, opened from a path or from a file reference on a connector's device,
 * into an ini-style model of named sections with key/value entries. From that model it builds
 * parameters, parameter groups and assemblies. It then uses the device classification to build
 * either a DeviceNet IO_Info view or the EtherNet/IP Device and Connection Manager views. The
 * constructors open the stream and hand it to ReadAllObjects, which must run Load first because
 * every later step and every nested section class looks its data up in _iniFile. The
 * GetParameterSectionContent, GetAssemblySectionContent and
 * ConnectionManagerSection.GetSectionContent methods write the parsed objects back out as EDS
 * section text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.IniFiles;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// Class to parse eds file
    /// </summary>
    public class CIPEDSFile : ICloneable
    {
        #region fields

        /// <summary>
        /// Each OpenEdsFile overload sets this to true first and clears it only after a stream was
        /// opened, so any failure path leaves it true; HasEDSFile exposes its negation.
        /// </summary>
        private bool _bFileMissing;

        /// <summary>
        /// Created by Load and holds every section read from the file. It stays null when no stream
        /// could be opened, because ReadAllObjects returns before Load in that case. The nested
        /// section classes read it directly through their owning instance.
        /// </summary>
        private IniFile _iniFile;

        /// <summary>
        /// Instance number of the configuration assembly, taken from the ParamClass section and
        /// read only for DeviceNet files. 0 means none, and GetConfigAssembly then returns null.
        /// </summary>
        private uint uiCfgAssembly;

        /// <summary>
        /// Decided by ReadDeviceClassificationSection and used by ReadAllObjects to choose which
        /// section views to build.
        /// </summary>
        private bool _bIsDeviceNet;

        #endregion

        #region properties
        /// <summary>
        /// Built only for EtherNet/IP files and null for DeviceNet files; GetAssemblyChannelType
        /// reads its Connections without a null check.
        /// </summary>
        public ConnectionManagerSection ConnectionManager { get; private set; }
        public IOInfoSection IOInfo { get; private set; }
        /// <summary>
        /// Built only for DeviceNet files; Device and ConnectionManager stay null in that case, and
        /// IOInfo stays null otherwise.
        /// </summary>
        public DeviceSection Device { get; private set; }

        /// <summary>
        /// Keyed by the assembly key exactly as it came from the ini section; GetAssembly(string)
        /// looks entries up by the lowercased key.
        /// </summary>
        public Dictionary<string, CIPAssembly> Assemblies { get; set; } = new Dictionary<string, CIPAssembly>();
        public Dictionary<string, CIPParameter> Parameters { get; set; } = new Dictionary<string, CIPParameter>();
        public List<CIPParameterGroup> ParamGroups { get; set; } = new List<CIPParameterGroup>();


        #endregion

        #region public methodes
        /// <summary>
        /// Leaves the collections empty and the section views, _iniFile and FilePath null.
        /// </summary>
        public CIPEDSFile()
        {
        }

        /// <summary>
        /// transcribe eds file
        /// </summary>
        /// <param name="filePath"></param>
        public CIPEDSFile(string filePath)
        {
            // If the file is absent or cannot be opened, OpenEdsFile returns null and
            // ReadAllObjects returns at once, leaving an empty object whose HasEDSFile is false.
            // Disposing the using block is harmless when the stream is null.
            using (FileStream edsFileStream = OpenEdsFile(filePath))
            {
                ReadAllObjects(edsFileStream);
            }
        }

        /// <summary>
        /// Same flow as the path constructor, but the stream comes from the repository file that
        /// the connector's device lists under fileKey. This route also sets FilePath.
        /// </summary>
        public CIPEDSFile(IConnector con, string fileKey)
        {
            using (Stream edsFileStream = OpenEdsFile(con, fileKey))
            {
                ReadAllObjects(edsFileStream);
            }
        }

        /// <summary>
        /// True only when the last OpenEdsFile call produced a stream.
        /// </summary>
        public bool HasEDSFile => !_bFileMissing;

        #endregion

        /// <summary>
        /// Open File
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        private FileStream OpenEdsFile(string FilePath)
        {
            // If AuthFile reports the file as absent, the method returns null without showing a
            // message. Only an exception while opening it reaches the error message, and that path
            // also returns null.
            FileStream stream = null;
            _bFileMissing = true;
            if (AuthFile.Exists(FilePath))
            {
                try
                {
                    stream = new AuthFileStream(FilePath, FileMode.Open);
                    _bFileMissing = false;
                }
                catch
                {
                    APEnvironment.MessageService.Error(Strings.EDSFileNotFound, Strings.keyEDSFileNotFound);
                }
            }
            return stream;
        }

        /// <summary>
        /// Opens a Stream of an EDS file
        /// </summary>
        /// <param name="con">The connector where an EDS file should be found.</param>
        /// <param name="fileKey">The key under the <para>con</para> to find the EDS file.</param>
        /// <returns></returns>
        private Stream OpenEdsFile(IConnector con, string fileKey)
        {
            // A null connector gives a null deviceRef, so the method returns null. The file entry
            // is used only when it is an IRepositoryFileReference2 and its path exists; an
            // exception while opening is reported through the message service, and the method then
            // returns null.
            Stream stream = null;
            _bFileMissing = true;

            IDeviceObject deviceRef = con?.GetDeviceObject();
            if (deviceRef != null && deviceRef.DeviceInfo != null)
            {
                if (deviceRef.DeviceInfo.AdditionalFiles[fileKey] is IRepositoryFileReference2 value)
                {
                    try
                    {
                        if (AuthFile.Exists(value.GetFilePath))
                        {
                            stream = value.OpenFileStream();
                            if (value != null)
                                FilePath = value.GetFilePath;
                            _bFileMissing = false;
                        }
                    }
                    catch
                    {
                        APEnvironment.MessageService.Error(Strings.EDSFileNotFound, Strings.keyEDSFileNotFound);
                    }
                }
            }
            return stream;
        }

        /// <summary>
        /// Filepath if loaded
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// Processes the EDS file stream
        /// </summary>
        /// <param name="sr">Stream to the EDS file</param>
        private void Load(StreamReader sr)
        {
            // Lines are trimmed and cut at the first '$' before parsing. Lines that appear before
            // the first section header are ignored, because sectionCurrent is still null.
            // multiLine carries state from line to line: while it is true, each line is appended
            // to the pending entry until a line ends with ';'. A new header resets multiLine, so
            // an unfinished entry is dropped, and its text is cleared the next time an entry
            // starts.
            string eds_line;

            IniSection sectionCurrent = null;
            _iniFile = new IniFile();
            //read ini file 
            bool multiLine = false;
            StringBuilder multiLineStringBuilder = new StringBuilder();
            while ((eds_line = sr.ReadLine()) != null)
            {
                if (string.IsNullOrWhiteSpace(eds_line))
                {//ignore empty lines
                    continue;
                }
                eds_line = eds_line.Split(new[] { '$' })[0].Trim();//($ in eds is a comment symbol)
                if (string.IsNullOrWhiteSpace(eds_line))
                {//ignore lines wich only contained comments
                    continue;
                }

                if (eds_line.StartsWith("["))//[HeaderName]
                {//start of new section
                    multiLine = false;
                    ReadStartOfSection(eds_line, _iniFile, out sectionCurrent);
                }
                else if (sectionCurrent != null)
                {//sectioncontent
                 //-------------------------------------
                    if (!multiLine)
                    {
                        multiLine = ReadSingleLine(eds_line, multiLineStringBuilder, sectionCurrent);
                    }
                    else
                    {// multi lined statement
                     //------------------------------------
                        multiLine = ReadMultiline(eds_line, multiLineStringBuilder, sectionCurrent);
                    }
                }
            }
        }

        /// <summary>
        /// Get the next substring between '[' and ']' from a string.
        /// It does not validate the string. If no ']' exist will parse onwards to the end of the string.
        /// </summary>
        /// <param name="stInput">the string that should parsed</param>
        /// <param name="iniFile">Is I/O and will be updated by the method</param>
        /// <param name="sectionCurrent">Is out and is not the same reference as passed</param>
        private static void ReadStartOfSection(string stInput, IniFile iniFile, out IniSection sectionCurrent)
        {
            // Example: "[Device]" has ']' at index 7, so Substring(1, 6) gives "Device". "[Params"
            // has no ']', so the index becomes the length 7 and the name is again the six
            // characters after '['. A new IniSection is created for every header line.
            int iidx = stInput.IndexOf(']');
            if(iidx == -1)
            {
                iidx = stInput.Length;
            }
            sectionCurrent = new IniSection();
            sectionCurrent.SetSectionName(stInput.Substring(1,iidx -1));//1 to remove [
            iniFile.AddSection(sectionCurrent);
        }

        /// <summary>
        /// Parses a single line of eds file.
        /// </summary>
        /// <param name="stInput"></param>
        /// <param name="multiLineStringBuilder">Is out. Contains parsed string if eds file has a multiline string.</param>
        /// <param name="sectionCurrent">is I/O. It will be added to the parsed params</param>
        /// <returns>Retuns true if eds file will continue in multiline.
        /// <para/>False otherwise. Process stInput and add to sectionCurrent</returns>
        private static bool ReadSingleLine(string stInput, StringBuilder multiLineStringBuilder, IniSection sectionCurrent)
        {
            // The key is everything before the first '=' and is passed on untrimmed. Example:
            // "ProdCode = 42;" has '=' at 9 and the last ';' at 13, so the value is Substring(10,
            // 3), which is " 42", and the key is "ProdCode ". A line without '=' is dropped, and
            // the parser stays in single-line mode.
            bool bMultiLine = false;
            int idx = stInput.IndexOf('=');
            if (idx == -1)
            {//found no '='
                return false;//next line
            }

            // The last ';' ends the value, as in the multi-line path. In "Param1 = 0,6,\"a;b\";"
            // the ';' inside the quoted string stays part of the value.
            int index = stInput.LastIndexOf(';');
            if (index != -1)
            {//es gibt ein trennzeichen ;
                string stValue = stInput.Substring(idx + 1, index - idx - 1);
                sectionCurrent.AddSectionEntry(stInput.Substring(0, idx), stValue);
            }
            else
            {//multi line statment start 
                // No ';' on the line means the value goes on over the following lines. The builder
                // keeps the whole first line, key and '=' included, so ReadMultiline can split the
                // joined text the same way.
                multiLineStringBuilder.Clear();
                multiLineStringBuilder.Append(stInput);
                bMultiLine = true;
            }

            return bMultiLine;
        }


        /// <summary>
        /// Appends each line with no separator; the lines are already trimmed, so their leading
        /// spaces are gone. Example: "Assem1 = \"Name\"," followed by "1,2;" joins to "Assem1 =
        /// \"Name\",1,2;", which gives the key "Assem1 " and the value " \"Name\",1,2". It returns
        /// true while the entry is unfinished, so Load keeps sending the next lines here.
        /// </summary>
        private static bool ReadMultiline(string stInput, StringBuilder multiLineStringBuilder, IniSection sectionCurrent)
        {
            multiLineStringBuilder.Append(stInput);
            if (stInput.EndsWith(";"))
            {//end of multiline
                string stMultiline = multiLineStringBuilder.ToString();
                int idx = stMultiline.IndexOf('=');
                int lidx = stMultiline.LastIndexOf(';');
                string stValue = stMultiline.Substring(idx + 1, lidx - idx - 1);

                sectionCurrent.AddSectionEntry(stMultiline.Substring(0, idx), stValue);
                multiLineStringBuilder.Clear();
                return false;
            }

            return true;
        }

        /// <summary>
        /// The reader decodes as UTF-8 unless a byte order mark names another encoding. The order
        /// matters: Load must fill _iniFile first, and the classification must be known before the
        /// branch below. Parameters are read before groups and assemblies, so Parameters is already
        /// filled when those parsers receive this instance.
        /// </summary>
        private void ReadAllObjects(Stream stream)
        {
            if (stream == null)
            {
                return;
            }
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8, true))
            {//detect encoding?
                Load(sr);
                ReadDeviceClassificationSection();
                ReadParameterSection();
                ReadParameterGroupSection();
                ReadAssemblySection();
                if (_bIsDeviceNet)
                {
                    // ParamClass holds the CfgAssembly entry that GetConfigAssembly resolves, so
                    // it is read only on this branch.
                    IOInfo = new IOInfoSection(this);
                    ReadParamClassSection();
                }
                else
                {
                    // Both views are built after the assemblies, so the parsed Assemblies are
                    // complete when they receive this instance.
                    Device = new DeviceSection(this);
                    ConnectionManager = new ConnectionManagerSection(this);
                }
            }
        }

        private void ReadDeviceClassificationSection()
        {
            // Entries are addressed 1-based, so the loop passes i + 1. The values are lowercased
            // before matching. The first value containing "ethernetip" decides at once and skips
            // the fallback below. A "devicenet" value sets the flag but keeps scanning, so a later
            // EtherNet/IP entry still wins. Example: Class1 = DeviceNet and Class2 = EtherNetIP
            // gives false.
            IniSection sectionDeviceClassification = _iniFile.Find("Device Classification");
            if (sectionDeviceClassification != null)
            {
                for (int i = 0; i < sectionDeviceClassification.GetCount(); i++)
                {
                    string stClassType = sectionDeviceClassification.GetSectionEntry(i + 1).GetValue().ToLowerInvariant();
                    if (stClassType.Contains("ethernetip"))
                    {
                        _bIsDeviceNet = false;
                        return;
                    }
                    else if (stClassType.Contains("devicenet"))
                    {
                        _bIsDeviceNet = true;
                    }
                }
            }
            //No device classification found. Check for unique DeviceNet Section
            if (!_bIsDeviceNet && _iniFile.Find("IO_Info") != null) //DeviceNet Unique Section
                _bIsDeviceNet = true;
        }

        /// <summary>
        /// Only keys starting with the lowercase text "group" are considered, and a group is kept
        /// only when ParseGroupLine returns true. The list keeps file order and does not filter
        /// duplicates.
        /// </summary>
        private void ReadParameterGroupSection()
        {
            IniSection sectionGroups = _iniFile.Find("groups");
            if (sectionGroups == null)
            {
                return;
            }
            for (int i = 0; i < sectionGroups.GetCount(); i++)
            {
                IniSectionEntry iniGroup = sectionGroups.GetSectionEntry(i + 1);
                string stGroup = iniGroup.GetKey();
                if (stGroup.StartsWith("group"))
                {
                    CIPParameterGroup group = new CIPParameterGroup();
                    if (group.ParseGroupLine(iniGroup.GetValue(), this))
                        ParamGroups.Add(group);
                }
            }
        }

        /// <summary>
        /// A key accepted by TryParseParameterKey is parsed together with its matching fixed and
        /// enum entries, when they exist. A repeated key overwrites the earlier parameter through
        /// the indexer.
        /// </summary>
        private void ReadParameterSection()
        {
            IniSection sectionParams = _iniFile.Find("params");
            if (sectionParams == null)
            {
                return;
            }
            for (int i = 0; i < sectionParams.GetCount(); i++)
            {
                IniSectionEntry iniParam = sectionParams.GetSectionEntry(i + 1);
                string stParam = iniParam.GetKey();
                if (CIPParameter.TryParseParameterKey(stParam, out _, out _))
                {
                    CIPParameter param = new CIPParameter();
                    // Drops the first five characters of the key. For example, "param12" gives
                    // "12", so the lookups are "fixed12" and "enum12" in the same section; a
                    // missing entry gives null, which is passed on as a null value.
                    IniSectionEntry fixedEntry = sectionParams.GetSectionEntry("fixed" + stParam.Substring(5));
                    IniSectionEntry enumEntry = sectionParams.GetSectionEntry("enum" + stParam.Substring(5));
                    if (enumEntry != null)
                    {
                        param.EnumKey = enumEntry.GetKey();
                    }
                    param.ParseParamLine(stParam, iniParam.GetValue(), enumEntry?.GetValue(), fixedEntry?.GetValue());
                    this.Parameters[stParam] = param;
                }
            }

        }

        /// <summary>
        /// Only parameters that have an instance number are written, in ascending instance order,
        /// each appending its own text. With none, the result is an empty string, with no header
        /// lines.
        /// </summary>
        public string GetParameterSectionContent()
        {
            StringBuilder edsParameters = new StringBuilder();
            IEnumerable<CIPParameter> allParameters = Parameters.Values.Where(param => param.ParameterInstance.HasValue)
                                                                .OrderBy(param => param.ParameterInstance);

            foreach(CIPParameter paramValue in allParameters)
            {
                paramValue.GetEDSContent(edsParameters);
            }

            return edsParameters.ToString();
        }

        public string GetAssemblySectionContent()
        {
            StringBuilder edsAssemblies = new StringBuilder();
            IEnumerable<CIPAssembly> allAssemblies = Assemblies.Values.Where(assem => assem.AssemblyInstance.HasValue)
                                                                 .OrderBy(assem => assem.AssemblyInstance);

            // These two header lines are written even when no assembly has an instance number.
            edsAssemblies.AppendLine("Object_Name = \"Assembly Object\";");
            edsAssemblies.AppendLine("Object_Class_Code = 0x04;");
            foreach (CIPAssembly assemblyValue in allAssemblies)
            {
                assemblyValue.GetEDSContent(edsAssemblies);
            } 

            return edsAssemblies.ToString();
        }

        /// <summary>
        /// Works in two passes. The first stores every assembly line that parses. The second runs
        /// only after all of them are in the dictionary, and it drops the assemblies that have no
        /// AssemblyParameters and whose member references do not resolve.
        /// </summary>
        private void ReadAssemblySection()
        {
            IniSection sectionAssembly = _iniFile.Find("Assembly");
            if (sectionAssembly == null)
            {
                return;
            }
            for (int i = 0; i < sectionAssembly.GetCount(); i++)
            {
                IniSectionEntry iniAssem = sectionAssembly.GetSectionEntry(i + 1);
                string stAssem = iniAssem.GetKey();
                if (CIPAssembly.TryParseAssemblyKey(stAssem, out _, out _, out _))
                {
                    CIPAssembly assembly = new CIPAssembly();
                    if (assembly.ParseAssemblyLine(stAssem, iniAssem.GetValue(), this))
                    {// divider with error -> discard parameter
                        Assemblies[stAssem] = assembly;
                    }
                }
            }
            // Because of the &&, ResolveMemberReferences is called only for assemblies whose
            // AssemblyParameters is null. The query is lazy, so it runs when ToList is called
            // below.
            IEnumerable<string> edsAssemblyRefToResolve = Assemblies.Where(assemPair => assemPair.Value.AssemblyParameters is null
                                                                                        && !assemPair.Value.ResolveMemberReferences(null, false))
                                                                    .Select(assemPair => assemPair.Key);

            // ToList collects the keys before any removal. Removing from Assemblies while the
            // query was still enumerating it would throw an InvalidOperationException.
            edsAssemblyRefToResolve.ToList().ForEach(assem => Assemblies.Remove(assem));
        }

        /// <summary>
        /// Only the first entry whose trimmed, lowercased key is "cfgassembly" is used.
        /// </summary>
        private void ReadParamClassSection()
        {
            IniSection sectionParam = _iniFile.Find("ParamClass");
            if (sectionParam != null)
            {
                for (int i = 0; i < sectionParam.GetCount(); i++)
                {
                    var section = sectionParam.GetSectionEntry(i + 1);
                    string stAssem = section.GetKey();
                    if (stAssem.ToLowerInvariant().Trim().Equals("cfgassembly"))
                    {
                        // NormalizeNumericString returns the text and the NumberStyles to parse it
                        // with. A failed parse sets uiCfgAssembly to 0, which GetConfigAssembly
                        // treats as no configuration assembly.
                        uint.TryParse(section.GetValue().NormalizeNumericString(out var numberStyles), numberStyles, null, out uiCfgAssembly);
                        return;
                    }
                }
            }        
        }

        /// <summary>
        /// Parameters without an instance count as 0. Example: instances 3, 7 and one unset give 8.
        /// An empty dictionary gives 1.
        /// </summary>
        public uint GetNextFreeParamInstanceNumber() => (Parameters.Count == 0 ? 0 : Parameters.Values.Max(param => param.ParameterInstance ?? 0)) + 1;

        /// <summary>
        /// The set collapses duplicate instance numbers and skips parameters that have none.
        /// </summary>
        public HashSet<uint> GetParameterInstanceIds()
        {
            var retVal = new HashSet<uint>();
            foreach(var param in Parameters.Values)
            {
                if(param.ParameterInstance != null)
                    retVal.Add((uint)param.ParameterInstance);
            }

            return retVal;
        }

        /// <summary>
        /// Returns a parameter if the param exists<para/> 
        /// Returns null if the parameter does not exist<para/> 
        /// </summary>
        /// <param name="stParam">StParam valid should be in the form of 'Param%d'</param>
        /// <returns></returns>
        public CIPParameter GetParam(string stParam)
        {
            CIPParameter retVal = null;
            if (!string.IsNullOrEmpty(stParam))
            {
                // The prefix check ignores case, but the dictionary lookup below is exact on the
                // lowercased text. It finds a parameter only if its key was stored in lower case,
                // and returns null for empty or non-"param" input.
                string stParamLower = stParam.ToLowerInvariant();
                if (stParamLower.StartsWith("param"))
                {
                    this.Parameters.TryGetValue(stParamLower,out retVal);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Retrieves the member of the assembly
        /// </summary>
        /// <param name="moduleAssem"></param>
        public CIPAssembly ResolveModuleAssembly(CIPAssembly moduleAssem)
        {
            // Works only for proxy and proxied assemblies that have an instance number; any other
            // input gives null.
            CIPAssembly retVal = null;

            if(moduleAssem.Type == AssemblyType.ProxiedAssem
                || moduleAssem.Type == AssemblyType.ProxyAssem)
            {
                if(moduleAssem.AssemblyInstance.HasValue)
                {
                    // A proxied assembly is mapped to the proxy assembly with the same instance
                    // number. Example: proxied instance 5 looks up
                    // GetAssembly(AssemblyType.ProxyAssem, 5).
                    var proxyAssem = moduleAssem.Type == AssemblyType.ProxyAssem
                                    ? moduleAssem
                                    : GetAssembly(AssemblyType.ProxyAssem, moduleAssem.AssemblyInstance.Value);
                    if(proxyAssem != null)
                    {
                        // The result is the first plain Assem entry whose member references name
                        // the proxy's key.
                        retVal = Assemblies.Values.FirstOrDefault(item => item.Type == AssemblyType.Assem 
                                                                        && item.ContainsMemberReference(proxyAssem.AssemblyKey));
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Requires ConnectionManager, so it is meant for EtherNet/IP files. For each connection in
        /// list order, a match on the consuming assembly counts as Input and is checked before the
        /// producing side, which counts as Output. The first match wins, and None is returned when
        /// nothing matches.
        /// </summary>
        public ChannelType GetAssemblyChannelType(CIPAssembly assem)
        {
            if(assem != null)
            {
                if(assem.AssemblyInstance != null)
                {
                    foreach(EthernetIpConnection conn in ConnectionManager.Connections)
                    {
                        if(conn.ConsumingAssembly?.AssemblyInstance != null
                            && conn.ConsumingAssembly?.AssemblyInstance == assem.AssemblyInstance)
                            return ChannelType.Input;
                        if(conn.ProducingAssembly?.AssemblyInstance != null
                            && conn.ProducingAssembly?.AssemblyInstance == assem.AssemblyInstance)
                            return ChannelType.Output;
                    }
                }
            }
            return ChannelType.None;
        }

        public CIPAssembly GetAssembly(AssemblyType type, uint instance)
        {
            // Tries the key built from ToKeyWord() first, then the one from ToExaKeyWord(). Each
            // key must pass TryParseAssemblyKey inside GetAssembly(string), or it yields null.
            CIPAssembly assem = GetAssembly($"{type.ToKeyWord()}{instance}");
            assem = assem ?? GetAssembly($"{type.ToExaKeyWord()}{instance}");
            return assem;
        }

        /// <summary>
        /// Gets the CIPAssembly if the assembly exists<para/>
        /// returns null if the the assembly does not exist<para/> 
        /// </summary>
        /// <param name="stAssembly">stAssembly should be in the form of 'Assem%d'</param>
        /// <returns></returns>
        public CIPAssembly GetAssembly(string stAssembly)
        {
            CIPAssembly assembly = null;
            // The key format is checked before the lowercased lookup, so a malformed key returns
            // null without touching the dictionary.
            if(CIPAssembly.TryParseAssemblyKey(stAssembly, out _, out _, out _))
                Assemblies.TryGetValue(stAssembly.ToLowerInvariant(), out assembly);
            return assembly;
        }

        /// <summary>
        /// Resolves the ParamClass CfgAssembly number to the plain assembly with that instance; it
        /// returns null while uiCfgAssembly is 0, which is the case for every EtherNet/IP file.
        /// </summary>
        public CIPAssembly GetConfigAssembly()
        {
            if (uiCfgAssembly == 0)
                return null;
            return GetAssembly(AssemblyType.Assem, uiCfgAssembly);
        }

        /// <summary>
        /// Same as the four-argument overload, with the resolved parameter discarded.
        /// </summary>
        public bool TryParseValue(string stNumParam, NumberStyles numberstyle, out uint uiValue)
        {
            CIPParameter cip;
            return TryParseValue(stNumParam, numberstyle, out uiValue, out cip);
        }

        /// <summary>
        /// Parses a string to an uint value. If number could not be parsed it will be be parsed and it 
        /// determines find a parameter with the provided string. If a parameter is found the
        /// method will be used the STDefault Value of it.
        /// </summary>
        /// <param name="stNumParam">parameter that ist written in an eds file</param>
        /// <param name="numberStyle">format of value if no parameter was written in eds file</param>
        /// <param name="value">result value, returns null if not sucessful returns true</param>
        /// <param name="param">If parameter could be determined it will be copied into</param>
        /// <returns></returns>
        public bool TryParseValue(string stNumParam, NumberStyles numberStyle,out uint value, out CIPParameter param)
        {
            param = null;
            value = 0;
            if (string.IsNullOrEmpty(stNumParam))
            {
                return false;
            }
            bool bRet = false;
            // Example: "Param3" does not parse as a number, so the parameter's stDefault, say
            // "20", is parsed with the default integer style, giving value 20 and true. If that
            // default does not parse, the result is false with value 0, but param stays set.
            if (!uint.TryParse(stNumParam, numberStyle, null, out value))
            {//Cant read constant value => Read Param
                param = GetParam(stNumParam);
                if (param != null)
                {
                    bRet = uint.TryParse(param.stDefault, out value);
                }
            }
            else if (value > 0)
            {
                // A literal 0 parses but returns false, with value 0. Only literals greater than
                // zero count as success.
                bRet = true;
            }

            return bRet;
        }

        public object Clone()
        {
            // MemberwiseClone copies the references, so _iniFile, ParamGroups and the section
            // views stay shared with the original. The nested views still point to the original
            // instance. Only Assemblies and Parameters are rebuilt below from cloned entries.
            var clone = MemberwiseClone() as CIPEDSFile;

            //Deep copy Assemblies
            clone.Assemblies = new Dictionary<string, CIPAssembly>();
            foreach (var item in Assemblies)
            {
                clone.Assemblies.Add(item.Key, item.Value.Clone() as CIPAssembly);
            }

            //Deep copy Parameters
            clone.Parameters = new Dictionary<string, CIPParameter>();
            foreach (var item in Parameters)
            {
                clone.Parameters.Add(item.Key, item.Value.Clone() as CIPParameter);
            }
            
            return clone;
        }

        #region CIPEDSFile

        /// <summary>
        /// Built only for EtherNet/IP files. Its constructor reads the owning file's "Connection
        /// Manager" section at once, so it must be created after Load.
        /// </summary>
        public class ConnectionManagerSection
        {
            private readonly CIPEDSFile _EDSFile = null;
            /// <summary>
            /// Holds only the connection lines that parsed, in file order.
            /// </summary>
            public List<EthernetIpConnection> Connections { get; set; } = new List<EthernetIpConnection>();
            public ConnectionManagerSection(CIPEDSFile EDSFile)
            {
                _EDSFile = EDSFile;
                ReadConnectionManagerSection();
            }

            private void ReadConnectionManagerSection()
            {
                IniSection sectionConnectionManager = _EDSFile._iniFile.Find("Connection Manager");
                if (sectionConnectionManager != null)
                {
                    for (int i = 0; i < sectionConnectionManager.GetCount(); i++)
                    {
                        IniSectionEntry connection = sectionConnectionManager.GetSectionEntry(i + 1);
                        // Only keys starting with the lowercase text "connection" are read; a
                        // connection is kept only when ParseConnectionLine, which receives the
                        // owning file, returns true.
                        if (connection.GetKey().StartsWith("connection"))
                        {
                            EthernetIpConnection connManagerEntry = new EthernetIpConnection(null);
                            if (connManagerEntry.ParseConnectionLine(connection.GetValue(), _EDSFile))
                            {
                                Connections.Add(connManagerEntry);
                            }
                        }
                    }
                }
            }
            internal string GetSectionContent()
            {
                StringBuilder edsConnManagerMan = new StringBuilder();
                edsConnManagerMan.AppendLine("Object_Name = \"Connection Manager Object\";");
                edsConnManagerMan.AppendLine("Object_Class_Code = 0x06;");
                edsConnManagerMan.AppendLine("PITNS = Yes;");
                edsConnManagerMan.AppendLine("PITNS_usec = Yes;");
                // Each connection gets its 1-based position in Connections as its number. Example:
                // entries read from Connection2 and Connection5 are written as 1 and 2.
                for (int iConnMan = 0; iConnMan < Connections.Count; iConnMan++)
                {//Generate Connection Manager Object
                    Connections[iConnMan].GetEdsContent((uint)(iConnMan + 1), edsConnManagerMan);
                }
                return edsConnManagerMan.ToString();
            }

        }

        /// <summary>
        /// Built only for DeviceNet files. Its constructor reads the owning file's IO_Info section
        /// in two passes.
        /// </summary>
        public class IOInfoSection
        {
            readonly CIPEDSFile _EDSFile = null;
            /// <summary>
            /// The keys are the numeric ids taken from the InputN and OutputN keys, boxed as uint.
            /// GetInputByKey and GetOutputByKey also pass uint, so the keys compare equal, and a
            /// missing id yields null.
            /// </summary>
            private readonly Hashtable _htInputEntries = new Hashtable();
            private readonly Hashtable _htOutputEntries = new Hashtable();
            private readonly Hashtable _htConnections = new Hashtable();
            /// <summary>
            /// Bit mask taken from the Default entry; aDefaultConnections reads bits 0x1 to 0x8.
            /// </summary>
            private ushort uiDefaultConnections = 0;
            public List<DeviceNetIOEntry> InputList { get; } = new List<DeviceNetIOEntry>();
            public List<DeviceNetIOEntry> OutputList { get; } = new List<DeviceNetIOEntry>();

            public IOInfoSection(CIPEDSFile EDSFile)
            {
                _EDSFile = EDSFile;
                ReadIOInfoSection();
            }

            /// <summary>
            /// The first pass stores the Input and Output entries and the Default mask. The second
            /// pass parses the poll, strobe, change-of-state and cyclic info lines. Those lines are
            /// parsed only after all Input and Output entries are stored, so ParseConnectionLine,
            /// which receives this section, can see them.
            /// </summary>
            private void ReadIOInfoSection()
            {
                IniSection sectionIOInfo = _EDSFile._iniFile.Find("IO_Info");
                if (sectionIOInfo != null)
                {
                    for (int i = 0; i < sectionIOInfo.GetCount(); i++)
                    {
                        IniSectionEntry io = sectionIOInfo.GetSectionEntry(i + 1);
                        string stKey = io.GetKey();
                        if (stKey.ToLowerInvariant().StartsWith("input"))
                        {//Input 
                            // The id is the key with "input" removed. Example: "Input12" becomes
                            // "input12", then "12", then 12. A key whose remainder is not a number
                            // is skipped.
                            if (uint.TryParse(stKey.ToLowerInvariant().Trim().Replace("input", ""), out uint uiInputId))
                            {
                                DeviceNetIOEntry inputEntry = new DeviceNetIOEntry();
                                if (inputEntry.ParseIOEntryLine(io.GetValue(), _EDSFile))
                                {
                                    this._htInputEntries.Add(uiInputId, inputEntry);
                                    this.InputList.Add(inputEntry);
                                }
                            }
                            continue;
                        }

                        else if (stKey.ToLowerInvariant().StartsWith("output"))
                        {//Output
                            if (uint.TryParse(stKey.ToLowerInvariant().Trim().Replace("output", ""), out uint uiOutputId))
                            {
                                DeviceNetIOEntry outputEntry = new DeviceNetIOEntry();
                                if (outputEntry.ParseIOEntryLine(io.GetValue(), _EDSFile))
                                {
                                    this._htOutputEntries.Add(uiOutputId, outputEntry);
                                    this.OutputList.Add(outputEntry);
                                }
                            }
                            continue;
                        }
                        else if (stKey.ToLowerInvariant().Equals("default"))
                        {//Default connection
                            // A failed parse sets the mask to 0, so aDefaultConnections returns an
                            // empty list.
                            ushort.TryParse(io.GetValue().NormalizeNumericString(out var numberStyle), numberStyle, null, out uiDefaultConnections);
                            continue;
                        }
                    }
                    // For each of the four types, only the first line that parses is kept, and its
                    // flag is ORed into SupportedConnectionTypes. Later lines of the same type are
                    // parsed and then ignored.
                    for (int i = 0; i < sectionIOInfo.GetCount(); i++)
                    {
                        IniSectionEntry io = sectionIOInfo.GetSectionEntry(i + 1);
                        string stKey = io.GetKey();
                        if (stKey.ToLowerInvariant().Equals("pollinfo"))
                        {//Polled connection
                            DeviceNetConnection connection = new DeviceNetConnection();
                            if (connection.ParseConnectionLine(io.GetValue(), this))
                            {
                                connection.Type = DeviceNetConnection.ConnectionTypes.POLLED;
                                if (!this._htConnections.ContainsKey(DeviceNetConnection.ConnectionTypes.POLLED))
                                {
                                    this.SupportedConnectionTypes |= DeviceNetConnection.ConnectionTypes.POLLED;
                                    this._htConnections.Add(DeviceNetConnection.ConnectionTypes.POLLED, connection);
                                }
                            }
                            continue;
                        }
                        else if (stKey.ToLowerInvariant().Equals("strobeinfo"))
                        {//Strobedconnection
                            DeviceNetConnection connection = new DeviceNetConnection();
                            if (connection.ParseConnectionLine(io.GetValue(), this))
                            {
                                connection.Type = DeviceNetConnection.ConnectionTypes.STROBED;
                                if (!this._htConnections.ContainsKey(DeviceNetConnection.ConnectionTypes.STROBED))
                                {
                                    this.SupportedConnectionTypes |= DeviceNetConnection.ConnectionTypes.STROBED;
                                    this._htConnections.Add(DeviceNetConnection.ConnectionTypes.STROBED, connection);
                                }
                            }
                            continue;
                        }
                        else if (stKey.ToLowerInvariant().Equals("cosinfo"))
                        {//COSConnection
                            DeviceNetConnection connection = new DeviceNetConnection();
                            if (connection.ParseConnectionLine(io.GetValue(), this))
                            {
                                connection.Type = DeviceNetConnection.ConnectionTypes.COS;
                                if (!this._htConnections.ContainsKey(DeviceNetConnection.ConnectionTypes.COS))
                                {
                                    this.SupportedConnectionTypes |= DeviceNetConnection.ConnectionTypes.COS;
                                    this._htConnections.Add(DeviceNetConnection.ConnectionTypes.COS, connection);
                                }
                            }
                            continue;
                        }
                        else if (stKey.ToLowerInvariant().Equals("cyclicinfo"))
                        {//CyclicConnection
                            DeviceNetConnection connection = new DeviceNetConnection();
                            if (connection.ParseConnectionLine(io.GetValue(), this))
                            {
                                connection.Type = DeviceNetConnection.ConnectionTypes.CYCLIC;
                                if (!this._htConnections.ContainsKey(DeviceNetConnection.ConnectionTypes.CYCLIC))
                                {
                                    this.SupportedConnectionTypes |= DeviceNetConnection.ConnectionTypes.CYCLIC;
                                    this._htConnections.Add(DeviceNetConnection.ConnectionTypes.CYCLIC, connection);
                                }
                            }
                            continue;
                        }
                    }
                }
            }
            /// <summary>
            /// Contains only the flags of connection types whose info line parsed.
            /// </summary>
            public DeviceNetConnection.ConnectionTypes SupportedConnectionTypes { get; private set; }

            /// <summary>
            /// Bit 0x1 selects polled, 0x2 strobed, 0x4 change of state and 0x8 cyclic, and each
            /// type needs both its bit and a parsed connection. Example: Default = 0x5 with only
            /// COS info parsed gives just the COS connection. The list is always in that fixed
            /// order and is rebuilt on every get.
            /// </summary>
            public List<DeviceNetConnection> aDefaultConnections
            {

                get
                {
                    List<DeviceNetConnection> list = new List<DeviceNetConnection>();
                    if ((uiDefaultConnections & 0x1) != 0 && this._htConnections.ContainsKey(DeviceNetConnection.ConnectionTypes.POLLED))
                    {
                        list.Add(this._htConnections[DeviceNetConnection.ConnectionTypes.POLLED] as DeviceNetConnection);
                    }
                    if ((uiDefaultConnections & 0x2) != 0 && this._htConnections.ContainsKey(DeviceNetConnection.ConnectionTypes.STROBED))
                    {
                        list.Add(this._htConnections[DeviceNetConnection.ConnectionTypes.STROBED] as DeviceNetConnection);
                    }
                    if ((uiDefaultConnections & 0x4) != 0 && this._htConnections.ContainsKey(DeviceNetConnection.ConnectionTypes.COS))
                    {
                        list.Add(this._htConnections[DeviceNetConnection.ConnectionTypes.COS] as DeviceNetConnection);
                    }
                    if ((uiDefaultConnections & 0x8) != 0 && this._htConnections.ContainsKey(DeviceNetConnection.ConnectionTypes.CYCLIC))
                    {
                        list.Add(this._htConnections[DeviceNetConnection.ConnectionTypes.CYCLIC] as DeviceNetConnection);
                    }
                    return list;
                }
            }
            /// <summary>
            /// The dictionary holds single flags only, so a combined flag value matches nothing and
            /// returns null.
            /// </summary>
            public DeviceNetConnection GetConnectionByType(DeviceNetConnection.ConnectionTypes eType)
            {
                return (this._htConnections.ContainsKey(eType)) ? this._htConnections[eType] as DeviceNetConnection : null;
            }

            public DeviceNetIOEntry GetInputByKey(uint uiId)
            {
                return this._htInputEntries[uiId] as DeviceNetIOEntry;
            }
            /// <summary>
            /// Uses a bitwise AND, so combined flags return every input compatible with any of
            /// them, in file order.
            /// </summary>
            public List<DeviceNetIOEntry> GetInputsByCompatibilityMask(DeviceNetConnection.ConnectionTypes eType)
            {
                List<DeviceNetIOEntry> list = new List<DeviceNetIOEntry>();
                foreach (DeviceNetIOEntry inputEntry in InputList)
                {
                    if ((inputEntry.CompatibilityField & eType) != 0)
                    {
                        list.Add(inputEntry);
                    }
                }
                return list;
            }

            public DeviceNetIOEntry GetOutputByKey(uint uiId)
            {
                return this._htOutputEntries[uiId] as DeviceNetIOEntry;
            }

            public List<DeviceNetIOEntry> GetOutputsByCompatibilityMask(DeviceNetConnection.ConnectionTypes eType)
            {
                List<DeviceNetIOEntry> list = new List<DeviceNetIOEntry>();
                foreach (DeviceNetIOEntry outputEntry in OutputList)
                {
                    if ((outputEntry.CompatibilityField & eType) != 0)
                    {
                        list.Add(outputEntry);
                    }
                }
                return list;
            }

        }//end of IOInfo Section

        /// <summary>
        /// Built only for EtherNet/IP files. Its constructor reads the owning file's "Device"
        /// section straight away.
        /// </summary>
        public class DeviceSection
        {
            readonly CIPEDSFile _EDSFile = null;
            public DeviceSection(CIPEDSFile edsFile)
            {
                _EDSFile = edsFile;
                // Names start as empty strings, so keys absent from the file leave "" rather than
                // null; the numeric properties stay 0.
                VendorName = string.Empty;
                ProductName = string.Empty;
                ProductTypeName = string.Empty;
                ReadDeviceSection();
            }

            /// <summary>
            /// Keys are matched by lowercase prefix in a fixed order, and a repeated key overwrites
            /// the earlier value. The numeric values are cast to ushort; in an unchecked context
            /// the cast keeps the low 16 bits, so 70000 becomes 4464.
            /// </summary>
            private void ReadDeviceSection()
            {
                IniSection sectionDevice = _EDSFile._iniFile.Find("Device");
                if (sectionDevice != null)
                {
                    for (int i = 0; i < sectionDevice.GetCount(); i++)
                    {
                        IniSectionEntry dev = sectionDevice.GetSectionEntry(i + 1);
                        string stDeviceKey = dev.GetKey();
                        if (stDeviceKey.StartsWith("vendcode"))
                        {
                            VendorCode = (ushort)dev.GetValueInt();
                        }
                        else if (stDeviceKey.StartsWith("vendname"))
                        {
                            VendorName = dev.GetValue();
                            VendorName = VendorName.NormalizeEdsString();
                        }
                        else if (stDeviceKey.StartsWith("prodtypestr"))
                        {
                            // This test must stay before the "prodtype" test, because every
                            // "prodtypestr" key also starts with "prodtype" and would otherwise be
                            // parsed as the numeric product type.
                            ProductTypeName = dev.GetValue();
                            ProductTypeName = ProductTypeName.NormalizeEdsString();
                        }
                        else if (stDeviceKey.StartsWith("prodtype"))
                        {
                            ProductType = (ushort)dev.GetValueInt();
                        }
                        else if (stDeviceKey.StartsWith("prodcode"))
                        {
                            ProductCode = (ushort)dev.GetValueInt();
                        }
                        else if (stDeviceKey.StartsWith("majrev"))
                        {
                            MajorRevision = (ushort)dev.GetValueInt();
                        }
                        else if (stDeviceKey.StartsWith("minrev"))
                        {
                            MinorRevision = (ushort)dev.GetValueInt();
                        }
                        else if (stDeviceKey.StartsWith("prodname"))
                        {
                            ProductName = dev.GetValue();
                            ProductName = ProductName.NormalizeEdsString();
                        }
                    }
                }
            }

            public ushort VendorCode { get; set; }
            public ushort ProductCode { get; set; }
            public ushort ProductType { get; set; }
            public ushort MajorRevision { get; set; }
            public ushort MinorRevision { get; set; }

            public string VendorName { get; set; }
            public string ProductName { get; set; }
            public string ProductTypeName { get; set; }
        }//class Device Section

        #endregion
    }
}
