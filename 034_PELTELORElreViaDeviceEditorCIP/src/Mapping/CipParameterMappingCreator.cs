using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    /// <summary>
    /// Handles the creation of the mapping parameters for an Ethernet/IP connection for the single assembly members.
    /// </summary>
    public partial class CipParameterMappingCreator : BaseMappingCreator
    {
        private IParameterSection2 _section;

        /// <inheritdoc/>
        public CipParameterMappingCreator(IConnector connector, bool createIoChannels) : base(connector) { CreateIoChannels = createIoChannels; }

        public override void CreateMapping(
            EthernetIpConnection connection,
            ref long lLastInputChannel,
            ref long lLastOutputChannel)
        {
            var stringTable = ((IParameterSet2)Connector.HostParameterSet).StringTable;
            var parameterSet6 = (IParameterSet6)Connector.HostParameterSet;
            // Sections are matched by exact connection name, so a renamed connection gets a new
            // section.
            _section = parameterSet6?.GetTopLevelSections()?.FirstOrDefault(section => section.Name.Equals(connection.ConnectionName));
            if (_section is null)
                _section = parameterSet6?.
                AddParameterSection(
                stringTable.CreateStringRef("", "", connection.ConnectionName), //name
                stringTable.CreateStringRef("", "", connection.HelpString), //description
                -1);
            // BeginUpdate and EndUpdate bracket the batch so EndUpdate also runs when creation
            // throws.
            try
            {
                (Connector?.HostParameterSet as IParameterSet5)?.BeginUpdate();
                // Inputs come from the producing assembly sized by ToSize, outputs from the
                // consuming one sized by OtSize.
                CreateParameters(connection, connection.ProducingAssembly,
                    (uint)connection.ToSize, ref lLastInputChannel);
                CreateParameters(connection, connection.ConsumingAssembly,
                    (uint)connection.OtSize, ref lLastOutputChannel);
            }
            finally
            {
                (Connector?.HostParameterSet as IParameterSet5)?.EndUpdate();
            }
        }

        /// <summary>
        /// Create enum type 
        /// </summary>
        /// <param name="device"></param>
        /// <param name="cipParam"></param>
        /// <returns></returns>
        private static bool CreateEnumType(IDeviceObject14 device, AssemblyParameter cipParam)
        {
            if (device != null && device.TypeDefinitions != null
                               && cipParam != null && cipParam.EnumKey != null)
            {
                var typeList = device.TypeDefinitions;
                ITypeEnum enumTypeEntity = null;
                // An enum type is created once per key; later calls reuse it even if its values
                // differ.
                if (!typeList.Types.ContainsKey($"localTypes:{cipParam.EnumKey}"))
                {
                    enumTypeEntity = typeList.AddEnumType("localTypes", cipParam.EnumKey,
                           $"std:{cipParam.Datatype.ToDataTypeString()}");
                    foreach (var enumType in cipParam.EnumtypeList)
                    {
                        // Entries with an empty string get no enum value.
                        if (enumType.EnumString != "")
                        {
                            enumTypeEntity.AddEnum(enumType.EnumString,
                                device.StringTable3.CreateStringRef("localTypes", enumType.EnumString, enumType.EnumString),
                                enumType.EnumValue.ToString());
                        }
                    }
                }
                // True also when the type already existed, as long as the parameter lists enum
                // entries.
                if (cipParam.EnumtypeList.Count > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the parameters for a single assembly (either produciting or consuming).
        /// </summary>
        /// <param name="connection">The sender of this request.</param>
        /// <param name="assembly">The assembly to create the parameter for.</param>
        /// <param name="size">The adapter-based byte-size of the assembly.</param>
        /// <param name="lLastChannelId">The first element to add to a section (e.g. outputs should be added after the inputs).</param>
        private void CreateParameters(
            EthernetIpConnection connection,
            CIPAssembly assembly,
            uint size,
            ref long lLastChannelId)
        {
            var adapter = new EthernetIPDevice(Connector);
            // Online and offline ids are derived from the channel id, so the three counters
            // advance together.
            var onlineParamId = AssemblyParameter.CalculateOnlineParamIdByChannelId(lLastChannelId, false);
            var offlineParamId = AssemblyParameter.CalculateOfflineParamIdByChannelId(lLastChannelId);
            var generateFillBytesPerParameter = adapter.IsIoChannelGenerationForPaddingBitsEnabled();
            int consumedBits = 0;
            // A direction with size zero creates nothing and leaves the channel counter unchanged.
            if (size == 0) //If there are no data in the instruction, return
                return;
            foreach (var paramForAnalysis in assembly.AssemblyParameters)
            {
                var param = paramForAnalysis;
                if (generateFillBytesPerParameter)
                {
                    // Cloned so the bit size can be capped to the data size without changing the
                    // assembly; the padding bits then become separate parameters.
                    param = paramForAnalysis.Clone() as AssemblyParameter;
                    if (param != null)
                    {
                        // A 32-bit slot holding a 16-bit value is capped to 16 bits here.
                        param.AssemblyBitSize = Math.Min(param.AssemblyBitSize, param.DataSize * 8);
                    }
                }
                if (param != null)
                {
                    var stType = CIPHelper.GetIecType(param.Datatype, param.AssemblyBitSize, true);

                    if (CreateIoChannels)
                    {
                        AddChannelMappingParameter(lLastChannelId, stType, connection, param);
                        lLastChannelId++;
                        AddOnlineParameter(onlineParamId, connection, param);
                        onlineParamId++;
                    }
                    // Offline parameters always use the original member with its full bit size and
                    // are created even without IO channels.
                    AddOfflineParameter(offlineParamId, connection, paramForAnalysis); //Add offline parameters for boot project
                    offlineParamId++;
                    // Counted from the original member, so padding bits count toward the assembly
                    // size.
                    consumedBits += paramForAnalysis.AssemblyBitSize;
                    if (CreateIoChannels && generateFillBytesPerParameter)
                    {
                        var newParameters = CreateFillBytes(connection, paramForAnalysis, lLastChannelId);
                        lLastChannelId += newParameters;
                        onlineParamId += newParameters;
                        offlineParamId += newParameters;
                    }
                    // Stops once the whole bytes consumed reach the assembly size; members past it
                    // get no parameters.
                    if (consumedBits / 8 >= size)
                        return;
                }
            }
        }

        /// <summary>
        /// Generates BYTE parameters for padding bytes of a parameter until all bits are filled
        /// </summary>
        /// <returns>The number of created parameters</returns>
        private int CreateFillBytes(
            EthernetIpConnection connection,
            AssemblyParameter cipParam,
            long lLastChannelId)
        {
            int amountNewParameters = 0;
            var onlineParamId = AssemblyParameter.CalculateOnlineParamIdByChannelId(lLastChannelId, false);
            var offlineParamId = AssemblyParameter.CalculateOfflineParamIdByChannelId(lLastChannelId);
            // Padding is the slot size minus the data bits, e.g. 32 bit slot with 2 data bytes
            // gives 16 fill bits.
            var fillCount = cipParam.AssemblyBitSize - (cipParam.DataSize * 8);
            while (fillCount > 0)
            {
                // Padding is split into pieces no larger than the member's own type, e.g. 24 fill
                // bits for a 16-bit type give pieces of 16 and 8.
                var bitSize = Math.Min(cipParam.Datatype.GetBitSize(), fillCount);
                var fillDataType = GetFillDatatype(cipParam, bitSize);
                // set IO mapping from within the device description
                var fillParam = new AssemblyParameter(cipParam.ParameterName + " (Padding)", fillDataType, bitSize)
                { HelpString = "Padding Data" };
                // Mappings from the device description are keyed by the padding piece's index.
                if (cipParam.FillingBytesIoMapping.TryGetValue(amountNewParameters, out var ioMapping))
                {
                    fillParam.IoMapping = ioMapping;
                }
                var stNewType = CIPHelper.GetIecType(fillParam.Datatype, fillParam.AssemblyBitSize, true);
                AddChannelMappingParameter(lLastChannelId, stNewType, connection, fillParam);
                lLastChannelId++;
                AddOnlineParameter(onlineParamId, connection, fillParam);
                onlineParamId++;
                // Padding has no offline parameter; a stale one at that id is removed so the ids
                // stay aligned with the channels.
                if (Connector.HostParameterSet.Contains(offlineParamId))
                {
                    Connector.HostParameterSet.RemoveParameter(offlineParamId);
                }
                offlineParamId++;
                fillCount -= bitSize;
                amountNewParameters++;
            }
            return amountNewParameters;
        }

        /// <summary>
        /// Gets the datatype to use for filling of the parameter
        /// </summary>
        /// <param name="cipParam"></param>
        /// <param name="bitSize"></param>
        /// <returns></returns>
        private CipDataType GetFillDatatype(AssemblyParameter cipParam, int bitSize)
        {
            // A full-width piece keeps the member's own type; shorter ones use the smallest bit
            // string type that fits.
            if (bitSize == cipParam.Datatype.GetBitSize())
            {
                return cipParam.Datatype;
            }
            if (bitSize <= 8)
                return CipDataType.BYTE;
            if (bitSize <= 16)
                return CipDataType.WORD;
            if (bitSize <= 32)
                return CipDataType.DWORD;
            return CipDataType.LWORD;
        }

        private static void RemoveVariableMappings(IDataElement param)
        {
            while (param.IoMapping.VariableMappings.Count > 0)
            {
                param.IoMapping.VariableMappings.RemoveAt(0);
            }
        }

        /// <summary>
        /// Creates a new parameter for the CIP access or reuses an existing one, if the
        /// parameter matches the given settings
        /// </summary>
        /// <param name="channelParamId">The channel's param id.</param>
        /// <param name="stType">The parameter type (IEC-Datatype or 'unknown:CIPBaseType').</param>
        /// <param name="cipParam">The parameter's CIP settings.</param>
        /// <param name="channelType">The channel type.</param>
        /// <param name="onlineAccess">The online access rights.</param>
        /// <param name="offlineAccess">The offline access rights.</param>
        /// <returns>The Parameter object.</returns>
        private IParameter16 CreateParameter(
            long channelParamId,
            string stType,
            AssemblyParameter cipParam,
            ChannelType channelType,
            AccessRight onlineAccess,
            AccessRight offlineAccess)
        {
            // This could to have another data type
            var param = Connector.HostParameterSet.GetParameter(channelParamId) as IParameter16;
            // An exact, case-sensitive match is reused; anything else is removed and created
            // again.
            if (param != null && param.ParamType == stType
                && param.VisibleName == cipParam.ParameterName
                && channelType == param.ChannelType)
                return param;
            Connector.HostParameterSet.RemoveParameter(channelParamId);
            // The online and offline metadata types are never replaced by the enum type; only
            // channel parameters are.
            if (CreateEnumType(Connector.GetDeviceObject() as IDeviceObject14, cipParam) && stType != "localTypes:CIPBaseParamN" && stType != "localTypes:CIPParamN")
            {
                param = Connector.HostParameterSet.AddParameter(channelParamId, cipParam.ParameterName, onlineAccess, offlineAccess,
                    channelType, $"localTypes:{cipParam.EnumKey}") as IParameter16;
            }
            else
            {
                param = Connector.HostParameterSet.AddParameter(channelParamId, cipParam.ParameterName, onlineAccess, offlineAccess,
                    channelType, stType) as IParameter16;
            }
            return param;
        }

        /// <summary>
        /// Generates an online-side parameter. The online parameters are linked to actual IOs and provide
        /// additional details (such as ReadOnly or BitSize).
        /// </summary>
        /// <param name="onlineParamId">The parameter ID of the online parameter.</param>
        /// <param name="connection">The instruction, that provides the CIP details for this parameter.</param>
        /// <param name="cipParam">The parameter CIP details.</param>
        protected void AddOnlineParameter(
            long onlineParamId,
            EthernetIpConnection connection,
            AssemblyParameter cipParam)
        {
            // Holds metadata only, with no channel and no access rights.
            var param = CreateParameter(onlineParamId, "localTypes:CIPBaseParamN", cipParam, ChannelType.None,
                AccessRight.None, AccessRight.None);

            if (param is null)
                return;
            if (connection != null)
                param.DriverSpecific = connection.ConnectionNumber.ToString();

            // These sub elements must exist in the CIPBaseParamN type or the indexer lookup fails.
            param.SubElements["ReadOnly"].Value = cipParam.IsReadOnly.ToString();
            param.SubElements["BitSize"].Value = cipParam.AssemblyBitSize.ToString();
            param.SubElements["DataSize"].Value = cipParam.DataSize.ToString();
        }

        /// <summary>
        /// Generates an offline-side parameter. This is used for boot project generation for
        /// runtimes that do not support online modification of IOs. The parameters provide
        /// enough meta-data so an application can build its own IO configuration.
        /// </summary>
        /// <param name="offlineParamId">The parameter id of the offline parameter.</param>
        /// <param name="connection">The instruction, that provides the CIP details for this parameter.</param>
        /// <param name="cipParam">The parameter CIP details.</param>
        private void AddOfflineParameter(
            long offlineParamId,
            EthernetIpConnection connection,
            AssemblyParameter cipParam)
        {
            var param = CreateParameter(offlineParamId, "localTypes:CIPParamN", cipParam, ChannelType.None,
                AccessRight.None, AccessRight.None);
            if (param is null)
                return;
            // Unlike the online parameter, connection must not be null here.
            param.DriverSpecific = connection.ConnectionNumber.ToString();
            // Not downloaded to the device; the values serve boot project generation only.
            param.SetDownload(false);
            param.SetAccessRight(true, AccessRight.None);

            // Strings are wrapped in single quotes as IEC string literals.
            param.SubElements["Name"].Value = $"'{cipParam.ParameterName}'";
            param.SubElements["HelpString"].Value = $"'{cipParam.HelpString}'";
            param.SubElements["ReadOnly"].Value = cipParam.IsReadOnly.ToString();
            param.SubElements["BitSize"].Value = cipParam.AssemblyBitSize.ToString();
            param.SubElements["DataSize"].Value = cipParam.DataSize.ToString();
            param.SubElements["DataType"].Value = $"'{cipParam.Datatype.ToDataTypeString()}'";
        }
    }
}
