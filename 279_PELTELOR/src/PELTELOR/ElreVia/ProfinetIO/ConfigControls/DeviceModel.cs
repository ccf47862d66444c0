/*
 * Holds the settings of a device dialog and moves them between the host parameter set and
 * properties that raise change notifications. LoadData fills the properties from a loaded
 * DeviceConfig and from parameters 3 or 4 (filename) and 19 (substitution mode). SaveData writes
 * them back to parameter 2's struct, 3 or 4, 5, the controller options struct and 19. The config
 * and fileNameCIFX fields that LoadData sets decide what SaveData writes, so LoadData must run
 * first. CheckReload reports a reload for the same parameter IDs that SaveData writes.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    internal class DeviceModel : IdentificationModel
    {
        /// <summary>
        /// Kept from LoadData so that SaveData can check its Ethernet adapter GUID.
        /// </summary>
        internal DeviceConfig config = new DeviceConfig();
		/// <summary>
		/// Set when the filename came from parameter 4 instead of 3, so that SaveData writes it
		/// back to the same parameter.
		/// </summary>
		internal bool fileNameCIFX = false;

        /// <summary>
        /// Returns true for IDs 2, 3, 4, 5 and 19, which are the parameters SaveData writes; any
        /// other ID gives false.
        /// </summary>
        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            switch (e.Parameter.Id)
            {
                case 2:
                case 3:
                case 4:
                case 5:
                case 19:
                    return true;
                default:
                    return false;
            }
        }

        public override void LoadData(IConnector con)
        {
            this.config = DeviceData.LoadDeviceConfig(con);
            this.StationName = config.StationName;
            this.IPAddress = config.IPAddress;
            this.SubnetMask = config.SubnetMask;
            this.DefaultGateway = config.DefaultGateway;

            ParameterSetAdapter paraSet = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            // Tests only bit 0 of driverOptions: for example, 3 gives true and 2 gives false.
            this.UseProjectParameters = (config.driverOptions & 1u) == 1u;

            var filenameParam = paraSet.ReadString(3L);
		    // Falls back to parameter 4 only when parameter 3 is missing and the config options
		    // show the controller IP editor.
		    if (!filenameParam.Exists && this.config.configOptions.ShowControllerIPParameterEditor)
			{
				filenameParam = paraSet.ReadString(4L);
				this.fileNameCIFX = true;
			}
            // Editable needs the parameter to exist; when it is an IParameter, it also needs Write
            // or ReadWrite access. Otherwise existence alone decides.
            this.FilenameEditable = filenameParam.Exists;
            // A missing value becomes an empty string, so the bound Filename is never null here.
            this.Filename = filenameParam.StringValue ?? string.Empty;
            if (this.FilenameEditable)
            {
                var paramRef = filenameParam.Parameter as IParameter;
                if (paramRef != null)
                    this.FilenameEditable = 
                        (paramRef.GetAccessRight(false) == AccessRight.Write) || (paramRef.GetAccessRight(false) == AccessRight.ReadWrite);
            }

            // With an ioxs structVersion of 0, the panel is disabled and both mapping properties
            // keep their field defaults, true and false.
            this.IOxSettingsPanelEnabled = this.config.ioxs.structVersion >= 1;

            if (this.IOxSettingsPanelEnabled)
            {
                // Incoming mapping is on if either the PS output flag or the CS input flag is set.
                // Outgoing mapping pairs PS input with CS output.
                this.MapIncomingIOxState = this.config.ioxs.PSOutputAlways || this.config.ioxs.CSInputAlways;
                this.MapOutgoingIOxState = this.config.ioxs.PSInputAlways || this.config.ioxs.CSOutputAlways;
            }

            var substModeParam = paraSet.ReadNumber<ushort>(19L);
            this.SubstitutionModeEnabled = substModeParam.Exists;
            if (this.SubstitutionModeEnabled)
            {
                var paramRef = substModeParam.Parameter as IParameter;
                if (paramRef != null)
                    this.SubstitutionModeEnabled = 
                        ( paramRef.GetAccessRight(false) == AccessRight.Write) || (paramRef.GetAccessRight(false) == AccessRight.ReadWrite);
            }
            // The value is converted whether or not the parameter exists or is writable.
            this.SubstitutionMode = (ushort)substModeParam;
        }

        ushort _SubstitutionMode;
        internal ushort SubstitutionMode
        {
            get { return this._SubstitutionMode; }
            // Raising the notification keeps bound controls in step. SubstitutionModeEnabled and
            // FilenameEditable raise none.
            set { this._SubstitutionMode = value; this.NotifyPropertyChanged("SubstitutionMode"); }
        }

        internal bool SubstitutionModeEnabled { get; set; }

        bool _UseProjectParameters;
        public bool UseProjectParameters
        {
            get { return _UseProjectParameters; }
            set
            {
                this._UseProjectParameters = value;
                NotifyPropertyChanged("UseProjectParameters");
            }
        }

        public bool FilenameEditable { get; set; }

        string _Filename;

        public string Filename
        {
            get { return _Filename; }
            set { this._Filename = value; NotifyPropertyChanged("Filename"); }
        }

        public bool IOxSettingsPanelEnabled { get; private set; }

        /// <summary>
        /// Indicates if the host device (Provider)
        /// processing the IO values received from the device is configured
        /// to handle the I and x bits in the input data.
        /// 
        /// CS: Provider
        /// </summary>
        public bool MapIncomingIOxState { 
            get { return this._MapIncomingIOxState; }
            set
            {
                this._MapIncomingIOxState = value;
                NotifyPropertyChanged("MapIncomingIOxState");
            }
        }
        /// <summary>
        /// Defaults to true and stays so when LoadData leaves the IOx panel disabled.
        /// </summary>
        bool _MapIncomingIOxState = true;

        /// <summary>
        /// Indicates if the host device (Consumer)
        /// processing the IO values received from the device is configured
        /// to set the I and x bits for the outgoing data.
        /// 
        /// CS: Consumer
        /// </summary>
        public bool MapOutgoingIOxState
        {
            get { return _MapOutgoingIOxState; }
            set
            {
                this._MapOutgoingIOxState = value;
                NotifyPropertyChanged("MapOutgoingIOxState");
            }
        }
        bool _MapOutgoingIOxState = false;
        /// <summary>
        /// Stores the data from the dialog into the device
        /// </summary>
        /// <param name="con">the connector</param>
        public override void SaveData(IConnector con)
        {
            ParameterSetAdapter paraSet = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            var deviceConfig = paraSet.ReadStruct(2L);
            if (deviceConfig.Exists)
            {
                deviceConfig.Write("StationName", this.StationName);
                // The station name is always written when struct 2 exists, but the address fields
                // are written only when the loaded config has an empty Ethernet adapter GUID.
                if (config.ethernetAdpaterGUID == Guid.Empty)
                {
                    deviceConfig.Write("IPAddress", this.IPAddress.CreateIECArray());
                    deviceConfig.Write("SubnetMask", this.SubnetMask.CreateIECArray());
                    deviceConfig.Write("DefaultGateway", this.DefaultGateway.CreateIECArray());
                }
            }
            // Only 0 or 1 is written, taken straight from UseProjectParameters.
            uint driverOption = 0;
            if (this.UseProjectParameters)
                driverOption = 1u;
            paraSet.Write(5L, (object)driverOption);

			// Saved only if LoadData found the filename editable, to the parameter chosen by
			// fileNameCIFX.
			if (this.FilenameEditable)
            {
			    if (fileNameCIFX)
					paraSet.Write(4L, this.Filename);
				else
					paraSet.Write(3L, this.Filename);
            }

            var configOpt = paraSet.ReadStruct(ProfinetMasterConstants.ControllerOptions);//ControllerOptions
            if (configOpt.Exists)
            {
                uint structVers = (uint)configOpt.ReadNumber<uint>("structVersion");
                // Checks structVersion on the live controller options struct, not on the cached
                // config.
                if (structVers >= 1)
                {
                    var ioxSettings = configOpt.ReadStruct("IOxSSettings");//IOxSettings
                    if (ioxSettings.Exists)
                    {
                        // Booleans are stored as the strings "TRUE" or "FALSE". Each flag goes to
                        // the same PS/CS pair that LoadData read it from.
                        ioxSettings.Write("PSInputDataMapped", this.MapOutgoingIOxState.ToString().ToUpperInvariant());
                        ioxSettings.Write("PSOutputDataMapped", this.MapIncomingIOxState.ToString().ToUpperInvariant());
                        ioxSettings.Write("CSInputDataMapped", this.MapIncomingIOxState.ToString().ToUpperInvariant());
                        ioxSettings.Write("CSOutputDataMapped", this.MapOutgoingIOxState.ToString().ToUpperInvariant());
                    }
                }
            }

            var substMode = paraSet.ReadNumber<ushort>(19L);
            // Written only when parameter 19 existed and was writable at load time.
            if (this.SubstitutionModeEnabled)
                paraSet.Write(19L, (object)this.SubstitutionMode);
        }
    }
}
