/*
 * Declares the public contract of the FDT integration: enums for custom parameters, standard DTM
 * commands, DTM states and features; delegates for its events; and interfaces for DTM object
 * properties, catalog installation, import/export and the integration itself. The integration
 * interface grows as a chain from IFdtIntegration to IFdtIntegration7, each extending the previous
 * one. An implementer of a later version must therefore supply every earlier member, and a caller
 * holding an older interface can test for a newer one with a cast. Further interfaces let plug-ins
 * supply an extra connector editor control and a custom tool strip.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.WindowManager;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace _3S.ElreVia.FdtIntegration
{
    #region FDT Enumerations

	/// <summary>
	/// Backed by byte with no explicit values, so BusType is 0 and SlaveID is 1 in declaration
	/// order.
	/// </summary>
	public enum CustomParameterType : byte
    {
        /// <summary>
        /// This Description represents the Bustype parameter of the FDT custom parameter node.
        /// </summary>
        [ReleasedEnumMember]
        BusType,

        /// <summary>
        /// This Description represents the Slave-ID parameter of the FDT custom parameter node.
        /// </summary>
        [ReleasedEnumMember]
        SlaveID,
    }


    /// <summary>
    /// Values follow declaration order, from GetParameters = 0 to ForceDisposal = 13. Inserting a
    /// member anywhere but the end shifts the numeric value of every later member.
    /// </summary>
    public enum StandardDtmCommands: byte 
    {    
        /// <summary>
        /// Definition of the standard commands of the FDT DtmCommand
        /// </summary>
        [ReleasedEnumMember]
        GetParameters,
        [ReleasedEnumMember]
        SetParameters,
        [ReleasedEnumMember]
        ParameterUpload,
        [ReleasedEnumMember]
        ParameterDownload,
        [ReleasedEnumMember]
        ExecuteDtmFunctionOfflineParametrize,
        [ReleasedEnumMember]
        ExecuteDtmFunctionOnlineParametrize,
        [ReleasedEnumMember]
        ExecuteDtmFunctionForce,
        [ReleasedEnumMember]
        ExecuteDtmFunctionConfiguration,
        [ReleasedEnumMember]
        GetInstanceData,
        [ReleasedEnumMember]
        SetInstanceData,
        [ReleasedEnumMember]
        SaveInstanceData,
        [ReleasedEnumMember]
        ParameterUploadSyncronously,
        [ReleasedEnumMember]
        ParameterDownloadSyncronously,
        [ReleasedEnumMember]
        ForceDisposal,
    }


    /// <summary>
    /// ONLINE has the value 0, so default(DtmState) and an unassigned DtmState field both read as
    /// ONLINE.
    /// </summary>
    public enum DtmState : byte
    {
        /// <summary>
        /// This Description represents the FDT DTM state.
        /// </summary>
        [ReleasedEnumMember]
        ONLINE,
        [ReleasedEnumMember]
        GOING_OFFLINE,
        [ReleasedEnumMember]
        GOING_ONLINE,
        [ReleasedEnumMember]
        RUNNING,
        [ReleasedEnumMember]
        COMMUNICATION_SET,
        [ReleasedEnumMember]
        DESTROYED,
        [ReleasedEnumMember]
        BUSY,
    }

    /// <summary>
    /// Export is an alias that shares EXPORT_DTM's value of 0, so the enum has only two distinct
    /// values. A switch statement cannot have case labels for both names.
    /// </summary>
    public enum FdtFeature: byte 
    {
        [ReleasedEnumMember]
        EXPORT_DTM,
        [ReleasedEnumMember]
        IMPORT_DTM,
        /// <summary>The object commands' (229) name for EXPORT_DTM.</summary>
        Export = EXPORT_DTM,
    }
    #endregion

    #region FDT Delegates

    // Delegates for the events
    [ReleasedDelegate]
    public delegate void InstalledDtmsChangedEventHandler(object sender, EventArgs e);
    [ReleasedDelegate]
    public delegate void DtmStateChangedEventHandler(object sender, FdtEventArgs e);
    [ReleasedDelegate]
    public delegate void DtmParamChangedEventHandler(object sender, FdtEventArgs e);
    [ReleasedDelegate]
    public delegate void DtmParameterTransferEventHandler(object sender, FdtResultEventArgs e);
    [ReleasedDelegate]
    public delegate void DtmEditorClosedEventHandler(object sender, FdtEventArgs e);
    [ReleasedDelegate]
    public delegate void DtmFoundDuringCatalogUpdateEventHandler(object sender, FdtFoundDtmArgs e);
    #endregion FDT Delegates

    #region FDT Interfaces

    /// <summary>
    /// Implementers must also provide EngineeringData from IEngineeringDataObjectProperty, plus the
    /// members of IObjectProperty that it extends in turn.
    /// </summary>
    [ReleasedInterface]
    public interface IDtmObjectProperty : IEngineeringDataObjectProperty
    {
        string DtmID { get; set; }
        string ProgID { get; set; }
        Guid ParentDtmGuid { get; set; }
        string ProjectID { get; set; }
    }


    [ReleasedInterface]
    public interface IEngineeringDataObjectProperty : IObjectProperty
    {
        byte[] EngineeringData { get; set; }
    }


    [ReleasedInterface]
    public interface IDtmImportExportProperty 
    {
        string DtmImportExportData{ get; set; }
    }


    [ReleasedInterface]
    public interface IDtmDataProperty 
    {
        byte[] DtmData { get; set; }
    }

    [ReleasedInterface]
    public interface IDtmProjectDataProperty
    {
        byte[] ProjectData { get; set; }
    }

    [ReleasedInterface]
    public interface IDtmCatalogManager
    {
        void InstallDtmsToDeviceRepository();
    }

    [ReleasedInterface]
    public interface IDtmImportExport
    {
        /// <summary>
        /// Both methods report success through the bool result and return text through stError. As
        /// out parameters, stError and newObjectGuid must be assigned on every return path,
        /// including success and failure.
        /// </summary>
        bool DtmExport(int nProjectHandle, Guid objectGuid, bool bSilent, string stAbsoluteDirectoryPath, string stFileName, out string stError);
        bool DtmImport(int nProjectHandle, Guid parentObjectGuid, bool bSilent, string stAbsoluteFilePath, out Guid newObjectGuid, out string stError);
    }

    [ReleasedInterface]
    public interface IFdtIntegration
    {
        IDeviceIdentification[] SelectAndInstallDtms(IWin32Window ownerWindow);
        void CheckFdtUpdateDeviceConstraints(IDeviceObject oldDeviceObject, IDeviceDescription newDeviceDescription);
        bool TriggerDtmParameterDownload(int nProjectHandle, Guid objectGuid, bool bDownloadChildren);
        bool IsRequiredDtmMissing(int nProjectHandle, IDeviceObject deviceObject);
    }

    [ReleasedInterface]
    public interface IFdtIntegration2 : IFdtIntegration
    {
        string GetFdtDirectory();

        bool IsObjectDtmEnabled(int nProjectHandle, Guid objectGuid);

        void SetDtmOnline(int nProjectHandle, Guid objectGuid);
        void SetDtmOffline(int nProjectHandle, Guid objectGuid);

        string GetDtmStateString(int nProjectHandle, Guid objectGuid);

        string ExecuteStandardDtmCommand(int nProjectHandle, Guid objectGuid, StandardDtmCommands command, string stOptionalData);

        void NotifySlotPlugged(int nProjectHandle, Guid objectGuid);

        void NotifySlotUnplugged(int nProjectHandle, Guid objectGuid);

        bool ValidateSlotUnplugging(int nProjectHandle, Guid objectGuid);

        event DtmParamChangedEventHandler DtmParamChanged;

        event DtmEditorClosedEventHandler DtmEditorClosed;
    }
    [ReleasedInterface]
    public interface IFdtIntegration3 : IFdtIntegration2
    {
        /// <summary>
        /// bShowError and arguments are optional. Their defaults are compiled into each calling
        /// assembly, so changing them here does not reach callers until those callers are rebuilt.
        /// </summary>
        string CheckFdtFeatureSupport(FdtFeature feature, Guid ObjectGuid, bool bShowError = false, string[] arguments = null);
    }

    [ReleasedInterface]
    public interface IFdtIntegration4 : IFdtIntegration3
    {
        /// <summary>
        /// FdtEventArgs carries only the project handle and object GUID. A handler that needs the
        /// new state must query it, for example through GetDtmStateString, which every
        /// IFdtIntegration4 also offers.
        /// </summary>
        event DtmStateChangedEventHandler DtmStateChanged;
    }

    [ReleasedInterface]
    public interface IFdtIntegration5 : IFdtIntegration4
    {
        /// <summary>
        /// The arguments add a Success flag to the project handle and object GUID.
        /// </summary>
        event DtmParameterTransferEventHandler DtmParameterTransferFinished;
    }

    [ReleasedInterface]
    public interface IFdtIntegration6 : IFdtIntegration5
    {
        /// <summary>
        /// All handlers share one FdtFoundDtmArgs instance. Whatever they set is visible to the
        /// raiser once invocation returns, and with several subscribers a later handler sees and
        /// can overwrite values set by an earlier one.
        /// </summary>
        event DtmFoundDuringCatalogUpdateEventHandler DtmFoundDuringCatalogUpdate;
        event InstalledDtmsChangedEventHandler InstalledDtmsChanged;       
        /// <summary>
        /// The property has a setter, so callers can replace the whole list instance, not only
        /// change its contents.
        /// </summary>
        List<string> InstalledDtms { get; set; }
    }


    [ReleasedInterface]
    public interface IFdtIntegration7 : IFdtIntegration6
    {
        void AddLazyDtm(int nProjectHandle, Guid objectGuid);
        void RemoveLazyDtm(int nProjectHandle, Guid objectGuid, bool bValidate); 
    }


    #endregion


    [ReleasedInterface]
    public interface IFdtAdditionalControl
    {      
        // Called to setup CustomParameter node. Connector has to be used to save values into the GUI. Adapted dtmParameterXml is returned.
        XmlDocument SaveCustomParameter(IConnector connector, XmlDocument dtmParameterXml);
        // Called when GUI shall be updated from CustomParameter node, connector previously set at SaveCustomParameter.
        void ReloadCustomParameter();

        // Returns the controls to be shown
        UserControl GetControl();
  
        // This event gets fired when when the GUI was modified
        event FdtAdditionalControlIsModifed IsModified;
   }

    /// <summary>
    /// This delegate is declared after IFdtAdditionalControl uses it, which is fine because C#
    /// resolves type names within a namespace regardless of declaration order.
    /// </summary>
    [ReleasedDelegate]
    public delegate void FdtAdditionalControlIsModifed(object sender, EventArgs e);


    /// <summary>
    /// Follows the same versioning chain as IFdtIntegration: each numbered IFdtAdditionalControl
    /// extends the one before it.
    /// </summary>
    [ReleasedInterface]
    public interface IFdtAdditionalControl2 : IFdtAdditionalControl
    {
        void UpdateControlStates(bool bEnable);
    }

    [ReleasedInterface]
    public interface IFdtAdditionalControl3 : IFdtAdditionalControl2
    {
        void SetCustomParameter(CustomParameterType paramType, string value);
    }


    [ReleasedInterface]
    public interface IFdtAdditionalControlFactory
    {
        int GetMatch(IDeviceObject deviceObject, IConnector connector);

        IFdtAdditionalControl GetAdditionalControl(IConnector connector, IConnectorEditorFrame connEditorFrame);
    }


    [ReleasedInterface]
    public interface IFdtCustomToolStrip
    {
        /// <summary>
        /// tag is typed as object, so any value the caller passes reaches the implementer as is and
        /// must be cast there.
        /// </summary>
        ToolStrip GetToolStrip(Guid objectGuid, int nCurrentFunctionID, string stCurrentApplicationID, object tag);

        void ReleaseToolStrip();
    }
}
