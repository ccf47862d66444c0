namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;
    using System;

    /// <summary>
    /// Kinds of monitoring expression.
    /// </summary>
    internal enum EExpressionType
    {
        LValue,
        LValueBit,
        PropertyCall,
        IoParameter,
    }

    /// <summary>
    /// Encodes an address into a tag list. It returns false and sets stErrorMsg when it fails. A
    /// null nVarId, raw data or force flag means that part is omitted.
    /// </summary>
    internal interface IAddressInfoWriter
    {
        bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg);
        bool CanWrite { get; }
        bool CanForce { get; }
        int GetNecessaryWriteSize(bool bByteSupport, IAddressInfo adrinfo);
        bool IsSupported(IAddressInfo addrInfo, bool bComplexMonitoringSupported);
        bool RequiresComplexMonitoringSupport { get; }
    }

    /// <summary>
    /// Version-aware variant. It lets forcing and encoding depend on the runtime version.
    /// </summary>
    internal interface IAddressInfoWriter2 : IAddressInfoWriter
    {
        bool CanForceSpecificAddressInfo(IAddressInfo addrInfo, Version RuntimeSystemVersion);
        bool WriteAddressInfo(IComplexNodeWriter tagList, Version RuntimeVersion, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg);
    }
}

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// One value of a monitoring reply: the id of the expression it belongs to, the device's error code for it
    /// and the raw value bytes (null where the device sent none).
    /// </summary>
    internal class MonitoringReadResult
    {
        public MonitoringReadResult(MonitoringErrorCode code, ushort usVarId, byte[] value)
        {
            Code = code;
            VarId = usVarId;
            Value = value;
        }

        public MonitoringErrorCode Code { get; }

        public ushort VarId { get; }

        public byte[] Value { get; }
    }
}
