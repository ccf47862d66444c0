/*
 * Holds the configuration of one CAN client gateway interface and turns text settings into typed
 * fields. UpdateSetting parses the per-instance values (name, baud rate, net, node and server ids,
 * block transfer) from ConfigNodeData. GetGlobalValue and UpdateGlobalValue read and write three
 * static values that every instance shares. InterfaceSettingsAvailable builds the editor's
 * descriptor list on first use, and AddGatewayOnlineConfigSetting pairs incoming online values
 * with those descriptors by config string. Name validation runs through the IDataErrorInfo
 * indexer, whose last result is kept for Error.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    /// <summary>
    /// The interface type is fixed to CAN_CLIENT, and AddGatewayOnlineConfigSetting uses that same
    /// value to decide which online values it accepts.
    /// </summary>
    [TypeGuid("{1E283667-4879-4775-B1F2-02415C16C383}")]
    public class CanClientDrv : AbstractDriver, IDataErrorInfo, IGatewayConfigInterface
    {
        /// <summary>
        /// Filled only by AddGatewayOnlineConfigSetting and only ever appended to, so repeated
        /// calls with the same config string leave duplicate entries.
        /// </summary>
        private List<GatewayOnlineConfigSetting> _InterfaceSettingsOnline = new List<GatewayOnlineConfigSetting>();
        public GatewayConfigInterfaceType InterfaceType { get { return GatewayConfigInterfaceType.CAN_CLIENT; } }
        public string HumanReadableName { get { return  Strings.InterfaceName_CAN_Client; } }
        /// <summary>
        /// Each instance gets its own Guid from Guid.NewGuid at construction, and
        /// AssociatedDriverGuid returns it unchanged for the object's lifetime.
        /// </summary>
        private readonly Guid _guidAssociatedDriver = Guid.NewGuid();
        public Guid AssociatedDriverGuid { get { return _guidAssociatedDriver; } }
        /// <summary>
        /// Stays null until InterfaceSettingsAvailable is first read; that getter then fills this
        /// list and keeps returning it.
        /// </summary>
        private List<GatewayDefaultConfigSetting> _InterfaceSettings = null;
        /// <summary>
        /// Indeterminate means neither the TRUE nor the FALSE string has been applied, and
        /// UpdateSetting falls back to it for any other text.
        /// </summary>
        private CheckState _blockTransfer = CheckState.Indeterminate;

        /// <summary>
        /// -1 is the initial unset marker; for the baud rate, UpdateSetting stores 0 rather than -1
        /// when the text is unusable.
        /// </summary>
        private int _nBaudrate = -1;
        private int _nNetId = -1;
        private int _nNodeId = -1;
        private int _nServerId = -1;
        /// <summary>
        /// These three are static, so every CanClientDrv instance reads and overwrites the same
        /// task priority, channel count and cycle time; -1 means unset, which GetGlobalValue
        /// reports as null.
        /// </summary>
        private static int _nTaskPrio = -1;
        private static int _nMaxChannels = -1;
        private static int _nCycleTime = -1;

        /// <summary>
        /// Applies one text setting selected by data.ConfigString; null data or an unrecognised key
        /// leaves the object unchanged.
        /// </summary>
        public void UpdateSetting(ConfigNodeData data)
        {
            if (data!=null)
            {
                // Keys are matched as exact, case-sensitive strings against the config strings the
                // descriptor list defines.
                switch (data.ConfigString)
                {
                    case "Name":
                        this.Name = data.Setting;
                        break;
                    // Baud rate text becomes 0 unless it parses as a positive integer: "500" gives
                    // 500, while "-5" and "abc" both give 0.
                    case "Baudrate":
                        int nBaudrate;
                        if (int.TryParse(data.Setting, out nBaudrate))
                        {
                            if (nBaudrate > 0)
                            {

                                this.Baudrate = nBaudrate;
                            }
                            else
                            {
                                this.Baudrate = 0;
                            }
                        }
                        else
                        {
                            this.Baudrate = 0;
                        }
                        break;
                    // Ids are stored as parsed with no range check, so "-3" is kept as -3; only
                    // text that fails to parse becomes -1.
                    case "NetId":
                        int nNetId;
                        if (int.TryParse(data.Setting, out nNetId))
                        {
                            this.NetId = nNetId;
                        }
                        else this.NetId = -1;
                        break;
                    case "NodeId":
                        int nNodeId;
                        if (int.TryParse(data.Setting, out nNodeId))
                        {
                            this.NodeId = nNodeId;
                        }
                        else this.NodeId = -1;
                        break;
                    case "ServerId":
                        int nServerId;
                        if (int.TryParse(data.Setting, out nServerId))
                        {
                            this.ServerId = nServerId;
                        }
                        else this.ServerId = -1;
                        break;
                    case "BlockTransfer":
                        // The comparison is exact against the localised TRUE and FALSE strings,
                        // which are the same two strings the BlockTransfer descriptor offers as
                        // choices.
                        if (data.Setting == Strings.TRUE)
                        {
                            this.BlockTransfer = CheckState.Checked;
                        }
                        else if (data.Setting == Strings.FALSE)
                        {
                            this.BlockTransfer = CheckState.Unchecked;
                        }
                        else
                        {
                            this.BlockTransfer = CheckState.Indeterminate;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns one of the three shared static values as text, or null when that value is
        /// negative (unset) or the name is not recognised. Example: with MaxChannels at 4,
        /// "NumChannels" yields "4"; at -1 it yields null.
        /// </summary>
        public override string GetGlobalValue(string stSetting)
        {
            if (stSetting == "NumChannels")
            {
                if (MaxChannels > -1)
                {
                    return MaxChannels.ToString();
                }
            }
            else if (stSetting == "TaskPrio")
            {
                if (TaskPrio > -1)
                {
                    return TaskPrio.ToString();
                }
            }
            else if (stSetting == "CycleTimeMs")
            {
                if (CycleTime > -1)
                {
                    return CycleTime.ToString();
                }
            }
            return (null);
        }

        /// <summary>
        /// Writes the parsed integer into the matching static field. Unparsable text or an unknown
        /// name leaves the field as it was. No range check is made, so "200" for TaskPrio is stored
        /// as 200 and is seen by every instance.
        /// </summary>
        public override void UpdateGlobalValue(string stSetting, string stValue)
        {
            int nValue = 0;
            if (stSetting == "NumChannels")
            {
                if (int.TryParse(stValue, out nValue))
                {
                    MaxChannels = nValue;
                }
            }
            else if (stSetting == "TaskPrio")
            {
                if (int.TryParse(stValue, out nValue))
                {
                    TaskPrio = nValue;
                }
            }
            else if (stSetting == "CycleTimeMs")
            {
                if (int.TryParse(stValue, out nValue))
                {
                    CycleTime = nValue;
                }
            }
        }

        /// <summary>
        /// Wraps the value in a GatewayOnlineConfigSetting bound to the descriptor with the same
        /// config string. Values for another interface type, or for a config string with no
        /// descriptor, are dropped without notice.
        /// </summary>
        public void AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType AssociatedInterface, string ConfigString, string Value)
        {
            if (AssociatedInterface == GatewayConfigInterfaceType.CAN_CLIENT)
            {
                // Reading InterfaceSettingsAvailable here builds the descriptor list if nothing
                // has read it yet.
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
        /// Returns the live list, not a copy, so callers can clear or edit the collected online
        /// values directly.
        /// </summary>
        public List<GatewayOnlineConfigSetting> InterfaceSettingsOnline
        {
            get { return _InterfaceSettingsOnline; }
        }

        /// <summary>
        /// Builds the descriptor list once and returns the same cached instance on every later
        /// read, so changes a caller makes to it are seen by later readers and by
        /// AddGatewayOnlineConfigSetting. Each descriptor pairs a config string with an editor
        /// kind, a display name, help text and the value strings passed to
        /// GatewayDefaultConfigSetting.
        /// </summary>
        public List<GatewayDefaultConfigSetting> InterfaceSettingsAvailable
        {
            get
            {
                if (_InterfaceSettings == null)
                {
                    // The field is assigned before the list is filled, so the null check above
                    // succeeds only on the first read per instance.
                    _InterfaceSettings = new List<GatewayDefaultConfigSetting>();
                    {
                        List<string> values = new List<string>();
                        values.Add("BlkDrvCanClient");
                        // The name descriptor carries a single value string for the plain-text
                        // editor.
                        GatewayDefaultConfigSetting setting = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, 
                                                                                              GatewayConfigNodeEditorType.EditorPlainText, 
                                                                                              Res.ParamName, 
                                                                                              "Name", 
                                                                                              Strings.Docu_Name, 
                                                                                              values, 
                                                                                              true, 
                                                                                              false);
                        _InterfaceSettings.Add(setting);
                    }

                    {
                        List<string> values = new List<string>();
                        values.Add("1");
                        values.Add("95");
                        values.Add("99");
                        GatewayDefaultConfigSetting setting = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, 
                                                                                              GatewayConfigNodeEditorType.EditorNumericalUpDown, 
                                                                                              Res.ParamCCTaskPrio, 
                                                                                              "TaskPrio", 
                                                                                              Strings.Docu_CC_TaskPrio, 
                                                                                              values, 
                                                                                              true, 
                                                                                              true);
                        // TaskPrio, CycleTimeMs and NumChannels are flagged as global; their
                        // values are held in the shared static fields reached through
                        // GetGlobalValue and UpdateGlobalValue, not in per-instance fields.
                        setting.IsGlobalSetting = true;
                        _InterfaceSettings.Add(setting);
                    }

                    {
                        List<string> values = new List<string>();
                        values.Add("1");
                        values.Add("1");
                        values.Add("1000");
                        GatewayDefaultConfigSetting setting = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, 
                                                                                              GatewayConfigNodeEditorType.EditorNumericalUpDown, 
                                                                                              Res.ParamCCCycleTime, 
                                                                                              "CycleTimeMs", 
                                                                                              Strings.Docu_CC_CycleTimeMs, 
                                                                                              values, 
                                                                                              true, 
                                                                                              true);
                        setting.IsGlobalSetting = true;
                        _InterfaceSettings.Add(setting);
                    }

                    {
                        List<string> values = new List<string>();
                        values.Add("0");
                        values.Add("0");
                        values.Add("65535");
                        GatewayDefaultConfigSetting setting = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, 
                                                                                              GatewayConfigNodeEditorType.EditorNumericalUpDown, 
                                                                                              Res.ParamCCNetID, 
                                                                                              "NetId", 
                                                                                              Strings.Docu_CC_NetID, 
                                                                                              values, 
                                                                                              true, 
                                                                                              false);
                        _InterfaceSettings.Add(setting);
                    }


                    {
                        List<string> values = new List<string>();
                        values.Add("1");
                        values.Add("1");
                        values.Add("127");
                        GatewayDefaultConfigSetting setting = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, 
                                                                                              GatewayConfigNodeEditorType.EditorNumericalUpDown, 
                                                                                              Res.ParamCCNodeID, 
                                                                                              "NodeId", 
                                                                                              Strings.Docu_CC_NodeID, 
                                                                                              values, 
                                                                                              true, 
                                                                                              false);
                        _InterfaceSettings.Add(setting);
                    }



                    {
                        // These are fixed drop-down choices; a baud rate that UpdateSetting parses
                        // is not checked against this list.
                        List<string> values = new List<string>();
                        values.Add("10");
                        values.Add("20");
                        values.Add("50");
                        values.Add("100");
                        values.Add("125");
                        values.Add("250");
                        values.Add("500");
                        values.Add("800");
                        values.Add("1000");
                        GatewayDefaultConfigSetting setting = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, 
                                                                                              GatewayConfigNodeEditorType.EditorDropDown, 
                                                                                              Res.ParamBaudrateKBit, 
                                                                                              "Baudrate", 
                                                                                              Strings.Docu_CC_Baudrate, 
                                                                                              values, 
                                                                                              true, 
                                                                                              false);

                        // Minimum, maximum and default are set explicitly here, unlike the numeric
                        // editors; 10 and 1000 match the first and last entries of the choice
                        // list.
                        setting.ExplicitMinimum = 10;
                        setting.ExplicitMaximum = 1000;
                        setting.ExplicitDefault = 1000;

                        _InterfaceSettings.Add(setting);
                    }

                    {
                        List<string> values = new List<string>();
                        // These two choices are the same localised strings that UpdateSetting
                        // compares against for BlockTransfer.
                        values.Add(Strings.TRUE);
                        values.Add( Strings.FALSE);
                        GatewayDefaultConfigSetting setting = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, 
                                                                                              GatewayConfigNodeEditorType.EditorEnum, 
                                                                                              Res.ParamCCBlockTransfer, 
                                                                                              "BlockTransfer", 
                                                                                              Strings.Docu_CC_BlockTransfer, 
                                                                                              values, 
                                                                                              false, 
                                                                                              true);
                        _InterfaceSettings.Add(setting);
                    }

                    {
                        List<string> values = new List<string>();
                        values.Add("1");
                        values.Add("1");
                        values.Add("15");
                        GatewayDefaultConfigSetting setting = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.CAN_CLIENT, 
                                                                                              GatewayConfigNodeEditorType.EditorNumericalUpDown, 
                                                                                              Res.ParamCCMaxInterfaces, 
                                                                                              "NumChannels", 
                                                                                              Strings.Docu_CC_MaxInterfaces, 
                                                                                              values, 
                                                                                              true, 
                                                                                              true);
                        setting.IsGlobalSetting = true;
                        _InterfaceSettings.Add(setting);
                    }
                }

                return _InterfaceSettings;
            }
        }

        /// <summary>
        /// These static accessors back the global settings, so assigning through any instance
        /// changes the value for all of them.
        /// </summary>
        public static int TaskPrio
        {
            get { return _nTaskPrio; }
            set { _nTaskPrio = value; }
        }

        public static int MaxChannels
        {
            get { return _nMaxChannels; }
            set { _nMaxChannels = value; }
        }

        public static int CycleTime
        {
            get { return _nCycleTime; }
            set { _nCycleTime = value; }
        }

        public CheckState BlockTransfer
        {
            get { return _blockTransfer; }
            set { _blockTransfer = value; }
        }

        public int Baudrate
        {
            get { return _nBaudrate; }
            set { _nBaudrate = value; }
        }

        public int NetId
        {
            get { return _nNetId; }
            set { _nNetId = value; }
        }

        public int NodeId
        {
            get { return _nNodeId; }
            set { _nNodeId = value; }
        }

        public int ServerId
        {
            get { return _nServerId; }
            set { _nServerId = value; }
        }



        /// <summary>
        /// Returns the result of the most recent indexer lookup, so it reflects whichever column
        /// was checked last rather than the whole object.
        /// </summary>
        public string Error
        {
            get
            {
                return _lastError;
            }
        }

        // Saves the last validation error.
        private string _lastError = string.Empty;
        /// <summary>
        /// Only "Name" is validated, by asking DriverManager.CheckDriverName. If there is no
        /// DriverManager, or for any other column, the error is cleared to an empty string. The
        /// result is also stored in _lastError so that Error returns it.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Name":
                        if (DriverManager != null) DriverManager.CheckDriverName(this, out _lastError);
                        else _lastError = string.Empty;
                        break;
                    default:
                        _lastError = string.Empty;
                        break;
                }
                return _lastError;
            }
        }

        /// <summary>
        /// Adds no checks of its own and returns whatever the base driver reports.
        /// </summary>
        public override bool CheckError(out string message)
        {
            return base.CheckError(out message);
        }

        /// <summary>
        /// Per-instance fields start at -1 or Indeterminate from their initialisers, while the
        /// static globals keep whatever value an earlier instance left.
        /// </summary>
        public CanClientDrv()
            : base()
        {

        }
    }
}
