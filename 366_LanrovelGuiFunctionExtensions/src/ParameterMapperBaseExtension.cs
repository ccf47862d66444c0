/*
 * Builds an XML file that maps each device screen type to the parameters its controls show.
 * CreateDeviceParameterMapping takes the screen types from the derived class's GetDeviceTypes and
 * creates one instance of each, in parallel. It reads their fields by reflection to collect
 * parameter id strings, going down into nested UserControl fields, and derived classes can add ids
 * through GetSpecialParametersFromDeviceSpecific. Each id is then resolved through
 * IParameterManager into index, subindex and display details, and CreateXML writes the result to
 * the path built by GetDestinationFolder. A thread-static set stops endless recursion when control
 * types contain each other.
 */
using System;
using System.Text;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Lanrovel.Gui.FunctionExtensions
{
    public abstract class ParameterMapperBaseExtension :  IParameterMapperExtension
    {
        /// <summary>
        /// Taken from SystemManager in the constructor; the mapping code reports every exception it
        /// catches here and carries on instead of rethrowing.
        /// </summary>
        protected readonly ITracing tracing;

        // Control types currently being searched on this thread; each screen type is handled on
        // a single thread.
        [ThreadStatic]
        private static HashSet<Type> controlTypesInProgress;

        public object Context
        {
            get;
            set;
        }

        protected ParameterMapperBaseExtension()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Returns false if there is no parameter manager, or if anything outside the per-type and
        /// per-id handlers throws; otherwise it returns the CreateXML result. Types and ids that
        /// fail on their own are traced and skipped, so true can still mean a partial mapping.
        /// </summary>
        public bool CreateDeviceParameterMapping(IDevice device)
        {
            try
            {
                IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
                if (parameterManager == null)
                {
                    return false;
                }

                List<Type> itemTypes = GetDeviceTypes(device);
                Collection<ParamControl> itemsInformation = new Collection<ParamControl>();
                // A concurrent dictionary is needed because the ForAll body runs on several
                // threads at once; it is keyed by the type's full name.
                var deviceParameterIds = new ConcurrentDictionary<string, List<string>>();

                // Each screen type is created and scanned on a worker thread, and an exception in
                // one type is traced without stopping the others.
                itemTypes.AsParallel().ForAll(deviceType =>
                {
                    try
                    {
                        // GetConstructor(Type.EmptyTypes) finds only public parameterless
                        // constructors, so types without one are skipped silently.
                        if (deviceType.GetConstructor(Type.EmptyTypes) != null)
                        {
                            object userControl = Activator.CreateInstance(deviceType);
                            var parameterIds = ExtractParameterIdsFromObject(userControl, itemTypes);
                            if (parameterIds.Count > 0)
                            {
                                // Screens that yield no ids never enter the dictionary and so
                                // never reach the XML. If two types share a full name, only the
                                // first one added is kept.
                                deviceParameterIds.TryAdd(deviceType.FullName, parameterIds);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        tracing.Exception(ex);
                    }
                });

                // Dictionary enumeration order is not defined, so the order of Control elements
                // can differ between runs.
                foreach (var kvp in deviceParameterIds)
                {   
                    var parameterList = new Collection<ParameterDetails>();
                    var paramControl = new ParamControl
                    {
                        ParameterList = parameterList,
                        ControlName = kvp.Key
                    };

                    foreach (string id in kvp.Value)
                    {
                        // Ids have the form index[:subindex], with an optional leading i or i0x on
                        // the index. Example: "i0x1A2:3" gives Index "1A2", parsed as hex to 418,
                        // and subindex 3; "I100" gives Index "100", hex 256, and subindex "0". An
                        // id with more than one colon also gets subindex "0".
                        var idPair = id.Split(':');
                        StringBuilder sb = new StringBuilder();
                        StringBuilder sb2 = new StringBuilder();

                        // An index part that is empty or made only of 'i' characters is skipped.
                        if (idPair[0].ToLower(CultureInfo.InvariantCulture).TrimStart('i').Length > 0)
                        {
                            try
                            {
                                sb.Append((idPair[0].ToLower(CultureInfo.InvariantCulture).Contains("i0x")) ? idPair[0].Substring(3) : idPair[0].Trim().ToLower(CultureInfo.InvariantCulture).TrimStart('i'));
                                sb2.Append(idPair.Length == 2 ? idPair[1] : "0");
                                
                                // A subindex that is not a decimal integer drops the id without
                                // any trace. An index that is not valid hex makes int.Parse throw,
                                // and the catch below traces it.
                                if (int.TryParse(sb2.ToString(), out int subindex))
                                {
                                    IParameter param = parameterManager.GetParameter(device, new IndexId(int.Parse(sb.ToString(), NumberStyles.HexNumber, CultureInfo.CurrentUICulture), subindex));
                                    IIndexParameter ixp = param as IIndexParameter;
                                    // Ids the parameter manager cannot resolve are dropped.
                                    // Parameters that are not IIndexParameter get an empty
                                    // DisplayCode.
                                    if (param != null)
                                    {
                                        parameterList.Add(new ParameterDetails
                                        {
                                            Index = sb.ToString(),
                                            SubIndex = sb2.ToString(),
                                            DisplayName = param.DisplayName,
                                            ParameterId = id,
                                            DisplayCode = ixp?.DisplayCode ?? "",
                                            FullName = param.FullName,
                                        });
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                tracing.Exception(ex);
                            }
                            sb.Clear();
                            sb2.Clear();
                        }
                    }
                    // The control is added even when none of its ids resolved; CreateXML leaves
                    // such controls out.
                    itemsInformation.Add(paramControl);
                }
                
                // Despite its name, this returns the full path of the XML file.
                string destinationFolder = GetDestinationFolder(device);
                return CreateXML(itemsInformation, destinationFolder);
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);                
                return false;
            }
        }

        /// <summary>
        /// Scans every field of obj, including static and non-public ones. Reflection does not
        /// return private fields that are declared in base classes. Ids come in field order from
        /// three sources: standard parameter controls, device-specific extraction and nested
        /// UserControls. An id is kept only the first time it appears, and a field that throws is
        /// traced while the scan moves on to the next field.
        /// </summary>
        private List<string> ExtractParameterIdsFromObject(object obj, List<Type> typeList)
        {
            List<string> parameterIds = new List<string>();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

            var fields = obj.GetType().GetFields(flags);

            foreach (var field in fields)
            {
                try
                {
                    var typeName = field.FieldType.FullName;
                    
                    // Check for standard parameter control types
                    if (IsParameterControlType(typeName))
                    {
                        var param = field.FieldType.GetProperty("ParameterId");
                        if (param != null)
                        {
                            // If the field holds null, reading the instance property ParameterId
                            // throws and the field is skipped through the catch. A null
                            // ParameterId value converts to an empty string and is ignored.
                            string paramId = Convert.ToString(param.GetValue(field.GetValue(obj), null), CultureInfo.InvariantCulture);
                            if (!string.IsNullOrEmpty(paramId) && !parameterIds.Contains(paramId))
                            {
                                parameterIds.Add(paramId);
                            }
                        }
                    }
                    
                    // Device-specific parameter extraction
                    var specialParams = GetSpecialParametersFromDeviceSpecific(typeList, obj, field);
                    foreach (var specialParam in specialParams)
                    {
                        if (!parameterIds.Contains(specialParam))
                        {
                            parameterIds.Add(specialParam);
                        }
                    }
                    
                    // Handle nested UserControls
                    if (field.FieldType.IsSubclassOf(typeof(UserControl)))
                    {
                        var nestedParams = GetParameterIdsFromControlType(field.FieldType, typeList);
                        parameterIds.AddRange(nestedParams.Where(id => !parameterIds.Contains(id)));
                    }
                }
                catch (Exception ex)
                {
                    tracing.Exception(ex);
                }
            }
            
            return parameterIds;
        }

        // Virtual method for device-specific parameter extraction
        protected virtual List<string> GetSpecialParametersFromDeviceSpecific(List<Type> typeList, object parentObject, FieldInfo field)
        {
            // Default implementation - override in derived classes for device-specific logic
            return new List<string>();
        }
        
        // Helper method to get parameters from a UserControl type
        private List<string> GetParameterIdsFromControlType(Type controlType, List<Type> allTypes)
        {
            // ExtractParameterIdsFromObject already goes down through nested fields, and the loop
            // below visits every nested type again, so the results overlap; the Where filters keep
            // each id only once.
            List<string> parameterIds = new List<string>();
            
            // A ThreadStatic field is null on each new thread, so every PLINQ worker creates its
            // own set the first time it needs it.
            if (controlTypesInProgress == null)
            {
                controlTypesInProgress = new HashSet<Type>();
            }
            // A type already being searched further up on this thread contributes nothing again.
            if (!controlTypesInProgress.Add(controlType))
            {
                // Example: if control A has a field of type B and B has a field of type A, the
                // search goes A, then B, then A again, and that last call returns empty, so the
                // chain ends.
                return parameterIds;
            }
            try
            {
                if (controlType.GetConstructor(Type.EmptyTypes) != null)
                {
                    // Exceptions from constructing the control are not caught here. They travel up
                    // to the per-field catch in ExtractParameterIdsFromObject.
                    object controlInstance = Activator.CreateInstance(controlType);
                    if (controlInstance != null)
                    {
                        // Get direct parameters from the control
                        parameterIds.AddRange(ExtractParameterIdsFromObject(controlInstance, allTypes));

                        // Look for nested UserControls
                        var nestedControls = FindNestedUserControls(controlType, allTypes);
                        foreach (var nestedControl in nestedControls)
                        {
                            var nestedParams = GetParameterIdsFromControlType(nestedControl, allTypes);
                            parameterIds.AddRange(nestedParams.Where(id => !parameterIds.Contains(id)));
                        }
                    }
                }
            }
            finally
            {
                // Removing the type in finally, even when construction throws, limits the set to
                // the current call chain. That way a sibling branch can still search the same type
                // later.
                controlTypesInProgress.Remove(controlType);
            }
            
            return parameterIds;
        }
        
        // Helper method to find nested UserControl types
        private List<Type> FindNestedUserControls(Type controlType, List<Type> allTypes)
        {
            // Does an iterative depth-first walk over field types and collects every UserControl
            // subclass it can reach through fields at any depth.
            List<Type> nestedControls = new List<Type>();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            
            var visited = new HashSet<Type> { controlType };
            var pending = new Stack<Type>();
            pending.Push(controlType);

            while (pending.Count > 0)
            {
                var fields = pending.Pop().GetFields(flags);

                foreach (var field in fields)
                {
                    if (field.FieldType.IsSubclassOf(typeof(UserControl)))
                    {
                        nestedControls.Add(field.FieldType);

                        // Check each type once for deeper nested controls
                        if (visited.Add(field.FieldType))
                        {
                            pending.Push(field.FieldType);
                        }
                    }
                }
            }
            
            // The same type can turn up in several fields or at several depths, so the list is
            // deduplicated.
            return nestedControls.Distinct().ToList();
        }


        protected bool IsParameterControlType(string fullName)
        {
            // Only exact full names match, so subclasses of these controls are not recognised
            // here; derived classes can cover them through GetSpecialParametersFromDeviceSpecific.
            return fullName == "Lanrovel.Gui.ParameterToolbox.ParameterControl" ||
                   fullName == "Lanrovel.Gui.ParameterToolbox.ExtendedParameterControl" ||
                   fullName == "Lanrovel.Gui.ParameterToolbox.BitCheckboxControl" ||
                   fullName == "Lanrovel.Gui.ParameterToolbox.InvertBitControl" ||
                   fullName == "Lanrovel.Gui.ParameterToolbox.LedControl" ||
                   fullName == "Lanrovel.Gui.ParameterToolbox.LedParameterControl" ||
                   fullName == "Lanrovel.Gui.ParameterToolbox.CheckboxParameterControl";
        }

        /// <summary>
        /// filePath is a full file path. The directory is created even when the list is empty, and
        /// exceptions from that step reach the caller, where CreateDeviceParameterMapping catches
        /// them and returns false.
        /// </summary>
        public bool CreateXML(Collection<ParamControl> paramControlsList, string filePath)
        {
            bool success = true;
            string fileName = filePath;
            string folderName = Path.GetDirectoryName(filePath);
            
            // Create directory if it doesn't exist
            if (!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }
            
            // An empty list returns true without writing anything, and an existing file stays as
            // it is. If every control has an empty parameter list, a document with just an empty
            // ParameterMappings root is still written.
            if (paramControlsList.Count > 0)
            {
                XmlDocument doc = new XmlDocument();
                XmlNode mappingNode = doc.CreateElement("ParameterMappings");
                doc.AppendChild(mappingNode);

                foreach (ParamControl control in paramControlsList)
                {
                    if (control.ParameterList.Count > 0)
                    {
                        XmlNode nParentNode = doc.CreateElement("Control");
                        XmlAttribute aName = doc.CreateAttribute("Name");
                        aName.Value = control.ControlName;
                        nParentNode.Attributes.Append(aName);
                        mappingNode.AppendChild(nParentNode);

                        XmlNode nParamsNode = doc.CreateElement("Parameters");
                        nParentNode.AppendChild(nParamsNode);

                        foreach (ParameterDetails param in control.ParameterList)
                        {
                            // Each parameter becomes a Parameter element under Control/Parameters.
                            // Its Name attribute holds the display name, and FullName holds the
                            // parameter's full name.
                            XmlNode nParameterNode = doc.CreateElement("Parameter");
                            XmlAttribute aParameterId = doc.CreateAttribute("ParameterId");
                            XmlAttribute aIndex = doc.CreateAttribute("Index");
                            XmlAttribute aSubindex = doc.CreateAttribute("Subindex");
                            XmlAttribute aDisplayCode = doc.CreateAttribute("DisplayCode");
                            XmlAttribute aDisplayName = doc.CreateAttribute("Name");
                            XmlAttribute aFullName = doc.CreateAttribute("FullName");

                            aParameterId.Value = param.ParameterId;
                            aIndex.Value = param.Index;
                            aSubindex.Value = param.SubIndex;
                            aDisplayCode.Value = param.DisplayCode;
                            aDisplayName.Value = param.DisplayName;
                            aFullName.Value = param.FullName;

                            nParameterNode.Attributes.Append(aParameterId);
                            nParameterNode.Attributes.Append(aIndex);
                            nParameterNode.Attributes.Append(aSubindex);
                            nParameterNode.Attributes.Append(aDisplayCode);
                            nParameterNode.Attributes.Append(aDisplayName);
                            nParameterNode.Attributes.Append(aFullName);

                            nParamsNode.AppendChild(nParameterNode);
                        }
                    }
                }
                
                try
                {
                    // File.Delete does not throw for a missing file. Because the old file is
                    // deleted before saving, a failed Save leaves no file and returns false.
                    File.Delete(fileName);
                    doc.Save(fileName);
                }
                catch (Exception ex)
                {
                    tracing.Exception(ex);
                    success = false;
                }
            }
            
            return success;
        }

        /// <summary>
        /// Despite the name this returns a full file path,
        /// CommonApplicationData\Lanrovel\UIMapping\&lt;assembly version&gt;\Culture\&lt;UI
        /// culture&gt;\&lt;type&gt;_&lt;version&gt;.xml. For the invariant culture the culture
        /// segment is empty.
        /// </summary>
        public string GetDestinationFolder(IDevice device)
        {
            // GetExecutingAssembly returns the assembly that holds this base class, not the
            // derived class's assembly, so its version picks the folder.
            var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            string appFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Lanrovel\UIMapping");
            string destinationFolder = null;
            IDeviceDescription dev = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
            if (dev != null)
            {
                // Example: EncodedType "ABC" and Version 1.2 give "ABC_1.2.xml"; a null Version
                // gives "ABC_.xml". If there is no description the name stays null, Path.Combine
                // throws ArgumentNullException, and the caller reports failure.
                destinationFolder = dev.Identity.EncodedType + "_" + dev.Identity.Version?.ToString() + ".xml";
            }
            var culture = CultureInfo.CurrentUICulture;
            // Example culture "en-US" gives ...\UIMapping\<assembly
            // version>\Culture\en-US\ABC_1.2.xml.
            string fileName = Path.Combine(Path.Combine(appFolder, assemblyVersion.ToString(), "Culture", culture.Name), destinationFolder);
            return fileName;
        }

        // Abstract method for device-specific implementation
        protected abstract List<Type> GetDeviceTypes(IDevice device);
        
        /// <summary>
        /// This property is not virtual, so every derived mapper reports that it supports settings
        /// search.
        /// </summary>
        public bool SupportSettingsSearch 
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Holds one resolved parameter as text, just as it is written to the XML: Index is hex digits
    /// without a prefix, and SubIndex is decimal.
    /// </summary>
    public class ParameterDetails
    {
        public string DisplayName { get; set; }
        public string FullName { get; set; }
        public string Index { get; set; }
        public string SubIndex { get; set; }
        public string ParameterId { get; set; }
        public string DisplayCode { get; set; }
    }

    /// <summary>
    /// ControlName holds the full type name of the screen whose fields supplied the parameters.
    /// </summary>
    public class ParamControl
    {
        public string ControlName { get; set; }
        public Collection<ParameterDetails> ParameterList { get; set; }
    }
}
