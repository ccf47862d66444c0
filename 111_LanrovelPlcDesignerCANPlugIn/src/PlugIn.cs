using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Lanrovel.PlcDesigner.CAN.PlugIn.EasyExportImport;
using Lanrovel.PlcDesigner.CAN.PlugIn.EdsFile;

namespace Lanrovel.PlcDesigner.CAN.PlugIn
{
    /// <summary>
    /// The CAN services of the PLC designer: creation of the CAN device description (EDS) file of a controller.
    /// </summary>
    public interface ILanrovelCan
    {
        /// <summary>
        /// True when the controller's project LXD file exists, so that its EDS file can be created.
        /// </summary>
        bool EdsFileCreationIsPossible(Guid guidPlcDevice);

        /// <summary>
        /// Creates the EDS file of the controller from the template; errorMessage tells why it failed.
        /// </summary>
        bool EdsFileCreate(Guid guidPlcDevice, string fileNameTemplate, string fileNameTarget, ref string errorMessage);
    }

    /// <summary>
    /// The CAN plug-in as the host creates it.
    /// </summary>
    [TypeGuid("{6C1F2B9E-4D0A-4E8B-9B57-2E1A0C3D7F11}"), SystemInterface("Lanrovel.PlcDesigner.CAN.PlugIn.ILanrovelCan")]
    internal class PlugIn : ILanrovelCan, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Once all plug-ins are there, the EDS export is offered through the LES adapter's export functions.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.LanrovelLesAdapter?.RegisterEasyExportImportFunction(new EasyExportImportService());
        }

        public bool EdsFileCreationIsPossible(Guid guidPlcDevice)
        {
            return EdsGenerator.CanCreate(guidPlcDevice);
        }

        public bool EdsFileCreate(Guid guidPlcDevice, string fileNameTemplate, string fileNameTarget, ref string errorMessage)
        {
            return EdsGenerator.Create(guidPlcDevice, fileNameTemplate, fileNameTarget, ref errorMessage);
        }
    }
}
