/*
 * Reads settings for an application's PLC device from XML stored in the device's custom items.
 * GetDevDescValue finds an element by category and name, and the two public methods read an
 * attribute or the text of that element.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatOptDevices
{
    internal class PlcSettingsReader
    {
        private const string AttributeTargetSupportNonBootMmcFile = "TargetSupportNonBootMmcFile";
        private const string CategoryEtherCatSettings = "EtherCatSettings";
        private const string CategoryLesAdapter = "LES_Adapter";
        private const string CreateEtcMasterMmc = "CreateETCMasterMmcFile";
        private const string TargetDirectory = "TargetDirectory";
        private const string TrueValue = "true";

        public bool GetDeviceSupportsBoot(Guid applicationGuid)
        {
            // True only when the attribute value is exactly "true"; "True", a missing element or a
            // missing attribute give false.
            return this.GetDevDescValue(applicationGuid, CategoryEtherCatSettings, CreateEtcMasterMmc)?.Attribute(AttributeTargetSupportNonBootMmcFile)?.Value == TrueValue;
        }

        public string GetTargetDirectory(Guid applicationGuid)
        {
            // Returns the element's text, or null when the device or the element is missing.
            return this.GetDevDescValue(applicationGuid, CategoryLesAdapter, TargetDirectory)?.Value;
        }

        /// <summary>
        /// Parses each custom item with a matching category and non-blank data as XML and returns
        /// the first child element whose local name matches, searching items in order;
        /// XElement.Parse throws on malformed data.
        /// </summary>
        private XElement GetDevDescValue(Guid applicationGuid, string category, string name)
        {
            IDeviceObject plcDeviceObject = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(applicationGuid);

            if (plcDeviceObject == null)
            {
                return null;
            }

            return plcDeviceObject.CustomItems
                                  .OfType<ICustomItem>()
                                  .Where(e => e.Name == category && !string.IsNullOrWhiteSpace(e.Data))
                                  .SelectMany(e => XElement.Parse(e.Data).Elements())
                                  .FirstOrDefault(e => e.Name.LocalName == name);
        }
    }
}
