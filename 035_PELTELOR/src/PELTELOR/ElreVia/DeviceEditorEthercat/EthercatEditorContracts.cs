// The EtherCAT editor's contracts of namespace PELTELOR.ElreVia.DeviceEditorEthercat (declared by no part),
// written from their callers in 035, called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using IDataNodeWriter = PELTELOR.ElreVia.Core.Online.IDataNodeWriter;
using IServiceTagReader = PELTELOR.ElreVia.Core.Online.IServiceTagReader;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    /// <summary>A device description converter that the EtherCAT import (ETCDeviceDescriptionConverter) hands
    /// the description files on to; the host asks it which device types it answers and whether a converted
    /// file needs an update.</summary>
    public interface IAdditionalEtherCATDevDescConverter
    {
        uint[] ResponsibleDeviceTypes { get; }

        bool CheckUpdateExternalConverterFile(Version PluginVersionInstalled, IDeviceDescription devdesc);
    }

    /// <summary>Direction of a slave's process data object: RX is received by the slave (outputs), TX sent by it (inputs).</summary>
    public enum ECATPdoType
    {
        RX = 0,
        TX = 1
    }

    /// <summary>One mapped entry of a slave's process data object.</summary>
    public interface IECATPdoItemEntry
    {
        uint Index { get; }
        byte SubIndex { get; }
        string Name { get; }
        string DataType { get; }
        IDictionary<string, string> MappedVariable { get; }
        string IECAddress { get; }
    }

    /// <summary>A process data object of a slave with its mapped entries.</summary>
    public interface IECATPdoItem
    {
        uint Index { get; }
        ECATPdoType PdoType { get; }
        bool Mandatory { get; }
        bool Fixed { get; }
        bool Virtual { get; }
        Guid ModuleGuid { get; }
        string Name { get; }
        IList<IECATPdoItemEntry> MappedItems { get; }
    }

    /// <summary>The EtherCAT state machine's states, valued as the slave's AL status reports them.</summary>
    public enum EtcOpModes
    {
        Init = 1,
        PreOperational = 2,
        Bootstrap = 3,
        SafeOperational = 4,
        Operational = 8,
        // The process data page's name.
        PreOp = PreOperational
    }

    /// <summary>A customization hook: true keeps the modular-device update from running for the device.</summary>
    public delegate bool SuppressCallModularChange(int nProjectHandle, Guid objectGuid, IDeviceIdentification deviceIdentification);

    /// <summary>The kinds of online request to a slave; the second names of a kind are those of other versions.</summary>
    public enum ETCOnlineServiceType
    {
        CoE = 0,
        Mailbox = 1,
        CoEServiceRequest = CoE,
        etcCOMMU_COE = CoE,
        AcyclicExplicitMailboxSend = Mailbox
    }

    /// <summary>Writes the request of an online service into the service's data node.</summary>
    public delegate void EtcWriterCallback(IDataNodeWriter writer, IETCOnlineService etcService);

    /// <summary>Reads the answer of an online service; false while the request is not finished.</summary>
    public delegate bool EtcReaderCallback(IServiceTagReader reader, IETCOnlineService etcService);

    /// <summary>One online request to a slave (ETCOnlineService); Service is its payload.</summary>
    public interface IETCOnlineService
    {
        object Service { get; set; }
    }

    /// <summary>The online services of one slave under its master, found through the component manager.</summary>
    public interface IETCServices
    {
        Guid SlaveGuid { get; set; }
        Guid MasterGuid { get; set; }
        ushort SlaveAddress { get; set; }

        bool SendETCService(ETCOnlineServiceType serviceType, object service, EtcWriterCallback writer, EtcReaderCallback reader, AsyncCallback serviceEndCallback);

        /// <summary>Sends the service again, for the next packet of a request.</summary>
        void SendAsyncService(IETCOnlineService etcService);

        void CloseService();
    }

    /// <summary>The EtherCAT editor's notification system instance (ETCNotification), in its interface versions.
    /// No caller calls it through these interfaces, so they hold no members.</summary>
    public interface IETCNotification
    {
    }

    public interface IETCNotification2 : IETCNotification
    {
    }

    public interface IETCNotification3 : IETCNotification2
    {
    }

    public interface IETCNotification4 : IETCNotification3
    {
    }
    /// <summary>The EtherCAT state transition an init command runs in (the ENI Transition names:
    /// I(nit), P(reop), S(afeop), O(p), B(ootstrap)).</summary>
    public enum ECatCmdTransition
    {
        II, IP, PP, PO, PS, PI, SS, SP, SO, SI, OS, OP, OI, IB, BI
    }

    /// <summary>What an init command waits for before it is sent.</summary>
    public enum ECatCmdRequires
    {
        DCU,
        Cycle
    }

    /// <summary>The validation of an init command's answer.</summary>
    public interface IECatCmdValidate
    {
        IList<byte> Data { get; }
        IList<byte> DataMask { get; }
        int Timeout { get; }
    }

    /// <summary>A PLC's EtherCAT safety application: the logical I/Os of the safety devices it configures (ETCNotification
    /// takes their mapping into the slaves' FSoE configuration).</summary>
    public interface IEtherCATSafetyApplication
    {
        Guid[] GetLogicalIOs();
    }

    /// <summary>A read-only init command of a slave's configuration (ECatCmd).</summary>
    public interface IECatCmd
    {
        IList<ECatCmdTransition> Transitions { get; }
        bool BeforeSlaveSpecified { get; }
        bool BeforeSlave { get; }
        string Comment { get; }
        int Cmd { get; }
        bool RequiresSpecified { get; }
        ECatCmdRequires Requires { get; }
        bool LogicalAddressing { get; }
        int Addr { get; }
        bool AdpSpecified { get; }
        int Adp { get; }
        int Ado { get; }
        bool CntSpecified { get; }
        int Cnt { get; }
        bool RetriesSpecified { get; }
        int Retries { get; }
        int DataLength { get; }
        IList<byte> Data { get; }
        IECatCmdValidate Validate { get; }
    }
}
