/*
 * Holds the gateway's router settings: the router count, an optional maximum router count, and
 * whether parallel routing is on. UpdateSetting turns text settings into these typed properties.
 * InterfaceSettingsAvailable describes the single MaxRouters setting the editor offers, and
 * AddGatewayOnlineConfigSetting and FindGatewayOnlineConfigSetting store and look up online values
 * for the ROUTER interface. MaxRouters and UseDefaultMaxRouters are kept in step by the MaxRouters
 * setter. The global value methods return null or do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    [TypeGuid("{D15E8D7B-CFC7-40D7-83DF-280F5D1A7A6B}")]
    public class CmpRouter : AbstractViewModel, IDataErrorInfo, IGatewayConfigInterface
    {
        private List<GatewayOnlineConfigSetting> _InterfaceSettingsOnline = new List<GatewayOnlineConfigSetting>();
        public string HumanReadableName { get { return Res.ParamGeneralSettings; } }
        public GatewayConfigInterfaceType InterfaceType { get { return GatewayConfigInterfaceType.ROUTER; } }
       /// <summary>
        /// The <b>AssociatedDriver</b> is stored as GUID.
        /// </summary>
        private readonly Guid _guidAssociatedDriver =  Guid.NewGuid();
        public Guid AssociatedDriverGuid { get { return _guidAssociatedDriver; } }

        /// <summary>
        /// Internal and static, so this is one value for the whole assembly rather than one per
        /// router object, and it is not readonly.
        /// </summary>
        internal static int DEFAULT_MAX_ROUTERS = 7;

        private List<GatewayDefaultConfigSetting> _InterfaceSettings = null;
        /// <summary>
        /// Starts at 1 and, unlike MaxRouters, keeps its previous value when UpdateSetting receives
        /// text that does not parse.
        /// </summary>
        private int _NumRouters = 1;
        private bool _bUseDefaultMaxRouters = true;
        /// <summary>
        /// -1 together with _bUseDefaultMaxRouters set to true is the initial "use default" state;
        /// the MaxRouters setter keeps the two consistent.
        /// </summary>
        private int _MaxRouters = -1;
        private Boolean _EnableParallelRouting = true;

        /// <summary>
        /// Null data and unknown keys are ignored. Parse failures differ by key:
        /// EnableParallelRouting and NumRouters keep their previous values, while MaxRouters falls
        /// back to -1 and so turns UseDefaultMaxRouters back on.
        /// </summary>
        public void UpdateSetting(ConfigNodeData data)
        {
            if (data != null)
            {
                switch (data.ConfigString)
                {
                    case "EnableParallelRouting":
                        Boolean bEnableParallelRouting = true;
                        // Boolean.TryParse accepts "true" or "false" in any letter case; text such
                        // as "1" or "yes" fails and leaves the flag unchanged.
                        if (Boolean.TryParse(data.Setting, out bEnableParallelRouting))
                        {
                            this.EnableParallelRouting = bEnableParallelRouting;
                        }
                        break;
                    case "NumRouters":
                        int nNumRouters = 0;
                        if (int.TryParse(data.Setting, out nNumRouters))
                        {
                            this.NumRouters = nNumRouters;
                        }
                        break;
                    case "MaxRouters":
                        int nMaxRouters = 0;
                        if (int.TryParse(data.Setting, out nMaxRouters))
                        {
                            this.MaxRouters = nMaxRouters;
                        }
                        else this.MaxRouters = -1;
                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// Only ROUTER values whose config string matches a descriptor are kept, and each call
        /// appends, so calling twice for MaxRouters stores two entries.
        /// </summary>
        public void AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType AssociatedInterface, string ConfigString, string Value)
        {
            if (AssociatedInterface == GatewayConfigInterfaceType.ROUTER)
            {
                foreach (GatewayDefaultConfigSetting setting in InterfaceSettingsAvailable)
                {
                    if (setting.ConfigString == ConfigString)
                    {
                        GatewayOnlineConfigSetting configSetting = new GatewayOnlineConfigSetting(setting, AssociatedInterface, ConfigString, Value);
                        _InterfaceSettingsOnline.Add(configSetting);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first stored online setting with this config string, so the earliest
        /// duplicate wins. Returns null for another interface type or when nothing matches.
        /// </summary>
        public GatewayOnlineConfigSetting FindGatewayOnlineConfigSetting(GatewayConfigInterfaceType AssociatedInterface, string ConfigString)
        {
            if (AssociatedInterface == GatewayConfigInterfaceType.ROUTER)
            {
                foreach (GatewayOnlineConfigSetting setting in this._InterfaceSettingsOnline)
                {
                    if ((AssociatedInterface == setting.AssociatedInterface) && (setting.ConfigString == ConfigString))
                    {
                        return setting;
                    }
                }
            }
            return null;
        }

        public List<GatewayOnlineConfigSetting> InterfaceSettingsOnline
        {
            get { return _InterfaceSettingsOnline; }
        }

        public List<GatewayDefaultConfigSetting> InterfaceSettingsAvailable
        {
            get
            {
                if (_InterfaceSettings == null)
                {
                    _InterfaceSettings = new List<GatewayDefaultConfigSetting>();
                    {
                        List<string> values = new List<string>();
                        values.Add("0");
                        values.Add("7");
                        values.Add("15");
                        GatewayDefaultConfigSetting setting = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.ROUTER, GatewayConfigNodeEditorType.EditorNumericalUpDown, Res.ParamMaxRouters, "MaxRouters", Strings.Docu_MaxRouters, values, false, true);
                        _InterfaceSettings.Add(setting);
                    }
                }
                return _InterfaceSettings;
            }
        }

        public string GetGlobalValue(string stSetting)
        {
            return null;
        }

        public void UpdateGlobalValue(string stSetting, string stValue)
        {
        }
        public int NumRouters
        {
            get { return _NumRouters; }
            set { _NumRouters = value;  }
        }

        /// <summary>
        /// Setting this directly does not change MaxRouters, so the two can disagree until
        /// MaxRouters is assigned again.
        /// </summary>
        public bool UseDefaultMaxRouters
        {
            get { return _bUseDefaultMaxRouters; }
            set { _bUseDefaultMaxRouters = value; }
        }

        public int MaxRouters
        {
            get { return _MaxRouters; }
            // Example: assigning 5 stores 5 and clears UseDefaultMaxRouters, and assigning -1 sets
            // it again. Any other negative number counts as an explicit value.
            set
            {
                if (value == -1)
                {
                    _bUseDefaultMaxRouters = true;
                }
                else
                {
                    _bUseDefaultMaxRouters = false;
                }
                _MaxRouters = value;
            }
        }

         public bool EnableParallelRouting
        {
            get { return _EnableParallelRouting; }
            // This is the only setter that raises a change notification; the others update their
            // fields silently.
            set { _EnableParallelRouting = value; NotifyPropertyChanged("EnableParallelRouting"); }
        }

        #region Implementation of IDataErrorInfo
        
        private string _lastError = string.Empty;

        /// <summary>
        /// Holds the outcome of the last indexer call, not a summary over all columns.
        /// </summary>
        public string Error
        {
            get { return _lastError; }
        }

        
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "MaxRouters":
                        // The value is checked as a byte; the -1 "use default" marker is
                        // accepted without this check.
                        if (MaxRouters == -1)
                            _lastError = string.Empty;
                        else
                            Validator.CheckNumber<byte>(MaxRouters.ToString(), out _lastError);
                        break;
                    default:
                        _lastError = string.Empty;
                        break;
                }
                return _lastError;
            }
        }
        #endregion
    }
}
