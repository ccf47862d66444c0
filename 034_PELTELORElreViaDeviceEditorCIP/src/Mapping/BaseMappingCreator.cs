using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfiguration;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    /// <summary>
    /// Base class for creating the mapping parameters of an Ethernet/IP connection.
    /// </summary>
    public abstract class BaseMappingCreator
    {
        /// <summary>
        /// When false, the member-wise creator skips channel and online parameters and creates only
        /// the offline ones.
        /// </summary>
        public bool CreateIoChannels { get; protected set; } = true;

        protected BaseMappingCreator(IConnector connector)
        {
            Connector = connector;
        }

        protected IConnector Connector { get; }

        /// <summary>
        /// Add the parameter to the host parameter set
        /// </summary>
        /// <param name="parameterId">The parameter's id</param>
        /// <param name="stType">The parameter's data type</param>
        /// <param name="stName">The parameter's name</param>
        /// <param name="chType">The parameter's mapping type</param>
        /// <param name="offlineRights">The parameter's acess right during offline access</param>
        /// <param name="connection">The ethernet/ip connection containing the connection type</param>
        protected void AddParameter(
            long parameterId,
            string stType,
            string stName,
            ChannelType chType,
            AccessRight offlineRights,
            EthernetIpConnection connection)
        {
            /* When there is a parameter with same ID, it is checked, wether it has the same name and type.
                * If it has the same name and type, the parameter is used again.
                * Otherwise the existing parameter is removed from the parameter set to create a new one,
                * which takes over the description and the mappings of the removed parameter.
                */
            bool bNeedNewParam = false;
            IParameter15 newParam = null;
            // A parameter with another interface type counts as absent, so a fresh one is added
            // without removing it first.
            var oldParam = Connector.HostParameterSet.GetParameter(parameterId) as IParameter15;
            if (oldParam != null)
            {
                // Type names compare without regard to case, while name and channel type must
                // match exactly.
                if (oldParam.VisibleName != stName ||
                    oldParam.ChannelType != chType ||
                    !oldParam.ParamType.ToUpperInvariant().Equals(stType.ToUpperInvariant()))
                {
                    // Removed before the add below because ids must be unique in the set; oldParam
                    // keeps the reference so its description and mappings can still be copied.
                    Connector.HostParameterSet.RemoveParameter(parameterId);
                }
                else
                {
                    newParam = oldParam;
                }
            }

            if (newParam == null)
            {
                bNeedNewParam = true;
                newParam = Connector.HostParameterSet.AddParameter(parameterId, stName,
                    AccessRight.ReadWrite, offlineRights, chType, stType) as IParameter15;
            }

            if (newParam != null)
            {
                // Set on both reused and new parameters so each records the connection number it
                // belongs to.
                newParam.DriverSpecific = connection.ConnectionNumber.ToString();
                // Only a replaced parameter inherits old data; a reused one already carries it.
                if (bNeedNewParam && oldParam != null)
                {
                    //Copy the description
                    var stringTable = ((IParameterSet2)Connector.HostParameterSet).StringTable;
                    // The description is only copied into an empty one, so a description the new
                    // parameter already has is kept.
                    if (stringTable != null && newParam.Description.Equals(string.Empty))
                    {
                        var descriptionRef = stringTable.CreateStringRef("", "", oldParam.Description);
                        newParam.SetDescription(descriptionRef);
                    }

                    CopyChannelMapping(oldParam, newParam);
                }
            }
        }

        /// <summary>
        /// Copies the mapping properties and element mappings, if ari
        /// </summary>
        /// <param name="oldChannel">The old channels mapping</param>
        /// <param name="newChannel">The new channels mapping</param>
        private void CopyChannelMapping(IParameter15 oldChannel, IParameter15 newChannel)
        {
            if (oldChannel != null && newChannel != null)
            {
                // The "STD:" prefix is dropped so the names can be classified, e.g. "std:ARRAY
                // [0..3] OF BYTE" becomes "ARRAY [0..3] OF BYTE".
                var strOldIecType = oldChannel.ParamType.ToUpperInvariant().Replace("STD:", "");
                var strNewIecType = newChannel.ParamType.ToUpperInvariant().Replace("STD:", "");
                // For arrays, old mappings carry over only when the element types match; a changed
                // size with the same base type still keeps them.
                if (IECHelper.GetClass(strOldIecType) == TypeClass.Array)
                {
                    if (IECHelper.GetBaseTypeClass(strOldIecType) == IECHelper.GetBaseTypeClass(strNewIecType))
                    {
                        newChannel.AlwaysMapping = oldChannel.AlwaysMapping;
                        CopyVariableMapping(oldChannel.IoMapping.VariableMappings, newChannel.IoMapping.VariableMappings);
                        CopySubElementsMapping(oldChannel.SubElements, newChannel.SubElements);
                    }
                }
                else
                {
                    newChannel.AlwaysMapping = oldChannel.AlwaysMapping;
                    // A manually set IEC address is carried over; an automatic one is left for the
                    // new parameter to compute.
                    if (!oldChannel.IoMapping.AutomaticIecAddress)
                    {
                        newChannel.IoMapping.AutomaticIecAddress = oldChannel.IoMapping.AutomaticIecAddress;
                        newChannel.IoMapping.IecAddress = oldChannel.IoMapping.IecAddress;
                    }

                    CopyVariableMapping(oldChannel.IoMapping.VariableMappings, newChannel.IoMapping.VariableMappings);
                    CopySubElementsMapping(oldChannel.SubElements, newChannel.SubElements);
                }
            }
        }

        private void CopySubElementsMapping(IDataElementCollection srcElementList, IDataElementCollection destElementList)
        {
            if (srcElementList != null && destElementList != null)
            {
                var srcEnumerator = srcElementList.GetEnumerator();
                var destEnumerator = destElementList.GetEnumerator();
                // Elements are paired by position and stop at the shorter list, so surplus
                // elements on either side stay unmapped.
                while (srcEnumerator.MoveNext() && destEnumerator.MoveNext())
                {
                    if (srcEnumerator.Current is IDataElement srcParam
                        && destEnumerator.Current is IDataElement8 destParam)
                    {
                        CopyVariableMapping(srcParam.IoMapping.VariableMappings, destParam.IoMapping.VariableMappings);
                        if (srcParam.HasSubElements && destParam.HasSubElements)
                        {
                            CopySubElementsMapping(srcParam.SubElements, destParam.SubElements);
                        }
                    }
                }
            }
        }

        private void CopyVariableMapping(IVariableMappingCollection srcMappingList, IVariableMappingCollection destMappingList)
        {
            // Mappings are added to the existing destination mappings; nothing in the destination
            // is cleared first.
            if (srcMappingList != null && destMappingList != null && srcMappingList.Count > 0)
            {
                //Copy all mappings into destMappingList
                foreach (IVariableMapping2 mapping in srcMappingList)
                {
                    destMappingList.AddMapping(mapping.Variable, mapping.CreateVariable);
                }
            }
        }

        /// <summary>
        /// Determines the channel type based on the parameter id
        /// </summary>
        /// <param name="parameterId">The parameter id</param>
        /// <param name="module">Module parameters have different id ranges therefore indicates if the used ranges are the same as the std ranges or the module ranges</param>
        /// <returns>The channel type</returns>
        public static ChannelType GetChannelType(long parameterId, bool module = false)
        {
            // Module ids use decimal ranges: 10000-19999 input, 20000-29999 output; the standard
            // ranges are 0x10010000-0x1001FFFF and 0x10020000-0x1002FFFF.
            long inputStart = module ? 10000L : 0x10010000L;
            long outputStart = module ? 20000L : 0x10020000L;
            long outputEnd = module ? 29999L : 0x1002FFFFL;
            // Input ends right before outputStart, so an id like 15000 in module mode is Input.
            if (parameterId >= inputStart && parameterId < outputStart)
            {
                return ChannelType.Input;
            }

            if (parameterId >= outputStart &&
                parameterId <= outputEnd)
            {
                return ChannelType.Output;
            }

            return ChannelType.None;
        }

        public abstract void CreateMapping(
            EthernetIpConnection connection,
            ref long lLastInputChannel,
            ref long lLastOutputChannel);
    }
}
