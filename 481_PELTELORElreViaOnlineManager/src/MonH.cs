using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Monitoring helpers shared by the online devices and applications: the target properties the monitoring
    /// services are built for, the choice between the older monitoring service (command group 3) and the newer
    /// one (CmpMonitor2, command group 27, from runtime version 3.5.13.0 on), value sizes and error codes.
    /// </summary>
    internal static class MonH
    {
        /// <summary>The first runtime version with the newer monitoring service.</summary>
        private static readonly Version RTS_VERSION_CMPMONITOR2 = new Version(3, 5, 13, 0);

        /// <summary>The device's pointer size in bytes, where its description gives one.</summary>
        private const string TRG_POINTER_SIZE = @"codegenerator\pointer-size";

        /// <summary>What the monitoring services and their byte code are built for.</summary>
        internal struct TargetProps
        {
            public bool bByteSupport;
            public int nPointerSizeBytes;
            public Version vRuntimeIdentification;
            public TargetByteOrder targetByteOrder;
            public bool bNewVFTable;
        }

        /// <summary>The properties of the device's target settings; a device without settings counts as a byte-addressed Intel target.</summary>
        internal static TargetProps DetermineTargetProps(IOnlineDevice device)
        {
            TargetProps props = new TargetProps
            {
                bByteSupport = true,
                nPointerSizeBytes = 4,
                vRuntimeIdentification = RuntimeVersion(device),
                targetByteOrder = TargetByteOrder.IntelByteOrder,
                bNewVFTable = false
            };
            ITargetSettings ts = (device as IOnlineDevice10) != null ? TMH.GetTargetSettings(((IOnlineDevice10)device).DeviceObjectGuid) : null;
            if (ts != null)
            {
                props.bByteSupport = LocalTargetSettings.ByteSupport.GetBoolValue(ts);
                props.targetByteOrder = LocalTargetSettings.PritatroByteOrder.GetBoolValue(ts) ? TargetByteOrder.BigEndian : TargetByteOrder.IntelByteOrder;
                props.bNewVFTable = LocalTargetSettings.NewVfTable.GetBoolValue(ts);
                props.nPointerSizeBytes = ts.GetIntValue(TRG_POINTER_SIZE, 4);
            }
            return props;
        }

        /// <summary>Whether the device takes the newer monitoring service.</summary>
        internal static bool UseCmpMonitor2(IOnlineDevice device)
        {
            return RuntimeVersion(device) >= RTS_VERSION_CMPMONITOR2;
        }

        private static Version RuntimeVersion(IOnlineDevice device)
        {
            return (device as IOnlineDevice17)?.RuntimeSystemVersion ?? Constants.RTS_VERSION_0000;
        }

        internal static ByteOrder TargetByteOrderToByteOrder(TargetByteOrder targetByteOrder)
        {
            return targetByteOrder == TargetByteOrder.BigEndian ? ByteOrder.MSBFirst : ByteOrder.LSBFirst;
        }

        /// <summary>
        /// The number of bytes the device sends for the address: one addressing unit for a bit (a byte, or a word where
        /// the device has no byte access), else the size of the address, in whole words where the device has no byte access.
        /// </summary>
        internal static int GetByteSize(IAddressInfo ai, bool bByteSupport)
        {
            bool bBit = ai is IBitAddressInfo || (ai is IAbsoluteAddressInfo abs && abs.BitOffset != 255);
            if (bBit)
                return bByteSupport ? 1 : 2;
            int nSize = ai.Size;
            return bByteSupport || nSize % 2 == 0 ? nSize : nSize + 1;
        }

        internal static IMonitoringServiceWriter CreateMonitoringServiceWriter(IOnlineDevice device)
        {
            TargetProps props = DetermineTargetProps(device);
            if (UseCmpMonitor2(device))
                return new MonitoringServiceWriterNew(device, props.bByteSupport, props.nPointerSizeBytes, props.vRuntimeIdentification, props.targetByteOrder, props.bNewVFTable);
            return new MonitoringServiceWriterOld(device, props.bByteSupport);
        }

        /// <summary>The reader of the reply to the monitoring of the expressions; their ids count from 1.</summary>
        internal static IMonitoringServiceReader CreateMonitoringServiceReader(IOnlineDevice device, IList<IMonitoringExpression> expressions)
        {
            TargetProps props = DetermineTargetProps(device);
            Func<ushort, IAddressInfo> getAddressInfo = usId => usId >= 1 && usId <= expressions.Count ? expressions[usId - 1]?.VarRef?.AddressInfo : null;
            if (UseCmpMonitor2(device))
                return new MonitoringServiceReaderNew(getAddressInfo, props.vRuntimeIdentification, props.bByteSupport);
            return new MonitoringServiceReaderOld(getAddressInfo, props.bByteSupport, props.targetByteOrder);
        }

        /// <summary>The byte code that reads the address with the newer monitoring service, and the size of the value it reads.</summary>
        internal static IList<byte> CreateMonitoring2ReadByteCode(IOnlineDevice device, IAddressInfo ai, out uint uiByteSize, out string stErrorMsg)
        {
            TargetProps props = DetermineTargetProps(device);
            uiByteSize = (uint)GetByteSize(ai, props.bByteSupport);
            return MonitoringServiceWriterNew.CreateReadByteCode(ai, props.bByteSupport, props.nPointerSizeBytes, props.vRuntimeIdentification, props.targetByteOrder, props.bNewVFTable, out stErrorMsg);
        }

        /// <summary>The state a monitored expression takes for the device's monitoring error.</summary>
        internal static VarRefState TranslateMonitoringError(MonitoringErrorCode code)
        {
            switch (code)
            {
                case MonitoringErrorCode.OK: return VarRefState.Good;
                case MonitoringErrorCode.InvalidArea: return VarRefState.InvalidArea;
                case MonitoringErrorCode.UnsupportedDataType: return VarRefState.UnsupportedType;
                case MonitoringErrorCode.Size0: return VarRefState.Void;
                case MonitoringErrorCode.NoBP: return VarRefState.NoBreakpoint;
                case MonitoringErrorCode.InvalidPointer: return VarRefState.InvalidPointer;
                case MonitoringErrorCode.NestingDepth: return VarRefState.TooComplex;
                case MonitoringErrorCode.ConsistencyError: return VarRefState.ConsistencyError;
                case MonitoringErrorCode.BufferSizeExceeded: return VarRefState.BufferSizeExceeded;
                case MonitoringErrorCode.InvalidIndex: return VarRefState.InvalidIndex;
                case MonitoringErrorCode.UnsupportedOperator: return VarRefState.UnsupportedOperator;
                case MonitoringErrorCode.OperationDenied: return VarRefState.OperationDenied;
                case MonitoringErrorCode.AppReadOnly: return VarRefState.OperationDenied;
                case MonitoringErrorCode.Exception: return VarRefState.Exception;
                case MonitoringErrorCode.StackOverflow: return VarRefState.StackOverflow;
                case MonitoringErrorCode.StackUnderflow: return VarRefState.StackUnderflow;
                case MonitoringErrorCode.IoParam: return VarRefState.IOParam;
                case MonitoringErrorCode.DivisionByZero: return VarRefState.DivisionByZero;
                case MonitoringErrorCode.InvalidBranchOffset: return VarRefState.InvalidBranchOffset;
                case MonitoringErrorCode.NoApp: return VarRefState.NoApp;
                case MonitoringErrorCode.WrongFunction: return VarRefState.WrongFunction;
                default: return VarRefState.BadState;
            }
        }
    }
}
