/*
 * Builds the structured-text language model for a remote-alarm configuration as a series of XML
 * elements. It emits one function block, its FB_Init, FB_Exit, GetStorage and HasStorage methods,
 * and a global variable list holding the single instance of that block. When any remote device
 * lists alarm classes or groups, it also emits a hidden constants list. The constructor looks for
 * exactly one database-file alarm storage object under the same parent. Whether that storage
 * exists decides the storage instance, the GetStorage body and the default of
 * m_bExistsAlarmStorage. FbDeclaration sizes per-device arrays from the remote-device list, and
 * FB_Init code indexes those arrays by walking the same list in the same order.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects.Properties;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ImplementationMetadata;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Every text-producing property below rebuilds its string from the current state of the
    /// remote-alarms object on each read. Nothing is cached between calls, so a property read twice
    /// in one generation is computed twice.
    /// </summary>
    sealed class RemoteAlarmsSTCodeGenerator : AbstractDataSourceLanguageModelProvider
    {
        #region constants

        // Names of methods
        private const string GVL_CONSTANT = "__GVL_RemoteAlarms_Constants";
        private const string METHOD_FB_INIT = "FB_Init";
        private const string METHOD_FB_REINIT = "FB_Reinit";
        private const string METHOD_FB_EXIT = "FB_Exit";
        private const string METHOD_GET_STORAGE = "GetStorage";
        private const string METHOD_HAS_STORAGE = "HasStorage";
        private const string METHOD_REGISTER_VARIABLES = "RegisterVariables";
        /// <summary>
        /// Instance name shared by the storage declaration in FbDeclaration and the assignment in
        /// the GetStorage body, so both must keep using this constant.
        /// </summary>
        private const string GENERATED_ALARM_STORAGE_INSTANCE = "gen_Storage";
        #endregion

        #region fields

        private RemoteAlarmsObject _remoteAlarmsObject;
        /// <summary>
        /// Stays null unless exactly one matching storage object was found. While null, no storage
        /// instance is declared, GetStorage gets an empty body and m_bExistsAlarmStorage defaults
        /// to false.
        /// </summary>
        private DatabaseFileAlarmStorageObject _storageObject;

        private LibraryIdentifiers.NamespacePrefixedLibraryIdentifiers _libraryIdentifiers;
        #endregion

        #region constructors

        internal RemoteAlarmsSTCodeGenerator(RemoteAlarmsObject remoteAlarmsObject) : base(remoteAlarmsObject)
        {
            _remoteAlarmsObject = remoteAlarmsObject;
            _libraryIdentifiers = new LibraryIdentifiers.NamespacePrefixedLibraryIdentifiers();

            var handle = _remoteAlarmsObject.MetaObject.ProjectHandle;
            // Searches for storage objects beneath the parent of the remote-alarms object, that
            // is, among its siblings in the object tree.
            List<IObject> listObjs = APEnvironment.ObjectMgrUtilities.GetAllObjects(handle, typeof(IDatabaseFileAlarmStorageObject), _remoteAlarmsObject.MetaObject.ParentObjectGuid);
            // Zero matches or two or more matches both leave _storageObject null. A single match
            // of another class also yields null through the 'as' cast.
            if (1 == listObjs.Count)
            {
                _storageObject = listObjs[0] as DatabaseFileAlarmStorageObject;
            }

        }

        #endregion

        #region abstract methods implementation

        protected override string GenerateLanguageModel(List<List<string>> codeTables)
        {
            // Both writers are declared outside the try block so the finally block can close
            // whichever of them was actually created.
            StringWriter stringWriter = null;
            XmlTextWriter languageModelWriter = null;
            try
            {
                stringWriter = new StringWriter();
                // WriteStartDocument is never called, so the output is a sequence of sibling
                // top-level elements (pou, the method elements and the global-interface elements)
                // rather than one rooted document.
                languageModelWriter = new XmlTextWriter(stringWriter);

                // Remote Alarm Configuration function block
                languageModelWriter.WriteStartElement("pou");
                // The function block is identified by FbInstanceGuid. Every method element below
                // repeats this GUID as its pou-id, which is how the methods are tied to the block
                // without being nested inside it.
                languageModelWriter.WriteAttributeString("id", _remoteAlarmsObject.LanguageModelData.FbInstanceGuid.ToString());
                languageModelWriter.WriteAttributeString("name", RemoteAlarmsFbName);

                languageModelWriter.WriteStartElement("interface");
                languageModelWriter.WriteString(AttributeInhibitOnlineChange);
                // Compilers older than V3.5.17 get extra data-source compatibility attributes
                // ahead of the declaration; newer ones get only the signature attribute.
                if (!CompilerVersions.GE_V35_17)
                {
                    languageModelWriter.WriteString(CompatibilityAttributeDataserverIgnoreParentForceSignature);
                    languageModelWriter.WriteString(CompatibilityAttributeDataserverIgnoreParent);
                }
                // The declaration is written raw, so its structured-text braces, quotes and any
                // markup characters reach the XML exactly as generated.
                languageModelWriter.WriteRaw(FbDeclaration);
                languageModelWriter.WriteEndElement();

                languageModelWriter.WriteStartElement("body");
                languageModelWriter.WriteRaw(FbImplementation);
                languageModelWriter.WriteEndElement();

                // Closes the pou element. The methods that follow are top-level siblings linked
                // through pou-id.
                languageModelWriter.WriteEndElement();

                languageModelWriter.WriteStartElement("method");
                languageModelWriter.WriteAttributeString("id", _remoteAlarmsObject.LanguageModelData.MethodFB_InitGuid.ToString());
                languageModelWriter.WriteAttributeString("pou-id", _remoteAlarmsObject.LanguageModelData.FbInstanceGuid.ToString());
                languageModelWriter.WriteAttributeString("name", METHOD_FB_INIT);

                languageModelWriter.WriteStartElement("interface");
                languageModelWriter.WriteString(AttributeInhibitOnlineChange);
                languageModelWriter.WriteRaw(MethodFbInitDeclaration);
                languageModelWriter.WriteEndElement();

                // Body
                Utils.AddMethodImplementation(MethodFbInitImplementation, languageModelWriter, codeTables);

                languageModelWriter.WriteEndElement();

                // METHOD FB_Exit
                languageModelWriter.WriteStartElement("method");
                languageModelWriter.WriteAttributeString("id", _remoteAlarmsObject.LanguageModelData.MethodFB_ExitGuid.ToString());
                languageModelWriter.WriteAttributeString("pou-id", _remoteAlarmsObject.LanguageModelData.FbInstanceGuid.ToString());
                languageModelWriter.WriteAttributeString("name", METHOD_FB_EXIT);

                languageModelWriter.WriteStartElement("interface");
                languageModelWriter.WriteString(AttributeInhibitOnlineChange);
                languageModelWriter.WriteRaw(MethodFbExitDeclaration);
                languageModelWriter.WriteEndElement();

                // Body
                Utils.AddMethodImplementation(MethodFbExitImplementation, languageModelWriter, codeTables);

                languageModelWriter.WriteEndElement();

                // METHOD GetStorage()
                languageModelWriter.WriteStartElement("method");
                languageModelWriter.WriteAttributeString("id", _remoteAlarmsObject.LanguageModelData.MethodGetStorageGuid.ToString());
                languageModelWriter.WriteAttributeString("pou-id", _remoteAlarmsObject.LanguageModelData.FbInstanceGuid.ToString());
                languageModelWriter.WriteAttributeString("name", METHOD_GET_STORAGE);

                languageModelWriter.WriteStartElement("interface");
                languageModelWriter.WriteString(AttributeInhibitOnlineChange);
                languageModelWriter.WriteRaw(MethodGetStorageDeclaration);
                languageModelWriter.WriteEndElement();

                // Body
                Utils.AddMethodImplementation(MethodGetStorageImplementation(), languageModelWriter, codeTables);

                languageModelWriter.WriteEndElement();

                //METHOD HasStorage()
                languageModelWriter.WriteStartElement("method");
                languageModelWriter.WriteAttributeString("id", _remoteAlarmsObject.LanguageModelData.MethodHasStorageGuid.ToString());
                languageModelWriter.WriteAttributeString("pou-id", _remoteAlarmsObject.LanguageModelData.FbInstanceGuid.ToString());
                languageModelWriter.WriteAttributeString("name", METHOD_HAS_STORAGE);

                languageModelWriter.WriteStartElement("interface");
                languageModelWriter.WriteString(AttributeInhibitOnlineChange);
                languageModelWriter.WriteRaw(MethodHasStorageDeclaration);
                languageModelWriter.WriteEndElement();

                // Body
                Utils.AddMethodImplementation(MethodHasStorageImplementation, languageModelWriter, codeTables);

                languageModelWriter.WriteEndElement();

                //Globale Variablenliste
                languageModelWriter.WriteStartElement("global-interface");
                languageModelWriter.WriteAttributeString("id", _remoteAlarmsObject.LanguageModelData.GVLGuid.ToString());
                languageModelWriter.WriteAttributeString("name", RemoteAlarmsGvlName);

                languageModelWriter.WriteStartElement("interface");
                // The main global list carries its own signature-flag value here instead of the
                // AttributeInhibitOnlineChange text used by the other interfaces.
                languageModelWriter.WriteString(string.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 18303942656L));
                if (!CompilerVersions.GE_V35_17)
                {
                    languageModelWriter.WriteString(CompatibilityAttributeDataserverAlarmConfiguration);
                    languageModelWriter.WriteString(CompatibilityAttributeDataserverExtensionProvider);
                    languageModelWriter.WriteString(CompatibilityAttributeDataserverIgnoreParentForceSignature);
                }
                // Unlike FbDeclaration, this declaration is written with WriteString, so any XML
                // special characters in it are escaped.
                languageModelWriter.WriteString(GvlDeclaration);
                languageModelWriter.WriteEndElement();

                languageModelWriter.WriteEndElement();


                // The property is evaluated here and again when written below, rebuilding the same
                // text twice. When no device has alarm classes or groups it is empty, and the
                // constants list is omitted entirely.
                if (!string.IsNullOrWhiteSpace(GvlConstantsDeclaration))
                {
                    // Globale Variablenliste:
                    languageModelWriter.WriteStartElement("global-interface");
                    languageModelWriter.WriteAttributeString("id", _remoteAlarmsObject.LanguageModelData.GVLConstantsGuid.ToString());
                    languageModelWriter.WriteAttributeString("name", GVL_CONSTANT);

                    languageModelWriter.WriteStartElement("interface");
                    languageModelWriter.WriteString(AttributeInhibitOnlineChange);

                    languageModelWriter.WriteString(GvlConstantsDeclaration);
                    languageModelWriter.WriteEndElement();

                    languageModelWriter.WriteEndElement();
                }
            }
            finally
            {
                // Closing happens even when generation throws; the exception still propagates
                // after the finally block runs.
                if (languageModelWriter != null)
                {
                    languageModelWriter.Close();
                }

                if (stringWriter != null)
                {
                    stringWriter.Close();
                }
            }

            // A closed StringWriter still returns the text it accumulated, so reading it after the
            // finally block yields the complete model.
            return stringWriter.ToString();
        }

        /// <summary>
        /// The format produces "__Alm__GVLRemote", because the prefix "__Alm_" already ends in one
        /// underscore before the "_GVLRemote" suffix.
        /// </summary>
        internal static string RemoteAlarmsGvlName
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{0}_GVLRemote", "__Alm_"); }
        }

        /// <summary>
        /// Name of the single global instance declared in GvlDeclaration.
        /// </summary>
        internal static string RemoteAlarmsGlobalInstance
        {
            get { return "g_instRemote"; }
        }

        /// <summary>
        /// Evaluates to "__Alm__AlarmConfigurationRemote". It serves both as the pou name and as
        /// the instance type in GvlDeclaration, so the two always stay in step.
        /// </summary>
        internal string RemoteAlarmsFbName
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{0}_AlarmConfigurationRemote", "__Alm_"); }
        }

        private string FbDeclaration
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                // Arrays und Proxies konfigurieren
                var arrayMaxIndex = _remoteAlarmsObject.RemoteDevices != null && _remoteAlarmsObject.RemoteDevices.Any() ? _remoteAlarmsObject.RemoteDevices.Count() - 1 : 0;
                // Each per-device array is sized from the remote-device count. With three devices
                // the upper bound is 2, so indexes 0..2 match the ix values written in FB_Init.
                // With no or an empty device list the bound is 0, which still yields a one-element array
                // because an ARRAY [0..-1] declaration would not compile.
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tgen_ArrAppName : ARRAY [0..{0}] OF STRING;", arrayMaxIndex));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tgen_ArrProxyName : ARRAY [0..{0}] OF STRING;", arrayMaxIndex));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tgen_ArrItfProxy : ARRAY [0..{0}] OF {1}IProxy;", arrayMaxIndex, "AlarmManager."));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tgen_ArrItfProxyCommChannel : ARRAY [0..{0}] OF {1}IProxyCommChannel;", arrayMaxIndex, "AlarmManager."));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tgen_ArrProxy : ARRAY [0..{0}] OF {1}Proxy;", arrayMaxIndex, "AlarmManager."));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tgen_ArrProxyDSChannel : ARRAY [0..{0}] OF {1}ProxyDatasourceChannel;", arrayMaxIndex, "AlarmManager."));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tgen_ArrDSName : ARRAY [0..{0}] OF STRING;", arrayMaxIndex));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tgen_ArrDSAlmStateTransCounter : ARRAY [0..{0}] OF STRING(255);", arrayMaxIndex));
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tgen_ArrDSAlmStorageCounter : ARRAY [0..{0}] OF STRING(255);", arrayMaxIndex));
                if (_remoteAlarmsObject.RemoteDevices != null)
                {
                    for (int i = 0; i < _remoteAlarmsObject.RemoteDevices.Count(); i++)
                    {
                        var remoteDevice = _remoteAlarmsObject.RemoteDevices.ElementAt(i);
                        // Each device gets its own alarm-group array, suffixed i + 1, so the
                        // device at index 0 owns gen_ArrAlarmGroups_1. A null or empty group list
                        // still declares ARRAY [0..0].
                        var arrayMaxIndexAg = remoteDevice.AlarmConfiguration.AlarmGroups != null && remoteDevice.AlarmConfiguration.AlarmGroups.Any() ? remoteDevice.AlarmConfiguration.AlarmGroups.Count() - 1 : 0;
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tgen_ArrAlarmGroups_{0} : ARRAY [0..{1}] OF STRING;", i + 1, arrayMaxIndexAg));
                        // Counts only classes with a non-blank mapped local class, using the same
                        // test as FB_Init. For three classes of which two are mapped, the array is
                        // ARRAY [0..1] and FB_Init fills entries 0 and 1.
                        var countMapping = remoteDevice.AlarmConfiguration.AlarmClasses != null ? remoteDevice.AlarmConfiguration.AlarmClasses.Count(x => !string.IsNullOrWhiteSpace(x.MappedLocalAlarmClass)) : 0;
                        // With no mapped classes the remap array is not declared at all. FB_Init
                        // matches this by writing paClassReMap := 0 instead of taking the array's
                        // address.
                        if (countMapping > 0)
                        {
                            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tgen_ArrClassReMap_{0} : ARRAY [0..{1}] OF {2}ProxyStructClassReMap;", i + 1, countMapping - 1, "AlarmManager."));
                        }
                    }
                }
                
                // Always declared, even for an empty device list; FB_Init assigns it the device
                // count.
                sb.AppendLine("\tgen_ProxyNum : INT;");

                // Implicit off
                var implicitOff = sb.ToString();

                // Stays empty without a storage object, which leaves the {5} slot of the template
                // as a blank line.
                var enableDb = string.Empty;
                if (_storageObject != null)
                {
                    enableDb = string.Format(CultureInfo.InvariantCulture, "{0} : {1};", GENERATED_ALARM_STORAGE_INSTANCE, DatabaseFileAlarmStorageSTCodeGenerator.GetDatabaseFileAlarmStorageFbName(_storageObject.MetaObject.Name));
                    // From V3.5.17 onward CompatibilityAttributeDataserverIgnore is empty, so only
                    // the plain instance declaration remains.
                    enableDb = string.Format(CultureInfo.InvariantCulture, "\t{0}{1}", CompatibilityAttributeDataserverIgnore, enableDb);
                }

                return string.Format(CultureInfo.InvariantCulture, @"{{implicit on}}
{0}
{1}FUNCTION_BLOCK {2} EXTENDS {3}StandardAlarmConfigurationRemote IMPLEMENTS {3}IAlarmConfigurationRemote
{{implicit off}}
VAR_INPUT
	m_bExistsAlarmStorage : BOOL := {6};
END_VAR
VAR
{4}
{5}
END_VAR
", CompatibilityAttributeDataserverLanguageModelProvider, _remoteAlarmsObject.MessageGuidPragma, RemoteAlarmsFbName, "AlarmManager.", implicitOff, enableDb, _storageObject != null);
            }
        }


        #region compatibility

        private string CompatibilityAttributeDataserverExtensionProvider
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{{attribute '{0}' := 'C3451056-3EA6-4499-8363-7BEDCD54174F'}}", "DataSourceExtensionProvider"); }
        }

        private string CompatibilityAttributeDataserverHiddenItem
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{{attribute '{0}'}}", "DataSourceHiddenItem"); }
        }

        private string CompatibilityAttributeDataserverAlarmConfiguration
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{{attribute '{0}'}}", "AlarmConfiguration"); }
        }

        private string CompatibilityAttributeDataserverIgnore
        {
            get
            {
                // Nur bis Version 3.5.17 verwendet, danach verhindert dies eine explizite Instanz der Storage-Objekt-FB
                if (!CompilerVersions.GE_V35_17)
                {
                    return string.Format(CultureInfo.InvariantCulture, "{{attribute '{0}'}}", "DataSourceIgnore");
                }

                return string.Empty;
            }
        }

        private string CompatibilityAttributeDataserverIgnoreParentForceSignature
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{{attribute '{0}'}}", "DataSourceForceSignature"); }
        }

        private string AttributeInhibitOnlineChange
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 17196646400L); }
        }

        #endregion

        #region methods: FB

        private string GeneratedAlarmGVL
        {
            get { return "__Alm__GVL"; }
        }

        private string FbImplementation
        {
            get
            {
                string result = string.Format(CultureInfo.InvariantCulture, "{0};\n", _remoteAlarmsObject.MessageGuidPragma);

                if (!CompilerVersions.GE_V35_16)
                {
                    result += string.Format(CultureInfo.InvariantCulture, "{{fatalerror '{0}' show_compile}}", Strings.RemoteAlarmsCompilerVersionTooOld_Error);
                }

                return result;
            }
        }

        #endregion

        #region methods: FB_Init

        /// <summary>
        /// FB_Init-Method that is added to the parent FB.
        /// MethodDeclaration is part of a XmlCDATA section, which means that e.g. "<" and ">" must not be escaped.
        /// </summary>
        private string MethodFbInitDeclaration
        {
            get
            {
                // The locals ix, the three parameter structures and the counts are shared by all
                // device blocks in the generated body, which overwrite them once per device.
                return string.Format(CultureInfo.InvariantCulture, @"{0}METHOD {1} : BOOL
VAR_INPUT
	bInitRetains : BOOL;
	bInCopyCode : BOOL;
END_VAR
VAR
	ix : INT;
	struProxyDSChannelParam : {2}ProxyStructDSChannelParam;
	struProxyParam : {2}ProxyStructParam;
	struProxyInit : {2}ProxyStructInitialize;
	iAlarmGroupsNum : INT;
	iAlarmsNum : INT;
END_VAR", _remoteAlarmsObject.MessageGuidPragma, METHOD_FB_INIT, "AlarmManager.");
            }
        }

        private string MethodFbInitImplementation
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                // A null device list gives 0, even though FbDeclaration still declares one-element
                // arrays in that case.
                int numberProxies = _remoteAlarmsObject.RemoteDevices != null ? _remoteAlarmsObject.RemoteDevices.Count() : 0;
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_ProxyNum := {0};", numberProxies));
                // Remote datasources
                if (_remoteAlarmsObject.RemoteDevices != null)
                {
                    var app = APEnvironment.ObjectMgrUtilities.FindOwningObject(_remoteAlarmsObject.MetaObject.ProjectHandle, _remoteAlarmsObject.MetaObject.ObjectGuid, typeof(IApplicationObject));
                    var objects = APEnvironment.ObjectMgrUtilities.GetAllObjects(app.ProjectHandle, typeof(IDataSourcesObject), app.ObjectGuid);
                    if (objects != null && objects.Count == 1)
                    {
                        var objectsDSs = APEnvironment.ObjectMgrUtilities.GetAllObjects(app.ProjectHandle, typeof(IDataSourceObject), objects[0].MetaObject.ObjectGuid);
                    }
                    // Devices must be walked in the same order as in FbDeclaration, because the i
                    // + 1 suffixes and the ix values have to match the declared arrays.
                    for (int i = 0; i < _remoteAlarmsObject.RemoteDevices.Count(); i++)
                    {
                        var remoteDevice = _remoteAlarmsObject.RemoteDevices.ElementAt(i);

                        sb.AppendLine("(* ------------------------------- *)");
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "(* Initialization of the proxy {0} *)", remoteDevice.Name));
                        // Name der DS und Arrays mit zu setzenden Strings
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "ix := {0};", i));
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_ArrDSName[ix] := '{0}';", remoteDevice.Name));
                        // The counter paths are built as "<device>.<variable>" strings. A device
                        // named Dev1 with counter variable Cnt yields 'Dev1.Cnt'. Names are
                        // inserted between the single quotes unchanged.
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_ArrDSAlmStateTransCounter[ix] := '{0}.{1}';", remoteDevice.Name, remoteDevice.AlarmConfiguration.AlarmsTransCountVar));
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_ArrDSAlmStorageCounter[ix] := '{0}.{1}';", remoteDevice.Name, remoteDevice.AlarmConfiguration.AlarmsStorageCountVar));
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_ArrAppName[ix] := '{0}';", remoteDevice.AlarmConfiguration.Application));
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_ArrProxyName[ix] := '{0}';", remoteDevice.Name));

                        // Implicit mode is switched on for the whole per-device block and switched
                        // off again after SetParams.
                        sb.AppendLine("{implicit on}");
                        // The error text is formatted with the current culture because it is a
                        // localized message, unlike the code text built with InvariantCulture.
                        var errMessage = string.Format(Strings.DataSourceNotFound_Error, remoteDevice.Name);
                        // Emits a compile-time check on the data-source constant for the device.
                        // For device Dev1 the generated code tests
                        // __GVL_Datasources_Constants.gc_xDev1 and raises a compile error when it
                        // is undefined.
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{{IF NOT defined(variable:__GVL_Datasources_Constants.gc_x{0})}}\r\n\t{{error '{1}' show_compile}}\r\n{{END_IF}}", remoteDevice.Name, errMessage));

                        // Classmapping, remote classes die auf lokale Klassen gemappt werden sollen
                        int countMapping = 0;
                        if (remoteDevice.AlarmConfiguration.AlarmClasses != null)
                        {
                            for (int j = 0; j < remoteDevice.AlarmConfiguration.AlarmClasses.Count(); j++)
                            {
                                var remAlarmClass = remoteDevice.AlarmConfiguration.AlarmClasses.ElementAt(j);
                                errMessage = string.Format(Strings.DataSourceAlarmClassNotFound_Error, remAlarmClass.Name, remoteDevice.Name);
                                // The class check fires only when the device constant exists, so a
                                // missing device reports one error rather than one more for every
                                // class.
                                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{{IF defined(variable:__GVL_Datasources_Constants.gc_x{0}) AND NOT defined(variable:__GVL_Datasources_Constants.gc_x{0}_{1})}}\r\n\t{{error '{2}' show_compile}}\r\n{{END_IF}}", remoteDevice.Name, remAlarmClass.Name, errMessage));
                                if (!string.IsNullOrWhiteSpace(remAlarmClass.MappedLocalAlarmClass))
                                {
                                    errMessage = string.Format(Strings.AlarmClassNotFound_Error, remAlarmClass.MappedLocalAlarmClass);
                                    var name = remAlarmClass.MappedLocalAlarmClass;
                                    var path = string.Empty;
                                    // Check if it's a qualified name
                                    if (!string.IsNullOrEmpty(name) && name.Contains("."))
                                    {
                                        path = name.Substring(0, name.LastIndexOf('.') + 1);
                                        name = name.Substring(name.LastIndexOf('.') + 1);
                                    }
                                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\r\n{{IF NOT defined(variable:{2}__Alm__{0}_GVL.{3})}}\r\n\t{{error '{1}' show_compile}}\r\n{{END_IF}}", name, errMessage, path, AlarmClassSTCodeGenerator.AlarmClassInstance));
                                    // sClassOriginal receives the remote class name, while
                                    // sClassNew below keeps the full, possibly qualified, mapped
                                    // name rather than the split-off part.
                                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_ArrClassReMap_{0}[{1}].sClassOriginal := '{2}';", i + 1, countMapping, remAlarmClass.Name));
                                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_ArrClassReMap_{0}[{1}].sClassNew := '{2}';", i + 1, countMapping, remAlarmClass.MappedLocalAlarmClass));
                                    // Advances only for mapped classes, so the remap entries are
                                    // dense from index 0 up to the count declared in
                                    // FbDeclaration.
                                    countMapping++;
                                }
                            }
                        }

                        // Check if alarm groups exists on the target object
                        if (remoteDevice.AlarmConfiguration.AlarmGroups != null)
                        {
                            for (int j = 0; j < remoteDevice.AlarmConfiguration.AlarmGroups.Count(); j++)
                            {
                                var alarmGroup = remoteDevice.AlarmConfiguration.AlarmGroups.ElementAt(j);
                                errMessage = string.Format(Strings.DataSourceAlarmGroupNotFound_Error, alarmGroup.Name, remoteDevice.Name);
                                // Uses the same guard as the class check, so a group error is
                                // reported only when the device itself is defined.
                                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{{IF defined(variable:__GVL_Datasources_Constants.gc_x{0}) AND NOT defined(variable:__GVL_Datasources_Constants.gc_x{0}_{1})}}\r\n\t{{error '{2}' show_compile}}\r\n{{END_IF}}", remoteDevice.Name, alarmGroup.Name, errMessage));
                                // Group j goes into slot j of the device's own array, which
                                // FbDeclaration sized as the group count minus 1.
                                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_arrAlarmGroups_{0}[{1}] := '{2}';", i + 1, j, alarmGroup.Name));
                            }
                        }

                        // A null group list gives 0, even though the one-element group array is
                        // still declared and its address is passed.
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "iAlarmGroupsNum := {0};", remoteDevice.AlarmConfiguration.AlarmGroups != null ? remoteDevice.AlarmConfiguration.AlarmGroups.Count() : 0));

                        // Initialisieren des Datasource Channel
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "struProxyDSChannelParam.itfDatasourcesMgr := __datasourcesInstances.dsInst;"));
                        // Pointers in the parameter structure refer to elements of the member
                        // arrays of the function block, not to FB_Init locals.
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "struProxyDSChannelParam.psDSName := ADR(gen_ArrDSName[ix]);"));
                        // Builds the constant path from the device and application names. For
                        // device Dev1 and application App1 it is
                        // Dev1Constants.App1__AlarmConfiguration__CountLatchVariables.
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "struProxyDSChannelParam.iLatchVarsNum := {0}Constants.{1}__AlarmConfiguration__CountLatchVariables;", remoteDevice.Name, remoteDevice.AlarmConfiguration.Application));

                        // Publish external alarm counter if available (optional)
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{{IF defined(variable:{0}.{1})}}\r\n\tstruProxyDSChannelParam.psAlmStateTransCounter := ADR(gen_ArrDSAlmStateTransCounter[ix]);\r\n\tstruProxyDSChannelParam.pAlmStateTransCounter := ADR({0}.{1});\r\n\tstruProxyDSChannelParam.typeAlmStateTransCounter := __TYPEOF({0}.{1});\r\n{{ELSE}}\r\n\tstruProxyDSChannelParam.psAlmStateTransCounter := 0;\r\n\tstruProxyDSChannelParam.pAlmStateTransCounter := 0;\r\n{{END_IF}}", remoteDevice.Name, remoteDevice.AlarmConfiguration.AlarmsTransCountVar));
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{{IF defined(variable:{0}.{1})}}\r\n\tstruProxyDSChannelParam.psAlmStorageCounter := ADR(gen_ArrDSAlmStorageCounter[ix]);\r\n\tstruProxyDSChannelParam.pAlmStorageCounter := ADR({0}.{1});\r\n\tstruProxyDSChannelParam.typeAlmStorageCounter := __TYPEOF({0}.{1});\r\n{{ELSE}}\r\n\tstruProxyDSChannelParam.psAlmStorageCounter := 0;\r\n\tstruProxyDSChannelParam.pAlmStorageCounter := 0;\r\n{{END_IF}}", remoteDevice.Name, remoteDevice.AlarmConfiguration.AlarmsStorageCountVar));

                        // The parameter structure is shared by all devices, so SetParams has to
                        // run here before the next device block overwrites it.
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_ArrProxyDSChannel[ix].SetParams(ADR(struProxyDSChannelParam));"));
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_ArrItfProxyCommChannel[ix] := gen_ArrProxyDSChannel[ix];"));

                        // The interface is assigned before Initialize, because Initialize is
                        // called through this interface.
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_ArrItfProxy[ix] := gen_ArrProxy[ix];"));

                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "struProxyInit.psAppName := ADR(gen_ArrAppName[ix]);"));
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "struProxyInit.itfProxyCommChannel := gen_ArrItfProxyCommChannel[ix];"));
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "struProxyInit.paAlarmGroups := ADR(gen_ArrAlarmGroups_{0});", i + 1));
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "struProxyInit.iAlarmGroupsNum := iAlarmGroupsNum;"));
                        // Uses the same count test as FbDeclaration, so ADR is taken only of a
                        // remap array that was actually declared.
                        if (countMapping > 0)
                        {
                            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "struProxyInit.paClassReMap := ADR(gen_ArrClassReMap_{0});", i + 1));
                        }
                        else
                        {
                            sb.AppendLine("struProxyInit.paClassReMap := 0;");
                        }
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "struProxyInit.iClassReMapNum := {0};", countMapping));
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "struProxyInit.psProxyName := ADR(gen_ArrProxyName[ix]);"));

                        // Initialize runs before SetParams for each proxy; the generated order is
                        // Initialize first, then the timing parameters.
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_ArrItfProxy[ix].Initialize(ADR(struProxyInit), 0);"));

                        // The base time is taken from the interval of the alarm manager task. The
                        // other timings and the 30-second timeout are fixed for every device, and
                        // the products are evaluated in structured text.
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "struProxyParam.dwBaseTime := __AlarmManagerTask.dwInterval;"));
                        sb.AppendLine("struProxyParam.dwActAlmTime := 100 * 1000;");
                        sb.AppendLine("struProxyParam.dwHisAlmTime := 1000 * 1000;");
                        sb.AppendLine("struProxyParam.dwAckAlmTime := 1000 * 1000;");
                        sb.AppendLine("struProxyParam.tTimeout := T#30S;");

                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "gen_ArrItfProxy[ix].SetParams(ADR(struProxyParam));"));
                        sb.AppendLine("{implicit off}");
                        sb.AppendLine("(* --- *)");
                    }
                }

                // After all device blocks, the body stores the address and length of the proxy
                // interface array in m_paItfProxy and m_iProxyNum. Only then does it register
                // THIS^ with the global alarm handler.
                return String.Format(CultureInfo.InvariantCulture, @"{0}
	{1}

	m_paItfProxy := ADR(gen_ArrItfProxy);
	m_iProxyNum := gen_ProxyNum;

	{2}AlarmGlobals.g_AlarmHandler_Inst.RegisterAlarmConfigurationRemote(THIS^);", _remoteAlarmsObject.MessageGuidPragma, sb, "AlarmManager.");
            }
        }
        #endregion

        #region methods: FB_Exit

        /// <summary>
        /// MethodDeclaration is part of a XmlCDATA section, which means that e.g. "<" and ">" must not be escaped.
        /// </summary>
        private string MethodFbExitDeclaration
        {
            get
            {
                // FB_Exit takes only bInCopyCode; its body below is empty.
                return string.Format(CultureInfo.InvariantCulture, @"{0}METHOD {1} : BOOL
VAR_INPUT
	bInCopyCode : BOOL;
END_VAR", _remoteAlarmsObject.MessageGuidPragma, METHOD_FB_EXIT);
            }
        }

        private string MethodFbExitImplementation
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion

        #region methods: GetStorage

        /// <summary>
        /// MethodDeclaration is part of a XmlCDATA section, which means that e.g. "<" and ">" must not be escaped.
        /// </summary>
        private string MethodGetStorageDeclaration
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, @"{0}METHOD {1} : {2}IDatabaseFileAlarmStorage",
                    _remoteAlarmsObject.MessageGuidPragma,
                    METHOD_GET_STORAGE,
                    "AlarmManager.");
            }
        }

        /// <summary>
        /// For an existing storage object the body is "GetStorage := gen_Storage;". Otherwise the
        /// method body is left empty.
        /// </summary>
        private string MethodGetStorageImplementation()
        {
            var result = string.Empty;

            if (_storageObject != null)
            {
                result = string.Format(CultureInfo.InvariantCulture, "{0} := {1};", METHOD_GET_STORAGE, GENERATED_ALARM_STORAGE_INSTANCE);
            }

            return result;
        }
        #endregion

        #region methods: HasStorage

        /// <summary>
        /// MethodDeclaration is part of a XmlCDATA section, which means that e.g. "<" and ">" must not be escaped.
        /// </summary>
        private string MethodHasStorageDeclaration
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, @"{0}METHOD {1} : BOOL",
                    _remoteAlarmsObject.MessageGuidPragma, METHOD_HAS_STORAGE);
            }
        }

        private string MethodHasStorageImplementation
        {
            get
            {
                // Returns the input flag whose default FbDeclaration sets from whether a storage
                // object was found at generation time.
                return string.Format(CultureInfo.InvariantCulture, "{0} := m_bExistsAlarmStorage;", METHOD_HAS_STORAGE);
            }
        }

        #endregion

        private string GvlConstantsDeclaration
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                // Like FbDeclaration, this loop skips null RemoteDevices,
                // AlarmClasses or AlarmGroups.
                if (_remoteAlarmsObject.RemoteDevices == null)
                {
                    // A null device list yields no constants list at all.
                    return string.Empty;
                }

                foreach (IRemoteDevice remDev in _remoteAlarmsObject.RemoteDevices)
                {
                    if (remDev.AlarmConfiguration.AlarmClasses != null)
                    {
                        foreach (var remAlarmClass in remDev.AlarmConfiguration.AlarmClasses)
                        {
                            // Emits one TRUE constant per device and alarm class, and below one
                            // per device and alarm group. Device Dev1 with class Warn gives
                            // gc_xDev1_Warn : BOOL := TRUE;.
                            sb.Append("\r\n\t" + string.Format(CultureInfo.InvariantCulture, "gc_x{0}_{1} : BOOL := TRUE;",
                                remDev.Name,
                                remAlarmClass.Name));
                        }
                    }

                    if (remDev.AlarmConfiguration.AlarmGroups != null)
                    {
                        foreach (var remAlarmGroup in remDev.AlarmConfiguration.AlarmGroups)
                        {
                            sb.Append("\r\n\t" + string.Format(CultureInfo.InvariantCulture, "gc_x{0}_{1} : BOOL := TRUE;",
                                remDev.Name,
                                remAlarmGroup.Name));
                        }
                    }
                }

                var codeText = sb.ToString();

                // Devices that list no classes and no groups add nothing, so the text can stay
                // empty and the caller then skips the constants list.
                if (!string.IsNullOrWhiteSpace(codeText))
                {
                    // The 'hide' attribute is placed ahead of the constant block that holds the
                    // flags.
                    return string.Format(CultureInfo.InvariantCulture, "{{attribute 'hide'}}\r\nVAR_GLOBAL CONSTANT\r\n\t{0}\r\nEND_VAR", codeText);
                }

                return string.Empty;
            }
        }

        #region GVLs

        private string GvlDeclaration
        {
            get
            {
                var attributes = string.Empty;
                // Compilers older than V3.5.17 get the hidden-item and extension-provider
                // attributes inside the VAR_GLOBAL block.
                if (!CompilerVersions.GE_V35_17)
                {
                    attributes = string.Format(CultureInfo.InvariantCulture, "{0}\r\n{1}",
                        CompatibilityAttributeDataserverHiddenItem,
                        CompatibilityAttributeDataserverExtensionProvider);
                }

                // Declares exactly one global instance, named by RemoteAlarmsGlobalInstance, whose
                // type is the generated function block.
                return string.Format(CultureInfo.InvariantCulture, @"VAR_GLOBAL
	{{implicit on}}
	{0}
	{1} : {2};
	{{implicit off}}
END_VAR", attributes, RemoteAlarmsGlobalInstance, RemoteAlarmsFbName);
            }
        }
        #endregion

        /// <summary>
        /// Searches the datasoures object for the datasource with this name
        /// </summary>
        /// <param name="stDataSourceName">the name of the DataSource</param>
        private void GetDataSourceObject(string stDataSourceName, int ProjectHandle, Guid ObjectGuid)
        {
            PELTELOR.ElreVia.Core.IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            IObjectManagerUtilities objMgr = APEnvironment.ObjectMgrUtilities;
            // Expects exactly one data-sources object beneath ObjectGuid; any other count ends the
            // search without further work.
            List<IObject> objectsDS = objMgr.GetAllObjects(ProjectHandle, typeof(IDataSourcesObject), ObjectGuid);
            if (objectsDS != null && objectsDS.Count == 1)
            {
                objectsDS = objMgr.GetAllObjects(ProjectHandle, typeof(IDataSourceObject), objectsDS[0].MetaObject.ObjectGuid);
                if (objectsDS != null)
                {
                    bool found = false;
                    int i = 0;
                    while (i < objectsDS.Count && !found)
                    {
                        // string.Equals performs an ordinal, case-sensitive comparison, and the
                        // loop stops at the first data source whose name matches.
                        found = objectsDS[i].MetaObject.Name.Equals(stDataSourceName);
                        if (!found)
                        {
                            i++;
                        }
                    }
                    if (found)
                    {
                        IDataSourceObject ds = objectsDS[i] as IDataSourceObject;
                        if (ds != null)
                        {
                            // The matching data source's last browse result is scanned, and the
                            // method returns at the first entry that is an IAlarmConfigInfo.
                            IEnumerable<IAdditionalBrowseInfo> addInfo = ds.LastAdditionalBrowseInfoResult;
                            if (addInfo != null)
                            {
                                foreach (IAdditionalBrowseInfo info in addInfo)
                                {
                                    IAlarmConfigInfo alarmConfigInfo = info as IAlarmConfigInfo;
                                    if (alarmConfigInfo != null)
                                    {
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
