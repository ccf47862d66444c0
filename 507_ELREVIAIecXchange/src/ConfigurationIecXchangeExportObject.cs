/*
 * Builds the Configuration element of the IecXchange XML export from one of two sources. The first
 * is a device node: the applications under its PLC logic become resource children, and its device
 * tree is rendered into a text block. The second is a pool of already created children, sorted
 * into tasks and program instances, access variable lists, configuration variable lists and plain
 * global variable lists. Export then writes the Configuration element, its optional Documentation
 * CDATA, the marked resources and plain global lists from Children, and finally the access and
 * configuration lists, in that order.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
    class ConfigurationIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        /// <summary>
        /// Text written as the Configuration Documentation; set once by either constructor and
        /// checked for emptiness in Export.
        /// </summary>
        private readonly string _stDocumentation;

        /// <summary>
        /// Filled only by the pool constructor; the device constructor leaves both lists empty, so
        /// Export writes nothing from them in that case.
        /// </summary>
        internal LList<GlobalVarsIecXchangeExportObject> AccessVars = new LList<GlobalVarsIecXchangeExportObject>();
        internal LList<GlobalVarsIecXchangeExportObject> ConfigVars = new LList<GlobalVarsIecXchangeExportObject>();

        /// <summary>
        /// Device-based constructor: the text starts with a fixed header and underline, followed by
        /// the device tree rendered at indent 0.
        /// </summary>
        internal ConfigurationIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IDeviceObject deviceObject)
            : base(parent, node)
        {
            _stDocumentation = $"DeviceInfo and Identification{Environment.NewLine}-----------------------------";
            _stDocumentation += GetDeviceTreeDocumentation(deviceObject, 0);

            // Children are only the application objects found under the device's first PLC logic
            // child, or an empty array.
            Children = GetChildrenFromDeviceNode(node);
        }

        /// <summary>
        /// Pool-based constructor: the name comes from the caller, and the children are
        /// redistributed into Children, AccessVars and ConfigVars.
        /// </summary>
        internal ConfigurationIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, string stPoolName, IIecXchangeExportObject[] children)
            : base(parent, node)
        {
            _stDocumentation = "These are the POOL objects.";

            Name = stPoolName;

            LList<IIecXchangeExportObject> sameLevelChildren = new LList<IIecXchangeExportObject>();
            foreach (IIecXchangeExportObject child in StripFolderFromChildren(children))
            {
                // Any child that is neither a task, a program instance nor a global variable list
                // is not kept anywhere.
                if (child is TaskIecXchangeExportObject || child is ProgramInstancesIecXchangeExportObject)
                    sameLevelChildren.Add(child);
                if (child is GlobalVarsIecXchangeExportObject globalVar)
                {
                    // A list flagged as both access and configuration goes only to AccessVars,
                    // because the access test is checked first.
                    if (globalVar.IsAccessVar)
                        AccessVars.Add(globalVar);
                    else if (globalVar.IsConfigVar)
                        ConfigVars.Add(globalVar);
                    else sameLevelChildren.Add(child);
                }
            }

            // Children is replaced by the kept tasks, program instances and plain global lists.
            Children = sameLevelChildren.ToArray();
        }

        public override IecXchangeObjectType Type => IecXchangeObjectType.Resource;

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            // HasBeenExported is set before the MarkedForExport check, so an unmarked object still
            // counts as handled.
            HasBeenExported = true;
            if (!MarkedForExport) return;

            // Do not export configuration at all if it does not contain any resource
            if (string.IsNullOrEmpty(Name))
            {
                // An unnamed configuration is written only if at least one resource, plain global
                // list, access list or configuration list is marked; otherwise nothing is added to
                // elem.
                if (!StripFolderFromChildren(Children).OfType<ResourceIecXchangeExportObject>().Any(o => o.MarkedForExport))
                    if (!StripFolderFromChildren(Children).OfType<GlobalVarsIecXchangeExportObject>().Any(o => o.MarkedForExport))
                        if (!AccessVars.OfType<GlobalVarsIecXchangeExportObject>().Any(o => o.MarkedForExport))
                            if (!ConfigVars.OfType<GlobalVarsIecXchangeExportObject>().Any(o => o.MarkedForExport))
                                return;
            }

            // <Configuration Name="Config1">
            XElement config = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Configuration", new XAttribute("name", Name));
            // The element is attached before its content is built, so each child Export appends
            // into the element that is already in the tree.
            elem.Add(config);

            if (!string.IsNullOrEmpty(_stDocumentation))
            {
                // <Documentation xsi:type="SimpleText"><![CDATA[...]]></Documentation>
                XElement doc = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Documentation",
                    new XAttribute(IecXchangeNamespaces.NS_XSI + "type", "SimpleText"), new XCData(_stDocumentation));
                config.Add(doc);
            }

            // Resources are written before global variable lists, and both only when marked for
            // export.
            if (Children.Any())
            {
                // 6.14.3.2 Configuration-Resource
                // <Resource name="Res1">...</Resource>
                foreach (ResourceIecXchangeExportObject child in StripFolderFromChildren(Children).OfType<ResourceIecXchangeExportObject>())
                    if (child.MarkedForExport)
                        child.Export(config, settings, reporter);

                //<GlobalVars localId="2">...</GlobalVars>
                foreach (GlobalVarsIecXchangeExportObject child in StripFolderFromChildren(Children).OfType<GlobalVarsIecXchangeExportObject>())
                    if (child.MarkedForExport)
                    {
                        // Access and configuration lists are skipped here, because only plain
                        // lists are exported from Children.
                        if (child is GlobalVarsIecXchangeExportObject g_vg) 
                            if (!g_vg.IsAccessVar && !g_vg.IsConfigVar)
                                child.Export(config, settings, reporter);
                    }
            }

            // Access lists follow the Children content, and configuration lists follow them, which
            // fixes their order in the output.
            if (AccessVars.Any())
            {
                //<GlobalVars localId="2">...</GlobalVars>
                foreach (GlobalVarsIecXchangeExportObject child in StripFolderFromChildren(AccessVars).OfType<GlobalVarsIecXchangeExportObject>())
                    if (child.MarkedForExport)
                        child.Export(config, settings, reporter);
            }

            if (ConfigVars.Any())
            {
                //<GlobalVars localId="2">...</GlobalVars>
                foreach (GlobalVarsIecXchangeExportObject child in StripFolderFromChildren(ConfigVars).OfType<GlobalVarsIecXchangeExportObject>())
                    if (child.MarkedForExport)
                        child.Export(config, settings, reporter);
            }

        }

        /// <summary>
        /// If the node is a device, its first PLC logic child becomes the search root; otherwise
        /// the node itself is used. Every descendant of that root that is an application object is
        /// passed to CreateObject, and the non-null results are returned.
        /// </summary>
        private IIecXchangeExportObject[] GetChildrenFromDeviceNode(ExportTTNode node)
        {
            // Any device is a potential PlcLogic.
            // For example, an interface, whose child is one or multiple PlcLogic objects.
            ExportTTNode deviceNode = node;
            // A non-device node skips the search, so it must itself be PLC logic for anything to
            // be returned.
            if (typeof(IDeviceObject).IsAssignableFrom(node.PSNode.ObjectType))
                foreach (ExportTTNode childNode in StripFolderFromChildren(node.Children))
                {
                    if (typeof(IPlcLogicObject).IsAssignableFrom(childNode.PSNode.ObjectType))
                    {
                        deviceNode = childNode;
                        // Only the first PLC logic child is used; any later ones are ignored.
                        break;
                    }
                }

            LList<IIecXchangeExportObject> retVal = new LList<IIecXchangeExportObject>();
            // No PLC logic root means no resources, so an empty array is returned rather than
            // null.
            if (!typeof(IPlcLogicObject).IsAssignableFrom(deviceNode.PSNode.ObjectType))
                return retVal.ToArray();

            // add applications
            foreach (ExportTTNode applNode in deviceNode.Descendents)
            {
                if (!typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(applNode.PSNode.ObjectType))
                    continue;

                // only return resources
                IIecXchangeExportObject resourceExportObject = CreateObject(this, applNode);
                // CreateObject can return null, and such nodes are dropped.
                if (resourceExportObject != null)
                    retVal.Add(resourceExportObject);
            }

            return retVal.ToArray();
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        static string GetDeviceTreeDocumentation(IDeviceObject deviceObject, int indent)
        {
            // A null device renders as empty text, which ends the recursion for a missing child.
            if (deviceObject == null) return string.Empty;

            string stDocumentation = string.Empty;

            string stName = deviceObject.DeviceInfo?.Name;
            if((stName != null) && string.IsNullOrEmpty(stName) == false)
            {
                stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}Name: \"{stName}\",";
            }

            string stVendor = deviceObject.DeviceInfo?.Vendor;
            if ((stVendor != null) && string.IsNullOrEmpty(stVendor) == false)
            {
                stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}Vendor: \"{stVendor}\",";
            }

            // The identification type is written whenever it is present, including the value 0;
            // only a missing identification skips it.
            int? iType = deviceObject.DeviceIdentification?.Type;
            if(iType != null)
            {
                int i = iType.GetValueOrDefault();
                stDocumentation += $"{ Environment.NewLine}{new string(' ', indent)}Ident.-Type: \"{i}\",";
            }

            string stId = deviceObject.DeviceIdentification?.Id;
            if ((stId != null) && string.IsNullOrEmpty(stId) == false)
            {
                stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}Ident.-Id: \"{stId}\",";
            }

            string stVersion = deviceObject.DeviceIdentification?.Version;
            if ((stVersion != null) && string.IsNullOrEmpty(stVersion) == false)
            {
                stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}Ident.-Version: \"{stVersion}\",";
            }

            // The module id appears only when the identification object also implements the module
            // identification interface.
            var moduleIdent = deviceObject.DeviceIdentification as PELTELOR.ElreVia.Core.Device.IModuleIdentification;
            if ((moduleIdent != null) && (string.IsNullOrEmpty(moduleIdent.ModuleId) == false))
            {
                stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}Module.-Id: \"{moduleIdent.ModuleId}\",";
            }

            string stOrderNumber = deviceObject.DeviceInfo?.OrderNumber;
            if ((stOrderNumber != null) && string.IsNullOrEmpty(stOrderNumber) == false)
            {
                stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}OrderNumber: \"{stOrderNumber}\",";
            }

            string stCustom = deviceObject.DeviceInfo?.Custom;
            if ((stCustom != null) && string.IsNullOrEmpty(stCustom) == false)
            {
                stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}Custom: \"{stCustom}\",";
            }

            string stDescription = deviceObject.DeviceInfo?.Description;
            if ((stDescription != null) && string.IsNullOrEmpty(stDescription) == false)
            {
                // A multi-line description starts on its own line after the opening quote, keeping
                // its own lines unindented.
                if (stDescription.Contains(Environment.NewLine))
                {
                    stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}Description: \"{Environment.NewLine}{stDescription}\",";
                }
                else
                {
                    stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}Description: \"{stDescription}\",";
                }
            }

            // Sub-objects are found through the meta object's sub-object GUIDs, and each one is
            // read from the same project.
            if ((deviceObject as IObject).MetaObject.SubObjectGuids.Any())
            {
                stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}Devices: [";

                foreach (Guid childGuid in (deviceObject as IObject).MetaObject.SubObjectGuids)
                {
                    IObject ioChildObject = APEnvironment.ObjectMgr.GetObjectToRead((deviceObject as IObject).MetaObject.ProjectHandle, childGuid).Object;
                    // PLC logic children are left out of this text.
                    if (ioChildObject is IPlcLogicObject)
                        continue;

                    // This type can be an Interface/Folder/Device/whatever, and can have children.
                    IDeviceObject iDeviceChildObject = ioChildObject as IDeviceObject;
                    if (iDeviceChildObject != null)
                    {
                        // A child device is wrapped in braces at indent + 2, with its own lines at
                        // indent + 4.
                        stDocumentation += $"{Environment.NewLine}{new string(' ', indent + 2)}{{"; // open
                        stDocumentation += GetDeviceTreeDocumentation(iDeviceChildObject, indent + 4);
                        stDocumentation += $"{Environment.NewLine}{new string(' ', indent + 2)}}},"; // close
                        continue;
                    }

                    // This type can be a connector, and has connections.
                    IExplicitConnector iConnector = ioChildObject as IExplicitConnector;
                    if(iConnector != null)
                    {
                        stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}  {{"; // open

                        // A connector without adapters gets the text No Adapters directly after
                        // its opening brace, with no newline.
                        if (iConnector?.Adapters is null)
                            stDocumentation += $"No Adapters";
                        else
                        {
                            string strRename = iConnector.VisibleInterfaceName;

                            int iAdapter = 0;
                            foreach (IAdapter iIDAdapter in iConnector.Adapters)
                            {
                                // Plural suffix: ModulesCount 3 gives FixedAdapters(3):, and 1 or
                                // 0 gives FixedAdapter(1): or FixedAdapter(0):.
                                string plural = iIDAdapter.ModulesCount > 1
                                    ? "s"
                                    : string.Empty;

                                // Known adapter kinds get a labelled line. A variable adapter
                                // shows its module count and maximum, e.g. (2 of 8); any other
                                // kind falls back to the adapter's ToString.
                                if (iIDAdapter is IFixedAdapter fixedAdapter)
                                    stDocumentation += $"{Environment.NewLine}{new string(' ', indent + 4)}\"{strRename}\" - FixedAdapter{plural}({fixedAdapter.ModulesCount}):";

                                else if (iIDAdapter is IVarAdapter varAdapter)
                                    stDocumentation += $"{Environment.NewLine}{new string(' ', indent + 4)}\"{strRename}\" - VarAdapter{plural}({varAdapter.ModulesCount} of {varAdapter.MaxDevices}):";

                                else if (iIDAdapter is ISlotAdapter slotAdapter)
                                    stDocumentation += $"{Environment.NewLine}{new string(' ', indent + 4)}\"{strRename}\" - SlotAdapter{plural}({slotAdapter.ModulesCount}):";

                                else
                                    stDocumentation += $"{Environment.NewLine}{new string(' ', indent + 4)}\"{strRename}\" - {iIDAdapter}:";

                                // Modules of one adapter are listed inside braces at indent + 4,
                                // each module device at indent + 6, and its details at indent + 8.
                                stDocumentation += $"{Environment.NewLine}{new string(' ', indent + 4)}{{"; // open
                                foreach (Guid childDevGuid in iIDAdapter.Modules)
                                {
                                    IDeviceObject iDevice = APEnvironment.ObjectMgr.GetObjectToRead((deviceObject as IObject).MetaObject.ProjectHandle, childDevGuid).Object as IDeviceObject;
                                    // Module GUIDs that do not resolve to a device object are
                                    // skipped without output.
                                    if (iDevice is null) continue;

                                    stDocumentation += $"{Environment.NewLine}{new string(' ', indent + 6)}{{"; // open
                                    stDocumentation += GetDeviceTreeDocumentation(iDevice, indent + 8);
                                    stDocumentation += $"{Environment.NewLine}{new string(' ', indent + 6)}}},"; // close
                                }
                                // Trimming removes the comma after the last closed entry, since
                                // the accumulated text ends there, so the adapter's closing brace
                                // follows without a comma before it.
                                stDocumentation = stDocumentation.Trim(',');
                                stDocumentation += $"{Environment.NewLine}{new string(' ', indent + 4)}}},"; // close
                                ++iAdapter;
                            }
                        }

                        stDocumentation = stDocumentation.Trim(',');
                        stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}  }},"; // close
                        continue;
                    }

                    // This type could be a connection, or something else (if ever...)
                    stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}  {{"; // open
                    // Sub-objects that are neither devices nor connectors are shown only by their
                    // runtime type name.
                    stDocumentation += $"{Environment.NewLine}{new string(' ', indent + 4)}Unknown Type: '{ioChildObject.GetType()}'";
                    stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}  }},"; // close
                }

                // The last sub-object entry loses its trailing comma before the closing bracket.
                stDocumentation = stDocumentation.Trim(',');
                stDocumentation += $"{Environment.NewLine}{new string(' ', indent)}]";
            }

            // The trailing comma of the last line is removed, so a caller can wrap the result in
            // braces and add its own separator.
            return stDocumentation.Trim(',');
        }
    }
}
