using System;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.EtherCAT.Contracts
{
    /// <summary>
    /// The EtherCAT plug-in's system interface (PlugInMain's SystemInterface): the ESI file of a PLC device.
    /// </summary>
    public interface ILanrovelEtherCat
    {
        string EsiFileNameExtensionIntern { get; }

        bool CreateEsiFile(ILesControllerDevice lesControllerDevice, string sourcePath, string taName, string taDescription, string taManufacturer, uint productCode, Version firmwareVersion, int taNumber, byte taVersion, string tempFolderPath, string baseOutputName);

        string GetPlcProjectEsiFileName(Guid guidPlcDevice, string esiFileName);
    }
}
