/*
 * Carries every input of one protocol generation run: output location, device and tool objects,
 * safety parameter storage, and the complete lists of safety tests and functions. The machine and
 * device data files are parsed into XDocuments once, in the constructor. A missing or malformed
 * file therefore makes construction throw, before any Word template is opened. Tag processors then
 * read the parsed documents and lists through the settable properties.
 */
extern alias OscilloscopeContract;
extern alias LanrovelModelations;
using OscilloscopeContract::Lanrovel.Engineering.Oscilloscope.Contracts;
using OscilloscopeContract::Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
using System.Xml.Linq;
using IDevice = LanrovelModelations::Lanrovel.Model.Device.IDevice;

namespace Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration
{
    internal class ProtocolGenerationArguments
    {
        public ProtocolGenerationArguments(
            string outputFileName,
            string machineDataPath,
            string deviceDataPath,
            ISafetyParameterValueStorage safetyParameterValueStorage,
            string softwareToolAndVersion,
            IDevice device,
            List<ISafetyTest> allSafetyTests,
            List<ISafetyFunction> allSafetyFunctions,
            string activeDeviceOutputFolderPath,
            IToolBase toolBase)
        {
            OutputFileName = outputFileName;
            // The machine data file is loaded before the device data file, so a bad machine file
            // throws before the device path is read.
            MachineData = GetXDocument(machineDataPath);
            DeviceData = GetXDocument(deviceDataPath);
            SafetyParameterValueStorage = safetyParameterValueStorage;
            SoftwareToolAndVersion = softwareToolAndVersion;
            Device = device;
            AllSafetyTests = allSafetyTests;
            AllSafetyFunctions = allSafetyFunctions;
            ActiveDeviceOutputFolderPath = activeDeviceOutputFolderPath;
            ToolBase = toolBase;
        }

        internal IDevice Device { get; set; }

        internal IToolBase ToolBase { get; set; }

        internal string OutputFileName { get; set; }

        internal string ActiveDeviceOutputFolderPath { get; set; }

        internal string SoftwareToolAndVersion { get; set; }

        internal XDocument MachineData { get; set; }

        internal XDocument DeviceData { get; set; }

        internal ISafetyParameterValueStorage SafetyParameterValueStorage { get; set; }

        internal List<ISafetyTest> AllSafetyTests { get; set; }

        internal List<ISafetyFunction> AllSafetyFunctions { get; set; }

        /// <summary>
        /// Loads and parses the whole file eagerly, and the result is held for the lifetime of the
        /// arguments object.
        /// </summary>
        private XDocument GetXDocument(string filePath)
        {
            var xmlDocument = XDocument.Load(filePath);
            return xmlDocument;
        }
    }
}
