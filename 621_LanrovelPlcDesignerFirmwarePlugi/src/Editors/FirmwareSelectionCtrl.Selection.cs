/*
 * Handles a change of the firmware combo box by writing the chosen version and file name to the
 * LES field device of guidDevice. The selected text is looked up first in
 * firmwareManifestForVersion, then in firmwarePackageManifests, and nothing is written when
 * neither has it.
 */
using Lanrovel.PlcDesigner.Firmware.Plugin.FileHandler;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using System;
using Lanrovel.Engineering;
using System.IO;
using System.Linq;
using static Lanrovel.PlcDesigner.Firmware.Plugin.FileHandler.FirmwareFiles;

namespace Lanrovel.PlcDesigner.Firmware.Plugin.Editors
{
    public partial class FirmwareSelectionCtrl
    {
        /// <summary>
        /// Takes the selected firmware version into the device, the same way an upload from the
        /// controller does: version, file name (for a .pkg device the path to the .pkg inside the
        /// package's .tar.gz), dirty flag and changed config file.
        /// </summary>
        private void cbFirmware_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While ignoreSelection is set, selection changes write nothing to the device.
            if (this.ignoreSelection || this.cbFirmware.SelectedItem == null) return;

            ILesFieldDevice device = APEnvironment.LanrovelLesAdapter.GetLesDevice(this.guidDevice) as ILesFieldDevice;
            if (device == null) return;

            // new Version throws when the item text is not a version string such as "2.1.0".
            Version version = new Version(this.cbFirmware.SelectedItem.ToString());
            FirmWarePackageManifest firmware;
            if (!this.firmwareManifestForVersion.TryGetValue(version, out firmware))
            {
                firmware = this.firmwarePackageManifests?.FirstOrDefault(pkg => pkg.Version == version);
            }
            if (firmware == null) return;

            string firmwareFileName = firmware.FileName;
            // For a .pkg device whose stored firmware file differs, the module repository is
            // searched by the manifest file name without extension. The first match is turned into
            // a .pkg path, and without a match the manifest file name is kept.
            if (this.isPkgFile && firmware.FileName != device.DevDescCustomItems.FirmwareFile)
            {
                ReadOnlyCollection<FileInfo> resultquery = APEnvironment.EngineeringSystemProvider.ModuleRepositoryAccess.GetModules(Path.GetFileNameWithoutExtension(firmware.FileName));
                if (resultquery != null && resultquery.Count > 0)
                {
                    firmwareFileName = FirmwareFiles.GetPkgPath(resultquery[0].FullName);
                }
            }

            device.SetFirmwareVersion(firmware.Version.ToString());
            device.SetFirmwareFileName(firmwareFileName);
            device.SetDirtyFirmware();
            APEnvironment.LanrovelLesAdapter.SetFirmwareConfigFileHasChanged();

            // Devices that also keep the firmware in an ElreVia parameter get the same version and
            // file name written there.
            if (device.CheckIfFirmwareVersionMustStoredInElreviaParameter())
            {
                device.TransferFirmwareInformationsToElreViaParameter(firmware.Version.ToString(), firmwareFileName);
            }
        }
    }
}
