/*
 * Shared part of device and module builders. The children of the device element are kept in the
 * order of s_childNames through BuilderBase.InsertChild. Most interface methods either create a
 * container element on first use or pass the work to a helper. Functional, ExtendedSettings and
 * DependentDevice are created lazily and cached in fields, so later calls add to the same element.
 * Connectors, parameters, driver info, custom types and logical devices go through helper objects
 * built in the constructor around this builder. The Create... methods return new builders on the
 * shared context and attach nothing to this device here.
 */
using System;
using System.Xml;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    abstract class DeviceBuilderBase : BuilderBase
                                     , IBuilderDeviceModuleElements5, IBuilderDeviceModuleElements4, IBuilderDeviceModuleElements3, IBuilderDeviceModuleElements2, IBuilderDeviceModuleElements
                                     , IBuilderAddConnector, IBuilderAddParameter
                                     , IBuilderSetExtendedDriverInfo
                                     , IBuilderAddCustomType
                                     , IBuilderAddConnector2
                                     , IBuilderAddLogicalDevice
                                     , IBuilderDependentDevice2, IBuilderDependentDevice
    {
        /// <summary>
        /// Order of the device's child elements. InsertChild throws for any name outside this list,
        /// so every container added through it must use one of these names.
        /// </summary>
        protected static readonly string[] s_childNames = new string[] { "Connector"
                                                                       , "ConnectorGroup"
                                                                       , "DeviceParameterSet"
                                                                       , "DriverInfo"
                                                                       , "Functional"
                                                                       , "ExtendedSettings"
                                                                       , "Custom"
                                                                       , "LogicalDevice"
                                                                       , "DependentDevice" };

        protected AddConnectorHelper _addConnectorHelper;
        protected AddParameterHelper _addParameterHelper;
        protected SetDriverInfoHelper _setDriverInfoHelper;
        protected CustomTypeHelper _customTypeHelper;
        /// <summary>
        /// Created by the first functional call and then reused, so all child objects and
        /// attributes share one Functional element.
        /// </summary>
        protected NodeBuilder _xmlFunctional;
        protected NodeBuilder _xmlExtendedSettings;
        protected AddLogicalDeviceHelper _addLogicalDeviceHelper;
        protected NodeBuilder _xmlDependentDevice;


        /// <summary>
        /// The helpers are built here around this builder. Helpers that place nodes through
        /// _builder.InsertChild, as AddParameterHelper and CustomTypeHelper do, reach the device
        /// element as it is when they are called. The parameter helper uses "DeviceParameterSet",
        /// one of s_childNames, and the same instance is passed to the driver-info helper.
        /// </summary>
        protected DeviceBuilderBase(BuilderContext context)
            : base(context, s_childNames)
        {
            _addConnectorHelper = new AddConnectorHelper(this);
            _addParameterHelper = new AddParameterHelper(this, "DeviceParameterSet");
            _setDriverInfoHelper = new SetDriverInfoHelper(this, _addParameterHelper);
            _customTypeHelper = new CustomTypeHelper(this);
            _addLogicalDeviceHelper = new AddLogicalDeviceHelper(this);
        }

        #region IBuilderDeviceModuleElements
        /// <summary>
        /// The Functional element is created and placed in order only once. Each call then appends
        /// one ChildObject with a required attribute and the GUID and object name as text children.
        /// </summary>
        public void AddFunctionalChildObject(
            /* in  */ bool bRequired,
            /* in  */ Guid obejctGuid,
            /* in  */ String stObjectName)
        {
            if (_xmlFunctional == null)
            {
                _xmlFunctional = new NodeBuilder("Functional");
                InsertChild(_xmlFunctional);
            }

            /*
            <ChildObject required="true">
                <ObjectGuid>{E2F9BB6D-561D-49B4-B27C-05C3B4977072}</ObjectGuid>
                <ObjectName>LpcMaster</ObjectName>
            </ChildObject>
            */
            NodeBuilder xmlChildObject = _xmlFunctional.AppendChild("ChildObject");
            xmlChildObject.AddBoolAttribute("required", bRequired);
            xmlChildObject.AppendChild("ObjectGuid", obejctGuid.ToString());
            xmlChildObject.AppendChild("ObjectName", stObjectName);
        }

        /// <summary>
        /// Appends an Attribute element whose name attribute is stKey and whose text is stValue.
        /// Keys are not checked for repeats, so a repeated key gives repeated elements.
        /// </summary>
        public void AddFunctionalAttribute(
            /* in  */ string stKey,
            /* in  */ string stValue)
        {
            if (_xmlFunctional == null)
            {
                _xmlFunctional = new NodeBuilder("Functional");
                InsertChild(_xmlFunctional);
            }

            /*
            <Attribute name="state-machine">NoWatchdog</Attribute>
            */
            NodeBuilder xmlAttribute = _xmlFunctional.AppendChild("Attribute", stValue);
            xmlAttribute.AddStringAttribute("name", stKey);
        }

        public IBuilderModule CreateModule(int nDeviceType, string stDeviceId, string stVersion)
        {
            return new ModuleBuilder(_context, nDeviceType, stDeviceId, stVersion);
        }
        public IBuilderModule CreateModuleDevice(string stModuleId)
        {
            return new ModuleBuilder(_context, stModuleId);
        }

        /// <summary>
        /// Kept for the older interface; the group is built and placed exactly as by
        /// AddConnectorGroup2.
        /// </summary>
        public IBuilderConnectorGroup AddConnectorGroup()
        {
            return AddConnectorGroup2();
        }

        public IBuilderFixedAdapter CreateFixedAdapter(IBuilderModuleList modulList)
        {
            return new FixedAdapterBuilder(_context, modulList);
		}

        /// <summary>
        /// Wraps the given element under its own name and appends it to the shared ExtendedSettings
        /// element, which is created and placed in order on the first call.
        /// </summary>
        public void AddExtendedSetting(XmlElement xmlSetting)
        {
            if (_xmlExtendedSettings == null)
            {
                _xmlExtendedSettings = new NodeBuilder("ExtendedSettings");
                InsertChild(_xmlExtendedSettings);
            }

            NodeBuilder xmlTmp = new NodeBuilder(xmlSetting.Name, xmlSetting);
            _xmlExtendedSettings.AppendChild(xmlTmp);
        }

        /// <summary>
        /// Parses stSetting as a standalone XML document and adds its root element as the
        /// XmlElement overload does. The container is inserted before parsing, so text that makes
        /// LoadXml throw still leaves an empty ExtendedSettings element behind.
        /// </summary>
        public void AddExtendedSetting(String stSetting)
        {
            if (_xmlExtendedSettings == null)
            {
                _xmlExtendedSettings = new NodeBuilder("ExtendedSettings");
                InsertChild(_xmlExtendedSettings);
            }

            XmlDocument xmlTmp = new XmlDocument();
            // With no resolver, external resources referenced by the text are not fetched while
            // parsing.
            xmlTmp.XmlResolver = null;
            xmlTmp.LoadXml(stSetting);
            XmlElement xmlSetting = xmlTmp.DocumentElement;
            NodeBuilder xmlRes = new NodeBuilder(xmlSetting.Name, xmlSetting);
            _xmlExtendedSettings.AppendChild(xmlRes);
        }

        public void AddCustomType(XmlElement xmlCustomType)
        {
            _customTypeHelper.AddCustomType(xmlCustomType);
        }
        public void AddCustomType(string stCustomType)
        {
            _customTypeHelper.AddCustomType(stCustomType);
        }

        public IBuilderVarAdapter CreateVarAdapter()
        {
            return new VarAdapterBuilder(_context);
        }

        /// <summary>
        /// No start slot number is passed here. The overload below passes the decimal text of
        /// uiStartSlotNumber, so 1 becomes "1".
        /// </summary>
        public IBuilderSlotAdapter CreateSlotAdapter(int nCount, bool bAllowEmpty)
        {
            return new SlotAdapterBuilder(_context, nCount, bAllowEmpty, null);
        }
        public IBuilderSlotAdapter CreateSlotAdapter(int nCount, bool bAllowEmpty, uint uiStartSlotNumber)
        {
            return new SlotAdapterBuilder(_context, nCount, bAllowEmpty, uiStartSlotNumber.ToString());
        }

        public IBuilderModuleList CreateModuleList(IBuilderModule modul)
        {
            return new ModuleListBuilder(_context, modul);
        }
        #endregion

        #region IBuilderAddConnector
        public IBuilderConnector AddConnector(int nModuleType, String stInterface, IBuilderAdapter adapter)
        {
            return _addConnectorHelper.AddConnector(nModuleType, stInterface, adapter);
        }

        #endregion

        #region IBuilderAddParameter
        public IBuilderParameter AddParameter(int nParameterId, String stType, IBuilderStringRef name, IBuilderValueType defaultValueType)
        {
            return _addParameterHelper.AddParameter(nParameterId, stType, name, defaultValueType);
        }
        public IBuilderParameterSection AddParameterSection(IBuilderStringRef name)
        {
            return _addParameterHelper.AddParameterSection(name);
        }
        #endregion

        #region IBuilderSetExtendedDriverInfo
        public IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bNeedsBusCycle)
        {
            return _setDriverInfoHelper.SetExtendedDriverInfo(bNeedsBusCycle);
        }
        #endregion

        #region IBuilderAddConnector2

        public IBuilderConnector2 AddConnector2(int nModuleType, string stInterface, IBuilderAdapter adapter)
        {
            return _addConnectorHelper.AddConnector2(nModuleType, stInterface, adapter);
        }

        /// <summary>
        /// The group builder's root node goes through InsertChild, so it lands among the connector
        /// groups in s_childNames order. The builder is returned so the caller can fill it.
        /// </summary>
        public IBuilderConnectorGroup2 AddConnectorGroup2()
        {
            ConnectorGroupBuilder cgb = new ConnectorGroupBuilder(_context);
            NodeBuilder xmlConnectorSet = cgb.Value;
            InsertChild(xmlConnectorSet);
            return cgb;
        }

        #endregion

        #region IBuilderAddLogicalDevice
        public IBuilderLogicalDevice AddLogicalDevice()
        {
            return _addLogicalDeviceHelper.AddLogicalDevice();
        }
        #endregion

        #region IBuilderDependentDevice
        /// <summary>
        /// Each call appends the identification node (expected from a DeviceIdentificationBuilder)
        /// to one shared DependentDevice element. The first call creates that element without an
        /// AutoInsertDependentDevices attribute.
        /// </summary>
        public void AddDependentDevice(IBuilderDeviceIdentification deviceIdentification)
        {
            if (_xmlDependentDevice == null)
            {
                _xmlDependentDevice = new NodeBuilder("DependentDevice");
                InsertChild(_xmlDependentDevice);
            }

            _xmlDependentDevice.AppendChild((deviceIdentification as DeviceIdentificationBuilder).Value);
        }

        /// <summary>
        /// The flag is written only when this call creates the element. Example: after
        /// AddDependentDevice(id) the element exists, so AddDependentDevice(id2, true) appends id2
        /// but adds no attribute. Likewise, a later call with false does not change a value already
        /// written.
        /// </summary>
        public void AddDependentDevice(IBuilderDeviceIdentification deviceIdentification, bool bAutoInsertDevice)
        {
            if (_xmlDependentDevice == null)
            {
                _xmlDependentDevice = new NodeBuilder("DependentDevice");
                _xmlDependentDevice.AddBoolAttribute("AutoInsertDependentDevices", bAutoInsertDevice);
                InsertChild(_xmlDependentDevice);
            }

            _xmlDependentDevice.AppendChild((deviceIdentification as DeviceIdentificationBuilder).Value);
        }
        #endregion
    }
}
