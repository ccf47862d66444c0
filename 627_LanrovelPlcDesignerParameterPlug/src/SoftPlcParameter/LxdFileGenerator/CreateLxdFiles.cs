/*
 * Builds the XML parameter description for a PLC's soft-PLC parameters as two parallel documents:
 * a main English document and a German string table that shares its RIDs. It also builds three
 * companion files: a navigation configuration tree, a table of parameter start values and an
 * archive property file. CreateLxdFile opens both documents and calls CreateLxdObjectList, which
 * writes object templates, one Object per parameter index with its IPC data, the I/O module
 * objects and the parameter groups. The menu writers then finish the Application element. During
 * that run the instance fields collect TA defaults, I/O module objects, mirror or extended
 * parameters and every written index/subindex key.
 * CompleteTheLxdForIoModulesAndOverwrittenParameters reads those fields, so it needs CreateLxdFile
 * to have run first on the same instance; it parses the generated documents back and patches them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering.Ldp;
using DorsaVo;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using LanrovelDevice = Lanrovel.Model.Device;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
    /// <summary>
    /// One instance keeps the results of a CreateLxdFile run in its fields, and later calls on the
    /// same instance (the post-processing pass and the TA default group) read those fields back.
    /// </summary>
    internal class CreateLxdFiles
    {
        // XML base tags
        private const string SCHEMA_VERSION = "1.0";

        // Description information
        private const string DOCUMENT_VERSION = "1.0.0.0";

        // Application information
        private const string APPLICATION_ID = "12345678";
        private const string APPLICATION_VERSION = "1.0.0.0";
        private const string APPLICATION_NAME = "SoftPlcParameter";

        // Menu
        private const string MENU_NAME_MOTION_AXIS_EN = "Motion axes";
        /// <summary>
        /// Each menu title comes as an English/German pair: the English text goes into the main
        /// document under a generated M_H_n RID, and the German text goes into the string table
        /// under that same RID.
        /// </summary>
        private const string MENU_NAME_MOTION_AXIS_DE = "Motion-Achsen";
        private const string MENU_NAME_MOTION_AXISGROUPS_EN = "Kinematics";
        private const string MENU_NAME_MOTION_AXISGROUPS_DE = "Kinematik";
        private const string MENU_NAME_MOTION_APPLICATION_PARAMETERS_EN = "Application parameters";
        private const string MENU_NAME_MOTION_APPLICATION_PARAMETERS_DE = "Applikationsparameter";

        // Culture infos
        private static readonly CultureInfo CultureInfoEnUs = new CultureInfo("en-US");
        /// <summary>
        /// These cultures set the Lang attribute of each document and the languages loaded from the
        /// base archive; CultureInfoEnUs also forces a dot as the decimal separator wherever
        /// numbers are formatted with it.
        /// </summary>
        private static readonly CultureInfo CultureInfoDe = new CultureInfo("de-DE");

        /// <summary>
        /// The same tag name is written here as the IPC wrapper element and is looked up again by
        /// name when the generated document is re-read during post-processing, so both sides must
        /// use this constant.
        /// </summary>
        private const string LXD_IPC_TAG_NAME = "IPC";
        //Object/Range area 
        private static readonly int[,] IoModuleIndexRanges = new int[3, 2] {{0x3100, 0x313f}, {0x6000, 0x6f3f}, {0x7000, 0x703f}};

        /// <summary>
        /// Set at the start of CreateLxdFile. Keyed by the combined index/subindex key, it
        /// overrides default values, blocks the use of a shared template for its keys and is listed
        /// in the Has_TA_Default parameter group.
        /// </summary>
        private SortedList<uint, TaDefaultValue> taDefaults;
        /// <summary>
        /// Filled by CreateLxdObjectList from the base device description; counted into the
        /// ObjectList Number, appended to the object list and read again by the post-processing
        /// pass.
        /// </summary>
        private List<LXDObject> ioModuleBpbIndexParameters;
        /// <summary>
        /// Replaced with a new list on each CreateLxdObjectList run. It holds the mirror or
        /// extended parameters whose original base-device element was copied into the output,
        /// together with the data location needed to rebuild their IPC element later.
        /// </summary>
        private MirrorOrExtendedParameterList mirrorOrExtendedParameters;
        /// <summary>
        /// Maps each written index/subindex key to its template. It is used to reject a key written
        /// twice and to check that every TA default points at a parameter present in the output.
        /// </summary>
        private Dictionary<uint, LanrovelParamTemplate> allSoftPlcParameterInLxdFile = new Dictionary<uint, LanrovelParamTemplate>();
        /// <summary>
        /// Both flags are fixed to true. The unlimited-depth menu writer is therefore the one that
        /// runs, and owner-defined menus get their own intermediate SubMenu level.
        /// </summary>
        private readonly bool menuLevelDepth3Avaiable = true;
        private readonly bool menuLevelDepthUnlimitedAvaiable = true;

        /// <summary>
        /// create Lxd file
        /// </summary>
        /// <returns>false: error; true: successful</returns>
        public bool CreateLxdFile(
            Stream stream,
            Stream streamDe,
            String projectName,
            IDeviceObject devicePlc,
            DateTime dateTime,
            List<IndexParameter> indexParameterList,
            List<MenuItem> menuItems,
            SortedList<uint, TaDefaultValue> taDefaults,
            bool withIoModulesParameter,
            bool withTemplates,
            ICompilerVersionManager7 compilerVersionManager,
            Utilities.Contracts.CallContextDef.CallContexts callContext)
        {
            // Stored before any writing because the object and default writers, and later the TA
            // default group, read the field rather than the parameter.
            this.taDefaults = taDefaults;
            bool returnValue = true;
            // When no message category is available the error texts are dropped, but CreateLxdFile
            // still returns false.
            IMessageCategory messageCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();

            //search for devices for RID with "I3100_V2 - Option module 1; Inintator-Absolutwert-Encoder,II" = Code of device
            List<IMetaObjectStub> allDevicesInProject = APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(devicePlc.MetaObject.ProjectHandle, typeof (IDeviceObject), Guid.Empty);
            Dictionary<string, List<IMetaObjectStub>> devicesInProject = new Dictionary<string, List<IMetaObjectStub>>();
            foreach (IMetaObjectStub device in allDevicesInProject)
            {
                IDeviceObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(device.ProjectHandle, device.ObjectGuid).Object as IDeviceObject;
                if (devObj != null)
                {
                    // Lookup key is the device type, a comma, then the device id with every space
                    // removed; for example type 12 with id "AB 01" gives "12,AB01". Devices
                    // sharing a key are collected in one list.
                    string txt = devObj.DeviceIdentification.Type + "," + devObj.DeviceIdentification.Id.Replace(" ", string.Empty);
                    List<IMetaObjectStub> listDevs;
                    if (!devicesInProject.TryGetValue(txt, out listDevs))
                    {
                        listDevs = new List<IMetaObjectStub>();
                        devicesInProject.Add(txt, listDevs);
                    }
                    listDevs.Add(device);
                }
            }

            // The parameterless UTF8Encoding writes no byte-order mark. Both documents use
            // indented output with four spaces.
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, new UTF8Encoding());
            XmlTextWriter xmlTextWriterDe = new XmlTextWriter(streamDe, new UTF8Encoding());
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.Indentation = 4;
            xmlTextWriterDe.Formatting = Formatting.Indented;
            xmlTextWriterDe.Indentation = 4;

            // Both documents get the same root element and schema version and differ only in the
            // Lang attribute.
            xmlTextWriter.WriteStartDocument();
            xmlTextWriterDe.WriteStartDocument();
            xmlTextWriter.WriteStartElement("DorsaVo");
            xmlTextWriter.WriteAttributeString("SchemaVersion", SCHEMA_VERSION);
            xmlTextWriter.WriteAttributeString("Lang", CultureInfoEnUs.Name);
            xmlTextWriterDe.WriteStartElement("DorsaVo");
            xmlTextWriterDe.WriteAttributeString("SchemaVersion", SCHEMA_VERSION);
            xmlTextWriterDe.WriteAttributeString("Lang", CultureInfoDe.Name);

            CreateDescriptionInformation(xmlTextWriter, xmlTextWriterDe, projectName, dateTime);

            // The German StringTable stays open for the whole run, because every German entry
            // written by the later steps becomes a child of it.
            xmlTextWriterDe.WriteStartElement("StringTable");
            // With templates enabled an empty PreviewStrings element is placed at the head of the
            // string table.
            if(withTemplates)
            {
                xmlTextWriterDe.WriteStartElement("PreviewStrings");
                xmlTextWriterDe.WriteEndElement();
            }

            // The Application element stays open until after the menu and the extension hook,
            // because all of them write children into it.
            xmlTextWriter.WriteStartElement("Application");
            CreateApplicationIdentity(xmlTextWriter);
            // An empty CodeList is always written before the object list.
            xmlTextWriter.WriteStartElement("CodeList");
            xmlTextWriter.WriteEndElement();
            List<string> errorMessages = new List<string>();
            // Errors are collected into the list and only published as compiler messages when the
            // object list reports failure; writing continues either way, so the menu is still
            // produced.
            if (!CreateLxdObjectList(xmlTextWriter, xmlTextWriterDe, indexParameterList, devicePlc, devicesInProject, errorMessages, withIoModulesParameter, withTemplates, compilerVersionManager, callContext))
            {
                foreach (string errorMessage in errorMessages)
                {
                    if (messageCategory != null)
                    {
                        APEnvironment.MessageStorage.AddMessage(messageCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(errorMessage, Severity.Error, Guid.Empty));
                    }
                }
                returnValue = false;
            }
            // With the flag fixed to true, the menu comes from the caller's menu tree, and the
            // flat per-index menu writer below is skipped.
            if (menuLevelDepthUnlimitedAvaiable)
            {
                CreateLxdMenuUnlimitedDepth(xmlTextWriter, xmlTextWriterDe, indexParameterList, menuItems);
            }
            else
            {
                CreateLxdMenu(xmlTextWriter, xmlTextWriterDe, indexParameterList);
            }
            ((InterfaceImplLxdGenerator) APEnvironment.LanrovelParameter.LxdGenerator).FireOnAddToLxdApplication(devicePlc, xmlTextWriter, xmlTextWriterDe);
            xmlTextWriter.WriteEndElement();

            xmlTextWriterDe.WriteEndElement(); //StringTable

            xmlTextWriter.WriteEndElement();  // esim-file
            xmlTextWriterDe.WriteEndElement();  // esim-file
            // Close on an XmlTextWriter also closes the underlying streams; a MemoryStream passed
            // in can still be read afterwards through ToArray.
            xmlTextWriter.Close();
            xmlTextWriterDe.Close();

            return returnValue;
        }

        /// <summary>
        /// Writes the document header into both files. The creation stamp is built once and reused
        /// so both documents and the Modification entry carry identical times.
        /// </summary>
        private void CreateDescriptionInformation(XmlTextWriter xmlWriter, XmlTextWriter xmlWriterDe,  String projectName, DateTime dateTime)
        {
            xmlWriter.WriteStartElement("DescriptionInformation");
            xmlWriter.WriteAttributeString("DocumentVersion", DOCUMENT_VERSION);
            // Zero-padded stamp in the form year(4)-month(2)-day(2), a literal T, then
            // hour:minute:second with two digits each.
            string creationTime = string.Format("{0:D4}-{1:D2}-{2:D2}T{3:D2}:{4:D2}:{5:D2}", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
            xmlWriter.WriteAttributeString("Creation", creationTime);
            // PDBID uses the same six fields without separators behind a PDB prefix; only the main
            // document gets it.
            string pdbId = string.Format("PDB{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
            xmlWriter.WriteAttributeString("PDBID", pdbId);

            xmlWriterDe.WriteStartElement("DescriptionInformation");
            xmlWriterDe.WriteAttributeString("DocumentVersion", DOCUMENT_VERSION);
            xmlWriterDe.WriteAttributeString("Creation", creationTime);

            xmlWriter.WriteStartElement("Modification");
            xmlWriter.WriteAttributeString("DateTime", creationTime);
            // The project name goes into CDATA, so characters such as < or & in it need no
            // escaping.
            xmlWriter.WriteCData("SoftPLC parameter from project " + projectName);
            xmlWriter.WriteEndElement(); 

            xmlWriterDe.WriteStartElement("Modification");
            xmlWriterDe.WriteAttributeString("DateTime", creationTime);
            xmlWriterDe.WriteCData("SoftPLC parameter from project " + projectName);
            xmlWriterDe.WriteEndElement(); 

            xmlWriter.WriteEndElement(); // DescriptionInformation
            xmlWriterDe.WriteEndElement();  // DescriptionInformation
        }

        /// <summary>
        /// Writes the fixed identity block: id and version attributes plus a Name element whose RID
        /// is ApplName and whose CDATA is the application name.
        /// </summary>
        private static void CreateApplicationIdentity(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ApplicationIdentity");
            xmlWriter.WriteAttributeString("Id", APPLICATION_ID);
            xmlWriter.WriteAttributeString("Version", APPLICATION_VERSION);

            xmlWriter.WriteStartElement("Name");
            xmlWriter.WriteAttributeString("RID", "ApplName");
            xmlWriter.WriteCData(APPLICATION_NAME);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement(); // ApplicationIdentity
        }

        /// <summary>
        /// Writes two named CodeTemplate elements with display factor 1/1, one read-only
        /// (ReadParameter) and one read-write (WriteParameter).
        /// </summary>
        private void CreateCodeTemplate(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("CodeTemplate");
            xmlWriter.WriteAttributeString("Name", "ReadParameter");
            xmlWriter.WriteStartElement("DisplayFactor");
            xmlWriter.WriteAttributeString("Numerator", "1");
            xmlWriter.WriteAttributeString("Denominator", "1");
            xmlWriter.WriteEndElement();  // DisplayFactor
            xmlWriter.WriteStartElement("Attributes");
            xmlWriter.WriteAttributeString("AccessRead", "true");
            xmlWriter.WriteAttributeString("AccessWrite", "false");
            xmlWriter.WriteEndElement();  // Attributes
            xmlWriter.WriteEndElement(); // CodeTemplate

            xmlWriter.WriteStartElement("CodeTemplate");
            xmlWriter.WriteAttributeString("Name", "WriteParameter");
            xmlWriter.WriteStartElement("DisplayFactor");
            xmlWriter.WriteAttributeString("Numerator", "1");
            xmlWriter.WriteAttributeString("Denominator", "1");
            xmlWriter.WriteEndElement();  // DisplayFactor
            xmlWriter.WriteStartElement("Attributes");
            xmlWriter.WriteAttributeString("AccessRead", "true");
            xmlWriter.WriteAttributeString("AccessWrite", "true");
            xmlWriter.WriteEndElement();  // Attributes
            xmlWriter.WriteEndElement(); // CodeTemplate
        }

        /// <summary>
        /// Writes the ObjectList and the ParameterGroupList and returns false on the first rule
        /// violation. Steps in order: count objects for the Number attribute, write shared
        /// templates, then write one Object per index parameter with name, content or template
        /// reference and IPC data; after that come the I/O module objects and finally the
        /// oscilloscope and TA default groups. Some violations return at once, others set
        /// returnValue so the outer loop stops at its next pass.
        /// </summary>
        private bool CreateLxdObjectList(
            XmlWriter xmlWriter, 
            XmlWriter xmlWriterDe, 
            List<IndexParameter> indexParameterList,
            IDeviceObject devicePlc,
            Dictionary<string, List<IMetaObjectStub>> deviceList,
            List<string> errorMessages,
            bool withIoModulesParameter,
            bool withTemplates,
            ICompilerVersionManager7 compilerVersionManager,
            Utilities.Contracts.CallContextDef.CallContexts callContext)
        {
            bool returnValue = true;
            // Collects index/subindex pairs of oscilloscope-readable parameters while objects are
            // written; they become the Oscilloscope.RecordableObjects group after the object list.
            List<SoftPlcParameterIndex> oscilloscopeIndexList = new List<SoftPlcParameterIndex>();
            ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(devicePlc.MetaObject.ObjectGuid);

            // read final device (ETM) to load originale values from ETM-Device if overwritten
            xmlWriter.WriteStartElement("ObjectList");
            // XML attributes must be written before child elements, so the object count is
            // computed up front. An instance parameter adds one per entry of its sorted template
            // list, a variable parameter adds one, and anything else adds nothing.
            int cParamEx = 0;
            foreach (IndexParameter itemLanrovelParamExist in indexParameterList)
            {
                IndexParameterInst ipInst = itemLanrovelParamExist as IndexParameterInst;
                if(ipInst != null)
                {
                    if (ipInst.LanrovelParamExist != null)
                    {
                        foreach (IndexOffsetParamTemplatePair pair in ipInst.LanrovelParamExist.GetSortedParameterTemplateList())
                        {
                            cParamEx++;
                        }
                    }
                }
                else
                {
                    IndexParameterVar ipVar = itemLanrovelParamExist as IndexParameterVar;
                    if(ipVar != null && ipVar.LanrovelParamVar != null)
                    {
                        cParamEx++;
                    }
                }
            }
            // The base device description comes from the description manager and is used here only
            // to find the I/O module objects; it may be null, in which case no I/O module objects
            // are found.
            LXDDevice lxdBaseDevice = GetLxdDevice(devicePlc);
            LXDDevice lxdDevicetmp = null;
            ioModuleBpbIndexParameters = GetIoModuleParameters(devicePlc, lxdBaseDevice);

            // Number is the soft-PLC object count plus the I/O module objects, written now, before
            // any Object child exists.
            xmlWriter.WriteAttributeString("Number", (cParamEx + ioModuleBpbIndexParameters.Count).ToString());
            if(withTemplates)
            {
                // Dry pass with XML creation off: it only fills the dictionary, so its count can
                // be written as TemplateNumber before the real pass writes the ObjectTemplate
                // elements.
                Dictionary<LanrovelParamTemplate, string> templateCounter = CreateLxdObjectTemplates(false, null, null, null, indexParameterList, null, null);
                if(templateCounter.Count > 0)
                {
                    xmlWriter.WriteAttributeString("TemplateNumber", templateCounter.Count.ToString());
                }
            }

            // Both collections are recreated on each run, so a second call on the same instance
            // starts with no stale keys or mirror entries.
            allSoftPlcParameterInLxdFile = new Dictionary<uint, LanrovelParamTemplate>();
            mirrorOrExtendedParameters = new MirrorOrExtendedParameterList();
            Dictionary<LanrovelParamTemplate, string> templates = null;
            if (withTemplates)
            {
                // Real pass: ObjectTemplate elements are written into ObjectList ahead of any
                // Object, and the returned map tells each parameter which template name it may
                // reference.
                templates = CreateLxdObjectTemplates(true, xmlWriter, xmlWriterDe, compilerVersionManager, indexParameterList, deviceList, errorMessages);
            }

            // These two values feed only the index-range error messages.
            int maxIndex = APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SoftplcParameterCustomerStartIndex;
            int minIndex = APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SoftplcParameterCustomerLastIndex;
            foreach (IndexParameter itemLanrovelParamExist in indexParameterList)
            {
                // Checked at the top of each pass, so a failure set inside the inner loop still
                // lets the current Object close its elements before the loop ends.
                if (!returnValue)
                {
                    break;
                }

                // Decides between a record (SubObjectRecord with SubObject children) and a simple
                // object; see IsRecord for the rule.
                bool record = IsRecord(itemLanrovelParamExist.SortedParameterTemplateList);
                // On backplane-bus-indexed devices the I/O module index ranges belong to the
                // modules, so a user parameter placed there aborts generation at once.
                if(lesDevice.DevDescCustomItems.BackPlaneBusIndexBased)
                {
                    if(IsIoParameterIndex(itemLanrovelParamExist.Index))
                    {
                        errorMessages.Add(string.Format(ResourceLxd.LxdErrorIndexIsIoModulParameter, itemLanrovelParamExist.Index, itemLanrovelParamExist.Variable.OrgName, maxIndex, minIndex));
                        return false;
                    }
                }
                // A simple parameter with a single mirror or extended template gets no Object
                // wrapper of its own, because the copied base-device element is already a complete
                // Object; wrapping it again would nest two Objects.
                bool write1SubIndex1ForRecordWithOnlyOneSubIndex = !record && itemLanrovelParamExist.SortedParameterTemplateList.Length == 1 && GetMirrorOrExtendedParameterAttribute(itemLanrovelParamExist.SortedParameterTemplateList[0]) != LanrovelParamTemplate.ParAttributes.None;
                if (!write1SubIndex1ForRecordWithOnlyOneSubIndex)
                {
                    xmlWriter.WriteStartElement("Object");
                    // The index goes in as four upper-case hex digits, e.g. 8192 becomes 2000.
                    xmlWriter.WriteAttributeString("Index", "" + string.Format("{0:X4}", itemLanrovelParamExist.Index));
                }

                if (record)
                {
                    // A record gets its name with subindex 0, so its RID is I{index}_N, e.g.
                    // I2000_N.
                    WriteObjectName(xmlWriter, itemLanrovelParamExist.Index, 0, itemLanrovelParamExist.Variable.OrgName);
                    xmlWriter.WriteStartElement("SubObjectRecord");
                    // The record's Number equals the number of templates in the list, one
                    // SubObject each.
                    xmlWriter.WriteAttributeString("Number", "" + itemLanrovelParamExist.SortedParameterTemplateList.Length);
                    xmlWriter.WriteStartElement("SubObjectZeroName");
                    // The sub-object-zero name reuses the same I{index}_N RID and the variable's
                    // original name as the record name above.
                    xmlWriter.WriteAttributeString("RID", "" + string.Format("I{0:X4}_N", itemLanrovelParamExist.Index));
                    xmlWriter.WriteCData("" + itemLanrovelParamExist.Variable.OrgName);
                    xmlWriter.WriteEndElement(); // SubObjectZeroName
                }
                foreach (LanrovelParamTemplate lanrovelParamTemplate in itemLanrovelParamExist.SortedParameterTemplateList)
                {
                    LanrovelParamTemplate.ParAttributes mirrorOrExtended= GetMirrorOrExtendedParameterAttribute(lanrovelParamTemplate);
                    // A non-soft-PLC index that is neither overwritten, mirrored nor extended may
                    // not collide with an object of the base device; if the base device has that
                    // index, generation stops with an out-of-range error.
                    if(!APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.IsSoftPlcParameter(itemLanrovelParamExist.Index)
                        && !IsOverwrittenOrMirrorOrExtendedParameter(lanrovelParamTemplate))
                    {
                        if (lxdDevicetmp == null)
                        {
                            // The base device is loaded lazily, at most once per run while it
                            // loads successfully; a null result makes the next need retry the
                            // load.
                            lxdDevicetmp = LoadBaseDevice(devicePlc.MetaObject.ObjectGuid);
                        }
                        if(lxdDevicetmp?.ObjectList?.GetObject(itemLanrovelParamExist.Index) != null)
                        {
                            errorMessages.Add(string.Format(ResourceLxd.LxdErrorIndexOutOfRange, itemLanrovelParamExist.Index, lanrovelParamTemplate.VariableName, maxIndex, minIndex));
                            return false;
                        }
                    }
                    if (mirrorOrExtended != LanrovelParamTemplate.ParAttributes.None)
                    {
                        if (lxdDevicetmp == null)
                        {
                            lxdDevicetmp = LoadBaseDevice(devicePlc.MetaObject.ObjectGuid);
                        }
                        // The oscilloscope list of the base device is built once per run, on the
                        // first mirror or extended parameter that finds a base device.
                        if(lxdDevicetmp != null && !mirrorOrExtendedParameters.IsOszillocopParListFromLxdBaseDeviceGenerated)
                        {
                            mirrorOrExtendedParameters.GenerateNewOszillocopParListFromLxdBaseDevice(lxdDevicetmp);
                        }
                        // Mirror or extended parameters take their XML from the base device
                        // unchanged; only on success are they queued for the post-processing pass
                        // that rebuilds their IPC element.
                        if(WriteOriginalLxdParameterInXmlFile(xmlWriter, lxdDevicetmp, itemLanrovelParamExist.Index, lanrovelParamTemplate.Subindex))
                        {
                            MirrorOrExtendedParameterListElement tmd = new MirrorOrExtendedParameterListElement(itemLanrovelParamExist.Index, lanrovelParamTemplate.Subindex, lanrovelParamTemplate, mirrorOrExtended);
                            mirrorOrExtendedParameters.ParamList.Add(tmd);
                            // The data location is copied only when the variable has one;
                            // otherwise the queued entry keeps zero area and offsets.
                            if(itemLanrovelParamExist.Variable.DataLocation != null)
                            {
                                tmd.DataLocationArea = itemLanrovelParamExist.Variable.DataLocation.Area;
                                tmd.DataLocationOffset = itemLanrovelParamExist.Variable.DataLocation.Offset;
                                tmd.DataLocationVariableOffset = lanrovelParamTemplate.DataLocationOffset;
                            }
                        }
                        else
                        {
                            // A mirror or extended parameter missing from the base device is an
                            // error, but the loop continues with the next template until the next
                            // check of returnValue.
                            errorMessages.Add(string.Format(ResourceLxd.LxdErrorBaseParameterNotFound, itemLanrovelParamExist.Index, lanrovelParamTemplate.Subindex, lanrovelParamTemplate.VariableName));
                            returnValue = false;
                        }
                    }
                    else
                    {
                        // A fixed-point template on a device without fixed-comma support is
                        // reported and stops this index's template loop at the next line.
                        if(lanrovelParamTemplate.IsFixPoint)
                        {
                            if(!lanrovelParamTemplate.DeviceSupportsFixComma)
                            {
                                errorMessages.Add(string.Format(ResourceLxd.LxdErrorAttributeFixPointNotSupported, devicePlc, lanrovelParamTemplate.VariableName));
                                returnValue = false;
                            }
                        }
                        if(!returnValue)
                        {
                            break;
                        }
                        // Records key on index and subindex, simple objects on index with subindex
                        // 0, so both shapes share one duplicate check.
                        uint indexSubIndexKey = record ? LxdGeneratorHelpFunctions.GetIndexSubIndexKey(itemLanrovelParamExist.Index, lanrovelParamTemplate.Subindex) : LxdGeneratorHelpFunctions.GetIndexSubIndexKey(itemLanrovelParamExist.Index, 0);
                        if (!allSoftPlcParameterInLxdFile.ContainsKey(indexSubIndexKey))
                        {
                            allSoftPlcParameterInLxdFile.Add(indexSubIndexKey, lanrovelParamTemplate);
                        }
                        else
                        {
                            // On a duplicate key the code looks for an index parameter whose index
                            // plus a template offset equals the current index, to name both
                            // variables in the error text.
                            IndexParameter existingIndexParameter = null;
                            foreach (IndexParameter existedLanrovelParamExist in indexParameterList)
                            {
                                foreach (LanrovelParamTemplate lanrovelParamTemplate2 in itemLanrovelParamExist.SortedParameterTemplateList)
                                {
                                    if (itemLanrovelParamExist.Index == (existedLanrovelParamExist.Index + lanrovelParamTemplate2.IndexOffset))
                                    {
                                        foreach (LanrovelParamTemplate lanrovelParamTemplate3 in itemLanrovelParamExist.SortedParameterTemplateList)
                                        {
                                            if (lanrovelParamTemplate3.Subindex == lanrovelParamTemplate.Subindex)
                                            {
                                                existingIndexParameter = existedLanrovelParamExist;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (existingIndexParameter != null)
                                {
                                    break;
                                }
                            }
                            // Location text for the message: hex index and three-digit subindex,
                            // e.g. index 8192, subindex 5 gives 0x2000:005.
                            string indexSub = string.Format("0x{0:X4}:{1:000}", itemLanrovelParamExist.Index, record ? lanrovelParamTemplate.Subindex : 0);
                            // The two-name error is added only when both sides are instance
                            // parameters; a duplicate involving a motion node on both sides gets
                            // the in-device message. Any duplicate sets failure either way.
                            if (existingIndexParameter is IndexParameterInst)
                            {
                                IndexParameterInst ipInst = itemLanrovelParamExist as IndexParameterInst;
                                if(ipInst != null)
                                {
                                    if(ipInst.ParameterSource == IndexParameterInst.DefType.MotionNode && ((IndexParameterInst) existingIndexParameter).ParameterSource == IndexParameterInst.DefType.MotionNode)
                                    {
                                        errorMessages.Add(string.Format(ResourceLxd.LxdErrorIndexSubIndexTwiceInDevice, indexSub, itemLanrovelParamExist.Variable.OrgName, existingIndexParameter.Variable.OrgName));
                                    }
                                    else
                                    {
                                        errorMessages.Add(string.Format(ResourceLxd.LxdErrorIndexSubIndexTwice, indexSub, itemLanrovelParamExist.Variable.OrgName, existingIndexParameter.Variable.OrgName));
                                    }
                                }
                            }
                            // Breaking here still runs the closing code below for SubObjectRecord
                            // and Object, so the writer stays balanced before the outer loop
                            // stops.
                            returnValue = false;
                            break;
                        }

                        if (record)
                        {
                            xmlWriter.WriteStartElement("SubObject");
                            xmlWriter.WriteAttributeString("SubIndex", "" + lanrovelParamTemplate.Subindex);
                        }
                        // The returned RID is reused as the key of the German display name, so
                        // both documents refer to the same text.
                        string ridEntryName = WriteObjectName(xmlWriter, itemLanrovelParamExist.Index, lanrovelParamTemplate.Subindex, lanrovelParamTemplate.DisplayName);
                        if (!string.IsNullOrEmpty(lanrovelParamTemplate.DisplayName_DE))
                        {
                            WriteRidEntryLanguageFile(xmlWriterDe, ridEntryName, lanrovelParamTemplate.DisplayName_DE);
                        }

                        string templateName;
                        // The shared template is referenced only when no TA default exists for
                        // this index/subindex; a TA default needs the full content, because the
                        // template cannot carry the overridden default.
                        if(templates != null && templates.TryGetValue(lanrovelParamTemplate, out templateName) &&
                           !taDefaults.ContainsKey(TaDefaultValue.GetIndexSubIndexKey(itemLanrovelParamExist.Index, lanrovelParamTemplate.Subindex)))
                        {
                            xmlWriter.WriteStartElement("RefTemplate");
                            xmlWriter.WriteAttributeString("Name", templateName);
                            xmlWriter.WriteEndElement();
                            // With a template reference only the per-index IPC data is written
                            // here; the template itself already holds type, limits and attributes.
                            WriteLxdIpcElement(xmlWriter, itemLanrovelParamExist, lanrovelParamTemplate, WriteTemplateAction.WriteInIndexWithTemplate, itemLanrovelParamExist.Index, oscilloscopeIndexList);
                        }
                        else
                        {
                            WriteLxdObjectContentSameAsWithTemplate(xmlWriter, xmlWriterDe, compilerVersionManager, itemLanrovelParamExist, lanrovelParamTemplate, deviceList, itemLanrovelParamExist.Index, string.Format("I{0:X4}", itemLanrovelParamExist.Index),
                                                                    record, WriteTemplateAction.WriteAllInIndex, oscilloscopeIndexList, ref returnValue, errorMessages);
                        }
                        if (record)
                        {
                            xmlWriter.WriteEndElement(); // SubObject
                        }
                    }
                }

                // The record and Object elements close even after a break in the template loop,
                // matching the opens above.
                if (record)
                {
                    xmlWriter.WriteEndElement(); // SubObjectRecord
                }
                if (!write1SubIndex1ForRecordWithOnlyOneSubIndex)
                {
                    xmlWriter.WriteEndElement(); // Object
                }
            }

            // I/O module objects follow all soft-PLC objects, inside the same ObjectList; they
            // were counted into Number earlier.
            if (withIoModulesParameter)
            {
                AddIoModulesToLxd(xmlWriter, ioModuleBpbIndexParameters);
            }

            xmlWriter.WriteEndElement(); // ObjectList


            // ParameterGroupList is written only when there is at least one oscilloscope parameter
            // or TA default.
            if(oscilloscopeIndexList.Count > 0 || taDefaults.Count > 0)
            {
                xmlWriter.WriteStartElement("ParameterGroupList");
                if(oscilloscopeIndexList.Count > 0)
                {
                    WriteOscilloscopeParameterGroup(xmlWriter, oscilloscopeIndexList);
                }
                // A TA default that points at no written parameter and was not found in the
                // parameter manager makes the run fail.
                if(taDefaults.Count > 0 && !WriteTaDefaultParameterGroup(xmlWriter, devicePlc, allSoftPlcParameterInLxdFile, errorMessages))
                {
                    returnValue = false;
                }
                xmlWriter.WriteEndElement(); // ParameterGroupList
            }

            return returnValue;
        }


        /// <summary>
        /// Writes the optional IPC element for one parameter. The element is opened on the first
        /// child that needs it and closed at the end only if opened. The action decides the
        /// content: WriteAllInIndex adds the read and write adapters, index-bound actions add the
        /// data location and event/inhibit data, and template-bound content adds the fixed-point
        /// type and IpcAttributes.
        /// </summary>
        private void WriteLxdIpcElement(XmlWriter xmlWriter, IndexParameter indexParameter, LanrovelParamTemplate lanrovelParamTemplate, WriteTemplateAction writeTemplateAction, int index, ICollection<SoftPlcParameterIndex> oscilloscopeIndexList)
        {
            bool ipcTagWritten = false;
            // The adapter functions are written only for full in-index content; a template
            // reference relies on the template, and the template itself never gets adapters.
            if(writeTemplateAction == WriteTemplateAction.WriteAllInIndex)
            {
                WriteIpcStartTag(xmlWriter, ref ipcTagWritten);
                xmlWriter.WriteStartElement("IpcReadAdapter");
                xmlWriter.WriteAttributeString("Function", "PLC_GetParameterFromPLCApp");
                xmlWriter.WriteAttributeString("Dll", "AdaptPLC.dll");
                xmlWriter.WriteAttributeString("Parameter", "");
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("IpcWriteAdapter");
                xmlWriter.WriteAttributeString("Function", "PLC_SetParameterInPLCApp");
                xmlWriter.WriteAttributeString("Dll", "AdaptPLC.dll");
                xmlWriter.WriteAttributeString("Parameter", "");
                xmlWriter.WriteEndElement();
            }

            // The data location depends on the concrete variable, so it is written for in-index
            // content and for template references, never inside a template.
            if(writeTemplateAction == WriteTemplateAction.WriteAllInIndex || writeTemplateAction == WriteTemplateAction.WriteInIndexWithTemplate)
            {
                // A data location holder takes precedence over the variable's own location; the
                // variable offset always comes from the template.
                if (indexParameter.DataLocationHolder != null)
                {
                    WriteIpcStartTag(xmlWriter, ref ipcTagWritten);
                    xmlWriter.WriteStartElement("DataLocation");
                    xmlWriter.WriteAttributeString("Area", indexParameter.DataLocationHolder.DataLocationArea.ToString());
                    xmlWriter.WriteAttributeString("BaseOffset", indexParameter.DataLocationHolder.DataLocationOffset.ToString());
                    xmlWriter.WriteAttributeString("VariableOffset", lanrovelParamTemplate.DataLocationOffset.ToString());
                    xmlWriter.WriteEndElement();
                }
                else if (indexParameter.Variable.DataLocation != null)
                {
                    WriteIpcStartTag(xmlWriter, ref ipcTagWritten);
                    xmlWriter.WriteStartElement("DataLocation");
                    xmlWriter.WriteAttributeString("Area", indexParameter.Variable.DataLocation.Area.ToString());
                    xmlWriter.WriteAttributeString("BaseOffset", indexParameter.Variable.DataLocation.Offset.ToString());
                    xmlWriter.WriteAttributeString("VariableOffset", lanrovelParamTemplate.DataLocationOffset.ToString());
                    xmlWriter.WriteEndElement();
                }
            }

            // IpcAttributes is written after the loop, because attributes must follow any child
            // elements already written into IPC, so qualifying attributes are gathered first.
            List<LanrovelParamTemplate.ParAttributes> attributeList = new List<LanrovelParamTemplate.ParAttributes>();
            foreach (LanrovelParamTemplate.ParAttributes templateAttribute in lanrovelParamTemplate.Attributes)
            {
                switch(templateAttribute)
                {
                    case LanrovelParamTemplate.ParAttributes.OscilloscopeAccess:
                        attributeList.Add(templateAttribute);
                        // The oscilloscope pair is recorded only for real indices; template
                        // content is written with index -1 and a null list.
                        if(writeTemplateAction != WriteTemplateAction.WriteInTemplate && oscilloscopeIndexList != null)
                        {
                            oscilloscopeIndexList.Add(new SoftPlcParameterIndex(index, lanrovelParamTemplate.Subindex));
                        }
                        break;
                    case LanrovelParamTemplate.ParAttributes.SendChangedEvent:
                        if (writeTemplateAction != WriteTemplateAction.WriteInTemplate)
                        {
                            WriteIpcStartTag(xmlWriter, ref ipcTagWritten);
                            xmlWriter.WriteStartElement("SendValueChangeEvent");
                            // BaseIndex is the parameter's index as a decimal number, not the hex
                            // form used in Index attributes.
                            xmlWriter.WriteAttributeString("BaseIndex", indexParameter.Index.ToString());
                            xmlWriter.WriteEndElement();
                        }
                        break;
                    case LanrovelParamTemplate.ParAttributes.ControllerInhibit:
                        // The inhibit location needs both a variable data location and an inhibit
                        // variable of an instance parameter; it reuses the variable's area and
                        // base offset with the inhibit variable's own offset.
                        if (writeTemplateAction != WriteTemplateAction.WriteInTemplate && indexParameter.Variable.DataLocation != null)
                        {
                            IndexParameterInst ipInst = indexParameter as IndexParameterInst;
                            if (ipInst != null && ipInst.LanrovelParamExist.LxdVariableCinhibit != null)
                            {
                                WriteIpcStartTag(xmlWriter, ref ipcTagWritten);
                                xmlWriter.WriteStartElement("CInhibitDataLocation");
                                xmlWriter.WriteAttributeString("Area", indexParameter.Variable.DataLocation.Area.ToString());
                                xmlWriter.WriteAttributeString("BaseOffset", indexParameter.Variable.DataLocation.Offset.ToString());
                                xmlWriter.WriteAttributeString("VariableOffset", ipInst.LanrovelParamExist.LxdVariableCinhibit.DataLocationOffset.ToString());
                                xmlWriter.WriteEndElement();
                            }
                        }
                        break;
                    // These attributes have no element of their own and only end up in
                    // IpcAttributes.
                    case LanrovelParamTemplate.ParAttributes.MappingRx:
                    case LanrovelParamTemplate.ParAttributes.MappingTx:
                    case LanrovelParamTemplate.ParAttributes.ParameterOverwritten:
                    case LanrovelParamTemplate.ParAttributes.ExtendedParameter:
                    case LanrovelParamTemplate.ParAttributes.MirrorParameter:
                        attributeList.Add(templateAttribute);
                        break;
                }
            }

            // A template reference skips these parts because the referenced template already
            // carries them.
            if(writeTemplateAction != WriteTemplateAction.WriteInIndexWithTemplate)
            {
                // The fixed-point marker records the internal IEC type, while the DataType element
                // holds the external fixed-point type.
                if(lanrovelParamTemplate.IsFixPoint && lanrovelParamTemplate.DataTypeExternFixPoint != null)
                {
                    WriteIpcStartTag(xmlWriter, ref ipcTagWritten);
                    xmlWriter.WriteStartElement("FixPointIECVarDataType");
                    xmlWriter.WriteAttributeString("Value", lanrovelParamTemplate.DataType);
                    xmlWriter.WriteEndElement();
                }
                if(attributeList.Count > 0)
                {
                    WriteIpcStartTag(xmlWriter, ref ipcTagWritten);
                    xmlWriter.WriteStartElement("IpcAttributes");
                    foreach (LanrovelParamTemplate.ParAttributes templateAttribute in attributeList)
                    {
                        switch (templateAttribute)
                        {
                            case LanrovelParamTemplate.ParAttributes.OscilloscopeAccess:
                                xmlWriter.WriteAttributeString("OscilloscopeAccess", "true");
                                break;
                            case LanrovelParamTemplate.ParAttributes.MappingRx:
                                xmlWriter.WriteAttributeString("MappingRx", "true");
                                break;
                            case LanrovelParamTemplate.ParAttributes.MappingTx:
                                xmlWriter.WriteAttributeString("MappingTx", "true");
                                break;
                            case LanrovelParamTemplate.ParAttributes.ParameterOverwritten:
                                xmlWriter.WriteAttributeString("ParameterOverwritten", "true");
                                break;
                            // Mirror and extended parameters are both written as
                            // ParameterOverwritten="true"; no attribute of their own names them.
                            case LanrovelParamTemplate.ParAttributes.MirrorParameter:
                                xmlWriter.WriteAttributeString("ParameterOverwritten", "true");
                                break;
                            case LanrovelParamTemplate.ParAttributes.ExtendedParameter:
                                xmlWriter.WriteAttributeString("ParameterOverwritten", "true");
                                break;
                        }

                    }
                    xmlWriter.WriteEndElement();
                }
            }

            // Closes IPC only when some step opened it, so a parameter with nothing to say gets no
            // empty IPC element.
            WriteIpcEndTag(xmlWriter, ipcTagWritten);
        }

        /// <summary>
        /// Opens IPC at most once per parameter; the ref flag is shared by every caller inside
        /// WriteLxdIpcElement.
        /// </summary>
        private void WriteIpcStartTag(XmlWriter xmlWriter, ref bool tagWritten)
        {
            if(tagWritten)
            {
                return;
            }
            xmlWriter.WriteStartElement(LXD_IPC_TAG_NAME);
            tagWritten = true;
        }

        /// <summary>
        /// Counterpart of WriteIpcStartTag; does nothing when IPC was never opened.
        /// </summary>
        private void WriteIpcEndTag(XmlWriter xmlWriter, bool tagWritten)
        {
            if(!tagWritten)
            {
                return;
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the full description of one parameter, used both inside ObjectTemplate (index -1,
        /// Template_n prefix) and inside an Object (real index, I{hex} prefix). Order: parameter
        /// type, data type, select list / display factor / bit list, access attributes, unit, IPC,
        /// limits, default. German texts for select entries, bit texts and units go to the string
        /// table under the RIDs built here, and default conversion failures clear noError.
        /// </summary>
        private void WriteLxdObjectContentSameAsWithTemplate(
            XmlWriter xmlWriter, 
            XmlWriter xmlWriterDe,
            ICompilerVersionManager7 compilerVersionManager,
            IndexParameter indexParameter,
            LanrovelParamTemplate lanrovelParamTemplate, 
            Dictionary<string, List<IMetaObjectStub>> deviceList,
            int index, 
            string ridIndexPrefix,
            bool isRecord,
            WriteTemplateAction writeTemplateAction,
            List<SoftPlcParameterIndex> oscilloscopeIndexList,
            ref bool noError,
            List<string> errorMessages)
        {
            string ridUnit = "";
            xmlWriter.WriteStartElement("ParameterType");
            string parameterTypeValue = "";
            // A parameter type outside these four leaves the Value attribute empty.
            switch (lanrovelParamTemplate.ParameterType)
            {
                case LanrovelParamTemplate.ParamType.String: 
                    parameterTypeValue = "String";
                    break;
                case LanrovelParamTemplate.ParamType.Linear: 
                    parameterTypeValue = "LinearValue";
                    break;
                case LanrovelParamTemplate.ParamType.AllowedList: 
                    parameterTypeValue = "AllowedValueList";
                    break;
                case LanrovelParamTemplate.ParamType.BitCoded: 
                    parameterTypeValue = "BitField";
                    break;
            }
            xmlWriter.WriteAttributeString("Value", parameterTypeValue);
            xmlWriter.WriteEndElement();  // ParameterType

            xmlWriter.WriteStartElement("DataType");
            if(lanrovelParamTemplate.IsFixPoint && lanrovelParamTemplate.DataTypeExternFixPoint != null)
            {
                xmlWriter.WriteAttributeString("Value", lanrovelParamTemplate.DataTypeExternFixPoint);
            }
            else
            {
                xmlWriter.WriteAttributeString("Value", lanrovelParamTemplate.DataType);
            }

            // Visible strings also get their byte length from the template.
            if (string.Compare(lanrovelParamTemplate.DataType, "VISIBLE_STRING", StringComparison.Ordinal) == 0)
            {
                xmlWriter.WriteAttributeString("ByteLength", "" + lanrovelParamTemplate.StringLength);
            }
            xmlWriter.WriteEndElement();  // DataType

            // lastStringInList receives the first axis name written, which becomes the default of
            // an axis-selection parameter that has none; afterCommaDigits stays -1 unless a
            // display factor is written.
            string lastStringInList = null;
            int afterCommaDigits = -1;
            if (lanrovelParamTemplate.ParameterType == LanrovelParamTemplate.ParamType.AllowedList)
            {
                xmlWriter.WriteStartElement("SelectList");
                // An ordinary list copies the template's entries, with the entry value used in the
                // RID suffix, e.g. I2000_S3_V1 in a record or I2000_V1 otherwise.
                if (!lanrovelParamTemplate.AxisSelectionParameter)
                {
                    xmlWriter.WriteAttributeString("Number", "" + lanrovelParamTemplate.SelectTextList.Count);
                    foreach(LanrovelParamTemplate.SelectListEntry selectTextListEntry in lanrovelParamTemplate.SelectTextList)
                    {
                        xmlWriter.WriteStartElement("SelectText");
                        if(isRecord)
                        {
                            xmlWriter.WriteAttributeString("RID", string.Format("{0}_S{1}_V{2}", ridIndexPrefix, lanrovelParamTemplate.Subindex, selectTextListEntry.Value));
                        }
                        else
                        {
                            xmlWriter.WriteAttributeString("RID", string.Format("{0}_V{1}", ridIndexPrefix, selectTextListEntry.Value));
                        }
                        // For BOOLEAN lists a value of 0 becomes "false" and any other value
                        // "true".
                        if (String.Compare(lanrovelParamTemplate.DataType, "BOOLEAN", StringComparison.Ordinal) == 0)
                        {
                            xmlWriter.WriteAttributeString("Value", (selectTextListEntry.Value == 0 ? "false" : "true") );
                        }
                        else
                        {
                            xmlWriter.WriteAttributeString("Value", "" + selectTextListEntry.Value);
                        }
                        xmlWriter.WriteCData(selectTextListEntry.Text);
                        xmlWriter.WriteEndElement(); // SelectText
                    }
                }
                else
                {
                    // Axis selection lists project device names instead of fixed texts: a "-"
                    // entry plus every device whose type/id key matches an entry. Names are sorted
                    // and deduplicated through the SortedList keys.
                    SortedList<string, string> listSelectText = new SortedList<string, string>();
                    listSelectText.Add("-", "-");
                    foreach(LanrovelParamTemplate.SelectListEntry selectTextListEntry in lanrovelParamTemplate.SelectTextList)
                    {
                        List<IMetaObjectStub> devicesList;
                        // Entry text is looked up as a device key in the "type,id" form built in
                        // CreateLxdFile.
                        bool isAnyItemSetInAxisReferenceInObjectList = deviceList.TryGetValue(selectTextListEntry.Text, out devicesList);
                        if(isAnyItemSetInAxisReferenceInObjectList)
                        {
                            foreach (IMetaObjectStub device in devicesList)
                            {
                                if (!listSelectText.ContainsKey(device.Name))
                                {
                                    listSelectText.Add(device.Name, device.Name);
                                }
                            }
                        }
                        else if(selectTextListEntry.Text.ToUpper().EndsWith("FFFF"))
                        {
                            // A text ending in FFFF matches by prefix: the last four characters
                            // are cut from both the text and each device key, e.g. "12,AB01FFFF"
                            // matches key "12,AB010203" because both shorten to "12,AB01".
                            string substringtxt = selectTextListEntry.Text.Substring(0, selectTextListEntry.Text.Length - 4);
                            foreach (KeyValuePair<string, List<IMetaObjectStub>> idItem  in deviceList)
                            {
                                if (substringtxt == idItem.Key.Substring(0, idItem.Key.Length - 4))
                                {
                                    foreach (IMetaObjectStub device in idItem.Value)
                                    {
                                        if (!listSelectText.ContainsKey(device.Name))
                                        {
                                            listSelectText.Add(device.Name, device.Name);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Axis entries number their RIDs with a running counter from 0 and use the
                    // device name itself as Value.
                    int cnt = 0;
                    xmlWriter.WriteAttributeString("Number", "" + listSelectText.Values.Count);
                    foreach(string selectTextListEntry in listSelectText.Values)
                    {
                        xmlWriter.WriteStartElement("SelectText");
                        if(isRecord)
                        {
                            xmlWriter.WriteAttributeString("RID", string.Format("{0}_S{1}_V{2}", ridIndexPrefix, lanrovelParamTemplate.Subindex, cnt));
                        }
                        else
                        {
                            xmlWriter.WriteAttributeString("RID", string.Format("{0}_V{1}", ridIndexPrefix, cnt));
                        }
                        cnt++;
                        xmlWriter.WriteAttributeString("Value", selectTextListEntry);
                        xmlWriter.WriteCData(selectTextListEntry);
                        xmlWriter.WriteEndElement(); // SelectText
                        // Only the first name written is kept, which is the first entry in the
                        // SortedList's key order.
                        if(lastStringInList == null)
                        {
                            lastStringInList = selectTextListEntry;
                        }
                    }
                }
                xmlWriter.WriteEndElement(); // SelectList
                // German select texts are written only for ordinary lists, using the same RID
                // pattern as the English entries.
                if(lanrovelParamTemplate.SelectTextList_DE != null && !lanrovelParamTemplate.AxisSelectionParameter)
                {
                    foreach(LanrovelParamTemplate.SelectListEntry selectTextListEntry in lanrovelParamTemplate.SelectTextList_DE)
                    {
                        if(isRecord)
                        {
                            WriteRidEntryLanguageFile(xmlWriterDe, string.Format("{0}_S{1}_V{2}", ridIndexPrefix, lanrovelParamTemplate.Subindex, selectTextListEntry.Value), selectTextListEntry.Text);
                        }
                        else
                        {
                            WriteRidEntryLanguageFile(xmlWriterDe, string.Format("{0}_V{1}", ridIndexPrefix, selectTextListEntry.Value), selectTextListEntry.Text);
                        }
                    }
                }
            }
            else if (lanrovelParamTemplate.ParameterType == LanrovelParamTemplate.ParamType.Linear)
            {
                // A display factor is written only when it differs from 1/1.
                if (lanrovelParamTemplate.Numerator != 1 || lanrovelParamTemplate.Denorminator != 1)
                {
                    xmlWriter.WriteStartElement("DisplayFactor");
                    string numerator = "" + lanrovelParamTemplate.Numerator;
                    string denominator = "" + lanrovelParamTemplate.Denorminator;

                    // Decimal places are the digit count of the denominator minus that of the
                    // numerator, e.g. 1/1000 gives 4-1 = 3 and 100/1 gives -2, which means no
                    // rounding and plain formatting later.
                    afterCommaDigits = denominator.Length - numerator.Length;
                    xmlWriter.WriteAttributeString("Numerator", numerator);
                    xmlWriter.WriteAttributeString("Denominator", denominator);
                    xmlWriter.WriteEndElement();  // DisplayFactor
                }
            }
            else if(lanrovelParamTemplate.ParameterType == LanrovelParamTemplate.ParamType.BitCoded)
            {
                // Bit texts use the bit position in their RID suffix, e.g. I2000_S3_B7 in a record
                // or I2000_B7 otherwise; German texts reuse the same suffixes.
                xmlWriter.WriteStartElement("BitTextList");
                foreach(LanrovelParamTemplate.BitCodedListEntry bitCodedListEntry in lanrovelParamTemplate.BitCodedTextList)
                {
                    xmlWriter.WriteStartElement("BitText");
                    if(isRecord)
                    {
                        xmlWriter.WriteAttributeString("RID", string.Format("{0}_S{1}_B{2}", ridIndexPrefix, lanrovelParamTemplate.Subindex, bitCodedListEntry.Bit));
                    }
                    else
                    {
                        xmlWriter.WriteAttributeString("RID", string.Format("{0}_B{1}", ridIndexPrefix, bitCodedListEntry.Bit));
                    }
                    xmlWriter.WriteAttributeString("BitPos", bitCodedListEntry.Bit.ToString());
                    xmlWriter.WriteCData(bitCodedListEntry.Text);
                    xmlWriter.WriteEndElement();  // BitText
                }
                xmlWriter.WriteEndElement();  // BitTextList
                if (lanrovelParamTemplate.BitCodedTextList_DE != null)
                {
                    foreach(LanrovelParamTemplate.BitCodedListEntry bitCodedListEntry in lanrovelParamTemplate.BitCodedTextList_DE)
                    {
                        if(isRecord)
                        {
                            WriteRidEntryLanguageFile(xmlWriterDe, string.Format("{0}_S{1}_B{2}", ridIndexPrefix, lanrovelParamTemplate.Subindex, bitCodedListEntry.Bit), bitCodedListEntry.Text);
                        }
                        else
                        {
                            WriteRidEntryLanguageFile(xmlWriterDe, string.Format("{0}_B{1}", ridIndexPrefix, bitCodedListEntry.Bit), bitCodedListEntry.Text);
                        }
                    }
                }
            }

            xmlWriter.WriteStartElement("Attributes");
            bool read = false;
            bool write = false;
            // Access maps to two flags: ro reads only, wo writes only, rw both; any other value
            // writes false for both.
            switch(lanrovelParamTemplate.Access)
            {
                case LanrovelParamTemplate.ParAccess.ro:
                    read = true;
                    break;
                case LanrovelParamTemplate.ParAccess.rw:
                    read = true;
                    write = true;
                    break;
                case LanrovelParamTemplate.ParAccess.wo:
                    write = true;
                    break;
            }
            xmlWriter.WriteAttributeString("AccessRead", read?"true":"false");
            xmlWriter.WriteAttributeString("AccessWrite", write?"true":"false");
            // Every parameter is excluded from download unless it carries the Persistent
            // attribute.
            bool excludeFromDownload = true;
            foreach(LanrovelParamTemplate.ParAttributes parAttribute in lanrovelParamTemplate.Attributes)
            {
                switch(parAttribute)
                {
                    case LanrovelParamTemplate.ParAttributes.ControllerInhibit:
                        xmlWriter.WriteAttributeString("CinhDependend", "true");
                        break;
                    case LanrovelParamTemplate.ParAttributes.Invisible:
                        xmlWriter.WriteAttributeString("Invisible", "true");
                        break;
                    case LanrovelParamTemplate.ParAttributes.Persistent:
                        excludeFromDownload = false;
                        break;
                }
            }
            if(excludeFromDownload)
            {
                xmlWriter.WriteAttributeString("ExcludeFromDownload", "true");
            }
            xmlWriter.WriteEndElement();  // Attributes

            // The unit RID ends in _U, e.g. I2000_S3_U in a record; the German unit is added only
            // when it is not empty.
            if (lanrovelParamTemplate.Unit != null)
            {
                if(isRecord)
                {
                    ridUnit = string.Format("{0}_S{1}_U", ridIndexPrefix, lanrovelParamTemplate.Subindex);
                }
                else
                {
                    ridUnit = ridIndexPrefix + "_U";
                }
                xmlWriter.WriteStartElement("Unit");
                xmlWriter.WriteAttributeString("RID", ridUnit);
                xmlWriter.WriteCData(lanrovelParamTemplate.Unit);
                xmlWriter.WriteEndElement();  // Unit
                if (!string.IsNullOrEmpty(lanrovelParamTemplate.Unit_DE))
                {
                    WriteRidEntryLanguageFile(xmlWriterDe, ridUnit, lanrovelParamTemplate.Unit_DE);
                }
            }

            // IPC comes after Unit and before Limits and Default, so the element order in the
            // output follows this sequence.
            WriteLxdIpcElement(xmlWriter, indexParameter, lanrovelParamTemplate, writeTemplateAction, index, oscilloscopeIndexList);

            // write Limits
            if (lanrovelParamTemplate.ParameterType == LanrovelParamTemplate.ParamType.Linear && lanrovelParamTemplate.MaxValue != null && lanrovelParamTemplate.MinValue != null)
            {
                // Limits are written only for linear parameters with both bounds present; decimal
                // places come from the display factor above.
                xmlWriter.WriteStartElement("Limits");
                string minValue;
                string maxValue;
                GetLimitAttributesValueForXml(lanrovelParamTemplate, afterCommaDigits, out minValue, out maxValue, compilerVersionManager);
                xmlWriter.WriteAttributeString("LowLimit", minValue);
                xmlWriter.WriteAttributeString("HighLimit", maxValue);
                xmlWriter.WriteEndElement(); // Limits
            }

            // write Default
            if (lanrovelParamTemplate.DefaultValue != null)
            {
                // The default starts from the template value and is replaced by a TA default of
                // the same index/subindex, except inside templates, which have no concrete index.
                xmlWriter.WriteStartElement("Default");

                TaDefaultValue taDefaultValue = null;
                object defaultValue = lanrovelParamTemplate.DefaultValue;
                bool linearValueFromString = false;
                if(writeTemplateAction != WriteTemplateAction.WriteInTemplate && taDefaults.TryGetValue(TaDefaultValue.GetIndexSubIndexKey(index, lanrovelParamTemplate.Subindex), out taDefaultValue))
                {
                    if(taDefaultValue != null)
                    {
                        object convertedDefaultValue;
                        string strErrorMessage;
                        // The TA default string is converted through the template's own parser;
                        // failure adds the parser's message and clears noError without stopping
                        // the rest of the element.
                        if(lanrovelParamTemplate.ConvertStringValue(taDefaultValue.StrValue, out convertedDefaultValue, out strErrorMessage))
                        {
                            defaultValue = convertedDefaultValue;
                            linearValueFromString = true;
                        }
                        else
                        {
                            errorMessages.Add(strErrorMessage);
                            noError = false;
                        }
                    }
                }
                
                // Doubles go through GetDoubleAsString, so they get fixed ten decimals or, for
                // very long texts, the G20 form.
                if (defaultValue is double)
                {
                    xmlWriter.WriteAttributeString("Value", GetDoubleAsString(compilerVersionManager, (double)defaultValue));
                }
                else if (lanrovelParamTemplate.DataType.CompareTo("BOOLEAN") == 0)
                {
                    // Sonderbargkeit in der LXD Datei:
                    // es wird der Wert des Inversen Wertes verwendet
                    if (defaultValue is bool)
                    {
                        xmlWriter.WriteAttributeString("Value", (bool) defaultValue ? "false" : "true");
                    }
                    else
                    {
                        // A numeric BOOLEAN default maps zero to "false" and any other value to
                        // "true".
                        xmlWriter.WriteAttributeString("Value", (long) defaultValue == 0 ? "false" : "true");
                    }
                }
                else
                {
                    // TA defaults are taken as already expressed in display units, so only
                    // template defaults are scaled by the display factor.
                    if(linearValueFromString || (lanrovelParamTemplate.Numerator == 1 && lanrovelParamTemplate.Denorminator == 1))
                    {
                        xmlWriter.WriteAttributeString("Value", "" + defaultValue);
                    }
                    else
                    {
                        // Scaled example: device value 1500 with factor 1/1000 gives 1.5 rounded
                        // to three places and written as "1.500".
                        object value = ConvertDeviceValueToValue(defaultValue, lanrovelParamTemplate.Numerator, lanrovelParamTemplate.Denorminator, afterCommaDigits);
                        xmlWriter.WriteAttributeString("Value", GetValueText(value, afterCommaDigits));
                    }
                }
                xmlWriter.WriteEndElement(); // Default
            }
            else
            {
                // Without any default, BOOLEAN parameters still get an explicit "false", and
                // axis-selection parameters get the first listed name if the list had one.
                if(String.Compare(lanrovelParamTemplate.DataType, "BOOLEAN", StringComparison.Ordinal) == 0)
                {
                    xmlWriter.WriteStartElement("Default");
                    xmlWriter.WriteAttributeString("Value", "false");
                    xmlWriter.WriteEndElement(); // Default
                }
                else if(lanrovelParamTemplate.AxisSelectionParameter)
                {
                    if(lastStringInList != null)
                    {
                        xmlWriter.WriteStartElement("Default");
                        xmlWriter.WriteAttributeString("Value", lastStringInList);
                        xmlWriter.WriteEndElement(); // Default
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when there are several templates or a single one with a non-zero subindex:
        /// subindices {0} give a simple object, {1} or {0,1} give a record. An empty list counts as
        /// simple.
        /// </summary>
        private bool IsRecord(LanrovelParamTemplate[] lanrovelParamTemplateList)
        {
            return lanrovelParamTemplateList.Length > 1 || (lanrovelParamTemplateList.Length == 1 && lanrovelParamTemplateList[0].Subindex != 0);
        }

        /// <summary>
        /// Assigns a shared template name to each template of instance parameters whose type is
        /// used by more than one instance, and optionally writes the ObjectTemplate elements. The
        /// first pass runs without XML only to count, the second writes; both walk the list in the
        /// same order, so names match. Mirror and extended templates never become shared templates,
        /// because their content is copied from the base device.
        /// </summary>
        private Dictionary<LanrovelParamTemplate, string> CreateLxdObjectTemplates(bool withXmlCreation, XmlWriter xmlWriter, XmlWriter xmlWriterDe, ICompilerVersionManager7 compilerVersionManager, List<IndexParameter> indexParameterList, Dictionary<string, List<IMetaObjectStub>> deviceList, List<string> errorMessages)
        {
            bool returnValue = true;
            Dictionary<LanrovelParamTemplate, string> templates = new Dictionary<LanrovelParamTemplate, string>();

            // Names run PlcPara_Template_1, _2 and so on; the counter advances only when a
            // template is new to the dictionary.
            int templateCounter = 1;
            foreach (IndexParameter itemLanrovelParamExist in indexParameterList)
            {
                if (!returnValue)
                {
                    break;
                }
                IndexParameterInst ipInst = itemLanrovelParamExist as IndexParameterInst;
                // Variable parameters and instances whose type is used only once get no template;
                // their content is written inline.
                if(ipInst == null || ipInst.LanrovelParamExist == null || ipInst.LanrovelParamExist.UsedInInstancesCounter <= 1)
                {
                    continue;
                }

                foreach (IndexOffsetParamTemplatePair indexOffsetParamTemplatePair in ipInst.LanrovelParamExist.GetSortedParameterTemplateList())
                {
                    if (!returnValue)
                    {
                        break;
                    }
                    bool record = IsRecord(indexOffsetParamTemplatePair.SortedParameterTemplateList);
                    foreach (LanrovelParamTemplate lanrovelParamTemplate in indexOffsetParamTemplatePair.SortedParameterTemplateList)
                    {
                        if(!templates.ContainsKey(lanrovelParamTemplate) && GetMirrorOrExtendedParameterAttribute(lanrovelParamTemplate) == LanrovelParamTemplate.ParAttributes.None)
                        {
                            string tn = string.Format("PlcPara_Template_{0}", templateCounter);
                            if(withXmlCreation)
                            {
                                xmlWriter.WriteStartElement("ObjectTemplate");
                                xmlWriter.WriteAttributeString("Name", tn);
                                // Template content uses index -1, a Template_n RID prefix and no
                                // oscilloscope list, so nothing index-specific leaks into the
                                // template.
                                WriteLxdObjectContentSameAsWithTemplate(xmlWriter, xmlWriterDe, compilerVersionManager, itemLanrovelParamExist, lanrovelParamTemplate, deviceList, -1, string.Format("Template_{0}", templateCounter),
                                                                        record, WriteTemplateAction.WriteInTemplate, null, ref returnValue, errorMessages);
                                xmlWriter.WriteEndElement();
                            }
                            templates.Add(lanrovelParamTemplate, tn);
                            templateCounter++;
                        }
                    }
                }
            }
            return templates;
        }

        /// <summary>
        /// Turns a raw device value into its display value by multiplying with the numerator and
        /// dividing by the denominator, rounding to afterCommaDigits when that is not negative; a
        /// 1/1 factor returns the value untouched and unconverted.
        /// </summary>
        private object ConvertDeviceValueToValue(object deviceValue, uint numeratorValue, uint denominatorValue, int afterCommaDigits)
        {
            if(numeratorValue == 1 && denominatorValue == 1)
            {
                return deviceValue;
            }

            double value = (Convert.ToDouble(deviceValue, CultureInfo.InvariantCulture) * numeratorValue) / denominatorValue;

            if(afterCommaDigits >= 0)
            {
                value = Math.Round(value, afterCommaDigits);
            }

            return value;
        }

        /// <summary>
        /// Formats a display value with exactly afterCommaDigits decimals, e.g. 3 builds {0:0.000}
        /// so 1.5 becomes "1.500"; zero or negative digits use plain {0}. The en-US culture keeps a
        /// dot as the separator.
        /// </summary>
        private string GetValueText(object value, int afterCommaDigits)
        {
            string formatString = "{0}";
            if (afterCommaDigits > 0)
            {
                formatString = "{0:0.";
                for (int c = 0; c < afterCommaDigits; c++)
                {
                    formatString += "0";
                }
                formatString += "}";
            }
            return string.Format(CultureInfoEnUs, formatString, value);
        }

        /// <summary>
        /// Writes a double with ten fixed decimals, e.g. 2.5 becomes "2.5000000000". Only when that
        /// text reaches 80 characters, as with magnitudes around 1e70, and the compiler version
        /// passes the check, is the shorter G20 form used.
        /// </summary>
        private string GetDoubleAsString(ICompilerVersionManager7 compilerVersionManager, double value)
        {
            string resultString = string.Format(CultureInfoEnUs, "{0:F10}", value);
            if (resultString.Length < 80)
            {
                return resultString;
            }

            if (compilerVersionManager.CompilerVersionGreaterEq(3, 5, 12, 67))
            {
                return string.Format(CultureInfoEnUs, "{0:G20}", value);
            }
            return resultString;
        }

        /// <summary>
        /// Writes a Name element and returns its RID: I{index}_N for subindex 0, else
        /// I{index}_S{sub}_N, e.g. index 8192, subindex 3 gives I2000_S3_N.
        /// </summary>
        private string WriteObjectName(XmlWriter xmlWriter, int index, byte subIndex, string name)
        {
            string ridEntryName = null;
            xmlWriter.WriteStartElement("Name");
            if (subIndex == 0)
            {
                ridEntryName = string.Format("I{0:X4}_N", index);
            }
            else
            {
                ridEntryName = string.Format("I{0:X4}_S{1}_N", index, subIndex);
            }
            xmlWriter.WriteAttributeString("RID", ridEntryName);
            xmlWriter.WriteCData(name);
            xmlWriter.WriteEndElement();  // Name
            return ridEntryName;
        }

        /// <summary>
        /// Appends one string-table entry with the RID as key and the text as CDATA; callers pass
        /// the German writer.
        /// </summary>
        private void WriteRidEntryLanguageFile(XmlWriter xmlWriter, string strRid, string name)
        {
            xmlWriter.WriteStartElement("Entry");
            xmlWriter.WriteAttributeString("RID", strRid);
            xmlWriter.WriteCData(name);
            xmlWriter.WriteEndElement();  // Entry
        }

        /// <summary>
        /// Produces the LowLimit/HighLimit texts. Both start as "0" and stay so unless the template
        /// is linear with both bounds. Doubles use GetDoubleAsString, BOOLEAN gives false/true, 1/1
        /// factors print the raw value, and other factors scale each bound the same way as the
        /// default.
        /// </summary>
        private void GetLimitAttributesValueForXml(LanrovelParamTemplate paramTemplate, int afterCommaDigits, out string minValue, out string maxValue, ICompilerVersionManager7 compilerVersionManager)
        {
            minValue = "0";
            maxValue = "0";
            if (paramTemplate.ParameterType == LanrovelParamTemplate.ParamType.Linear && paramTemplate.MaxValue != null && paramTemplate.MinValue != null)
            {
                // The type test looks only at the maximum; the minimum is cast to double on the
                // same assumption.
                if (paramTemplate.MaxValue is double)
                {
                    minValue = GetDoubleAsString(compilerVersionManager, (double)paramTemplate.MinValue);
                    maxValue = GetDoubleAsString(compilerVersionManager, (double)paramTemplate.MaxValue);
                }
                else if (String.Compare(paramTemplate.DataType, "BOOLEAN", StringComparison.Ordinal) == 0)
                {
                    minValue = "false";
                    maxValue = "true";
                }
                else
                {
                    if (paramTemplate.Numerator == 1 && paramTemplate.Denorminator == 1)
                    {
                        minValue = "" + paramTemplate.MinValue;
                        maxValue = "" + paramTemplate.MaxValue;
                    }
                    else
                    {
                        object value = ConvertDeviceValueToValue(paramTemplate.MinValue, paramTemplate.Numerator, paramTemplate.Denorminator, afterCommaDigits);
                        minValue = GetValueText(value, afterCommaDigits);
                        value = ConvertDeviceValueToValue(paramTemplate.MaxValue, paramTemplate.Numerator, paramTemplate.Denorminator, afterCommaDigits);
                        maxValue = GetValueText(value, afterCommaDigits);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the menu from the caller's menu tree. At most three top-level groups are kept,
        /// always in the order application parameters, kinematics, axes, and each is written only
        /// when its item has children. Within a type a later item replaces an earlier one. SubMenu
        /// indices start at 10000 and RIDs at M_H_1, and both run on across the whole recursion.
        /// </summary>
        private bool CreateLxdMenuUnlimitedDepth(XmlWriter xmlWriter, XmlWriter xmlWriterDe, List<IndexParameter> indexParameterList, List<MenuItem> menuItems)
        {
            xmlWriter.WriteStartElement("Menu");
            int ridMenu = 1;
            int menuIndex = 10000;
            // BaseMenu is a struct, so each array slot starts with null fields and the assignments
            // below write straight into the slot.
            BaseMenu[] basesMenus = new BaseMenu[3];
            foreach (MenuItem subMenu in menuItems)
            {
                if (subMenu.Type == MenuItem.MenuType.RootApplicationParameters && subMenu.Children.Count != 0)
                {
                    basesMenus[0].En = MENU_NAME_MOTION_APPLICATION_PARAMETERS_EN;
                    basesMenus[0].De = MENU_NAME_MOTION_APPLICATION_PARAMETERS_DE;
                    basesMenus[0].MenuItem = subMenu;
                }
                else if (subMenu.Type == MenuItem.MenuType.Device && subMenu.Children.Count != 0)                                   // AxisGoup
                {
                    basesMenus[1].En = MENU_NAME_MOTION_AXISGROUPS_EN;
                    basesMenus[1].De = MENU_NAME_MOTION_AXISGROUPS_DE;
                    basesMenus[1].MenuItem = subMenu;
                }
                else if (subMenu.Type == MenuItem.MenuType.RootAxisRef && subMenu.Children.Count != 0)                             //Axis
                {
                    basesMenus[2].En = MENU_NAME_MOTION_AXIS_EN;
                    basesMenus[2].De = MENU_NAME_MOTION_AXIS_DE;
                    basesMenus[2].MenuItem = subMenu;
                }
            }
            foreach (BaseMenu baseMenu in basesMenus)
            {
                if (baseMenu.MenuItem != null)
                {
                    xmlWriter.WriteStartElement("SubMenu");
                    xmlWriter.WriteAttributeString("Index", "" + menuIndex);
                    menuIndex++;
                    // The English group title goes into the menu and its German title into the
                    // string table under the RID just generated.
                    string strRid = WriteMenuName(xmlWriter, ref ridMenu, baseMenu.En);
                    WriteRidEntryLanguageFile(xmlWriterDe, strRid, baseMenu.De);
                    WriteSubMenuUnlimitedDepth(xmlWriter, xmlWriterDe, baseMenu.MenuItem, ref ridMenu, ref menuIndex);
                    xmlWriter.WriteEndElement(); // SubMenu
                }
            }
            xmlWriter.WriteEndElement(); // Menu

            return true;
        }

        private void WriteSubMenuUnlimitedDepth(XmlWriter xmlWriter, XmlWriter xmlWriterDe, MenuItem menuItem, ref int ridMenu, ref int menuIndex)
        {
            SortedList<string, MenuItem> menuItems = new SortedList<string, MenuItem>();
            SortedList<int, MenuItemPragmaDefined> menuDefinedItems = new SortedList<int, MenuItemPragmaDefined>();

            foreach(MenuItem childMenuItem in menuItem.Children)
            {
                if(childMenuItem.Type == MenuItem.MenuType.InPragmaDefinedMenu)
                {
                    MenuItemPragmaDefined childMenuItemPragmaDefined = childMenuItem as MenuItemPragmaDefined;
                    if(childMenuItemPragmaDefined != null && !menuDefinedItems.ContainsKey(childMenuItemPragmaDefined.MenuItemNumber))
                    {
                        menuDefinedItems.Add(childMenuItemPragmaDefined.MenuItemNumber, childMenuItemPragmaDefined);
                        continue;
                    }
                }
                // The display name is the instance name, falling back to the variable's original
                // name; a child with neither is left out.
                string name = childMenuItem.LanrovelParamInst?.InstName ?? childMenuItem.LanrovelParamInst?.Variable.OrgName;
                if(name != null && !menuItems.ContainsKey(name))
                {
                    menuItems.Add(name, childMenuItem);
                }
            }

            foreach(MenuItem childMenuItem in menuItems.Values)
            {
                xmlWriter.WriteStartElement("SubMenu");
                xmlWriter.WriteAttributeString("Index", "" + menuIndex);
                menuIndex++;
                string name = childMenuItem.LanrovelParamInst?.InstName ?? childMenuItem.LanrovelParamInst?.Variable.OrgName;
                WriteMenuName(xmlWriter, ref ridMenu, name);

                if(childMenuItem.IndexParameters == null || childMenuItem.IndexParameters.Count == 0)
                {
                    WriteSubMenuUnlimitedDepth(xmlWriter, xmlWriterDe, childMenuItem, ref ridMenu, ref menuIndex);
                }
                else
                {
                    // The object range spans the first index parameter's index plus each
                    // template-pair offset, e.g. index 0x5000 with offsets 0, 1 and 2 gives
                    // MinIndex 5000 and MaxIndex 5002.
                    int minIndex = int.MaxValue;
                    int maxIndex = int.MinValue;
                    if(childMenuItem.IndexParameters.Count > 0)
                    {
                        IndexParameterInst ipInst = childMenuItem.IndexParameters[0] as IndexParameterInst;
                        if(ipInst != null && ipInst.LanrovelParamExist != null)
                        {
                            foreach(IndexOffsetParamTemplatePair indexOffsetParamTemplatePair in ipInst.LanrovelParamExist.GetSortedParameterTemplateList())
                            {
                                int  indexValue = childMenuItem.IndexParameters[0].Index;
                                indexValue += indexOffsetParamTemplatePair.IndexOffset;
                                if(indexValue < minIndex)
                                {
                                    minIndex = indexValue;
                                }
                                if (indexValue > maxIndex)
                                {
                                    maxIndex = indexValue;
                                }
                            }
                        }
                    }
                    xmlWriter.WriteStartElement("ObjectRange");
                    xmlWriter.WriteAttributeString("MinIndex", string.Format("{0:X4}", minIndex));
                    xmlWriter.WriteAttributeString("MaxIndex", string.Format("{0:X4}", maxIndex));
                    xmlWriter.WriteEndElement(); // ObjectRange
                }
                xmlWriter.WriteEndElement(); // SubMenu
            }

            foreach(MenuItemPragmaDefined childMenuItemPragmaDefined in menuDefinedItems.Values)
            {
                xmlWriter.WriteStartElement("SubMenu");
                xmlWriter.WriteAttributeString("Index", "" + menuIndex);
                menuIndex++;

                string menuItemName = null;
                LanrovelParamExist.MenuListEntry menuListEntry;
                // The German title is written under the RID returned for the English title; if the
                // English title is missing, that RID is null.
                if(childMenuItemPragmaDefined.LanrovelParamInst.LanrovelParamExist.MenuList.TryGetValue(childMenuItemPragmaDefined.MenuItemNumber, out menuListEntry))
                {
                    menuItemName = WriteMenuName(xmlWriter, ref ridMenu, menuListEntry.Text);
                }
                LanrovelParamExist.MenuListEntry menuListEntryDe;
                if (childMenuItemPragmaDefined.LanrovelParamInst.LanrovelParamExist.MenuList_DE.TryGetValue(childMenuItemPragmaDefined.MenuItemNumber, out menuListEntryDe))
                {
                    WriteRidEntryLanguageFile(xmlWriterDe, menuItemName, menuListEntryDe.Text);
                }

                foreach(MenuItemPragmaDefined.IndexParamTemplatePair indexParamTemplatePair in childMenuItemPragmaDefined.IndexParamTemplatePairList)
                {
                    xmlWriter.WriteStartElement("Object");
                    xmlWriter.WriteAttributeString("Index", string.Format("{0:X4}", indexParamTemplatePair.IndexParameter.Index));
                    xmlWriter.WriteAttributeString("SubIndex", "" + indexParamTemplatePair.LanrovelParamTemplate.Subindex);
                    xmlWriter.WriteEndElement(); // Object
                }

                xmlWriter.WriteEndElement(); // SubMenu
            }
        }

        /// <summary>
        /// Builds a fixed menu from the index parameters alone, grouped into application
        /// parameters, axis groups and axes. Motion-node instances with a parameter device are
        /// sorted into axis groups or axes by device type; other instance parameters are kept by
        /// name, the first one per name winning. Index and RID counters start at 10000 and M_H_1 as
        /// in the tree-based writer.
        /// </summary>
        private bool CreateLxdMenu(XmlWriter xmlWriter, XmlWriter xmlWriterDe, List<IndexParameter> indexParameterList)
        {
            SortedList<string, IndexParameterInst> axisDefs = new SortedList<string, IndexParameterInst>();
            SortedList<string, IndexParameterInst> axisGroupDefs = new SortedList<string, IndexParameterInst>();
            SortedList<string, IndexParameter> axisNotDefinedParameters = new SortedList<string, IndexParameter>();
            foreach (IndexParameter indexParameter in indexParameterList)
            {
                IndexParameterInst ipInst = indexParameter as IndexParameterInst;
                if(ipInst != null)
                {
                    if(ipInst.ParameterSource == IndexParameterInst.DefType.MotionNode)
                    {
                        LanrovelParamInstMotionNode ptId = ipInst.OrgLanrovelParamInst as LanrovelParamInstMotionNode;
                        if(ptId != null && ptId.SoftPlcParameterDevice != null)
                        {
                            if(ptId.SoftPlcParameterDevice.DeviceType == SoftPlcParameterDevice.DeviceTypeDef.AxisGroup)
                            {
                                axisGroupDefs.Add(ptId.InstName ?? ptId.Variable.OrgName, ipInst);
                            }
                            else
                            {
                                axisDefs.Add(ptId.InstName ?? ptId.Variable.OrgName, ipInst);
                            }
                            continue;
                        }
                    }
                    // Non-axis parameters are keyed by instance name or variable name, and the
                    // SortedList orders the submenu alphabetically.
                    string name = ipInst.OrgLanrovelParamInst?.InstName ?? indexParameter.Variable.OrgName;
                    if(!axisNotDefinedParameters.ContainsKey(name))
                    {
                        axisNotDefinedParameters.Add(name, indexParameter);
                    }
                }
            }

            xmlWriter.WriteStartElement("Menu");
            int ridMenu = 1;
            int menuIndex = 10000;
            // Each of the three groups is written only when it has members, in the fixed order
            // application parameters, axis groups, axes.
            if (axisNotDefinedParameters.Count > 0)
            {
                xmlWriter.WriteStartElement("SubMenu");
                xmlWriter.WriteAttributeString("Index", "" + menuIndex);
                menuIndex++;
                string strRid = WriteMenuName(xmlWriter, ref ridMenu, MENU_NAME_MOTION_APPLICATION_PARAMETERS_EN);
                WriteRidEntryLanguageFile(xmlWriterDe, strRid, MENU_NAME_MOTION_APPLICATION_PARAMETERS_DE);
                foreach (IndexParameter indexParameter in axisNotDefinedParameters.Values)
                {
                    IndexParameterInst ipInst = indexParameter as IndexParameterInst;
                    if(ipInst != null)
                    {
                        WriteSubMenuWithOwnerDefinedMenus(xmlWriter, xmlWriterDe, ref menuIndex, ipInst, ref ridMenu);
                    }
                }
                xmlWriter.WriteEndElement(); // SubMenu
            }
            if (axisGroupDefs.Count > 0)
            {
                xmlWriter.WriteStartElement("SubMenu");
                xmlWriter.WriteAttributeString("Index", "" + menuIndex);
                menuIndex++;
                string strRid = WriteMenuName(xmlWriter, ref ridMenu, MENU_NAME_MOTION_AXISGROUPS_EN);
                WriteRidEntryLanguageFile(xmlWriterDe, strRid, MENU_NAME_MOTION_AXISGROUPS_DE);
                foreach (IndexParameterInst indexParameter in axisGroupDefs.Values)
                {
                    WriteAxisOrAxisGroupSubMenu(xmlWriter, ref menuIndex, indexParameter, ref ridMenu);
                }
                xmlWriter.WriteEndElement(); // SubMenu
            }
            if (axisDefs.Count > 0)
            {
                xmlWriter.WriteStartElement("SubMenu");
                xmlWriter.WriteAttributeString("Index", "" + menuIndex);
                menuIndex++;
                string strRid = WriteMenuName(xmlWriter, ref ridMenu, MENU_NAME_MOTION_AXIS_EN);
                WriteRidEntryLanguageFile(xmlWriterDe, strRid, MENU_NAME_MOTION_AXIS_DE);
                foreach (IndexParameterInst indexParameter in axisDefs.Values)
                {
                    WriteAxisOrAxisGroupSubMenu(xmlWriter, ref menuIndex, indexParameter, ref ridMenu);
                }
                xmlWriter.WriteEndElement(); // SubMenu
            }
            xmlWriter.WriteEndElement(); // Menu

            return true;
        }

        /// <summary>
        /// Writes one SubMenu for an instance that spans its index plus each template-pair offset
        /// as an ObjectRange. The lowest and highest resulting index are written as hex; an
        /// instance without a parameter type writes nothing.
        /// </summary>
        private void WriteAxisOrAxisGroupSubMenu(XmlWriter xmlWriter, ref int menuIndex, IndexParameterInst indexParameter, ref int ridMenu)
        {
            if(indexParameter.LanrovelParamExist == null)
            {
                return;
            }
            xmlWriter.WriteStartElement("SubMenu");
            xmlWriter.WriteAttributeString("Index", "" + menuIndex);
            menuIndex++;
            WriteMenuName(xmlWriter, ref ridMenu, indexParameter.OrgLanrovelParamInst?.InstName ?? indexParameter.Variable.OrgName);
            int minIndex = int.MaxValue;
            int maxIndex = int.MinValue;
            foreach (IndexOffsetParamTemplatePair indexOffsetParamTemplatePair in indexParameter.LanrovelParamExist.GetSortedParameterTemplateList())
            {
                int indexValue = indexParameter.Index;
                indexValue += indexOffsetParamTemplatePair.IndexOffset;
                if (indexValue < minIndex)
                {
                    minIndex = indexValue;
                }
                if (indexValue > maxIndex)
                {
                    maxIndex = indexValue;
                }
            }
            xmlWriter.WriteStartElement("ObjectRange");
            xmlWriter.WriteAttributeString("MinIndex", string.Format("{0:X4}", minIndex));
            xmlWriter.WriteAttributeString("MaxIndex", string.Format("{0:X4}", maxIndex));
            xmlWriter.WriteEndElement(); // ObjectRange
            xmlWriter.WriteEndElement(); // SubMenu
        }

        /// <summary>
        /// Splits one instance's templates by their MenuItem number. With no grouping (no
        /// templates, or only number -1) it falls back to a single ObjectRange submenu. Otherwise
        /// it writes one submenu per entry of the type's menu list that has templates, listing each
        /// object. Templates whose number has no menu-list entry are left out of the menu.
        /// </summary>
        private void WriteSubMenuWithOwnerDefinedMenus(XmlWriter xmlWriter, XmlWriter xmlWriterDe, ref int menuIndex, IndexParameterInst indexParameter, ref int ridMenu)
        {
            if (indexParameter.LanrovelParamExist == null)
            {
                return;
            }
            Dictionary<int, SortedList<int, LanrovelParamTemplate>> listMenu = new Dictionary<int, SortedList<int, LanrovelParamTemplate>>();
            foreach (IndexOffsetParamTemplatePair indexOffsetParamTemplatePair in indexParameter.LanrovelParamExist.GetSortedParameterTemplateList())
            {
                foreach (LanrovelParamTemplate lanrovelParamTemplate in indexOffsetParamTemplatePair.SortedParameterTemplateList)
                {
                    if (!listMenu.ContainsKey(lanrovelParamTemplate.MenuItem))
                    {
                        listMenu.Add(lanrovelParamTemplate.MenuItem, new SortedList<int, LanrovelParamTemplate>());
                    }
                    // The sort key packs index and subindex so objects come out ordered by index
                    // then subindex, e.g. index 0x2000, offset 1, subindex 3 gives (0x2001 << 8) |
                    // 3 = 0x200103.
                    listMenu[lanrovelParamTemplate.MenuItem].Add(((indexParameter.Index + lanrovelParamTemplate.IndexOffset) << 8) | lanrovelParamTemplate.Subindex, lanrovelParamTemplate);
                }
            }

            if (listMenu.Count == 0 || (listMenu.Count == 1 && listMenu.ContainsKey(-1)))
            {
                WriteAxisOrAxisGroupSubMenu(xmlWriter, ref menuIndex, indexParameter, ref ridMenu);
            }
            else
            {
                // With the depth-3 flag an intermediate SubMenu named after the instance wraps the
                // per-menu submenus, so menu levels are instance, then menu entry, then objects.
                if (menuLevelDepth3Avaiable)
                {
                    xmlWriter.WriteStartElement("SubMenu");
                    xmlWriter.WriteAttributeString("Index", "" + menuIndex);
                    menuIndex++;
                    WriteMenuName(xmlWriter, ref ridMenu, indexParameter.OrgLanrovelParamInst?.InstName ?? indexParameter.Variable.OrgName);
                }
                foreach (LanrovelParamExist.MenuListEntry menuListEntry in indexParameter.LanrovelParamExist.MenuList.Values)
                {
                    if (listMenu.ContainsKey(menuListEntry.Value))
                    {
                        if (menuLevelDepth3Avaiable)
                        {
                            xmlWriter.WriteStartElement("SubMenu");
                            xmlWriter.WriteAttributeString("Index", "" + menuIndex);
                            menuIndex++;
                            string strRid = WriteMenuName(xmlWriter, ref ridMenu, menuListEntry.Text);
                            // The German title is the menu-list entry with the same value; if none
                            // matches, no German entry is written.
                            foreach (LanrovelParamExist.MenuListEntry menuListEntryDe in indexParameter.LanrovelParamExist.MenuList_DE.Values)
                            {
                                if (menuListEntryDe.Value == menuListEntry.Value)
                                {
                                    WriteRidEntryLanguageFile(xmlWriterDe, strRid, menuListEntryDe.Text);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Without the extra level the instance and menu names are joined as
                            // "instance -> menu" in one submenu, in both languages.
                            xmlWriter.WriteStartElement("SubMenu");
                            xmlWriter.WriteAttributeString("Index", "" + menuIndex);
                            menuIndex++;
                            string strRid = WriteMenuName(xmlWriter, ref ridMenu, string.Format("{0} -> {1}", indexParameter.OrgLanrovelParamInst?.InstName ?? indexParameter.Variable.OrgName, menuListEntry.Text));
                            foreach (LanrovelParamExist.MenuListEntry menuListEntryDe in indexParameter.LanrovelParamExist.MenuList_DE.Values)
                            {
                                if (menuListEntryDe.Value == menuListEntry.Value) {
                                    WriteRidEntryLanguageFile(xmlWriterDe, strRid, string.Format("{0} -> {1}", indexParameter?.OrgLanrovelParamInst?.InstName ?? indexParameter.Variable.OrgName, menuListEntryDe.Text));
                                    break;
                                }
                            }
                        }
                        foreach(LanrovelParamTemplate lanrovelParamTemplate in listMenu[menuListEntry.Value].Values)
                        {
                            xmlWriter.WriteStartElement("Object");
                            xmlWriter.WriteAttributeString("Index", string.Format("{0:X4}", indexParameter.Index + lanrovelParamTemplate.IndexOffset));
                            xmlWriter.WriteAttributeString("SubIndex", "" + lanrovelParamTemplate.Subindex);
                            xmlWriter.WriteEndElement(); // Object
                        }
                        xmlWriter.WriteEndElement(); // SubMenu
                    }
                }
                if(menuLevelDepth3Avaiable)
                {
                    xmlWriter.WriteEndElement(); // SubMenu
                }
            }
        }

        /// <summary>
        /// Writes a Name element with the next menu RID and advances the shared counter, e.g. a
        /// counter of 4 writes M_H_4 and leaves 5 for the next title.
        /// </summary>
        private string WriteMenuName(XmlWriter xmlWriter, ref int ridMenu, string name)
        {
            string strName = string.Format("M_H_{0}", ridMenu);
            xmlWriter.WriteStartElement("Name");
            xmlWriter.WriteAttributeString("RID", strName);
            xmlWriter.WriteCData(name);
            xmlWriter.WriteEndElement();  // Name
            ridMenu++;
            return strName;
        }

        /// <summary>
        /// Returns the description of the PLC from the description manager, or null when no device
        /// is available for the PLC.
        /// </summary>
        private LXDDevice GetLxdDevice(IDeviceObject devicePlc)
        {
            LanrovelDevice.IDevice device = APEnvironment.LanrovelLesAdapter.GetLesDevice(devicePlc.MetaObject.ObjectGuid)?.GetDeviceFromLes();
            if(device == null)
            {
                return null;
            }
            return APEnvironment.EngineeringSystemProvider.LxdDescriptionManager.GetLxd(device);
        }

        /// <summary>
        /// Collects the base-description objects whose index lies in one of the three inclusive
        /// ranges of IoModuleIndexRanges, and only for backplane-bus-indexed devices. A null
        /// description gives an empty list; a PLC without a device gives null.
        /// </summary>
        private List<LXDObject> GetIoModuleParameters(IDeviceObject devicePlc, LXDDevice lxdDevice)
        {
            List<LXDObject> bpbIndexParameters = new List<LXDObject>();
            if(lxdDevice == null)
            {
                return bpbIndexParameters;
            }
            ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(devicePlc.MetaObject.ObjectGuid);
            if(lesDevice?.GetDeviceFromLes() == null)
            {
                return null;
            }
            if(!lesDevice.DevDescCustomItems.BackPlaneBusIndexBased)
            {
                return bpbIndexParameters;
            }

            foreach(LXDObject lxdObjectType in lxdDevice.ObjectList.Objects)
            {
                // Length of the two-dimensional table counts all six cells, so dividing by 2
                // yields the three rows; e.g. index 0x6005 matches the second row.
                for (int ii = 0; ii < IoModuleIndexRanges.Length / 2; ii++)
                {
                    if (lxdObjectType.Index >= IoModuleIndexRanges[ii, 0] && lxdObjectType.Index <= IoModuleIndexRanges[ii, 1])
                    {
                        bpbIndexParameters.Add(lxdObjectType);
                    }
                }
            }
            return bpbIndexParameters;
        }

        /// <summary>
        /// True when the index falls inside any row of IoModuleIndexRanges, bounds included, e.g.
        /// 0x313f matches and 0x3140 does not.
        /// </summary>
        private bool IsIoParameterIndex(int index)
        {
            for(int ii = 0; ii < IoModuleIndexRanges.Length/2; ii++)
            {
                if(index >= IoModuleIndexRanges[ii, 0] && index <= IoModuleIndexRanges[ii, 1])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Serialises each I/O module object unchanged from the base description into the current
        /// ObjectList.
        /// </summary>
        private void AddIoModulesToLxd(XmlWriter xmlTextWriter, List<LXDObject> bpbIndexParameters)
        {
            foreach (LXDObject lxdObject in bpbIndexParameters)
            {
                LXDServiceProvider.Write(xmlTextWriter, lxdObject);
            }
        }

        /// <summary>
        /// Copies every object template that the source element references from its own description
        /// into the target object list. Each template is copied once per post-processing run,
        /// tracked through the shared dictionary. For compiler versions passing the check, copied
        /// select and bit lists get a Number attribute equal to their entry count when they lack
        /// one.
        /// </summary>
        private void CopyTemplates(LXDObjectElementsGroup lxdSource, LXDObjectList lxdTargetObjectList, Dictionary<LXDObjectTemplate, object> templates, ICompilerVersionManager7 compilerVersionManager)
        {
            if(lxdSource?.EnclosingLXD?.Device?.ObjectList == null)
            {
                return;
            }

            if(lxdSource.RefTemplates == null)
            {
                return;
            }

            foreach(LXDRefTemplate refTemplate in lxdSource.RefTemplates)
            {
                LXDObjectTemplate ot = lxdSource.EnclosingLXD.Device.ObjectList.GetObjectTemplate(refTemplate.Name);
                if(!templates.ContainsKey(ot))
                {
                    LXDObjectTemplate newTemplate = ot?.CloneTo(lxdTargetObjectList) as LXDObjectTemplate;
                    templates.Add(ot, null);

                    if(compilerVersionManager.CompilerVersionGreaterEq(3, 5, 12, 67))
                    {
                        LXDSelectList l = newTemplate.GetSelectList();
                        if(l != null && l.SelectTexts != null && !l.HasAttribute("Number"))
                        {
                            l.SetAttribute("Number", l.SelectTexts.Count.ToString());
                        }
                        LXDBitTextList b = newTemplate.BitTextList;
                        if (b != null && b.BitTexts != null && !b.HasAttribute("Number"))
                        {
                            b.SetAttribute("Number", b.BitTexts.Count.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Second pass over the generated files: both are parsed back, the I/O module records and
        /// the mirror or extended parameters are patched, and the object and template counts are
        /// raised by the copied templates. New streams are produced only when something changed;
        /// otherwise the out streams stay null, and the caller keeps the originals. Errors such as
        /// clashing select values are added to the list and make the result false.
        /// </summary>
        public bool CompleteTheLxdForIoModulesAndOverwrittenParameters(MemoryStream msLxdFile, out MemoryStream msNewLxdFile, MemoryStream msLxdFileDe, out MemoryStream msNewLxdFileDe, bool withIoModulesParameter, ICompilerVersionManager7 compilerVersionManager, List<string> errorMessages)
        {
            msNewLxdFile = null;
            msNewLxdFileDe = null;
            bool returnValue = true;
            XmlReader xrDe = null;
            LXDReader lxdreader = new LXDReader();
            // ToArray copies the bytes into fresh streams, which works even after the writers
            // closed the originals and makes the original positions irrelevant.
            MemoryStream msTemp = new MemoryStream(msLxdFile.ToArray());
            XmlReader xr = null;

            MemoryStream msDe = new MemoryStream(msLxdFileDe.ToArray());
            try
            {
                bool hasChanged = false;
                xr = XmlReader.Create(msTemp);
                LXD lxd = lxdreader.Read(xr);
                bool appplicationIdentiyChanged = false;
                LXD lxdDe = null;
                // Shared across all I/O module objects so each referenced template is copied only
                // once; its count later raises Number and TemplateNumber.
                Dictionary<LXDObjectTemplate, object> templates = new Dictionary<LXDObjectTemplate, object>();

                if (withIoModulesParameter)
                {
                    foreach (LXDObject lxdObject in ioModuleBpbIndexParameters)
                    {
                        LXDObject existLxdObject = lxd.Application.ObjectList.GetObject(lxdObject.Index);
                        // For an I/O module record that also exists in the output, Number is reset
                        // to the actual sub-object count, and each sub-object without IPC gets an
                        // IPC of type BPB.
                        if(existLxdObject != null && existLxdObject.IsRecordObject)
                        {
                            existLxdObject.SubObjectRecord.SetAttribute("Number", existLxdObject.SubObjectRecord.SubObjects.Count.ToString());
                            foreach (LXDSingleRecordSubObject singleRecordSubObject in existLxdObject.SubObjectRecord.SubObjects)
                            {
                                if (singleRecordSubObject.GetChilds(LXD_IPC_TAG_NAME) == null)
                                {
                                    singleRecordSubObject.CreateChild<LXDIpc>().SetAttribute("Type", "BPB");
                                }
                            }
                        }
                        // Templates referenced by the module's sub-objects are copied from the
                        // base description so the copied references resolve in the output.
                        if (lxdObject.IsRecordObject)
                        {
                            foreach (LXDSingleRecordSubObject recordSubObject in lxdObject.SubObjectRecord.SubObjects)
                            {
                                CopyTemplates(recordSubObject, lxd.Application.ObjectList, templates, compilerVersionManager);
                            }
                        }
                        hasChanged = true;
                    }
                }

                if (mirrorOrExtendedParameters.ParamList.Count > 0)
                {
                    // The application's own oscilloscope group is merged with the base device's
                    // group, so either source can grant oscilloscope access below.
                    mirrorOrExtendedParameters.AddOszillocopParListFromLxdApplication(lxd.Application);
                    foreach (MirrorOrExtendedParameterListElement mePar in mirrorOrExtendedParameters.ParamList)
                    {
                        LXDObject lxdObject = lxd.Application.ObjectList.GetObject(mePar.Index);
                        LXDObjectElementsGroup lxdObjectOrRecord = null;
                        LXDIpc lxdIpc = null;
                        // A record patches the sub-object with the queued subindex, a simple
                        // object patches itself; anything else is skipped.
                        if (lxdObject.IsRecordObject)
                        {
                            lxdObjectOrRecord = lxdObject.SubObjectRecord.GetRecordSubObject(mePar.SubIndex);
                        }
                        else if (lxdObject.IsSimpleObject)
                        {
                            lxdObjectOrRecord = lxdObject;
                        }
                        if(lxdObjectOrRecord != null)
                        {
                            // Any IPC copied from the base device is dropped and a fresh one is
                            // built, so the parameter reads and writes through the soft-PLC
                            // adapter at its variable's location.
                            LXDElement tmp = lxdObjectOrRecord.GetFirstChildWith(LXD_IPC_TAG_NAME);
                            if (tmp != null)
                            {
                                lxdObjectOrRecord.RemoveChild(tmp);
                            }
                            lxdIpc = lxdObjectOrRecord.CreateChild<LXDIpc>();
                        }
                        if(lxdObjectOrRecord != null && lxdIpc != null)
                        {
                            LXDIpcReadAdapter lxdReadAdapter = lxdIpc.CreateChild<LXDIpcReadAdapter>();
                            lxdReadAdapter.Function = "PLC_GetParameterFromPLCApp";
                            lxdReadAdapter.Dll = "AdaptPLC.dll";
                            lxdReadAdapter.Parameter = "";
                            LXDIpcWriteAdapter lxdWriteAdapter = lxdIpc.CreateChild<LXDIpcWriteAdapter>();
                            lxdWriteAdapter.Function = "PLC_SetParameterInPLCApp";
                            lxdWriteAdapter.Dll = "AdaptPLC.dll";
                            lxdWriteAdapter.Parameter = "";
                            LXDDataLocation lxdDataLocation = lxdIpc.CreateChild<LXDDataLocation>();
                            lxdDataLocation.Area = mePar.DataLocationArea.ToString();
                            lxdDataLocation.BaseOffset = mePar.DataLocationOffset.ToString();
                            lxdDataLocation.VariableOffset = mePar.DataLocationVariableOffset.ToString();
                            LXDIpcAttributes lxdIpcAttributes = lxdIpc.CreateChild<LXDIpcAttributes>();
                            lxdIpcAttributes.ParameterOverwritten = "true";
                            // For mappable objects, write access marks the parameter as
                            // receive-mapped; read-only access marks it as transmit-mapped.
                            if(lxdObjectOrRecord.Attributes.PDOMapping)
                            {
                                if(lxdObjectOrRecord.Attributes.AccessWrite)
                                {
                                    lxdIpcAttributes.MappingRx = "true";
                                }
                                else if(lxdObjectOrRecord.Attributes.AccessRead)
                                {
                                    lxdIpcAttributes.MappingTx = "true";
                                }
                            }
                            if(mirrorOrExtendedParameters.HasOscilloscopeAccess(mePar.Index, mePar.SubIndex))
                            {
                                lxdIpcAttributes.OscilloscopeAccess = "true";
                            }

                            if (mePar.MirrorOrExtended == LanrovelParamTemplate.ParAttributes.ExtendedParameter)
                            {
                                if (lxdObjectOrRecord.ParameterType.IsLinearValue)
                                {
                                    if (mePar.LanrovelParamTemplate.MinValueInPragma || mePar.LanrovelParamTemplate.MaxValueInPragma)
                                    {
                                        LXDLimits lml = lxdObjectOrRecord.GetLimits();
                                        string loMin;
                                        string loMax;
                                        GetLimitAttributesValueForXml(mePar.LanrovelParamTemplate, ("" + mePar.LanrovelParamTemplate.Denorminator).Length - ("" + mePar.LanrovelParamTemplate.Numerator).Length, out loMin, out loMax, compilerVersionManager);

                                        if (mePar.LanrovelParamTemplate.MinValueInPragma)
                                        {
                                            lml.LowLimit = loMin;
                                        }
                                        if (mePar.LanrovelParamTemplate.MaxValueInPragma)
                                        {
                                            lml.HighLimit = loMax;
                                        }
                                    }
                                }
                                else if (lxdObjectOrRecord.ParameterType.IsAllowedValueList)
                                {
                                    if(mePar.LanrovelParamTemplate.SelectTextList.Count > 0)
                                    {
                                        ICollection<LXDSelectText> lxdSelectTextList = lxdObjectOrRecord.GetSelectList().SelectTexts;
                                        foreach (LanrovelParamTemplate.SelectListEntry selectTextListEntry in mePar.LanrovelParamTemplate.SelectTextList)
                                        {
                                            string strValue = "" + selectTextListEntry.Value;
                                            bool ex = false;
                                            foreach (LXDSelectText selectText in lxdSelectTextList)
                                            {
                                                // An extension value that already exists in the base
                                                // list is an error; the value is not added and the
                                                // run reports failure.
                                                if (selectText.Value == strValue)
                                                {
                                                    ex = true;
                                                    errorMessages.Add(string.Format(ResourceLxd.LxdErrorExtendParameterWithIdenticalSelectList, mePar.Index, mePar.SubIndex, mePar.LanrovelParamTemplate.VariableName, strValue));
                                                    returnValue = false;
                                                    break;
                                                }
                                            }
                                            if(!ex)
                                            {
                                                LXDSelectText newSelectText = lxdObjectOrRecord.GetSelectList().CreateChild<LXDSelectText>();
                                                newSelectText.Value = strValue;
                                                newSelectText.CDATA = selectTextListEntry.Text;
                                                // New entries use the record RID pattern
                                                // I{index}_S{sub}_V{value}, so the German text can
                                                // be keyed to the same RID.
                                                newSelectText.RID = string.Format("I{0:X4}_S{1}_V{2}", mePar.Index, mePar.LanrovelParamTemplate.Subindex, strValue);
                                                foreach (LanrovelParamTemplate.SelectListEntry selectTextListEntryDe in mePar.LanrovelParamTemplate.SelectTextList_DE)
                                                {
                                                    if (selectTextListEntryDe.Value == selectTextListEntry.Value)
                                                    {
                                                        // The German document is only marked changed when an
                                                        // entry was really added or altered.
                                                        if(!ReplaceOrAddRidInLxdDe(msDe, ref xrDe, ref lxdDe, newSelectText.RID, selectTextListEntryDe.Text))
                                                        {
                                                            break;
                                                        }
                                                        appplicationIdentiyChanged = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else if(lxdObjectOrRecord.ParameterType.IsBitField)
                                {
                                    if (mePar.LanrovelParamTemplate.BitCodedTextList.Length > 0)
                                    {
                                        ICollection<LXDBitText> lxdBitTextList = lxdObjectOrRecord.BitTextList.BitTexts;
                                        foreach (LanrovelParamTemplate.BitCodedListEntry bitCodedListEntry in mePar.LanrovelParamTemplate.BitCodedTextList)
                                        {
                                            if(bitCodedListEntry.DefinedInPragma)
                                            {
                                                bool found = false;
                                                string rid = null;
                                                foreach(LXDBitText bitText in lxdBitTextList)
                                                {
                                                    if(bitText.BitPos == bitCodedListEntry.Bit)
                                                    {
                                                        found = true;
                                                        bitText.CDATA = bitCodedListEntry.Text;
                                                        rid = bitText.RID;
                                                        break;
                                                    }
                                                }
                                                if(!found)
                                                {
                                                    // A new bit text is created under the bit text list.
                                                    LXDBitText newBitText = lxdObjectOrRecord.BitTextList.CreateChild<LXDBitText>();
                                                    newBitText.BitPos = Convert.ToByte(bitCodedListEntry.Bit);
                                                    newBitText.CDATA = bitCodedListEntry.Text;
                                                    newBitText.RID = string.Format("I{0:X4}_S{1}_B{2}", mePar.Index, mePar.LanrovelParamTemplate.Subindex, bitCodedListEntry.Bit);
                                                    rid = newBitText.RID;
                                                }

                                                foreach (LanrovelParamTemplate.BitCodedListEntry bitCodedListEntryDe in mePar.LanrovelParamTemplate.BitCodedTextList_DE)
                                                {
                                                    if (bitCodedListEntryDe.Bit == bitCodedListEntry.Bit)
                                                    {
                                                        if (!ReplaceOrAddRidInLxdDe(msDe, ref xrDe, ref lxdDe, rid, bitCodedListEntryDe.Text))
                                                        {
                                                            break;
                                                        }
                                                        appplicationIdentiyChanged = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            hasChanged = true;
                        }
                    }
                }

                // Copied templates add to both counts only for compiler versions passing the
                // check; attributes that are missing or not numeric stay untouched.
                if (compilerVersionManager.CompilerVersionGreaterEq(3, 5, 12, 67))
                {
                    if (templates.Count > 0)
                    {
                        if(lxd.Application.ObjectList.HasAttribute("Number"))
                        {
                            int i = 0;
                            if(int.TryParse(lxd.Application.ObjectList.GetAttributeValue("Number"), out i))
                            {
                                i += templates.Count;
                                lxd.Application.ObjectList.SetAttribute("Number", i.ToString());
                            }
                        }
                        if (lxd.Application.ObjectList.HasAttribute("TemplateNumber"))
                        {
                            int i = 0;
                            if (int.TryParse(lxd.Application.ObjectList.GetAttributeValue("TemplateNumber"), out i))
                            {
                                i += templates.Count;
                                lxd.Application.ObjectList.SetAttribute("TemplateNumber", i.ToString());
                            }
                        }
                    }
                }

                // last step: write LXD application
                if (hasChanged)
                {
                    // Only a changed document is written back, through the default writer settings
                    // of the description library; the writer is closed even when writing throws.
                    XmlWriterSettings settings = LXDWriter.GetDefaultXmlWriterSettings();
                    XmlWriter xmlWriter = null;
                    try
                    {
                        msNewLxdFile = new MemoryStream();
                        xmlWriter = XmlWriter.Create(msNewLxdFile, settings);
                        new LXDWriter().Write(lxd, xmlWriter);
                    }
                    finally
                    {
                        if (xmlWriter != null)
                        {
                            xmlWriter.Close();
                        }
                    }
                }
                // The German document is written only when it was parsed and at least one entry
                // changed.
                if(appplicationIdentiyChanged && lxdDe != null)
                {
                    XmlWriterSettings settings = LXDWriter.GetDefaultXmlWriterSettings();
                    XmlWriter xmlWriter = null;
                    try
                    {
                        msNewLxdFileDe = new MemoryStream();
                        xmlWriter = XmlWriter.Create(msNewLxdFileDe, settings);
                        new LXDWriter().Write(lxdDe, xmlWriter);
                    }
                    finally
                    {
                        if (xmlWriter != null)
                        {
                            xmlWriter.Close();
                        }
                    }
                }

            } finally
            {
                // The readers are closed whatever happens, including the lazily created German
                // reader.
                if (xr != null)
                {
                    xr.Close();
                }
                if(xrDe != null)
                {
                    xrDe.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Adds or updates one German string-table entry. The German document is parsed on first
        /// use and kept through the ref parameters for later calls. Returns true only when an entry
        /// was added or its text changed, and false for a null RID, a document that is not a string
        /// table, or identical text.
        /// </summary>
        private bool ReplaceOrAddRidInLxdDe(MemoryStream msDe, ref XmlReader xrDe, ref LXD lxdDe, string rid, string text)
        {
            if(rid == null)
            {
                return false;
            }

            if(lxdDe == null)
            {
                xrDe = XmlReader.Create(msDe);
                LXDReader lxdreader = new LXDReader();
                lxdDe = lxdreader.Read(xrDe);
            }

            if(!lxdDe.IsStringTable)
            {
                return false;
            }

            LXDLocalizedElement stringTableEntry = lxdDe.StringTable.GetEntry(rid);
            if(stringTableEntry == null)
            {
                lxdDe.StringTable.AddStringTableEntry(rid, text);
                return true;
            }

            if(stringTableEntry.CDATA != text)
            {
                stringTableEntry.CDATA = text;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first of MirrorParameter or ExtendedParameter in the template's attribute
        /// order, or None when neither is present.
        /// </summary>
        private LanrovelParamTemplate.ParAttributes GetMirrorOrExtendedParameterAttribute(LanrovelParamTemplate lanrovelParamTemplate)
        {
            foreach (LanrovelParamTemplate.ParAttributes templateAttribute in lanrovelParamTemplate.Attributes)
            {
                if(templateAttribute == LanrovelParamTemplate.ParAttributes.MirrorParameter || templateAttribute == LanrovelParamTemplate.ParAttributes.ExtendedParameter)
                {
                    return templateAttribute;
                }
            }
            return LanrovelParamTemplate.ParAttributes.None;
        }

        /// <summary>
        /// True when the template is mirrored, extended or overwritten; such parameters may reuse
        /// base-device indices.
        /// </summary>
        private bool IsOverwrittenOrMirrorOrExtendedParameter(LanrovelParamTemplate lanrovelParamTemplate)
        {
            foreach (LanrovelParamTemplate.ParAttributes templateAttribute in lanrovelParamTemplate.Attributes)
            {
                if (templateAttribute == LanrovelParamTemplate.ParAttributes.MirrorParameter || templateAttribute == LanrovelParamTemplate.ParAttributes.ExtendedParameter || templateAttribute == LanrovelParamTemplate.ParAttributes.ParameterOverwritten)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the base parameter archive of the PLC and loads the first preview whose encoded
        /// software type ends in "Neutral" (ordinal comparison), in English and German. Any
        /// exception yields null, and the archive is closed in every case.
        /// </summary>
        private LXDDevice LoadBaseDevice(Guid guidPlcDevice)
        {
            LDP ldpZipFile = new LDP();
            LXD lxdBase = null;
            try
            {
                FileInfo ldpBaseFileInfo = LxdGeneratorHelpFunctions.GetBaseLdpFile(guidPlcDevice);
                ldpZipFile.Open(ldpBaseFileInfo.FullName, FileAccess.Read);
                ICollection<LXD> tmp = ldpZipFile.GetPreviewList();
                foreach(LXD t in tmp)
                {
                    if(t.Device?.Identity?.LanrovelSoftwareIdentification != null && t.Device.Identity.LanrovelSoftwareIdentification.EncodedType.EndsWith("Neutral", StringComparison.Ordinal))
                    {
                        lxdBase = ldpZipFile.GetLXD(t.FileName, new List<CultureInfo>(new CultureInfo[] {CultureInfoEnUs, CultureInfoDe}));
                        break;
                    }
                }
            }
            catch
            {
                return null;
            } finally
            {
                ldpZipFile.Close();
            }

            if(lxdBase != null)
            {
                return lxdBase.Device;
            }
            return null;
        }

        /// <summary>
        /// Copies one parameter unchanged from the base device into the output: the record
        /// sub-object for subindex above 0, or the whole simple object for subindex 0. Returns
        /// false when the object is missing or has the wrong shape, which the caller reports as
        /// base parameter not found.
        /// </summary>
        private bool WriteOriginalLxdParameterInXmlFile(XmlWriter xmlWriter, LXDDevice lxdDevice, int index, int subIndex)
        {
            if(lxdDevice == null)
            {
                // With no base device there is nothing to copy, so the parameter counts as not
                // found.
                return false;
            }

            LXDObject lxdObject = lxdDevice.ObjectList.GetObject(index);
            if(lxdObject == null)
            {
                return false;
            }

            if(subIndex > 0)
            {
                if(!lxdObject.IsRecordObject)
                {
                    return false;
                }
                LXDSingleRecordSubObject recordSubObject = lxdObject.GetRecordSubObject(subIndex);
                if(recordSubObject == null)
                {
                    return false;
                }
                LXDServiceProvider.Write(xmlWriter, recordSubObject);
            }
            else
            {
                if(!lxdObject.IsSimpleObject)
                {
                    return false;
                }
                LXDServiceProvider.Write(xmlWriter, lxdObject);
            }
            return true;
        }

        /// <summary>
        /// True when the device description marks the fixed-point setting as overwritable or the
        /// device id is one of the ids listed in Is3200BasedDevice.
        /// </summary>
        private bool IsFix32Overwritable(IDeviceObject devPlc, IDevDescCustomItemsPlc devDescCustomItemsPlc)
        {
            if (devDescCustomItemsPlc.SoftPlcParaMgrFixPoint.IsOverwritable || Is3200BasedDevice(devPlc.DeviceIdentification))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the device id by exact string equality against a fixed set of ten ids; the
        /// spaces inside the ids must match exactly.
        /// </summary>
        internal static bool Is3200BasedDevice(IDeviceIdentification deviceIdentification)
        {
            if (deviceIdentification.Id == "1028 0180" || deviceIdentification.Id == "1028 0110" || deviceIdentification.Id == "1028 0100" || deviceIdentification.Id == "1028 0200" || deviceIdentification.Id == "1028 0280"
                || deviceIdentification.Id == "1028 0181" || deviceIdentification.Id == "1028 0111" || deviceIdentification.Id == "1028 0101" || deviceIdentification.Id == "1028 0201" || deviceIdentification.Id == "1028 0281")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists every collected oscilloscope pair with hex index and decimal subindex in the order
        /// the objects were written; pairs are not deduplicated here.
        /// </summary>
        private void WriteOscilloscopeParameterGroup(XmlWriter xmlWriter, List<SoftPlcParameterIndex> oscilloscopeIndexList)
        {
            xmlWriter.WriteStartElement("ParameterGroup");
            xmlWriter.WriteAttributeString("Name", "Oscilloscope.RecordableObjects");
            foreach(SoftPlcParameterIndex parameterIndex in oscilloscopeIndexList)
            {
                xmlWriter.WriteStartElement("Object");
                xmlWriter.WriteAttributeString("Index", string.Format("{0:X4}", parameterIndex.Index));
                xmlWriter.WriteAttributeString("SubIndex", parameterIndex.SubIndex.ToString());
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }
        
        /// <summary>
        /// Writes the Has_TA_Default group. Number is the full TA default count, written before the
        /// entries. A default whose parameter is in this file gets only index and subindex. One
        /// known only to the parameter manager also carries its value, device value and device data
        /// type. Any other default is reported and makes the result false.
        /// </summary>
        private bool WriteTaDefaultParameterGroup(XmlWriter xmlWriter, IDeviceObject devPlc, Dictionary<uint, LanrovelParamTemplate> allSoftPlcParameterInLxdFile, List<string> errorMessages)
        {
            bool returnValue = true;

            xmlWriter.WriteStartElement("ParameterGroup");
            xmlWriter.WriteAttributeString("Name", "Has_TA_Default");
            xmlWriter.WriteAttributeString("Number", "" + taDefaults.Count);

            foreach(TaDefaultValue taDefaultValue in taDefaults.Values)
            {
                LanrovelParamTemplate paramTemplate = null;
                bool tmp = allSoftPlcParameterInLxdFile.TryGetValue(LxdGeneratorHelpFunctions.GetIndexSubIndexKey(taDefaultValue.Index, taDefaultValue.SubIndex), out paramTemplate);
                if (tmp || taDefaultValue.FoundInParameterManager)
                {
                    xmlWriter.WriteStartElement("Object");
                    xmlWriter.WriteAttributeString("Index", string.Format("{0:X4}", taDefaultValue.Index));
                    xmlWriter.WriteAttributeString("SubIndex", taDefaultValue.SubIndex.ToString());
                    if (!tmp)
                    {
                        xmlWriter.WriteAttributeString("Value", taDefaultValue.StrValue);
                        xmlWriter.WriteAttributeString("DeviceValue", taDefaultValue.BaseFirmwareParameterDeviceValue);
                        xmlWriter.WriteAttributeString("DeviceDataType", taDefaultValue.BaseFirmwareParameterDeviceDataType);
                    }
                    xmlWriter.WriteEndElement();
                }
                else
                {
                    returnValue = false;
                    errorMessages.Add(string.Format(ResourceLxd.LxdErrorStart2, taDefaultValue.NamePragmaAttribute, taDefaultValue.NameOfPou, string.Format(ResourceLxd.LxdErrorTaDefaultParameterNotExist, taDefaultValue.Index, taDefaultValue.SubIndex)));
                }
            }

            xmlWriter.WriteEndElement();

            return returnValue;
        }

        /// <summary>
        /// Holds the mirror or extended parameters queued for post-processing, plus a key set of
        /// oscilloscope-readable index/subindex pairs merged from the base device and the generated
        /// application.
        /// </summary>
        private class MirrorOrExtendedParameterList
        {
            private readonly List<MirrorOrExtendedParameterListElement> mirrorOrExtendedParameters = new List<MirrorOrExtendedParameterListElement>();
            /// <summary>
            /// Only the keys matter; the first reference per key is kept and later duplicates are
            /// ignored.
            /// </summary>
            private readonly Dictionary<uint, object> oszParamList = new Dictionary<uint, object>();

            /// <summary>
            /// Set after the base-device list is built, so CreateLxdObjectList builds it only once
            /// per run.
            /// </summary>
            public bool IsOszillocopParListFromLxdBaseDeviceGenerated { get; private set; } = false;

            public MirrorOrExtendedParameterList()
            {
            }

            public List<MirrorOrExtendedParameterListElement> ParamList { get { return mirrorOrExtendedParameters; } }

            /// <summary>
            /// Starts the key set over with the base device's Oscilloscope.RecordableObjects group;
            /// a device without that group leaves the set empty.
            /// </summary>
            public void GenerateNewOszillocopParListFromLxdBaseDevice(LXDDevice lxdBaseDevice)
            {
                oszParamList.Clear();
                AddOszillocopParList(lxdBaseDevice.ParameterGroupList.GetParameterGroup("Oscilloscope.RecordableObjects"));
                IsOszillocopParListFromLxdBaseDeviceGenerated = true;
            }

            public void AddOszillocopParListFromLxdApplication(LXDApplication lxdApplication)
            {
                AddOszillocopParList(lxdApplication.ParameterGroupList.GetParameterGroup("Oscilloscope.RecordableObjects"));
            }

            private void AddOszillocopParList(LXDParameterGroup osziParGroup)
            {
                if(osziParGroup != null)
                {
                    foreach(LXDObjectRef objectRef in osziParGroup.Objects)
                    {
                        uint key = LxdGeneratorHelpFunctions.GetIndexSubIndexKey(objectRef.Index, objectRef.SubIndex);
                        if(!oszParamList.ContainsKey(key))
                        {
                            oszParamList.Add(key, objectRef);
                        }
                    }
                }
            }

            /// <summary>
            /// True when the pair was listed by the base device or by the generated application.
            /// </summary>
            public bool HasOscilloscopeAccess(int index, int subIndex)
            {
                return oszParamList.ContainsKey(LxdGeneratorHelpFunctions.GetIndexSubIndexKey(index, subIndex));
            }
        }

        /// <summary>
        /// One queued mirror or extended parameter; the data location fields stay zero when its
        /// variable had no location.
        /// </summary>
        private class MirrorOrExtendedParameterListElement
        {
            public int Index { get; private set; }
            public int SubIndex { get; private set; }
            public LanrovelParamTemplate LanrovelParamTemplate { get; private set; }
            public LanrovelParamTemplate.ParAttributes MirrorOrExtended { get; private set; }
            public ushort DataLocationArea { get; set; }
            public int DataLocationOffset { get; set; }
            public int DataLocationVariableOffset { get; set; }

            public MirrorOrExtendedParameterListElement(int index, int subIndex, LanrovelParamTemplate lanrovelParamTemplate, LanrovelParamTemplate.ParAttributes mirrorOrExtended)
            {
                Index = index;
                SubIndex = subIndex;
                LanrovelParamTemplate = lanrovelParamTemplate;
                MirrorOrExtended = mirrorOrExtended;
            }
        }

        /// <summary>
        /// Title pair and source item for one top-level menu group; a null MenuItem means the group
        /// is not written.
        /// </summary>
        private struct BaseMenu
        {
            public string En;
            public string De;
            public MenuItem MenuItem;
        }

        /// <summary>
        /// Tells the shared content and IPC writers where the output goes, which decides what is
        /// written and what is left out.
        /// </summary>
        private enum WriteTemplateAction
        {
            /// <summary>
            /// Complete content inside an Object, including read and write adapters.
            /// </summary>
            WriteAllInIndex,
            /// <summary>
            /// Content inside an ObjectTemplate: nothing index-specific such as data location,
            /// events or oscilloscope entries.
            /// </summary>
            WriteInTemplate,
            /// <summary>
            /// An Object that references a template: only per-index IPC data, no fixed-point marker
            /// or IpcAttributes.
            /// </summary>
            WriteInIndexWithTemplate
        }

        /// <summary>
        /// Node of the project tree used for the navigation configuration file; a node carries a
        /// parameter device only when the controller reports one for its object.
        /// </summary>
        private class SoftPlcParamTreeNodeForEasyStarterConfigFile
        {
            private readonly List<SoftPlcParamTreeNodeForEasyStarterConfigFile> nodes = new List<SoftPlcParamTreeNodeForEasyStarterConfigFile>();

            public SoftPlcParamTreeNodeForEasyStarterConfigFile(IMetaObjectStub metaObjectStub, SoftPlcParameterDevice softPlcParameterDevice)
            {
                MetaObjectStub = metaObjectStub;
                SoftPlcParameterDevice = softPlcParameterDevice;
            }

            public IMetaObjectStub MetaObjectStub { get; set; }

            public SoftPlcParameterDevice SoftPlcParameterDevice { get; set; }

            public List<SoftPlcParamTreeNodeForEasyStarterConfigFile> Nodes { get { return nodes; } }

            public void AddNode(SoftPlcParamTreeNodeForEasyStarterConfigFile node)
            {
                nodes.Add(node);
            }
        }

        /// <summary>
        /// Writes a navigation configuration document in English plus a German string table. It
        /// mirrors the PLC's project subtree, pruned to branches that lead to parameter devices, as
        /// nested SubMenus under one overview node. It always returns true; the error list is
        /// filled but not reported.
        /// </summary>
        public bool CreateEasyStarterConfigurationFile(
            Stream stream,
            Stream streamDe,
            string projectName,
            IDeviceObject devicePlc,
            DateTime dateTime,
            List<IndexParameter> indexParameters)
        {
            ILesControllerDevice lesPlcDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(devicePlc.MetaObject.ObjectGuid) as ILesControllerDevice;
            SoftPlcParamTreeNodeForEasyStarterConfigFile rootNode = new SoftPlcParamTreeNodeForEasyStarterConfigFile(null, null);

            if(lesPlcDevice != null)
            {
                // The tree is built and pruned only for controller devices; otherwise only the
                // overview node is written.
                CreateProjectTreeForEasyStarterConfigFile(rootNode, lesPlcDevice, devicePlc.MetaObject.SubObjectGuids);
                RemoveFirstLayerNodesWithoutSoftplcParameter(rootNode);
            }


            XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, new UTF8Encoding());
            XmlTextWriter xmlTextWriterDe = new XmlTextWriter(streamDe, new UTF8Encoding());
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.Indentation = 4;
            xmlTextWriterDe.Formatting = Formatting.Indented;
            xmlTextWriterDe.Indentation = 4;

            xmlTextWriter.WriteStartDocument();
            xmlTextWriterDe.WriteStartDocument();
            xmlTextWriter.WriteStartElement("DorsaVo");
            xmlTextWriter.WriteAttributeString("SchemaVersion", SCHEMA_VERSION);
            xmlTextWriter.WriteAttributeString("Lang", CultureInfoEnUs.Name);
            xmlTextWriterDe.WriteStartElement("DorsaVo");
            xmlTextWriterDe.WriteAttributeString("SchemaVersion", SCHEMA_VERSION);
            xmlTextWriterDe.WriteAttributeString("Lang", CultureInfoDe.Name);

            // The string table stays open so the overview title's German entry can be written into
            // it.
            xmlTextWriterDe.WriteStartElement("StringTable");

            List<string> errorMessages = new List<string>();
            CreateLxdEasyStarterConfigData(xmlTextWriter, xmlTextWriterDe, rootNode, indexParameters, errorMessages);

            xmlTextWriterDe.WriteEndElement(); //StringTable

            xmlTextWriter.WriteEndElement();  // esim-file
            xmlTextWriterDe.WriteEndElement();  // esim-file
            xmlTextWriter.Close();
            xmlTextWriterDe.Close();

            return true;
        }

        /// <summary>
        /// Writes one Menu with a single overview SubMenu whose NodeType is Navigation.Overview and
        /// whose children are the pruned tree nodes; menu RIDs start again at M_H_1.
        /// </summary>
        private bool CreateLxdEasyStarterConfigData(XmlWriter xmlWriter, XmlWriter xmlWriterDe, SoftPlcParamTreeNodeForEasyStarterConfigFile rootNode, List<IndexParameter> indexParameters, List<string> errorMessages)
        {
            xmlWriter.WriteStartElement("Menu");
            int ridMenu = 1;

            xmlWriter.WriteStartElement("SubMenu");
            // The English and German titles come from the same resource key looked up in the two
            // cultures, stored under one RID.
            string strRidOverview = WriteMenuName(xmlWriter, ref ridMenu, ResourceLxd.ResourceManager.GetString("LxdEasyStarterConfigFileOverviewTitle", CultureInfoEnUs));
            WriteRidEntryLanguageFile(xmlWriterDe, strRidOverview, ResourceLxd.ResourceManager.GetString("LxdEasyStarterConfigFileOverviewTitle", CultureInfoDe));
            xmlWriter.WriteStartElement("NodeType");
            xmlWriter.WriteCData("Navigation.Overview");
            xmlWriter.WriteEndElement(); // NodeType

            foreach(SoftPlcParamTreeNodeForEasyStarterConfigFile childNode in rootNode.Nodes)
            {
                WriteEasyStarterConfigDataSubMenu(xmlWriter, xmlWriterDe, childNode, indexParameters, ref ridMenu);
            }
            xmlWriter.WriteEndElement(); //first SubMenu
            xmlWriter.WriteEndElement(); //Menu

            return true;
        }

        /// <summary>
        /// Writes one tree node as a SubMenu and recurses into its children. A node without a
        /// parameter device is marked Navigation.Layer1.Axis. A node with one gets the function
        /// block type name as NodeType and an Index element per template, with a help offset when
        /// the device gives one.
        /// </summary>
        private void WriteEasyStarterConfigDataSubMenu(XmlWriter xmlWriter, XmlWriter xmlWriterDe, SoftPlcParamTreeNodeForEasyStarterConfigFile node, List<IndexParameter> indexParameters, ref int ridSubMenu)
        {
            xmlWriter.WriteStartElement("SubMenu");

            WriteMenuName(xmlWriter, ref ridSubMenu, node.MetaObjectStub.Name);

            if(node.SoftPlcParameterDevice == null)
            {
                xmlWriter.WriteStartElement("NodeType");
                xmlWriter.WriteCData("Navigation.Layer1.Axis");
                xmlWriter.WriteEndElement(); // NodeType
            }
            else
            {
                IndexParameter foundIndexParameter = null;
                // The search takes the first motion-node instance bound to this node's device and
                // stops at the first instance parameter that is not a motion node.
                foreach (IndexParameter itemLanrovelParamExist in indexParameters)
                {
                    IndexParameterInst ipInst = itemLanrovelParamExist as IndexParameterInst;
                    if(ipInst != null)
                    {
                        if(ipInst.ParameterSource != IndexParameterInst.DefType.MotionNode)
                        {
                            break;
                        }
                        LanrovelParamInstMotionNode ptId = ipInst.OrgLanrovelParamInst as LanrovelParamInstMotionNode;
                        if(ptId != null && ptId.SoftPlcParameterDevice == node.SoftPlcParameterDevice)
                        {
                            foundIndexParameter = itemLanrovelParamExist;
                            break;
                        }
                    }
                }
                if(foundIndexParameter != null)
                {
                    IndexParameterInst ipInst = foundIndexParameter as IndexParameterInst;
                    if (ipInst != null)
                    {
                        // The NodeType names the nearest type in the base chain that declares
                        // parameters, so a derived block without its own parameters shows its base
                        // type.
                        LanrovelParamExist fbWithParameters = GetFirstFbTypeWithParameters(ipInst.LanrovelParamExist);
                        if(fbWithParameters != null)
                        {
                            xmlWriter.WriteStartElement("NodeType");
                            xmlWriter.WriteCData(fbWithParameters.Signature.Name);
                            xmlWriter.WriteEndElement(); // NodeType
                        }
                        foreach(LanrovelParamTemplate lanrovelParamTemplate in foundIndexParameter.SortedParameterTemplateList)
                        {
                            // Index values are written as decimal numbers: parameter index plus
                            // template offset, e.g. 8192 plus 1 gives "8193".
                            int indexValue = foundIndexParameter.Index;
                            indexValue += lanrovelParamTemplate.IndexOffset;
                            xmlWriter.WriteStartElement("Index");
                            xmlWriter.WriteAttributeString("Value", indexValue.ToString());
                            IndexParameterInst aconIp = foundIndexParameter as IndexParameterInst;
                            if(aconIp != null)
                            {
                                LanrovelParamInstMotionNode aconptId = aconIp.OrgLanrovelParamInst as LanrovelParamInstMotionNode;
                                if(aconptId != null && aconptId.SoftPlcParameterDevice == node.SoftPlcParameterDevice)
                                {
                                    // A help offset of -1 means none, and the attribute is left
                                    // out.
                                    int realHelpOffset = aconptId.SoftPlcParameterDevice.GetRealHelpOffset(indexValue);
                                    if(realHelpOffset != -1)
                                    {
                                        xmlWriter.WriteAttributeString("HelpOffset", realHelpOffset.ToString());
                                    }
                                    xmlWriter.WriteEndElement(); // Index
                                }
                            }
                        }
                    }
                }
            }

            foreach(SoftPlcParamTreeNodeForEasyStarterConfigFile childNode in node.Nodes)
            {
                WriteEasyStarterConfigDataSubMenu(xmlWriter, xmlWriterDe, childNode, indexParameters, ref ridSubMenu);
            }

            xmlWriter.WriteEndElement(); //subMenu
        }

        /// <summary>
        /// Walks the base-type chain and returns the first type with at least one parameter
        /// template, e.g. a derived block with none and a base with two yields the base; null when
        /// the chain ends without any.
        /// </summary>
        private LanrovelParamExist GetFirstFbTypeWithParameters(LanrovelParamExist lanrovelParamExist)
        {
            if(lanrovelParamExist.LanrovelParamTemplates.Length > 0)
            {
                return lanrovelParamExist;
            }
            if (lanrovelParamExist.BaseFb != null)
            {
                return GetFirstFbTypeWithParameters(lanrovelParamExist.BaseFb);
            }
            return null;
        }

        /// <summary>
        /// Mirrors the project object tree below the given guids depth-first, attaching to each
        /// node the parameter device the controller reports for that object; guids without a stub
        /// are skipped.
        /// </summary>
        private void CreateProjectTreeForEasyStarterConfigFile(SoftPlcParamTreeNodeForEasyStarterConfigFile parentNode, ILesControllerDevice lesControllerDevice, Guid[] subObjectGuids)
        {
            // Stubs are looked up in the primary project.
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            foreach (Guid subObjectGuid in subObjectGuids)
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subObjectGuid);
                if(metaObjectStub != null)
                {
                    SoftPlcParamTreeNodeForEasyStarterConfigFile node = new SoftPlcParamTreeNodeForEasyStarterConfigFile(metaObjectStub, lesControllerDevice.GetSoftPlcParameterDevice(subObjectGuid) as SoftPlcParameterDevice);
                    parentNode.AddNode(node);
                    CreateProjectTreeForEasyStarterConfigFile(node, lesControllerDevice, metaObjectStub.SubObjectGuids);
                }
            }

        }

        /// <summary>
        /// Prunes the tree in three steps: under each top-level node, drop children whose whole
        /// subtree has no parameter device; then drop top-level nodes left without children.
        /// Finally collect all leaves without a device in one scan and remove them in a separate
        /// walk.
        /// </summary>
        private void RemoveFirstLayerNodesWithoutSoftplcParameter(SoftPlcParamTreeNodeForEasyStarterConfigFile rootNode)
        {
            List<SoftPlcParamTreeNodeForEasyStarterConfigFile> nodesToRemove = new List<SoftPlcParamTreeNodeForEasyStarterConfigFile>();

            // Removal is deferred to a separate list because a List cannot be changed while it is
            // being enumerated.
            foreach(SoftPlcParamTreeNodeForEasyStarterConfigFile rootChild in rootNode.Nodes)
            {
                nodesToRemove.Clear();
                foreach (SoftPlcParamTreeNodeForEasyStarterConfigFile layer1Child in rootChild.Nodes)
                {
                    bool softPlcParamInNode = false;
                    FindSoftPlcParamNodeInTreeRecursiv(layer1Child, ref softPlcParamInNode);
                    if(!softPlcParamInNode)
                    {
                        nodesToRemove.Add(layer1Child);
                    }
                }
                foreach(SoftPlcParamTreeNodeForEasyStarterConfigFile node in nodesToRemove)
                {
                    rootChild.Nodes.Remove(node);
                }
            }

            nodesToRemove.Clear();
            foreach(SoftPlcParamTreeNodeForEasyStarterConfigFile rootChild in rootNode.Nodes)
            {
                if(rootChild.Nodes.Count == 0)
                {
                    nodesToRemove.Add(rootChild);
                }
            }

            foreach(SoftPlcParamTreeNodeForEasyStarterConfigFile node in nodesToRemove)
            {
                rootNode.Nodes.Remove(node);
            }

            nodesToRemove.Clear();
            FindWrongChildNodesRecursive(rootNode, nodesToRemove);
            RemoveWrongChildNodesRecursive(rootNode, nodesToRemove);
        }

        /// <summary>
        /// Depth-first search that sets the flag as soon as any node in the subtree has a parameter
        /// device and stops further searching once it is set.
        /// </summary>
        private void FindSoftPlcParamNodeInTreeRecursiv(SoftPlcParamTreeNodeForEasyStarterConfigFile node, ref bool softPlcParamInNode)
        {
            if (node.SoftPlcParameterDevice != null)
            {
                softPlcParamInNode = true;
                return;
            }

            foreach(SoftPlcParamTreeNodeForEasyStarterConfigFile child in node.Nodes)
            {
                FindSoftPlcParamNodeInTreeRecursiv(child, ref softPlcParamInNode);
                if(softPlcParamInNode)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Collects every node that is a leaf without a parameter device at the time of the scan,
        /// at any depth; removing these can turn parents into leaves that this scan has already
        /// passed.
        /// </summary>
        private void FindWrongChildNodesRecursive(SoftPlcParamTreeNodeForEasyStarterConfigFile rootNode, List<SoftPlcParamTreeNodeForEasyStarterConfigFile> nodesToRemove)
        {
            foreach(SoftPlcParamTreeNodeForEasyStarterConfigFile child in rootNode.Nodes)
            {
                if(child.Nodes.Count == 0 && child.SoftPlcParameterDevice == null)
                {
                    nodesToRemove.Add(child);
                }
                FindWrongChildNodesRecursive(child, nodesToRemove);
            }
        }

        private void RemoveWrongChildNodesRecursive(SoftPlcParamTreeNodeForEasyStarterConfigFile parentNode, List<SoftPlcParamTreeNodeForEasyStarterConfigFile> nodesToRemove)
        {
            // Iterates over a copy so children can be removed from the live list during the loop;
            // removed nodes are not descended into.
            foreach(SoftPlcParamTreeNodeForEasyStarterConfigFile child in parentNode.Nodes.ToList())
            {
                if(nodesToRemove.Contains(child))
                {
                    parentNode.Nodes.Remove(child);
                }
                else
                {
                    RemoveWrongChildNodesRecursive(child, nodesToRemove);
                }
            }
        }

        /// <summary>
        /// Writes a ParameterValues document with Par elements for the writable templates of each
        /// index parameter. An explicit default becomes a Value attribute (doubles with four
        /// decimals); otherwise a literal initial value is written as element text or CDATA.
        /// Parameters without a template list are skipped, and the method always returns true.
        /// </summary>
        public bool CreateParameterValueTableFromInitialValues(
            Stream stream,
            List<IndexParameter> indexParameters)
        {
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, new UTF8Encoding());
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.Indentation = 4;
            xmlTextWriter.WriteStartDocument();
            xmlTextWriter.WriteStartElement("DorsaVo");
            xmlTextWriter.WriteAttributeString("SchemaVersion", SCHEMA_VERSION);
            xmlTextWriter.WriteAttributeString("Lang", CultureInfoEnUs.Name);
            xmlTextWriter.WriteStartElement("ParameterValues");

            foreach (IndexParameter indexParameter in indexParameters)
            {
                if (indexParameter.SortedParameterTemplateList == null)
                {
                    continue;
                }

                foreach (LanrovelParamTemplate lanrovelParamTemplate in indexParameter.SortedParameterTemplateList)
                {
                    int indexValue = indexParameter.Index;
                    indexValue += lanrovelParamTemplate.IndexOffset;
                    string indexStr = string.Format("{0:X4}", indexValue);

                    foreach (LanrovelParamTemplate lanrovelParamTemplate2 in indexParameter.SortedParameterTemplateList)
                    {
                        if (lanrovelParamTemplate2.Access == LanrovelParamTemplate.ParAccess.ro)
                        {
                            continue;
                        }

                        xmlTextWriter.WriteStartElement("Par");
                        xmlTextWriter.WriteAttributeString("I", indexStr);
                        xmlTextWriter.WriteAttributeString("S", "" + lanrovelParamTemplate2.Subindex);
                        if (lanrovelParamTemplate2.DefaultValue != null)
                        {
                            if (lanrovelParamTemplate2.DefaultValue is double)
                            {
                                xmlTextWriter.WriteAttributeString("Value", string.Format(CultureInfoEnUs, "{0:F4}", lanrovelParamTemplate2.DefaultValue));
                            }
                            else
                            {
                                xmlTextWriter.WriteAttributeString("Value", "" + lanrovelParamTemplate2.DefaultValue);
                            }
                        }
                        else if (lanrovelParamTemplate2.Variable.Initial != null && lanrovelParamTemplate2.Variable.Initial.IsLiteral)
                        {
                            // Initial literals are written by their original type: integers and
                            // other types as the long value, reals with four decimals in en-US
                            // format, strings as CDATA.
                            ILiteralExpression2 literalExpression = lanrovelParamTemplate2.Variable.Initial as ILiteralExpression2;
                            if (literalExpression != null)
                            {
                                switch (literalExpression.OriginalType)
                                {
                                    case TypeClass.TC_ANYINT:
                                        xmlTextWriter.WriteString(literalExpression.LongValue.ToString());
                                        break;
                                    case TypeClass.TC_ANYREAL:
                                        xmlTextWriter.WriteString("" + string.Format(CultureInfoEnUs, "{0:F4}", literalExpression.RealValue));
                                        break;
                                    case TypeClass.TC_STRING:
                                        xmlTextWriter.WriteCData(literalExpression.StringValue);
                                        break;
                                    default:
                                        xmlTextWriter.WriteString(literalExpression.LongValue.ToString());
                                        break;
                                }
                            }
                        }
                        xmlTextWriter.WriteEndElement();
                    }
                }
            }

            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.Close();

            return true;
        }

        /// <summary>
        /// Writes the archive property file with fixed version, content type and author texts.
        /// Created and Modified share one time stamp, and the method always returns true.
        /// </summary>
        public bool CreatePropertyFileForLdpFile(Stream stream, string projectName, IDeviceInfo deviceInfo, IDeviceIdentification devIdentification, DateTime dateTime)
        {
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, new UTF8Encoding());
            xmlTextWriter.Formatting = Formatting.Indented;
            xmlTextWriter.Indentation = 4;
            xmlTextWriter.WriteStartDocument();

            xmlTextWriter.WriteStartElement("ArchiveProperties");
            xmlTextWriter.WriteAttributeString("SchemaVersion", SCHEMA_VERSION);
            // The archive version attribute reuses the schema version constant.
            xmlTextWriter.WriteAttributeString("LdpVersion", SCHEMA_VERSION);
            xmlTextWriter.WriteStartElement("Version");
            xmlTextWriter.WriteString("0.0.0.1");
            xmlTextWriter.WriteEndElement(); // Version

            xmlTextWriter.WriteStartElement("ContentType");
            xmlTextWriter.WriteString("LDP/Device");
            xmlTextWriter.WriteEndElement(); // ContentType

            // Time format is zero-padded day/month/four-digit year followed by hour:minute:second,
            // the order differing from the ISO-like stamp used in the description header.
            string strTime = string.Format("{0:D2}/{1:D2}/{2:D4} {3:D2}:{4:D2}:{5:D2}", dateTime.Day, dateTime.Month, dateTime.Year, dateTime.Hour, dateTime.Minute, dateTime.Second);
            xmlTextWriter.WriteStartElement("Created");
            xmlTextWriter.WriteString(strTime);
            xmlTextWriter.WriteEndElement(); // Created

            xmlTextWriter.WriteStartElement("CreatedBy");
            xmlTextWriter.WriteString("PLC Designer (Lanrovel)");
            xmlTextWriter.WriteEndElement(); // CreatedBy

            xmlTextWriter.WriteStartElement("Modified");
            xmlTextWriter.WriteString(strTime);
            xmlTextWriter.WriteEndElement(); // Modified

            xmlTextWriter.WriteStartElement("ModifiedBy");
            xmlTextWriter.WriteString("PLC Designer (Lanrovel)");
            xmlTextWriter.WriteEndElement(); // ModifiedBy

            xmlTextWriter.WriteEndElement(); // ArchiveProperties
            xmlTextWriter.Close();

            return true;
        }
    }
}
