using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface is provided by every connector of a device.
    /// </summary>
    /// <remarks>
    /// <para lang="de"><b>Anmerkung:</b>Ein Anschluss wird durch den Anschlussgef&#228; &#160;<see cref="T:PELTELOR.ElreVia.DeviceObject.IConnectorObject"/> beschrieben. Das kleinste adressierbare Element ist der Anschluss, der alle relevanten Daten beinhaltet. Jeder Anschluss hat eindeutige Modulparameter, IO-Funktionalit&#228;t sowie eine Schnittstelle.</para>
    /// </remarks>
    [ReleasedInterfaceAttribute]
    public interface IConnector
    {
        /// <summary>
        /// Gets the module type of the connector.
        /// </summary>
        /// <remarks>Supported Module Types are available in the PELTELOR.ElreVia.DeviceObect.ModuleType enumeration</remarks>
        /// <value>
        /// An integer representing the module type.
        /// </value>
        int ModuleType { get; }

        /// <summary>
        /// Gets the interface of the connector.
        /// </summary>
        /// <value>
        /// The name of the interface of the connector.
        /// </value>
        string Interface { get; }

        /// <summary>
        /// Gets the visible name of the interface of the connector.
        /// </summary>
        string VisibleInterfaceName { get; }

        /// <summary>
        /// Gets the id of the connector.
        /// </summary>
        /// <value>
        /// The connector id.
        /// </value>
        int ConnectorId { get; }

        /// <summary>
        /// Gets the host path of a module with this connector.
        /// </summary>
        /// <value>
        /// The host path.
        /// </value>
        int HostPath { get; }

        /// <summary>
        /// Gets the role of the connector.
        /// </summary>
        /// <value>
        /// The role of this connector.
        /// </value>
        ConnectorRole ConnectorRole { get; }

        /// <summary>
        /// Gets a value indicating whether this connector is explicit ( has been added by the user )
        /// </summary>
        /// <value>
        ///   <c>true</c> if this connector is explicit; otherwise, <c>false</c>.
        /// </value>
        bool IsExplicit { get; }

        /// <summary>
        /// Gets the adapter list.
        /// </summary>
        /// <seealso cref="T:PELTELOR.ElreVia.DeviceObject.IAdapterList"/>
        /// <value>
        /// The adapters.
        /// </value>
        IAdapterList Adapters { get; }

        /// <summary>
        /// Gets the host parameter set.
        /// </summary>
        /// <seealso cref="T:PELTELOR.ElreVia.DeviceObject.IParameterSet"/>
        /// <value>
        /// The host parameter set, i.e. the parameter set of the device for which this connector was defined in the device description.
        /// </value>
        IParameterSet HostParameterSet { get; }

        /// <summary>
        /// Gets the custom items which are defined for the host parameter set of the connector.
        /// </summary>
        /// <seealso cref="T:PELTELOR.ElreVia.DeviceObject.ICustomItemList"/>
        /// <value>
        /// The custom settings item collection.
        /// </value>
        ICustomItemList CustomItems { get; }

        /// <summary>
        /// Together with BusCycleTaskGuid, this names the task that drives the bus cycle for this
        /// connector.
        /// </summary>
        bool NeedsBusCycle { get; set; }
        System.Guid BusCycleTaskGuid { get; set; }


        /// <summary>
        /// Gets the plugged inhoster instance,where the current connector instance is defined.
        /// </summary>
        /// <returns>The host of this connector. This device will be an instance of a DeviceObject.For connectors defined by an explicit device, it will be the device object itself.</returns>
        /// <remarks>This is not composition-safe.</remarks>
        IDeviceObject GetDeviceObject();
    }


    /// <summary>
    /// The numbered interfaces that follow each extend the one before, so a caller casts to the
    /// highest number it needs and handles connectors that implement only a lower one.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IConnector2 : IConnector
    {
        IDriverInfo DriverInfo { get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IConnector3 : IConnector2
    {
        /// <summary>
        /// Unlike GetDeviceObject, which carries a composition warning, this is a separate accessor
        /// for the host device.
        /// </summary>
        IDeviceObject GetHost();
    }

    [ReleasedInterfaceAttribute]
    public interface IConnector4 : IConnector3
    {
        /// <summary>
        /// The task name is held as a string, so renaming a task does not update it.
        /// </summary>
        string IoUpdateTask { get; set;}
    }


    [ReleasedInterfaceAttribute]
    public interface IConnector5 : IConnector4
    {
        /// <summary>
        /// A fresh iterator is returned on each call.
        /// </summary>
        IIoModuleIterator CreateModuleIterator();
    }


    [ReleasedInterfaceAttribute]
    public interface IConnector6 : IConnector5
    {
        /// <summary>
        /// An array of page names; compare each entry by its string.
        /// </summary>
        string[] AllowedPages { get; }
        bool AlwaysMapping { get; set; }

        string Client { get; }
        /// <summary>
        /// The three size limits are unsigned, so a value of zero cannot be told apart from an
        /// unset limit by its type alone.
        /// </summary>
        System.UInt32 MaxInputSize { get; }
        System.UInt32 MaxOutputSize { get; }
        System.UInt32 MaxInOutputSize { get; }
        /// <summary>
        /// Together with ClientConnectorInterface and ClientConnectorId, this identifies the client
        /// side this connector expects.
        /// </summary>
        System.Guid ClientTypeGuid { get; }
        string ClientConnectorInterface { get; }
        int ClientConnectorId { get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IConnector7 : IConnector6
    {
        /// <summary>
        /// Gets the The additional interfaces.
        /// </summary>
        /// <value>The additional interfaces.</value>
        System.Collections.ArrayList AdditionalInterfaces { get; }
        bool HideInStatusPage { get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IConnector8 : IConnector7
    {
        /// <summary>
        /// An array of device identifications that restricts which devices may be attached here.
        /// </summary>
        PELTELOR.ElreVia.Core.Device.IDeviceIdentification[] AllowOnlyDevices{ get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IConnector9 : IConnector8
    {
        /// <summary>
        /// Read together with AlwaysMapping; later revisions replace both flags with
        /// AlwaysMappingMode.
        /// </summary>
        bool AlwaysMappingDisabled { get; set; }
    }

    [ReleasedInterfaceAttribute]
    public interface IConnector10 : IConnector9
    {
        bool UseBlobInitConst { get; set; }

        /// <summary>The I/O providers plugged into the connector (the CIP editor, 034, walks a scanner's adapters).</summary>
        IIoProvider[] Children { get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IConnector11 : IConnector10
    {
        /// <summary>
        /// Enum form of the always-mapping setting, a successor to the two booleans above.
        /// </summary>
        AlwaysMappingMode AlwaysMappingMode{ get; set; }
    }

    [ReleasedInterfaceAttribute]
    public interface IConnector12 : IConnector11
    {
        System.Collections.Generic.IList<IDeviceConstraint> DeviceConstraints{ get; }
        /// <summary>
        /// Appends a constraint allowing at most MaxNumber devices of devId, checked over all
        /// nested levels when CheckRecursive is set.
        /// </summary>
        void AddDeviceConstraint( bool CheckRecursive, uint MaxNumber,PELTELOR.ElreVia.Core.Device.IDeviceIdentification devId);

    }

    [ReleasedInterfaceAttribute]
    public interface IConnector13 : IConnector12
    {
        /// <summary>
        /// Tests devId against DeviceConstraints; bRecursion and bCheck select how deep and how
        /// strictly the check runs.
        /// </summary>
        bool CheckConstraints(PELTELOR.ElreVia.Core.Device.IDeviceIdentification devId, bool bRecursion, System.Guid deviceGuid, bool bCheck);
    }
}
