using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.TouchProbeMapping
{
    // The variable rename step of SwitchToTpTimeBased.
    public abstract partial class ChangeTpMapping
    {
        /// <summary>
        /// The variables mapped to each linked input channel (ParId) follow the converted entry:
        /// the old entry's name in them is replaced by the new entry's name, both in identifier form.
        /// </summary>
        private static void ReplaceMappingVar(IDeviceObject devObj, IConnector connector, List<ChangeMappingVarInfo> mappingVarInfoList)
        {
            foreach (var changeMappingVarInfo in mappingVarInfoList)
            {
                if (changeMappingVarInfo.ParId == -1)
                {
                    continue;
                }
                IParameter channel = connector.HostParameterSet.GetParameter(changeMappingVarInfo.ParId);
                var mappings = channel?.IoMapping?.VariableMappings;
                if (mappings == null)
                {
                    continue;
                }
                string oldName = ToIdentifier(changeMappingVarInfo.OldMappingName);
                string newName = ToIdentifier(NewTpMappingTable[changeMappingVarInfo.NewTpMappingIndex, TAB_MAP_TIME_NEW_NAME]);
                foreach (IVariableMapping mapping in mappings)
                {
                    if (!string.IsNullOrEmpty(mapping.Variable) && oldName.Length > 0 && mapping.Variable.Contains(oldName))
                    {
                        mapping.Variable = mapping.Variable.Replace(oldName, newName);
                    }
                }
            }
        }

        /// <summary>A name as an identifier: every character that is no letter or digit becomes '_'.</summary>
        private static string ToIdentifier(string name)
        {
            var identifier = new StringBuilder((name ?? string.Empty).Trim('\''));
            for (int i = 0; i < identifier.Length; i++)
            {
                if (!char.IsLetterOrDigit(identifier[i]))
                {
                    identifier[i] = '_';
                }
            }
            return identifier.ToString();
        }
    }
}
