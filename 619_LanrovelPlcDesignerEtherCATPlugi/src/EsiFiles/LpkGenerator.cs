/*
 * Generates ESI files for a controller device into a temporary folder, using templates held in the
 * device's additional files. Create picks the motion template when isCia402Application is set and
 * the standard one otherwise, gathers identification data once, and writes an on-board file under
 * the given base name. When a field-bus template also exists, it writes a second file with bit 12
 * set in the product code and a name built by GetFileNameWithoutExtension, which encodes the same
 * flag. CanGenerateEsi applies the same template test that Create depends on.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EsiFiles
{
    internal class LpkGenerator
    {
        /// <summary>
        /// Flags ORed into the product code to mark the slave interface: 0x0 leaves on-board codes
        /// unchanged, while 0x1 &lt;&lt; 12 = 0x1000 marks the field-bus module.
        /// </summary>
        private const uint ETC_SLAVE_INTERFACE_TO_ON_BOARD_MASK = 0x0;
        private const uint ETC_SLAVE_INTERFACE_TO_FIELD_BUS_MASK = 0x1 << 12;

        /// <summary>
        /// Returns without output when the chosen template is missing or the device is not an
        /// ILesControllerDevice. The Version and Convert.ToInt32 calls run outside any catch, so an
        /// unparsable firmware string or a taNumber above int.MaxValue throws to the caller.
        /// </summary>
        public static void Create(DirectoryInfo tempFolder, string baseProjectFileName, IDeviceObject devicePlc, bool isCia402Application)
        {
            IRepositoryFileReference2 esiTemplate;
            if (!isCia402Application)
            {
                esiTemplate = GetEsiTemplate(devicePlc);
            }
            else
            {
                esiTemplate = GetEsiTemplateCia402(devicePlc);
            }

            if (esiTemplate == null)
            {
                return;
            }

            ILesControllerDevice lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(devicePlc.MetaObject.ObjectGuid) as ILesControllerDevice;

            if (lesControllerDevice == null)
            {
                return;
            }

            uint productCodeAp = APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCode(devicePlc);
            byte tmpVersionAp = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaVersion(devicePlc);
            Version firmwareVersionAp = new Version(lesControllerDevice.DevDescCustomItems.FirmwareVersion);
            int taNumberAp = Convert.ToInt32(APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaNumber(productCodeAp));
            string taNameAp = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaName(devicePlc);
            string tadDescriptionAp = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaDescription(devicePlc);
            string taManufacturerAp = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaManufacturer(devicePlc);

            // 1. create etc for on board
            FileInfo templateFileOnBoard = new FileInfo(esiTemplate.GetFilePath);
            APEnvironment.LanrovelEtherCat.CreateEsiFile(lesControllerDevice, templateFileOnBoard.FullName,
                                                      taNameAp, tadDescriptionAp, taManufacturerAp,
                                                      productCodeAp, firmwareVersionAp, taNumberAp, 
                                                      tmpVersionAp, tempFolder.FullName, baseProjectFileName);

            // The field-bus file reuses all identification values and changes only the file name
            // and the product code, e.g. 0x02006030 | 0x1000 = 0x02007030.
            esiTemplate = devicePlc.DeviceInfo.AdditionalFiles["TemplateEsiFileEtcFieldbus"] as IRepositoryFileReference2;
            if (esiTemplate != null)
            {
                string tempPlcProjectFileName = GetFileNameWithoutExtension(devicePlc, true);

                templateFileOnBoard = new FileInfo(esiTemplate.GetFilePath);
                APEnvironment.LanrovelEtherCat.CreateEsiFile(lesControllerDevice, templateFileOnBoard.FullName,
                                                          taNameAp, tadDescriptionAp, taManufacturerAp,
                                                          productCodeAp | ETC_SLAVE_INTERFACE_TO_FIELD_BUS_MASK, firmwareVersionAp, taNumberAp,
                                                          tmpVersionAp, tempFolder.FullName, tempPlcProjectFileName);
            }

        }

        private static IRepositoryFileReference2 GetEsiTemplate(IDeviceObject devicePlc)
        {
            return devicePlc.DeviceInfo.AdditionalFiles["TemplateEsiFile"] as IRepositoryFileReference2;
        }
        private static IRepositoryFileReference2 GetEsiTemplateCia402(IDeviceObject devicePlc)
        {
            return devicePlc.DeviceInfo.AdditionalFiles["TemplateEsiFileMotion"] as IRepositoryFileReference2;
        }

        public static bool CanGenerateEsi(IDeviceObject devicePlc)
        {
            return GetEsiTemplate(devicePlc) != null || GetEsiTemplateCia402(devicePlc) != null;
        }

        /// <summary>
        /// Builds a name of the form prefix, six flag digits, _taNumber, then _0x followed by major
        /// (4 hex digits), minor (2) and Ta version (2). Any exception, including a missing
        /// controller device, is shown through the message service and turns into null.
        /// </summary>
        private static string GetFileNameWithoutExtension(IDeviceObject devObjPlc, bool forEtcFieldBusModule)
        {
            try
            {
                ILesControllerDevice lesCtrlDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) as ILesControllerDevice;
                if (lesCtrlDevice == null)
                {
                    throw new Exception("No LesControllerDevice");
                }

                uint productCode = APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCode(devObjPlc);
                //add a flag to determine its kind
                if (forEtcFieldBusModule)
                {
                    productCode |= ETC_SLAVE_INTERFACE_TO_FIELD_BUS_MASK;
                }
                else
                {
                    productCode |= ETC_SLAVE_INTERFACE_TO_ON_BOARD_MASK;
                }

                Version firmwareVersion = new Version(lesCtrlDevice.DevDescCustomItems.FirmwareVersion);
                var productCodeTaEditor = lesCtrlDevice.DevDescCustomItems.ProductCodeTAEditor;

                string esiFileName = lesCtrlDevice.DevDescCustomItems.LpkFile.PrefixLpkFileName;

                // Walks bits 15 down to 10 of the product code and writes 1 or 0 for each; with
                // only the field-bus bit 0x1000 set, the digits are 000100.
                uint mask = 0x8000;

                //we generate 6 digits from the upper bits of the product code
                for (int i = 0; i < 6; i++)
                {
                    if ((productCode & mask) != 0)
                    {
                        esiFileName += "1";
                    }
                    else
                    {
                        esiFileName += "0";
                    }

                    mask >>= 1;
                }

                //3. construct the esi file name (String.Format produce 2 digit examples like 02006030 => 0x02006030)
                uint taNumber = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaNumber(productCode);

                // E.g. prefix P, digits 000100, taNumber 5, firmware 1.2 and Ta version 3 give
                // P000100_5_0x00010203; taNumber is taken from the product code after the flag was
                // added.
                byte tmpVersion = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaVersion(devObjPlc);
                //respect taV
                esiFileName = string.Format("{0}_{1}_0x{2:X04}{3:X02}{4:X02}", esiFileName, taNumber.ToString(),
                                                                                              firmwareVersion.Major, firmwareVersion.Minor, tmpVersion);
                return esiFileName;
            }
            catch (Exception ex)
            {
                PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error(string.Format("An error occured in method LpkGenerator.GetPlcProjectLpkFileName\n\nError Message:\n{0}", ex.Message));
            }
            return null;
        }
    }
}
