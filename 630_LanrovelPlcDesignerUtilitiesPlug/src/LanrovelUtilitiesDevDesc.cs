/*
 * Reads PLC device description data from the primary project. One path walks a device GUID up to
 * its top-level host object and gives that device object to a custom items reader. The other path
 * looks up the device description in the device repository and reads one value from its target
 * settings. It builds an XPath query from the section and setting names to find that value. When a
 * project, object, description or node is missing, the lookups return null or an empty string.
 */
using System;
using System.Xml.XPath;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    internal class LanrovelUtilitiesDevDesc : Contracts.ILanrovelUtilitiesDevDesc2, Contracts.ILanrovelUtilitiesDevDesc
    {
        #region INTERFACE IMPLEMENTATIONS

        /// <summary>
        /// Copy all settings from DevDescProject item in plc device description to this
        /// </summary>
        public Contracts.IDevDescCustomItemsPlc ReadDevDescCustomItemsPlc(Guid guidDevice)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return null;
            }

            int iprojecthandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // The GUID may name any object in the tree; the host stub follows parent links up to
            // the top-level object.
            IMetaObjectStub stubPlcDevice = APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(iprojecthandle, guidDevice);
            if (stubPlcDevice == null)
            {
                return null;
            }

            IMetaObject moPlcDev = APEnvironment.ObjectMgr.GetObjectToRead(iprojecthandle, stubPlcDevice.ObjectGuid);
            // If the top-level object is not a device, the result is null.
            IDeviceObject plcDevObj = moPlcDev.Object as IDeviceObject;
            if (plcDevObj == null)
            {
                return null;
            }

            return this.ReadDevDescCustomItemsPlc(plcDevObj);
        }

        public Contracts.IDevDescCustomItemsPlc ReadDevDescCustomItemsPlc(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj)
        {
            DevDescCustomItemsPlc plcDevDescCustomItems = new DevDescCustomItemsPlc();
            plcDevDescCustomItems.Read(devObj);

            return plcDevDescCustomItems;
        }

        public string GetDevDescExtendedSettings(IDeviceObject devObj, string sectionName, string settingName)
        {
            // Any lookup that fails from here on also returns string.Empty, never null.
            if ((sectionName == string.Empty) || (settingName == string.Empty) || (devObj == null))
            {
                return string.Empty;
            }

            // Extended settings are only available through IDeviceDescription12; other
            // descriptions give an empty string.
            IDeviceDescription12 devDescription = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>().GetDevice(devObj.DeviceIdentification) as IDeviceDescription12;
            if (devDescription == null)
            {
                return string.Empty;
            }

            XPathNavigator navExtSett = devDescription.GetExtendedSettings(
                "TargetSettings",
                "http://www.3s-software.com/schemas/TargetSettings-0.1.xsd");
            if (navExtSett == null)
            {
                return string.Empty;
            }

            System.Xml.XmlNamespaceManager nm = new System.Xml.XmlNamespaceManager(navExtSett.NameTable);
            // The ts prefix is bound to the schema namespace so that the qualified names in the
            // query match the settings elements.
            nm.AddNamespace("ts", "http://www.3s-software.com/schemas/TargetSettings-0.1.xsd");

            System.Text.StringBuilder strPath = new System.Text.StringBuilder();
            // Comma-separated names become nested section steps; empty and blank parts are
            // dropped.
            string[] sectionLevels = (sectionName ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string section in sectionLevels)
            {
                string seclevel = section.Trim();

                if (!string.IsNullOrEmpty(seclevel))
                {
                    strPath.Append("ts:section[@name='");
                    strPath.Append(seclevel);
                    strPath.Append("']/");
                }
            }

            // Example: for sections "A, B" and setting "X" the query is
            // ts:section[@name='A']/ts:section[@name='B']//ts:setting[@name='X']/ts:value. With no
            // sections it starts at the root as /ts:setting[...].
            strPath.Append("/ts:setting[@name='");
            strPath.Append(settingName);
            strPath.Append("']/ts:value");

            // Only the first matching value node is read.
            XPathNavigator settingValueQuery = navExtSett.SelectSingleNode(strPath.ToString(), nm);
            if (settingValueQuery == null)
            {
                return string.Empty;
            }
            return settingValueQuery.Value;
        }
        #endregion
    }
}
