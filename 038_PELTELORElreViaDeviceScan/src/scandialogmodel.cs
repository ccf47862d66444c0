/*
 * Holds the state of a device scan dialog: the scanned devices, the selected scanned devices and
 * the GUID of the selected configured device, each raising its own change event when set. Internal
 * setters replace the whole list or value and then notify, while the public list properties hand
 * out new lists, so adding or removing on them leaves the stored lists unchanged.
 * CreateScannerItemList turns scanned devices into scanner items, and
 * UpdateSelectedConfiguredNodes reads the first selected row of a configured-devices view into
 * SelectedConfiguredDevice.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.IoMapping;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Scanner;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Command;
using PELTELOR.ElreVia.Core.LanguageModel;
using device = PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Preferences;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Command.OnlineCommands;
using PELTELOR.ElreVia.OnlineDialog;
using PELTELOR.ElreVia.Help;
using PELTELOR.ElreVia.Core.DeviceIdentification;
using PELTELOR.ElreVia.Core.Access;
using _3S.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// holds the parts of a device filter
    /// </summary>
    class DeviceFilter
    {
        public bool NotInProject = false;

        public int VendorId = -1;

        public int DeviceId = -1;

        public string DeviceType = string.Empty;
    }

    /// <summary>
    /// Identification whose properties each return fixed constants, the same for every instance.
    /// </summary>
    class EmptySlotIdentification : IDeviceIdentification
    {
        #region IIdentification Members

        public string Id
        {
            get { return "0000 0000"; }
        }

        public string Version
        {
            get { return "3.0.0.0"; }
        }

        #endregion


        public int Type
        {
            get { return 00; }
        }
    }

    public class ScanDialogModel : IScanViewModel2
	{
        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public ScanDialogModel()
        {

        }

        private LList<ScannerDeviceItem> _ScannedDevices = new LList<ScannerDeviceItem>();
		public event ScanViewEventHandler ScannedDevicesChanged;
		/// <summary>
		/// Only devices with a nonzero iDeviceType are converted, and a null list gives an empty
		/// result; for example, three devices with types 0, 5 and 0 give one item.
		/// </summary>
		internal static LList<ScannerDeviceItem> CreateScannerItemList(LList<ScannedDevice> scannedDevices)
		{
			LList<ScannerDeviceItem> lstItems = new LList<ScannerDeviceItem>();
			if (scannedDevices != null)
			{
				foreach (ScannedDevice si in scannedDevices)
				{
					if (si.iDeviceType != 0)
					{
						lstItems.Add(si.ToScannerItem());
					}
				}
			}
			return lstItems;
		}
		/// <summary>
		/// The set of all device descriptions.
		/// </summary>
		public List<ScannerDeviceItem> ScannedDevices
		{
			// Builds a new list on each read; a null stored list reads as empty.
			get
			{
				List<ScannerDeviceItem> lstItems = new List<ScannerDeviceItem>();
				if (this._ScannedDevices != null)
				{
					lstItems.AddRange(this._ScannedDevices);
				}
				return lstItems;
			}
		}
		public LList<ScannerDeviceItem> ScannedDevicesInternal
		{
			get
			{
				return this._ScannedDevices;
			}

			// The event fires on every assignment, even when the same list is set again, and
			// carries empty event args, so handlers read the property themselves.
			internal set
			{
                this._ScannedDevices = value;
				if (this.ScannedDevicesChanged != null)
                    this.ScannedDevicesChanged(this, new EventArgs());
			}
		}


		private LList<ScannerDeviceItem> _SelectedScannedDevices = new LList<ScannerDeviceItem>();
		public LList<ScannerDeviceItem> SelectedScannedDevicesInternal
		{
			get
			{
				return this._SelectedScannedDevices;
			}
			// Same pattern as ScannedDevicesInternal: replace the list, then raise
			// SelectedScannedDevicesChanged with empty event args.
			internal set
			{
                this._SelectedScannedDevices = value;
				if (this.SelectedScannedDevicesChanged != null)
                    this.SelectedScannedDevicesChanged(this, new EventArgs());
			}
		}

        /// <summary>
        /// The set of all device descriptions.
        /// </summary>
        public List<ScannerDeviceItem> SelectedScannedDevices
        {
            get
            {
                List<ScannerDeviceItem> lstItems = new List<ScannerDeviceItem>();
                if (this._SelectedScannedDevices != null)
                {
                    lstItems.AddRange(this._SelectedScannedDevices);
                }
                return lstItems;
            }
        }
        
		public event ScanViewEventHandler SelectedScannedDevicesChanged;

        private Guid _SelectedConfiguredDevice = Guid.Empty;
        public event ScanViewEventHandler SelectedConfiguredDeviceChanged;
        public Guid SelectedConfiguredDevice
        {
            get
            {
                return this._SelectedConfiguredDevice;
            }
            // Assigning Guid.Empty also raises the change event, which
            // UpdateSelectedConfiguredNodes uses to signal that nothing is selected.
            internal set
            {
                this._SelectedConfiguredDevice = value;

                if (this.SelectedConfiguredDeviceChanged != null)
                    this.SelectedConfiguredDeviceChanged(this, new EventArgs());
            }
        }

        internal void UpdateSelectedConfiguredNodes(TreeTableView configuredDevices)
		{
			// Only the first selected row counts, so when several rows are selected the others are
			// ignored.
			if (configuredDevices != null && configuredDevices.SelectedNodes != null && configuredDevices.SelectedNodes.Count > 0)
			{
				TreeTableViewNode node = configuredDevices.SelectedNodes[0];
				DeviceScanNode sNode = configuredDevices.GetModelNode(node) as DeviceScanNode;
				ScannedDevice sItem = sNode.ItemData;
				if (sItem != null)
				{
					// The configured-device GUID of the node's scan data becomes the selection;
					// every other path ends with Guid.Empty.
					this.SelectedConfiguredDevice = sItem.guidConfig;
					return;
				}
			}
			this.SelectedConfiguredDevice = Guid.Empty;
		}
        #endregion

    }
}
