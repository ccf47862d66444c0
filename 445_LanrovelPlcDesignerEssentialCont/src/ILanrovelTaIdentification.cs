using System;
using System.Linq;

namespace Lanrovel.PlcDesigner.Essential.Contracts
{
    /// <summary>
    /// Reads and changes the technology application identity of a controller. Product code,
    /// revision and ta number are tied together, so a change to one can require the others to be
    /// recalculated.
    /// </summary>
    public interface ILanrovelTaIdentification
    {
        /// <summary>
        /// Number of TAs concerning means PtaSelectionNumber
        /// </summary>
        uint TaPtaSelectionNumber
        {
            // Count of ta numbers in the PtaSelection list, going with TaFirstPtaNumber and
            // TaPtaNumber as its first and last entries.
            get;
        }

        /// <summary>
        /// First number of TA
        /// </summary>
        uint TaFirstPtaNumber
        {
            // Lower end of the PtaSelection range; TaPtaNumber is the upper end.
            get;
        }

        /// <summary>
        /// Last number of TA in PtaSelection list
        /// </summary>
        uint TaPtaNumber
        {
            // Upper end of the PtaSelection range, next to TaFirstPtaNumber.
            get;
        }


        /// <summary>
        /// Get Productcode of a device
        /// </summary>
        /// <param name="devObjPlc">Device object of the Plc</param>
        /// <returns>Productcode of Plc</returns>
        uint GetProductCode(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc);

        /// <summary>
        /// Get ProductcodeRevision of a device
        /// </summary>
        /// <param name="devObjPlc">Device object of the Plc</param>
        /// <returns>Productcode Revision of Plc</returns>
        uint GetProductCodeRevision(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc);

        /// <summary>
        /// Get ProductcodeRevision from firmwareVersion
        /// </summary>
        /// <param name="firmwareVersion">FirmwareVersion object of the Plc</param>
        /// <param name="taVersion">TaVersion of the Plc</param>
        /// <returns>Productcode Revision of Plc</returns>
        uint GetProductCodeRevisionFromFirmwareVersion(System.Version firmwareVersion, uint taVersion);

        /// <summary>
        /// Get Ta Version of the given Plc
        /// </summary>
        /// <param name="devObjPlc">Device object of the Plc</param>
        /// <returns>Ta Version of Plc</returns>
        byte GetTaVersion(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc);

        /// <summary>
        /// Calculate TaNumber from productcode
        /// </summary>
        /// <param name="productCode">Productcode</param>
        /// <returns>Ta number</returns>
        uint GetTaNumber(uint productCode);

        /// <summary>
        /// Get name of ta
        /// </summary>
        /// <param name="devObjPlc">Device object of the Plc</param>
        /// <returns>Name of ta</returns>
        string GetTaName(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc);

        /// <summary>
        /// Get description of ta
        /// </summary>
        /// <param name="devObjPlc">Device object of the Plc</param>
        /// <returns>Description of ta</returns>
        string GetTaDescription(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc);

        /// <summary>
        /// Get manufacturer of ta
        /// </summary>
        /// <param name="devObjPlc">Device object of the Plc</param>
        /// <returns>Manufacturer of ta</returns>
        string GetTaManufacturer(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc);

        /// <summary>
        /// Change TaNumber of the given productcode.
        /// Error check will not be done !!!
        /// </summary>
        /// <param name="devObjPlc">Device object which contains productcode</param>
        /// <param name="oldProductCode">Old productcode to change</param>
        /// <param name="newTaNumer">new Ta number to change in productcode</param>
        /// <returns>Changed productcode</returns>
        uint CalculateNewProductCode(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc, uint oldProductCode, uint newTaNumer);

        /// <summary>
        /// Set ta settings of the controller in one run
        /// in order to have only one recognition of ta
        /// </summary>
        /// <param name="guidController">Guid of the controller</param>
        /// <param name="taName">ta name of the new ta</param>
        /// <param name="taNumber">ta number of the new ta</param>
        /// <param name="taVersion">ta version of the new ta</param>
        /// <param name="manufacturer">manufacturer of the new ta</param>
        /// <returns>true: update succecssfully</returns>
        bool SetAllTaSettings(Guid guidController, string taName, uint taNumber, byte taVersion, string manufacturer);

        /// <summary>
        /// Check the productcode is consistent with firmwareVersion and ta number
        /// If not, make them consistent
        /// IMPORTANT: Only execute that function after Ta installation is successful
        /// </summary>
        /// <param name="guidController">Guid of the controller</param>
        void CheckAndUpdateProductCode(Guid guidController);
    }
}
