/*
 * Fills a firmware editor page for one device. When the window handle is created, it collects the
 * device's own firmware version plus any matching firmware package versions and shows them in a
 * drop-down list. For safety devices, it shows the base and selected safety firmware versions read
 * from XML files in the module repository. GetSafetyVersionFromXml depends on
 * firmwareManifestForVersion being filled first, so OnHandleCreated fills that map before it calls
 * SetSafetyFirmwareFields. The page also subscribes to upload notifications so it can re-select
 * the version a controller reported, and unsubscribes when the handle is destroyed.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.PlcDesigner.Firmware.Plugin.FileHandler;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using static Lanrovel.PlcDesigner.Firmware.Plugin.FileHandler.FirmwareFiles;


namespace Lanrovel.PlcDesigner.Firmware.Plugin.Editors
{



    public partial class FirmwareSelectionCtrl : System.Windows.Forms.UserControl, IEditorPage
    {
        /// <summary>
        /// Picks which SafetyVersion entry counts in the XML: ES matches a Type containing
        /// "extended" and AS matches "advanced". BS is the fallback for unlisted devices and
        /// matches no entry.
        /// </summary>
        private enum SafetyType
        {
            ES = 0,
            AS,
            BS
        }

        // Device identification prefix is assumed to contain vendor and family IDs (e.g. "3B_19000000", "3B_69000000")
        private static readonly IReadOnlyDictionary<string, SafetyType> SafetyTypeByDeviceIdPrefix =
            new Dictionary<string, SafetyType>(StringComparer.Ordinal)
            {
                { "3B_1900C000", SafetyType.ES },

                { "3B_1900C001", SafetyType.ES },

                { "3B_1902C000", SafetyType.ES },

                { "3B_1902C001", SafetyType.ES },

                { "3B_69075003", SafetyType.ES },

                { "3B_69075005", SafetyType.AS }
            };

        // Dictionary to store zip file and version

        Dictionary<Version, FirmWarePackageManifest> firmwareManifestForVersion = new Dictionary<Version, FirmWarePackageManifest>();
        public FirmwareSelectionCtrl()
        {
            InitializeComponent();
        }

        public FirmwareSelectionCtrl(IConnectorEditor editor)
        {
            InitializeComponent();
            this.Editor = editor;
        }
        /// <summary>
        /// True only while this control sets cbFirmware itself. The finally block in
        /// OnHandleCreated always clears it again.
        /// </summary>
        bool ignoreSelection;
        /// <summary>
        /// Globale Id des Devices
        /// </summary>
        Guid guidDevice;

        /// <summary>
        /// Set from whether the device description's firmware file is a package zip. No shown code
        /// reads it.
        /// </summary>
        bool isPkgFile;

        /// <summary>
        /// The matching packages returned by FirmwareFiles. It can be null, in which case only the
        /// device's own version is offered.
        /// </summary>
        List<FirmWarePackageManifest> firmwarePackageManifests;
        const long PAR_ID_FIRMWARE_CHANGED = 0x80000000;
        const long PAR_ID_NEW_FIRMWARE_VERSION = 0x81000000;
        const string PAR_NAME_NEW_FIRMWARE_VERSION = "NewFirmwareVersion";
        const long PAR_ID_NEW_FIRMWARE_FILENAME = 0x81000001;
        const string PAR_NAME_NEW_FIRMWARE_FILENAME = "NewFirmwareFileName";

        /// <summary>
        /// Does nothing beyond the base call when no editor was passed in, so the parameterless
        /// constructor gives an empty page.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            try
            {
                if (null == Editor)
                {
                    return;
                }
                IConnector connector = Editor.ConnectorEditorFrame.GetConnector(Editor.ConnectorId, false);

                guidDevice = connector.GetDeviceObject().MetaObject.ObjectGuid;

                ILesFieldDevice lesFieldDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(guidDevice) as ILesFieldDevice;
                if (null != lesFieldDevice)
                {
                    isPkgFile = FirmwareFiles.IsFirmwarePkgZipFile(lesFieldDevice.DevDescCustomItems.FirmwareFile);
                    tbOriginalVersion.Text = lesFieldDevice.DevDescCustomItems.FirmwareVersion;
                    // The device's own version is entered first, so if a matching package has the
                    // same version, the map keeps this entry instead of the package's.
                    FirmWarePackageManifest currentAvailablePkg = new FirmWarePackageManifest(new Version(lesFieldDevice.DevDescCustomItems.FirmwareVersion), lesFieldDevice.DevDescCustomItems.FirmwareFile);
                    firmwareManifestForVersion.Add(currentAvailablePkg.Version, currentAvailablePkg);
                    SortedList<string, string> versions = new SortedList<string, string>();
                    versions.Add(lesFieldDevice.DevDescCustomItems.FirmwareVersion, lesFieldDevice.DevDescCustomItems.FirmwareVersion);
                    firmwarePackageManifests = FirmwareFiles.GetMatchingFirmwarePackageManifest(lesFieldDevice);
                    if (firmwarePackageManifests != null)
                    {
                        foreach (FirmWarePackageManifest pkg in firmwarePackageManifests)
                        {
                            if (!versions.Keys.Contains(pkg.VersionAsString()))
                            {
                                versions.Add(pkg.VersionAsString(), pkg.VersionAsString());
                            }
                            if (!firmwareManifestForVersion.ContainsKey(pkg.Version))
                            {
                                firmwareManifestForVersion.Add(pkg.Version, pkg);
                            }
                        }
                    }
                    // Items are added only here, so cbFirmware ends up holding the original
                    // version plus each distinct package version.
                    foreach (string versionItem in versions.Values)
                    {
                        cbFirmware.Items.Add(versionItem);
                    }
                    this.ignoreSelection = true;
                    // This reads the device's current firmware version, which can differ from the
                    // description's original version shown in tbOriginalVersion.
                    string strVersion = lesFieldDevice.GetFirmwareVersion();
                    if (strVersion != null)
                    {
                        try
                        {
                            // With the DropDownList style, setting Text selects the item whose
                            // text matches. If no item matches, the selection is left alone.
                            cbFirmware.Text = FirmWarePackageManifest.VersionAsString(new Version(strVersion));
                        }
                        catch
                        {
                            //Should not occurr normally, but sometime the device description has version WMMMM.PPPF , and it cannot be
                            //converted to type Version.
                        }
                    }

                    // The device identification is read from the primary project's object. Safety
                    // fields are set only when that object is an IDeviceObject.
                    IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, this.guidDevice).Object as IDeviceObject;
                    string deviceId = string.Empty;
                    if (deviceObject != null)
                    {
                        deviceId = deviceObject.DeviceIdentification.Id;
                        SetSafetyFirmwareFields(deviceId);
                    }
                    this.ignoreSelection = false;

                    ((Plugin)APEnvironment.LanrovelFirmware).OnFirmwareWasChangedByUploadFromController += DownUploadManager_OnFirmwareWasChangedByUploadFromController;
                }
            }
            finally
            {
                // This runs even after an early return or an exception, so the flag is cleared and
                // the base handler always runs.
                this.ignoreSelection = false;
                base.OnHandleCreated(e);
            }
        }

        /// <summary>
        /// Returns an empty string when the version is not in firmwareManifestForVersion, when no
        /// XML file matches, or when the device resolves to BS.
        /// </summary>
        private string GetSafetyVersionFromXml(Version version, string deviceId)
        {
            string foundSafetyVersion = "";
            FirmWarePackageManifest foundManifest;
            IModuleRepositoryAccess moduleRepository =
                APEnvironment.EngineeringSystemProvider.ModuleRepositoryAccess;
            if (this.firmwareManifestForVersion.TryGetValue(version, out foundManifest) &&
                foundManifest != null)
            {
                // Strips two extensions, so a file name like "name.pkg.zip" becomes the package
                // name "name" used to look up repository modules.
                var packageName = Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(foundManifest.FileName));

                var foundModules = moduleRepository.GetModules(packageName);
                foreach (FileInfo fileInfo in foundModules)
                {
                    if (fileInfo.Extension == ".xml")
                    {
                        FileInfo XmlFile = fileInfo;
                        try
                        {
                            using (FileStream fs = XmlFile.OpenRead())
                            {
                                XmlDocument doc = new XmlDocument();
                                doc.Load(fs);
                                var temp = doc.SelectSingleNode("//ProductFamily");
                                string productFamily = "";
                                if (temp != null)
                                {
                                    productFamily = temp.InnerText;
                                }
                                // The product family is read from the XML and passed on, but
                                // GetCorrectSafetyType decides from deviceId alone.
                                SafetyType correctType = GetCorrectSafetyType(productFamily, deviceId);
                                // Each matching node overwrites the result, so the last matching
                                // SafetyVersion node in the last readable XML file wins.
                                foreach (XmlNode e in doc.SelectNodes("//SafetyVersion"))
                                {
                                    if (e != null)
                                    {
                                        // A node without a Type attribute yields null here. The
                                        // ToLower call below then throws, and the catch skips the
                                        // rest of that file.
                                        var type = e.Attributes?["Type"]?.Value;

                                        if ((correctType == SafetyType.ES && type.ToLower().Contains("extended")) ||
                                            (correctType == SafetyType.AS && type.ToLower().Contains("advanced")))
                                        {
                                            foundSafetyVersion = e.InnerText;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }

                    }
                }
            }

            return foundSafetyVersion;
        }

        /// <summary>
        /// Every key has the same length and all keys differ, so at most one prefix can match and
        /// the dictionary's order does not matter. For example, "3B_69075005..." gives AS, and an
        /// unlisted ID gives BS.
        /// </summary>
        private SafetyType GetCorrectSafetyType(string productFamily, string deviceId)
        {
            // Exact prefix match against the device identification
            foreach (var kvp in SafetyTypeByDeviceIdPrefix)
            {
                if (deviceId.StartsWith(kvp.Key, StringComparison.Ordinal))
                {
                    return kvp.Value;
                }
            }

            return SafetyType.BS;
        }

        /// <summary>
        /// Uses the same prefixes as GetCorrectSafetyType, so a device is a safety device exactly
        /// when that method would return ES or AS.
        /// </summary>
        private static bool IsSafetyDevice(string deviceId)
        {
            return SafetyTypeByDeviceIdPrefix.Keys.Any(prefix => deviceId.StartsWith(prefix, StringComparison.Ordinal));
        }

        /// <summary>
        /// The base safety version comes from the original firmware version, and the used version
        /// from the selected drop-down item. Both are parsed as Version.
        /// </summary>
        private void SetSafetyFirmwareFields(string deviceId)
        {
            string safetyVersion = "";
            string usedSafetyVersion = "";
            bool isSafetyDevice = IsSafetyDevice(deviceId);
            if (isSafetyDevice)
            {
                safetyVersion = GetSafetyVersionFromXml(new Version(this.tbOriginalVersion.Text), deviceId);
            }
            // All four safety controls are hidden together unless a base safety version was found
            // for a listed device.
            if (safetyVersion == string.Empty || !isSafetyDevice)
            {
                this.tbBaseSafetyFirmware.Visible = false;
                this.tbUsedSafetyFirmware.Visible = false;
                this.lbSafetyFirmware.Visible = false;
                this.lbBaseFirmware.Visible = false;
            }
            else
            {
                this.tbBaseSafetyFirmware.Text = safetyVersion;
                ComponentResourceManager resources = new ComponentResourceManager(typeof(FirmwareSelectionCtrl));
                // The resource text is appended, not assigned, so each call adds it to label4
                // again. Only OnHandleCreated calls this method.
                label4.Text += resources.GetString("InfoTextSafetyExtension");
                usedSafetyVersion = this.cbFirmware.SelectedItem == null ? string.Empty : GetSafetyVersionFromXml(new Version(this.cbFirmware.SelectedItem.ToString()), deviceId);
                if (usedSafetyVersion == string.Empty)
                {
                    // A placeholder is shown when nothing is selected or no safety version exists
                    // for the selected version.
                    this.tbUsedSafetyFirmware.Text = "--";
                }
                else
                {
                    // Set the found safety version in the text field
                    this.tbUsedSafetyFirmware.Text = usedSafetyVersion;
                }
            }
        }

        /// <summary>
        /// Removes the handler added in OnHandleCreated, so the plugin does not keep a reference to
        /// this control after its handle is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            ((Plugin)APEnvironment.LanrovelFirmware).OnFirmwareWasChangedByUploadFromController -= DownUploadManager_OnFirmwareWasChangedByUploadFromController;
        }



        #region IEditorPage Members

        public PELTELOR.ElreVia.DeviceEditor.IConnectorEditor Editor { get; set; }

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Lanrovel.PlcDesigner.Firmware.Plugin.Properties.Resources.Firmware; }
        }

        #endregion

        /// <summary>
        /// Reacts only to events for this page's device. A null event argument compares as unequal
        /// to the device Guid and is ignored.
        /// </summary>
        private void DownUploadManager_OnFirmwareWasChangedByUploadFromController(object sender, FirmwareWasChangedByUploadFromControllerEventArgs e)
        {
            if (e?.GuidDevice == this.guidDevice)
            {
                ILesFieldDevice lesFieldDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(guidDevice) as ILesFieldDevice;
                if (lesFieldDevice != null)
                {
                    // The flag is raised around the programmatic change to cbFirmware and lowered
                    // again after the try, whether or not parsing the version failed.
                    this.ignoreSelection = true;
                    try
                    {
                        cbFirmware.Text = FirmWarePackageManifest.VersionAsString(new Version(lesFieldDevice.GetFirmwareVersion()));
                    }
                    catch
                    {
                        // The reported version may not be convertible to type Version.
                    }
                    this.ignoreSelection = false;
                }
            }
        }
    }
}
