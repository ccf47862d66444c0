using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.TaSettings
{
    /// <summary>
    /// Reads and writes the TA name, version, manufacturer and product code as parameters on the
    /// connectors of a PLC device object. Every parameter id comes from the device's DevDesc custom
    /// items.
    /// </summary>
    class TaIdentification : ILanrovelTaIdentification
    {
        /// <summary>
        /// A product code parameter that is missing is reported as this value. A code that cannot
        /// be parsed throws instead.
        /// </summary>
        public const uint InvalidProductCode = UInt32.MaxValue;     // max uint value

        /// <summary>
        /// TA part of product code consists of 10 bits 
        /// </summary>
        private const uint maskTAPartOfProductCode = 0x03FF;

        /// <summary>
        /// PTAs are selected between 10000
        /// </summary>
        public uint TaPtaSelectionNumber { get => 10000; }

        /// <summary>
        /// 100 PTAs for every TA number
        /// </summary>
        public uint TaPtaNumber { get => 100; }

        /// <summary>
        /// First number for any new PTA
        /// </summary>
        public uint TaFirstPtaNumber { get => TaPtaSelectionNumber; }

        /// <summary>
        /// Get product code of LESControllerDevice from DevDesc
        /// </summary>
        /// <param name="devObjPlc">PLC device to get product code from</param>
        /// <returns>Product code, InvalidProductCode if no product code parameter was found or 0 if the device is no LES controller.</returns>
        public uint GetProductCode(IDeviceObject devObjPlc)
        {
            // A device with no LES controller entry yields 0, which differs from
            // InvalidProductCode. Callers can use this to tell "not an LES controller" apart from
            // "no product code parameter".
            if (APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) is ILesControllerDevice lesControllerDevice)
            {
                return GetProductCode(lesControllerDevice, devObjPlc);
            }

            return (0);
        }

        /// <summary>
        /// Get product code of LESControllerDevice from DevDesc
        /// </summary>
        /// <param name="lesControllerDevice">LESControllerDevice to get product code from</param>
        /// <param name="devObjPlc">PLC device holding the product code parameter</param>
        /// <returns>Product code or InvalidProductCode if no product code parameter was found.</returns>
        internal static uint GetProductCode(ILesControllerDevice lesControllerDevice, IDeviceObject devObjPlc)
        {
            // Connectors are searched in order and the first connector that holds this parameter
            // id wins.
            long controllerIdProductCode = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdProductCode;

            IParameter prodCodeParam = null;
            foreach (IConnector connector in devObjPlc.Connectors)
            {
                prodCodeParam = connector.HostParameterSet.GetParameter(controllerIdProductCode);
                if (prodCodeParam != null)
                {
                    break;
                }
            }

            if (prodCodeParam == null)
            {
                return (InvalidProductCode);
            }

            uint productCode = InvalidProductCode;
            // The value must parse as a uint. A parameter that is present but unparsable throws
            // rather than returning InvalidProductCode.
            if (!UInt32.TryParse(prodCodeParam.Value, out productCode))
            {
                throw new Exception("No valid product code value in parameter in DevDesc");
            }

            return (productCode);
        }

        /// <summary>
        /// Get Revision number of LESControllerDevice from DevDesc
        /// </summary>
        /// <param name="devObjPlc">PLC device to get product revision from</param>
        /// <returns>Revision as UInt32 or 0 if no revision was found.</returns>
        public uint GetProductCodeRevision(IDeviceObject devObjPlc)
        {
            if (APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) is ILesControllerDevice lesControllerDevice)
            {
                return GetProductCodeRevision(lesControllerDevice, devObjPlc);
            }

            return (0);
        }

        /// <summary>
        /// Public entry point for callers that hold only a firmware version. See the static
        /// overload for the bit layout.
        /// </summary>
        public uint GetProductCodeRevisionFromFirmwareVersion(Version firmwareVersion, uint taVersion)
        {
            return GetProductCodeRevision(firmwareVersion, taVersion);
        }

        /// <summary>
        /// Get TA version from DevDesc
        /// </summary>
        /// <param name="devObjPlc">PLC device to get TA version from</param>
        /// <returns>TA version or 0 if the device is no LES controller</returns>
        public byte GetTaVersion(IDeviceObject devObjPlc)
        {
            if (APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) is ILesControllerDevice lesControllerDevice)
            {
                return GetTaVersion(lesControllerDevice, devObjPlc);
            }

            return 0;
        }

        public uint GetTaNumber(uint productCode)
        {
            return GetTaNumberFromProductCode(productCode);
        }

        /// <summary>
        /// Get PTA Name from DevDesc
        /// </summary>
        /// <param name="devObjPlc">PLC device to get PTA name from</param>
        /// <returns>Name as string or current project name if no name was given in DevDesc</returns>
        public string GetTaName(IDeviceObject devObjPlc)
        {
            if (APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) is ILesControllerDevice lesControllerDevice)
            {
                return GetTaName(lesControllerDevice, devObjPlc);
            }

            return ("");
        }

        /// <summary>
        /// Get PTA Description from DevDesc
        /// </summary>
        /// <param name="devObjPlc">PLC device to get PTA description from</param>
        /// <returns>Description as string or string.Empty if no name was given in DevDesc</returns>
        public string GetTaDescription(IDeviceObject devObjPlc)
        {
            if (APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) is ILesControllerDevice lesControllerDevice)
            {
                return GetTaDescription(lesControllerDevice, devObjPlc);
            }

            return ("");
        }

        /// <summary>
        /// Get PTA manufacturer from DevDesc
        /// </summary>
        /// <param name="devObjPlc">PLC device to get manufacturer name for PTA from</param>
        /// <returns>Manufacturer as string or "User" if no manufacturer is given in DevDesc</returns>
        public string GetTaManufacturer(IDeviceObject devObjPlc)
        {
            if (APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) is ILesControllerDevice lesControllerDevice)
            {
                return GetTaManufacturer(lesControllerDevice, devObjPlc);
            }

            return ("");
        }

        /// <summary>
        /// Sets all TA settings dependent on a new ta number
        /// </summary>
        /// <param name="guidController">PLC device to set TA settings changed settings</param>
        /// <param name="taName">The new name of the technical application</param>
        /// <param name="taNumber">The technical application number</param>
        /// <param name="taVersion">The new version of the technical application</param>
        /// <param name="manufactor">The new name of the technical application manufactor</param>
        public bool SetAllTaSettings(Guid guidController, string taName, UInt32 taNumber, byte taVersion, string manufactor)
        {

            // Returns false only when the guid is not an LES controller. After that point every
            // path returns true, including when nothing was written.
            if (!(APEnvironment.LanrovelLesAdapter.GetLesDevice(guidController) is ILesControllerDevice lesControllerDevice))
            {
                return (false);
            }

            int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject objToModify = null;

            //get param ids
            long controllerIdProductCode = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdProductCode;
            long controllerIdName = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdName;
            long controllerIdVersion = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdVersion;
            long controllerIdManufacturer = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdManufacturer;

            try
            {
                // The object is checked out for modification here. The finally block must hand it
                // back with SetObject even if a later step throws.
                objToModify = APEnvironment.ObjectMgr.GetObjectToModify(handle, guidController);
                if (objToModify.Object is IDeviceObject devObjPlc)
                {

                    IParameter currentProductCodeParameter = null;

                    foreach (IConnector connector in devObjPlc.Connectors)
                    {
                        // Name, manufacturer and version are written only on the first connector
                        // that carries the product code parameter. They are never written on a
                        // connector without it.
                        currentProductCodeParameter = connector.HostParameterSet.GetParameter(controllerIdProductCode);
                        if (currentProductCodeParameter != null)
                        {
                            IParameter subParameter = connector.HostParameterSet.GetParameter(controllerIdName);
                            if (subParameter != null)
                            {
                                subParameter.Value = taName;
                            }

                            subParameter = connector.HostParameterSet.GetParameter(controllerIdManufacturer);
                            if (subParameter != null)
                            {
                                subParameter.Value = manufactor;
                            }

                            subParameter = connector.HostParameterSet.GetParameter(controllerIdVersion);
                            if (subParameter != null)
                            {
                                // The version byte is stored as decimal text, so 3 is written as
                                // "3".
                                subParameter.Value = taVersion.ToString();
                            }

                            break;
                        }
                    }

                    // With no product code parameter, the name, manufacturer and version changes
                    // above are still committed by the finally block.
                    if (currentProductCodeParameter == null)
                    {
                        return (true);
                    }

                    uint oldProductCode = 0;
                    // A product code that cannot be parsed leaves the code untouched, but the
                    // other fields are still committed.
                    if (!UInt32.TryParse(currentProductCodeParameter.Value, out oldProductCode))
                    {
                        return (true);
                    }

                    // Only the low 10 bits of taNumber are used, so a taNumber of 1025 ends up as
                    // TA part 1.
                    uint newProductCode = CalculateNewProductCode(lesControllerDevice, oldProductCode, taNumber);

                    currentProductCodeParameter.Value = newProductCode.ToString();
                }
            }

            catch
            {
                // ignore exception 
            }

            finally
            {
                if (objToModify != null)
                {
                    IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(objToModify);

                    IEditor defaultEditor = null;
                    // An editor is passed only when exactly one is open for the object. Otherwise
                    // null is passed.
                    if (editors.Length == 1)
                    {
                        defaultEditor = editors[0];
                    }

                    APEnvironment.ObjectMgr.SetObject(objToModify, true, defaultEditor);
                }
            }

            return (true);
        }

        /// <summary>
        /// Recomputes the product code from the current TA part and writes it back only if it
        /// differs. For example, a DefaultProductCode base that changed in the DevDesc is applied
        /// while the TA number is kept.
        /// </summary>
        public void CheckAndUpdateProductCode(Guid guidController)
        {
            IDeviceObject devObjPlc = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidController)?.Object as IDeviceObject;
            if (devObjPlc == null)
            {
                return;
            }

            if (!(APEnvironment.LanrovelLesAdapter.GetLesDevice(guidController) is ILesControllerDevice lesControllerDevice))
            {
                return;
            }

            // check productCode
            uint oldProductCode = 0;
            // If the parameter is missing this is InvalidProductCode, all bits set. Its TA part is
            // then 0x3FF, which the recalculation keeps.
            oldProductCode = GetProductCode(lesControllerDevice, devObjPlc);

            uint newProductCode = CalculateNewProductCode(lesControllerDevice, oldProductCode, GetTaNumberFromProductCode(oldProductCode));

            if (oldProductCode != newProductCode)
            {
                // Only an object that was in read state before this method is handed back with
                // SetObject afterwards. An object that was already checked out for modification is
                // left to its current owner.
                bool isShortSimulationMetaObject = false;                   // indicator if device object metaobject was in read mode BEFORE! changes on it
                IDeviceObject myDevObjPlc = null;
                IMetaObject shortSimulationMetaObject = null;
                try
                {
                    shortSimulationMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, lesControllerDevice.DeviceObjectGuid);
                    if (!(shortSimulationMetaObject?.Object is IDeviceObject))
                    {
                        return;
                    }

                    if (!APEnvironment.ObjectMgr.IsObjectToModify(shortSimulationMetaObject))
                    {
                        // Set indicator if DEVICE OBJECT metaobject was in READ state before! We must set it back to READ state after changes were done
                        isShortSimulationMetaObject = true;
                    }

                    // This checks the object out for modification. The guid used is the LES
                    // device's DeviceObjectGuid, not guidController.
                    myDevObjPlc = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, lesControllerDevice.DeviceObjectGuid).Object as IDeviceObject;

                    IParameter currentProductCodeParameter = null;

                    long controllerIdProductCode = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdProductCode;
                    if (myDevObjPlc != null)
                    {
                        foreach (IConnector connector in myDevObjPlc.Connectors)
                        {
                            currentProductCodeParameter = connector.HostParameterSet.GetParameter(controllerIdProductCode);
                            if (currentProductCodeParameter != null)
                            {
                                break;
                            }
                        }
                    }
                    if (currentProductCodeParameter != null)
                    {
                        currentProductCodeParameter.Value = newProductCode.ToString();
                    }
                }
                finally
                {
                    // SetObject is skipped when the modify cast gave no device object. In that
                    // case the checked-out object is not handed back here.
                    if (isShortSimulationMetaObject && myDevObjPlc != null)
                    {
                        IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(myDevObjPlc.MetaObject);

                        IEditor defaultEditor = null;
                        if (editors.Length == 1)
                        {
                            defaultEditor = editors[0];
                        }

                        APEnvironment.ObjectMgr.SetObject(myDevObjPlc.MetaObject, true, defaultEditor);
                    }
                }
            }

        }

        public uint CalculateNewProductCode(IDeviceObject devObjPlc, uint oldProductCode, uint newTaNumer)
        {
            if (APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) is ILesControllerDevice lesControllerDevice)
            {
                return CalculateNewProductCode(lesControllerDevice, oldProductCode, newTaNumer);
            }

            return (0);
        }

        public static uint GetProductCodeRevision(ILesControllerDevice lesControllerDevice, IDeviceObject devObjPlc)
        {
            // The FirmwareVersion string must be parsable by System.Version, so at least
            // "major.minor" is needed. Otherwise the constructor throws.
            var firmwareVersion = new Version(lesControllerDevice.DevDescCustomItems.FirmwareVersion);
            uint taVersion = GetTaVersion(lesControllerDevice, devObjPlc);
            return GetProductCodeRevision(firmwareVersion, taVersion);
        }

        public static uint GetProductCodeRevision(ILesControllerDevice lesControllerDevice, uint taVersion)
        {

            Version firmwareVersion = new Version(lesControllerDevice.DevDescCustomItems.FirmwareVersion);

            return GetProductCodeRevision(firmwareVersion, taVersion);
        }

        /// <summary>
        /// Layout: Major in bits 16 and up, Minor in bits 8-15, taVersion added at bits 0-7. For
        /// example, firmware 2.5 with taVersion 3 gives 0x00020503 = 132355. Minor values above 255
        /// or taVersion values above 255 carry into the higher fields.
        /// </summary>
        public static uint GetProductCodeRevision(Version firmwareVersion, uint taVersion)
        {
            uint revision = (uint)((firmwareVersion.Major << 16) + (firmwareVersion.Minor << 8));

            revision += taVersion;

            return revision;
        }

        public static uint GetTaNumberFromProductCode(uint productCode)
        {
            // The TA number is the low 10 bits. For example, 0x12345 gives 0x345 = 837.
            return productCode & maskTAPartOfProductCode;
        }

        public static uint CalculateNewProductCode(ILesControllerDevice lesControllerDevice, uint oldProductCode, uint newTaNumer)
        {
            uint newProductCode;

            uint defaultProductCode = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.DefaultProductCode;
            // A non-zero DefaultProductCode from the DevDesc supplies the upper 22 bits and
            // overrides those of the old product code. The value 0 means no default is set.
            if (defaultProductCode > 0)
            {
                newProductCode = defaultProductCode & 0xfffffC00;                   // clear only ta part of product code
            }
            else
            {
                newProductCode = oldProductCode & 0xfffffC00;                       // Use productcode from DevDesc file
            }

            // The TA number is cut to 10 bits, so it cannot spill into the upper part of the code.
            newProductCode |= (newTaNumer & maskTAPartOfProductCode);

            return (newProductCode);
        }

        /// <summary>
        /// Get TA version from DevDesc
        /// </summary>
        /// <param name="lesControllerDevice">LESControllerDevice to get version from</param>
        /// <param name="devObjPlc">PLC device holding the version parameter</param>
        /// <returns>TA version or 1 if no version is given in DevDesc</returns>
        public static byte GetTaVersion(ILesControllerDevice lesControllerDevice, IDeviceObject devObjPlc)
        {
            long controllerIdTaVersion = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdVersion;
            // The id -1 marks a parameter that the DevDesc does not define. The defaults then
            // apply: version 1 here, empty name, empty description, "User" as manufacturer.
            if (controllerIdTaVersion == -1)
            {
                return 1;
            }

            IParameter taVersionParam = null;

            foreach (IConnector connector in devObjPlc.Connectors)
            {
                taVersionParam = connector.HostParameterSet.GetParameter(controllerIdTaVersion);
                if (taVersionParam != null)
                {
                    break;
                }
            }
            if (taVersionParam == null)
            {
                return 1;
            }

            byte taVersion;
            // The version must be a number from 0 to 255. Any other value throws instead of
            // falling back to 1.
            if (!byte.TryParse(taVersionParam.Value, out taVersion))
            {
                throw new Exception("No valid TA version value in parameter in DevDesc");
            }

            return (taVersion);
        }

        /// <summary>
        /// Get PTA Name from DevDesc
        /// </summary>
        /// <param name="lesControllerDevice">LESControllerDevice to get PTA name from</param>
        /// <param name="devObjPlc">PLC device holding the name parameter</param>
        /// <returns>Name as string or current project name if no name was given in DevDesc</returns>
        public static string GetTaName(ILesControllerDevice lesControllerDevice, IDeviceObject devObjPlc)
        {
            long nameParamId = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdName;
            if (nameParamId == -1)
            {
                return ("");
            }

            IParameter taNameParam = null;
            foreach (IConnector connector in devObjPlc.Connectors)
            {
                taNameParam = connector.HostParameterSet.GetParameter(nameParamId);
                if (taNameParam != null)
                {
                    break;
                }
            }

            // An empty or missing name falls back to the project file name without its extension.
            // When nameParamId is -1, an empty string is returned instead.
            if ((taNameParam == null) || String.IsNullOrEmpty(taNameParam.Value))
            {   
                string name = Path.GetFileNameWithoutExtension(APEnvironment.Engine.Projects.PrimaryProject.Path);
                return name != null ? name : "";
            }

            return (taNameParam.Value);
        }

        /// <summary>
        /// Get PTA Description from DevDesc
        /// </summary>
        /// <param name="lesControllerDevice">LESControllerDevice to get PTA description from</param>
        /// <param name="devObjPlc">PLC device holding the description parameter</param>
        /// <returns>Description as string or string.Empty if no name was given in DevDesc</returns>
        public static string GetTaDescription(ILesControllerDevice lesControllerDevice, IDeviceObject devObjPlc)
        {
            long descriptionParamId = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdDescription;
            if (descriptionParamId == -1)
            {
                return (String.Empty);
            }

            IParameter taDescriptionParam = null;
            foreach (IConnector connector in devObjPlc.Connectors)
            {
                taDescriptionParam = connector.HostParameterSet.GetParameter(descriptionParamId);
                if (taDescriptionParam != null)
                {
                    break;
                }
            }

            if (taDescriptionParam == null)
            {
                return (String.Empty);
            }

            // An empty value is returned as it is. Unlike name and manufacturer, the description
            // has no fallback.
            return (taDescriptionParam.Value);
        }

        /// <summary>
        /// Get PTA manufacturer from DevDesc
        /// </summary>
        /// <param name="lesControllerDevice">LESControllerDevice to get PTA manufacturer from</param>
        /// <param name="devObjPlc">PLC device holding the manufacturer parameter</param>
        /// <returns>Manufacturer as string or "User" if no manufacturer is given in DevDesc</returns>
        public static string GetTaManufacturer(ILesControllerDevice lesControllerDevice, IDeviceObject devObjPlc)
        {
            long manufacturerParamId = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdManufacturer;
            if (manufacturerParamId == -1)
            {
                return ("User");
            }

            IParameter taManufacturerId = null;
            foreach (IConnector connector in devObjPlc.Connectors)
            {
                taManufacturerId = connector.HostParameterSet.GetParameter(manufacturerParamId);
                if (taManufacturerId != null)
                {
                    break;
                }
            }

            if (taManufacturerId == null || String.IsNullOrEmpty(taManufacturerId.Value))
            {
                return ("User");
            }

            return (taManufacturerId.Value);
        }
    }
}
