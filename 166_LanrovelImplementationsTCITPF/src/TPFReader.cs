/*
 * Parses TPF XML text into a TpfInvocationInterface tree. ReadTPF finds the InvocationInterface
 * root, then reads document info, conformance class, General and the subsystem list in that order,
 * descending through devices, modules and submodules to each level's parameters. Version 1.1
 * changes which attributes are required, so DocumentInfo must be read first. A missing required
 * element or attribute, or an invalid value, ends the parse with a TCIException or one of its
 * subclasses. The last selected item in document order becomes SelectedItem.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Lanrovel.Engineering.TCI.Contracts.Model.TPF;
using Lanrovel.Implementations.TCI.TPF.Elements;

namespace Lanrovel.Implementations.TCI.TPF
{
    internal static class TPFReader
    {
        /// <summary>
        /// Bound to the tpf and prim prefixes in ReadTPF; every XPath query in this class resolves
        /// its prefixes through them.
        /// </summary>
        public const string NamespaceTPF = "http://www.profibus.com/TCI/2006/03/TPF";
        public const string NamespacePrim = "http://www.profibus.com/TCI/2006/03/Primitives";

        /// <summary>
        /// Reads the whole file as text and parses it without the version check, so any version
        /// that System.Version accepts after an optional leading v is allowed.
        /// </summary>
        public static TpfInvocationInterface Read(FileInfo tpfFile)
        {
            string content;
            using (StreamReader sr = tpfFile.OpenText())
            {
                content = sr.ReadToEnd();
            }

            return ReadTPF(content, false);
        }

        public static TpfInvocationInterface ReadTPF(string content, bool checkForVersion)
        {
            try
            {
                // The invocation interface receives the raw document text before any parsing, and
                // the Read methods below then fill it in.
                var invocationInterface = new TpfInvocationInterface(content);

                var tpfDocument = new XmlDocument();
                // LoadXml throws XmlException on malformed text, which the catch below turns into
                // a TCIException.
                tpfDocument.LoadXml(content);

                var nsManager = new XmlNamespaceManager(tpfDocument.NameTable);
                nsManager.AddNamespace("tpf", NamespaceTPF);
                nsManager.AddNamespace("prim", NamespacePrim);

                // The path is relative to the document node, so InvocationInterface must be the
                // root element in the TPF namespace.
                XmlNode rootNode = tpfDocument.SelectSingleNode("tpf:InvocationInterface", nsManager);
                if (rootNode == null)
                {
                    throw new TpfMissingElementException("InvocationInterface");
                }
                ReadDocumentInfo(invocationInterface, nsManager, rootNode);

                // With checkForVersion set, only version 1.1 exactly passes; "1.1.0" is rejected
                // because System.Version compares unset parts too.
                if (checkForVersion && !invocationInterface.DocumentInfo.IsVersion1Dot1)
                {
                    throw new TCIException(string.Format(CultureInfo.InvariantCulture, "TPF version is not 1.1 but \"{0}\"", invocationInterface.DocumentInfo.Version));
                }

                // General must be read before the subsystems, because subsystems in versions other
                // than 1.1 take their bus category from it.
                ReadConformanceClass(invocationInterface, nsManager, rootNode);
                ReadGeneral(invocationInterface, rootNode, nsManager);
                ReadSubsystems(rootNode, nsManager, invocationInterface);

                return invocationInterface;
            }
            catch (XmlException ex)
            {
                // encapsulate the XML exception with tpf parser specific exception.
                throw new TCIException("TPF has invalid format", ex);
            }
        }

        private static void ReadDocumentInfo(TpfInvocationInterface tpf, XmlNamespaceManager nsManager, XmlNode rootNode)
        {
            XmlNode docInfoNode = rootNode.SelectSingleNode("prim:DocumentInfo", nsManager);

            if (docInfoNode == null)
            {
                throw new TpfMissingElementException("DocumentInfo");
            }

            // The Version attribute is required; TpfDocumentInfo strips a leading v and throws
            // TCIException if the rest is not a valid version.
            ITpfDocumentInfo docInfo = new TpfDocumentInfo(GetStringAttribute(docInfoNode, "Version", true));

            tpf.DocumentInfo = docInfo;
        }


        private static void ReadConformanceClass(TpfInvocationInterface tpf, XmlNamespaceManager nsManager, XmlNode rootNode)
        {
            XmlNode conformanceClassItem = rootNode.SelectSingleNode("tpf:ConformanceClass", nsManager);

            if (conformanceClassItem == null)
            {
                throw new TpfMissingElementException("ConformanceClass");
            }

            string ccValue = GetStringAttribute(conformanceClassItem, name_Name, true);
            ConformanceClass cc;
            try
            {
                // Enum.Parse is case-sensitive here and also accepts numeric strings, even ones
                // with no named member. Unknown names and empty values become a TCIException.
                cc = (ConformanceClass)Enum.Parse(typeof(ConformanceClass), ccValue);
            }
            catch (Exception ex)
            {
                throw new TCIException("Value of conformance class is invalid", ex);
            }

            var tpfConformanceClass = new TpfConformanceClass(cc);
            tpf.ConformanceClass = tpfConformanceClass;

            // Each OptionalFeature child contributes its Name attribute, in document order.
            XmlNodeList ofList = conformanceClassItem.SelectNodes("./tpf:OptionalFeature", nsManager);
            if (ofList != null)
            {
                foreach (XmlNode ofItem in ofList)
                {
                    if (ofItem.Attributes != null)
                    {
                        tpfConformanceClass.AddOptionalFeature(ofItem.Attributes[name_Name].Value);
                    }
                }
            }
        }

        private static void ReadGeneral(TpfInvocationInterface tpf, XmlNode rootNode, XmlNamespaceManager nsManager)
        {
            XmlNode generalNode = rootNode.SelectSingleNode("tpf:General", nsManager);

            if (generalNode == null)
            {
                throw new TpfMissingElementException("General");
            }

            // All five attributes are required; a missing one throws TpfMissingAttributeException.
            string currentLanguage = GetStringAttribute(generalNode, "CurrentLanguage", true);
            string projectRelatedPath = GetStringAttribute(generalNode, "ProjectRelatedPath", true);
            string plcID = GetStringAttribute(generalNode, "PlcID", true);
            string plcName = GetStringAttribute(generalNode, "PlcName", true);
            string schemaPath = GetStringAttribute(generalNode, "SchemaPath", true);

            var general = new TpfGeneral(currentLanguage, projectRelatedPath, plcID, plcName, schemaPath);
            tpf.General = general;

            // Version 1.1 requires DisplayNameES and leaves BusCategory null. Other versions
            // require BusCategory and leave DisplayNameEngineeringSystem null.
            if (tpf.DocumentInfo.IsVersion1Dot1)
            {
                general.DisplayNameEngineeringSystem = GetStringAttribute(generalNode, "DisplayNameES", true);
            }
            else
            {
                general.BusCategory = GetStringAttribute(generalNode, "BusCategory", true);
            }

            // Both attributes are optional; absent ones leave their properties null.
            general.SelectedEntryPoint = GetStringAttribute(generalNode, "SelectedEntryPoint", false);
            general.CommServerProgId = GetStringAttribute(generalNode, "CommServer-ProgID", false);
        }

        private static void ReadSubsystems(XmlNode rootNode, XmlNamespaceManager nsManager, TpfInvocationInterface tpf)
        {
            XmlNodeList subsystemList = rootNode.SelectNodes(@"./tpf:SubsystemList/tpf:SubsystemItem", nsManager);

            // At least one SubsystemItem is required, whereas devices, modules, submodules and
            // parameters may all be absent.
            if (subsystemList == null || subsystemList.Count == 0)
            {
                throw new TpfMissingElementException("SubsystemItem");
            }

            foreach (XmlNode subsystemNode in subsystemList)
            {
                string id = GetStringAttribute(subsystemNode, "ID", true);
                string name = GetStringAttribute(subsystemNode, name_Name, true);
                // For version 1.1 each subsystem carries its own BusCategory; otherwise every
                // subsystem shares the one from General.
                string busCategory = tpf.DocumentInfo.IsVersion1Dot1
                                         ? GetStringAttribute(subsystemNode, "BusCategory", true)
                                         : tpf.General.BusCategory;

                var subsystem = new TpfSubsystemItem(id, name, busCategory);
                tpf.AddSubsystem(subsystem);

                ReadDevices(nsManager, tpf, subsystemNode, subsystem);
            }
        }

        private static void ReadDevices(
            XmlNamespaceManager nsManager,
            TpfInvocationInterface tpf,
            XmlNode subsystemNode,
            TpfSubsystemItem subsystem)
        {
            XmlNodeList deviceList = subsystemNode.SelectNodes("./tpf:DeviceList/tpf:DeviceItem", nsManager);

            if (deviceList == null || deviceList.Count == 0)
            {
                return;
            }

            foreach (XmlNode deviceNode in deviceList)
            {
                string deviceReference = GetStringAttribute(deviceNode, "DeviceReference", true);
                string name = GetStringAttribute(deviceNode, name_Name, true);

                var device = new TpfDeviceItem(subsystem, name, deviceReference);
                if (tpf.DocumentInfo.IsVersion1Dot1)
                {
                    // This attribute is optional even in 1.1, and the device setter turns an
                    // absent value into an empty string.
                    device.DeviceCommReference = GetStringAttribute(deviceNode, "DeviceCommReference", false);
                }

                // A missing IsSelected means not selected. Values other than "True" or "False"
                // (any case) make GetBoolAttribute throw a TCIException.
                device.IsSelected = GetBoolAttribute(deviceNode, name_IsSelected, false);

                subsystem.AddDeviceItem(device);

                device.AddParameters(ReadParameters(deviceNode, device, nsManager));

                if (device.IsSelected)
                {
                    // Each selected device, module or submodule overwrites SelectedItem, so the
                    // last selected one in document order wins. For example, a selected device
                    // that has a selected module ends with the module as SelectedItem.
                    tpf.SelectedItem = device;
                }

                ReadModules(nsManager, tpf, device, deviceNode);
            }
        }

        private static void ReadModules(
            XmlNamespaceManager nsManager,
            TpfInvocationInterface tpf,
            TpfDeviceItem device,
            XmlNode deviceNode)
        {
            XmlNodeList moduleList = deviceNode.SelectNodes("./tpf:ModuleList/tpf:ModuleItem", nsManager);

            if (moduleList == null || moduleList.Count == 0)
            {
                return;
            }

            foreach (XmlNode moduleNode in moduleList)
            {
                string name = GetStringAttribute(moduleNode, name_Name, true);

                bool isSelected = GetBoolAttribute(moduleNode, name_IsSelected, false);

                // ModuleReference is required for version 1.1 and stays null for other versions;
                // submodules follow the same rule with SubmoduleReference.
                string moduleReference = null;
                if (tpf.DocumentInfo.IsVersion1Dot1)
                {
                    moduleReference = GetStringAttribute(moduleNode, "ModuleReference", true);
                }

                var module = new TpfModuleItem(device, name, isSelected, moduleReference);

                module.AddParameters(ReadParameters(moduleNode, module, nsManager));

                device.AddModule(module);

                if (module.IsSelected)
                {
                    tpf.SelectedItem = module;
                }

                ReadSubmodules(nsManager, tpf, module, moduleNode);
            }
        }

        private static void ReadSubmodules(
            XmlNamespaceManager nsManager,
            TpfInvocationInterface tpf,
            TpfModuleItem module,
            XmlNode moduleNode)
        {
            XmlNodeList submoduleList = moduleNode.SelectNodes("./tpf:SubmoduleList/tpf:SubmoduleItem", nsManager);

            if (submoduleList == null || submoduleList.Count == 0)
            {
                return;
            }

            foreach (XmlNode submoduleNode in submoduleList)
            {
                string name = GetStringAttribute(submoduleNode, name_Name, true);

                string submoduleReference = null;
                if (tpf.DocumentInfo.IsVersion1Dot1)
                {
                    submoduleReference = GetStringAttribute(submoduleNode, "SubmoduleReference", true);
                }

                bool isSelected = GetBoolAttribute(submoduleNode, name_IsSelected, false);

                var submodule = new TpfSubModuleItem(module, name, submoduleReference, isSelected);

                module.AddSubModule(submodule);

                submodule.AddParameters(ReadParameters(submoduleNode, submodule, nsManager));

                if (submodule.IsSelected)
                {
                    tpf.SelectedItem = submodule;
                }
            }
        }

        /// <summary>
        /// owner is passed as object so that devices, modules and submodules can share this method.
        /// </summary>
        private static IEnumerable<ITpfParameterItem> ReadParameters(
            XmlNode ownerNode, object owner, XmlNamespaceManager nsManager)
        {
            var parameters = new List<ITpfParameterItem>();

            XmlNodeList parameterList = ownerNode.SelectNodes("./tpf:ParameterList/tpf:ParameterItem", nsManager);

            if (parameterList == null || parameterList.Count == 0)
            {
                return parameters;
            }

            foreach (XmlNode parameterNode in parameterList)
            {
                string name = GetStringAttribute(parameterNode, name_Name, true);
                string value = GetStringAttribute(parameterNode, name_Value, true);

                // Name and Value must both be present, yet an item where either is empty is
                // dropped; Value="" yields no parameter rather than an error.
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
                {
                    var par = new TpfParameterItem(owner, name, value);
                    parameters.Add(par);
                }
            }

            return parameters;
        }

        private static string GetStringAttribute(XmlNode element, string attributeName, bool mandatory, string defaultValue = null)
        {
            // Attributes is null only for nodes that are not elements. That case is reported as a
            // missing attribute whatever mandatory says.
            if (element.Attributes == null)
            {
                throw new TpfMissingAttributeException(attributeName);
            }
            XmlAttribute attr = element.Attributes[attributeName];
            // An attribute that is present but empty returns the empty string, not defaultValue.
            if (attr == null)
            {
                if (mandatory)
                {
                    throw new TpfMissingAttributeException(attributeName);
                }
                return defaultValue;
            }
            else
            {
                return attr.Value;
            }
        }

        private static bool GetBoolAttribute(XmlNode element, string attributeName, bool mandatory, bool defaultValue = false)
        {
            string attrValue = GetStringAttribute(element, attributeName, mandatory);

            // Every caller in this class passes mandatory false and no default, so an absent
            // attribute yields false.
            if (attrValue == null)
            {
                return defaultValue;
            }

            // Accepts only "True" or "False" (case-insensitive, surrounding whitespace allowed);
            // anything else throws a TCIException.
            try
            {
                return Convert.ToBoolean(attrValue, CultureInfo.InvariantCulture);
            }
            catch (FormatException ex)
            {
                throw new TCIException(string.Format(CultureInfo.InvariantCulture, "Value of attribute \"{0}\" is invalid", attributeName), ex);
            }
        }


        /// <summary>
        /// Attribute names shared by several element kinds.
        /// </summary>
        private const string name_IsSelected = "IsSelected";
        private const string name_Name = "Name";
        private const string name_Value = "Value";
    }

}
