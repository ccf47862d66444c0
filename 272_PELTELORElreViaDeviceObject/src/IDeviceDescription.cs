/*
 * Read-only view of a device description, grown as a chain of versioned interfaces where each adds
 * members to the one before. The base gives identity, info, file references, parameters,
 * connectors, custom items and attributes, with extended XML settings found by name and namespace.
 * Later versions add string tables, matching and dependent devices, compatible versions, the
 * import plugin version, functional attributes and flags. A caller needing a later member must
 * cast to that version.
 */
using System.Xml.XPath;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface is provided by the devdesc object.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceDescription
    {
        IDeviceIdentification DeviceIdentification{get;}
        IDeviceInfo DeviceInfo{get;}
        IRepositoryFileReferenceCollection FileReferences{get;}
        IParameterSet DeviceParameterSet{get;}
        IConnectorCollection Connectors{get;}
        ICustomItemList CustomItems{get;}
        IDeviceAttributesCollection Attributes{get;}
        bool HideInCatalogue{get;}
        bool AllowTopLevel { get; }
        /// <summary>
        /// Returns an XPathNavigator over the extended settings section picked by element name and
        /// namespace URI.
        /// </summary>
        XPathNavigator GetExtendedSettings(string name, string namespaceUri);

    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceDescription2 : IDeviceDescription
    {
        IStringTable2 StringTable { get;}
    }


    [ReleasedInterfaceAttribute]
    public interface IDeviceDescription3 : IDeviceDescription2
    {
        IStringTable3 StringTable3 { get;}
    }


    [ReleasedInterfaceAttribute]
    public interface IDeviceDescription4:IDeviceDescription3
    {
        IDeviceIdentification[] MatchingLogicalDevices { get;}
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceDescription5:IDeviceDescription4
    {
        System.Collections.Generic.List<string> CompatibleVersions { get;}
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceDescription6:IDeviceDescription5
    {
         System.Version ImportPluginVersion { get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceDescription7:IDeviceDescription6
    {
        /// <summary>
        /// Looks up one functional attribute by key and returns its value as a string.
        /// </summary>
        string GetFunctionalAttribute(string stKey);
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceDescription8:IDeviceDescription7
    {
        IDeviceIdentification[] DependentDevices { get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceDescription9:IDeviceDescription8
    {
        /// <summary>
        /// Flag paired with DependentDevices, telling whether those devices are to be inserted
        /// automatically.
        /// </summary>
        bool AutoInsertDependentDevices { get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceDescription10:IDeviceDescription9
    {
        /// <summary>
        /// Maps a Guid to a string for each functional child object.
        /// </summary>
        System.Collections.Generic.IDictionary<System.Guid, string> FuncChildObjects { get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceDescription11:IDeviceDescription10
    {
        bool IsDevDescInvalid { get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IDeviceDescription12:IDeviceDescription11
    {
        bool HideVersion { get; }
    }
}
