/*
 * Holds one router instance's configuration for the gateway editor: name, main network, subnet
 * count and list, and two timing values kept as text. Setting Name, MainNet, NumSubnets,
 * InactivityTimeout or AddressUpdateInterval raises a change notification through
 * AbstractViewModel. The string indexer checks the two timing values as unsigned 32-bit numbers
 * and stores the result where Error reads it. The interface type is always ROUTER. Online values
 * are accepted only for settings already listed in InterfaceSettingsAvailable.
 */
#region using

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CommonIcons;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia;


#endregion


namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	public class CmpRouterInstance : AbstractViewModel, IDataErrorInfo, ICheckError, IGatewayConfigInterface
	{
		#region public properties

        private int _instanceNr = -1;
        /// <summary>
        /// A new GUID is made for each instance and cannot be set, so AssociatedDriverGuid stays
        /// fixed for the object's lifetime.
        /// </summary>
        private readonly Guid _guidAssociatedDriver = Guid.NewGuid();
        private List<GatewayDefaultConfigSetting> _InterfaceSettings;
        /// <summary>
        /// Starts empty and only grows through AddGatewayOnlineConfigSetting; nothing in this class
        /// removes entries.
        /// </summary>
        private List<GatewayOnlineConfigSetting> _InterfaceSettingsOnline = new List<GatewayOnlineConfigSetting>();

        public string HumanReadableName
        {
            get
            {
                return "ROUTER_INSTANCE";
            }
        }

        public GatewayConfigInterfaceType InterfaceType
        {
            get
            {
                return GatewayConfigInterfaceType.ROUTER;
            }
        }

        public Guid AssociatedDriverGuid
        {
            get
            {
                return _guidAssociatedDriver;
            }
        }

        public void UpdateSetting(ConfigNodeData data)
        {
        }
       
        /// <summary>
        /// Only ROUTER settings are accepted; the value is recorded once for each known default
        /// setting whose ConfigString matches, so duplicate defaults give duplicate online entries.
        /// The setting list is only created by InterfaceSettingsAvailable, so it must be filled
        /// through that property before this is called.
        /// </summary>
        public void AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType AssociatedInterface, string ConfigString, string Value)
        {
            if (AssociatedInterface == GatewayConfigInterfaceType.ROUTER)
            {
                foreach (var setting in _InterfaceSettings)
                {
                    if ( setting.ConfigString == ConfigString)
                    {
                        GatewayOnlineConfigSetting newconfigsetting = new GatewayOnlineConfigSetting(setting, AssociatedInterface, ConfigString, Value);
                        _InterfaceSettingsOnline.Add(newconfigsetting);
                    }
                }
            }        


        }

        /// <summary>
        /// Returns the live list, so changes that callers make to it change this instance.
        /// </summary>
        public List<GatewayOnlineConfigSetting> InterfaceSettingsOnline
        {
            get
            {
                return _InterfaceSettingsOnline;
            }
        }

        /// <summary>
        /// Created empty on first read and never filled here. The returned list is the one
        /// AddGatewayOnlineConfigSetting searches, so the entries put into it decide which online
        /// values are accepted.
        /// </summary>
        public List<GatewayDefaultConfigSetting> InterfaceSettingsAvailable
        {
            get
            {
                if (_InterfaceSettings == null)
                {                  

                    _InterfaceSettings = new List<GatewayDefaultConfigSetting>();

                   
                }

                return _InterfaceSettings;
            }
        }

        public string GetGlobalValue(string stSetting)
        {
            // Returns null for every setting name.
            return null;
        }

        public virtual void UpdateGlobalValue(string stSetting, string stValue)
        {
          
        }

        /// <summary>
        /// This is the instance number as currently reported by the gateway.
        /// A value of -1 means undefined.
        /// </summary>
        public int InstanceNr
		{
			get { return _instanceNr; }
            set { _instanceNr = value; }
		}

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string _Name = string.Empty;
		public string Name
		{
			get { return _Name; }
			set { _Name = value; NotifyPropertyChanged("Name"); }
		}

        private IBlockDriverReference _MainNet;
        public IBlockDriverReference MainNet
        {
            get { return _MainNet; }
            set
            {
                _MainNet = value;
                NotifyPropertyChanged("MainNet");
            }
        }

        private int _NumSubnets;
        public int NumSubnets
		{
			get { return _NumSubnets; }
            set
            {
                _NumSubnets = value;
                NotifyPropertyChanged("NumSubnets");
            }
		}

        /// <summary>
        /// Kept as text, so invalid input can be held and reported by the indexer instead of being
        /// rejected when assigned.
        /// </summary>
        private string _InactivityTimeout;
        public string InactivityTimeout
        {
            get { return _InactivityTimeout; }
            set
            {
                _InactivityTimeout = value;
                NotifyPropertyChanged("InactivityTimeout");                
            }
        }

        private string _AddressUpdateInterval;
        public string AddressUpdateInterval
        {
            get { return _AddressUpdateInterval; }
            set
            {
                _AddressUpdateInterval = value;
                NotifyPropertyChanged("AddressUpdateInterval");
            }
        }

        /// <summary>
        /// Unlike the notifying setters above, replacing this list raises no change notification.
        /// </summary>
        private List<IBlockDriverReference> _SubnetInterfaces
			= new List<IBlockDriverReference>();
		public List<IBlockDriverReference> SubnetInterfaces
		{
			get { return _SubnetInterfaces; }
			set { _SubnetInterfaces = value; }
		}

		/// <summary>
		/// Shared by Error and the indexer. Error returns whatever the most recent indexer read
		/// produced, and it starts empty.
		/// </summary>
		private string _lastError = string.Empty;
		public string Error { get { return _lastError; } }

		public string this[string columnName]
		{
			get
			{
				// For the two timing columns the message comes from Validator.CheckNumber for
				// UInt32. Any other column name clears it to empty. Every read overwrites the
				// stored error.
				switch (columnName)
				{
					case "InactivityTimeout":
						Validator.CheckNumber<UInt32>(InactivityTimeout, out _lastError);
						break;
					case "AddressUpdateInterval":
						Validator.CheckNumber<UInt32>(AddressUpdateInterval, out _lastError);
						break;
					default:
						_lastError = string.Empty;
						break;
				}
				return _lastError;
			}
		}
		public bool CheckError(out string message)
		{
			// Reports no error: the message is empty and the result is false.
			message = string.Empty;

            return false;
		}

        #endregion
    }
}
