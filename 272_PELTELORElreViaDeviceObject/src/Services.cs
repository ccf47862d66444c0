using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Collections;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
namespace PELTELOR.ElreVia.DeviceObject
   {
   #region IRepositorySource

   /// <summary>
   /// This interface provides access to a repository source.
   /// </summary>
   [ReleasedInterface]
   public interface IRepositorySource
      {
      /// <summary>
      /// Gets the repository name
      /// </summary>
      string RepositoryName { get; set; }

      /// <summary>
      /// Gets the repository location
      /// </summary>
      string LocationUrl { get; set; }

      /// <summary>
      /// Gets if the repository source is internal one which cannot be deleted.
      /// </summary>
      bool Internal { get; }
      }

   #endregion
   #region IRepositorySource2

   /// <summary>
   /// This interface provides access to a repository source.
   /// </summary>
   [ReleasedInterface]
   public interface IRepositorySource2
      : IRepositorySource
      {
      /// <summary>
      /// Gets or sets if the repository source is enabled.
      /// </summary>
      bool Enabled { get; set; }
      }

   #endregion

   #region IRepositorySourceCollection

   /// <summary>
   /// Collection of repository sources
   /// </summary>
   [ReleasedInterface]
   public interface IRepositorySourceCollection
      : ICollection
      {
      /// <summary>
      /// Gets the repository source at the specified index
      /// </summary>
      /// <param name="nIndex">Index</param>
      IRepositorySource this[int nIndex]
         {
         // Read-only indexer; sources are added and removed only through the methods below.
         get;
         }

      /// <summary>
      /// Adds a repository source to the repository collection.
      /// </summary>
      /// <param name="stName">Name of the repository source</param>
      /// <returns>The created repository source.</returns>
      IRepositorySource AddRepositorySource(string stName);

      /// <summary>
      /// Removes the specified repository source from the source list.
      /// </summary>
      /// <param name="src">Repository source</param>
      void RemoveRepositorySource(IRepositorySource src);
      }

   #endregion

   #region IRepositorySourceCollection2

   /// <summary>
   /// Collection of repository sources
   /// </summary>
   [ReleasedInterface]
   public interface IRepositorySourceCollection2
      : IRepositorySourceCollection
      {
      /// <summary>
      /// Moves the specified repository source to a specific index
      /// </summary>
      /// <param name="src">Source to move</param>
      /// <param name="nIndex">New index</param>
      void MoveRepositorySource(IRepositorySource src, int nIndex);
      }

   #endregion

   #region IDownloader

   /// <summary>
   /// The delegate returns a bool result for the import from the stream; src and stSourcePath tell
   /// where the stream came from.
   /// </summary>
   [ReleasedDelegate()]
   public delegate bool ImportDeviceDelegate(Stream stream, IRepositorySource src, string stSourcePath);
   #endregion
   #region IScanInformation
   /// <summary>
   /// This interface is used offline device content of a representation of a real device.
   /// </summary>
   [ReleasedInterface]
   public interface IScanInformation
      {
      /// <summary>
      /// All scan values are plain strings.
      /// </summary>
      string DeviceName { get; set; }
      /// <summary>
      /// Target name.
      /// </summary>
      string TargetName { get; set; }
      /// <summary>
      /// Target type.
      /// </summary>
      string TargetType { get; set; }
      /// <summary>
      /// Target vendor.
      /// </summary>
      string TargetVendor { get; set; }
      /// <summary>
      /// Target version.
      /// </summary>
      string TargetVersion { get; set; }
      /// <summary>
      /// Address and port are held together in one string.
      /// </summary>
      string IPAddressAndPort { get; set; }
      /// <summary>
      /// Target id.
      /// </summary>
      string TargetID { get; set; }
      }
   #endregion

   #region IRequiredLib

   /// <summary>
   /// This interface provides access to the informations of a required library.
   /// </summary>
   [ReleasedInterface]
   public interface IRequiredLib
      {
      /// <summary>
      /// Gets the library name.
      /// </summary>
      string LibName { get; }
      /// <summary>
      /// Gets the vendor name.
      /// </summary>
      string Vendor { get; }

      /// <summary>
      /// Gets the library version.
      /// </summary>
      string Version { get; }

      /// <summary>
      /// Gets the fb instances that reference the library.
      /// </summary>
      IFbInstanceList FbInstances { get; }
      }

   /// <summary>
   /// This interface provides access to the informations of a required library.
   /// </summary>
   [ReleasedInterface]
   public interface IRequiredLib2
      : IRequiredLib
      {
      /// <summary>
      /// Gets the Client.
      /// </summary>
      string Client { get; }
      }

   /// <summary>
   /// This interface provides access to the informations of a required library.
   /// </summary>
   [ReleasedInterface]
   public interface IRequiredLib3
      : IRequiredLib2
      {
      /// <summary>
      /// Gets the library place holder for the application.
      /// </summary>
      string PlaceHolderLib { get; }
      }


   /// <summary>
   /// This interface provides access to the informations of a required library.
   /// </summary>
   [ReleasedInterface]
   public interface IRequiredLib4
      : IRequiredLib3
      {
      /// <summary>
      /// Gets or sets the library name.
      /// </summary>
      new string LibName { get; set; }
      /// <summary>
      /// Gets the vendor name.
      /// </summary>
      new string Vendor { get; set; }
      /// <summary>
      /// Gets the library version.
      /// </summary>
      new string Version { get; set; }
      /// <summary>
      /// Gets or sets the identifier.
      /// </summary>
      string Identifier { get; set; }
      }
   #endregion

   #region IRequiredLibsList

   /// <summary>
   /// Provides access to the list of required libraries
   /// </summary>
   [ReleasedInterface]
   public interface IRequiredLibsList
      : ICollection
      {

      /// <summary>
      /// Retrieves the informations of required library at a specific index
      /// </summary>
      /// <param name="nIndex">First index is 0</param>
      IRequiredLib this[int nIndex]
         {
         // Get-only here; IRequiredLibsList2 redeclares the indexer with new to add a setter.
         get;
         }
      }


   /// <summary>
   /// Provides access to the list of required libraries
   /// </summary>
   [ReleasedInterface]
   public interface IRequiredLibsList2
      :
      IRequiredLibsList
      {
      /// <summary>
      /// Retrieves the informations of required library at a specific index
      /// </summary>
      /// <param name="nIndex">First index is 0</param>
      new IRequiredLib this[int nIndex]
         {
         // The new keyword hides the base indexer so that a setter can be added.
         get;
         // Replaces the library at the given index.
         set;
         }

      /// <summary>
      /// Adds a required library to the list
      /// </summary>
      /// <param name="sLibName">Library name</param>
      /// <param name="sVendor">Vendor name</param>
      /// <param name="sVersion">Version of the library</param>
      /// <param name="sIdentifier">ID of a library instance</param>
      /// <param name="sPlaceholder">placeholder the library </param>
      void AddRequiredLib(string sLibName, string sVendor, string sVersion, string sIdentifier, string sPlaceholder);
      /// <summary>
      /// Removes the specified required library from the list.
      /// </summary>
      /// <param name="libToRemove"></param>
      void RemoveRequiredLib(IRequiredLib libToRemove);
      }
   #endregion
   }
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
   {
   #region IDeviceExtBuilder

   /// <summary>
   /// Provides extended functions to build a device description.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilder3
      : IBuilder2
      {
      /// <summary>
      /// Creates a device information for regular devices.
      /// </summary>
      /// <param name="name">Device name</param>
      /// <param name="description">Device description (HTML string)</param>
      /// <param name="vendor">Device vendor</param>
      /// <param name="stOrderNumber">Order number</param>
      /// <param name="image">Device image</param>
      /// <param name="icon">Device icon as bitmap</param>
      /// <param name="defaultInstanceName">Default instance name for the device if this device is plugged into another device. Use $N if no default name should be used.</param>
      IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor,
         string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon, IBuilderStringRef defaultInstanceName);

      }


   /// <summary>
   /// Provides extended functions to build a device description.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilder4
      : IBuilder3
      {
      /// <summary>
      /// Adds an array type using one-dimensional sample 
      /// x : array[-1...10] of DINT;
      /// </summary>
      /// <param name="stName">Name. If no name is specified, it is a anonymous type.</param>
      /// <param name="stBaseType">Element type which contents the array</param>
      /// <param name="iLowerBorder">Lower border</param>
      /// <param name="iUpperBorder">Upper border</param>
      void AddArrayType(string stName, string stBaseType, int iLowerBorder, int iUpperBorder);

      /// <summary>
      /// Adds an two-dimensional array type using sample
      /// x : array[-1...10, -20...5] of INT;
      /// </summary>
      /// <param name="stName">Name. If no name is specified, it is a anonymous type.</param>
      /// <param name="stBaseType">Element type which contents the array</param>
      /// <param name="iLowerBorderFirst">Lower border of the first dimension</param>
      /// <param name="iUpperBorderFirst">Upper border of the first dimension</param>
      /// <param name="iLowerBorderSecond">Lower border of the second dimension</param>
      /// <param name="iUpperBorderSecond">Upper border of the second dimension</param>
      void AddArrayType(string stName, string stBaseType, int iLowerBorderFirst, int iUpperBorderFirst, int iLowerBorderSecond, int iUpperBorderSecond);

      /// <summary>
      /// Adds an three-dimensional array type using sample
      /// x : array[-1...10, -20...5, 5...77] of INT;
      /// </summary>
      /// <param name="stName">Name. If no name is specified, it is a anonymous type.</param>
      /// <param name="stBaseType">Element type which contents the array</param>
      /// <param name="iLowerBorderFirst">Lower border of the first dimension</param>
      /// <param name="iUpperBorderFirst">Upper border of the first dimension</param>
      /// <param name="iLowerBorderSecond">Lower border of the second dimension</param>
      /// <param name="iUpperBorderSecond">Upper border of the second dimension</param>
      /// <param name="iLowerBorderThird">Lower border of the third dimension</param>
      /// <param name="iUpperBorderThird">Upper border of the third dimension</param>
      void AddArrayType(string stName, string stBaseType, int iLowerBorderFirst, int iUpperBorderFirst, int iLowerBorderSecond, int iUpperBorderSecond, int iLowerBorderThird, int iUpperBorderThird);
      }

   /// <summary>
   /// Adds recording of the import plugin version to the builder chain; each IBuilderN only extends
   /// IBuilderN-1.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilder5
      : IBuilder4
      {
      /// <summary>
      /// Takes a System.Version object rather than a string.
      /// </summary>
      void SetImportPluginVersion(Version version);
      }

   /// <summary>
   /// Records the state of an external converter plugin.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilder6
      : IBuilder5
      {
      /// <summary>
      /// Call this when the external converter is present, with its version.
      /// </summary>
      void SetExternalConverterPluginVersion(Version version);
      /// <summary>
      /// Call this instead of SetExternalConverterPluginVersion when no converter is available.
      /// </summary>
      void SetExternalConverterMissing();
      }

   /// <summary>
   /// Only adds the creation of the second value type kind.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilder7 
       : IBuilder6
      {
        /// <summary>
        /// Counterpart of IBuilder.CreateValueType that returns IBuilderValueType2.
        /// </summary>
        IBuilderValueType2 CreateValueType2(string stType);
      }
   #endregion

   #region IBuilderDevice

   /// <summary>
   /// Provides functions to build a device
   /// </summary>
   [ReleasedInterface]
   public interface IBuilderDevice3
      : IBuilderDevice2
      {
      /// <summary>
      /// Enable or disable showing parameters in device dialog in the same order as specified in device description.
      /// </summary>
      void SetShowParamsInDevDescOrder(bool bEnable);
      /// <summary>
      /// Enable or disable parameter download sorted in the same order as specified in device description.
      /// </summary>
      void SetDownloadParamsInDevDescOrder(bool bEnable);
      }

   /// <summary>
   /// Provides functions to build a device.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilderDevice4
      : IBuilderDevice3
      {
      /// <summary>
      /// Sets the online help location for the device.
      /// </summary>
      void SetOnlineHelpUrl(string stUrl);
      }
   #endregion





   #region IBuilderAddComponent

   /// <summary>
   /// This interface provides functions to add a new type component to
   /// the specified ST type descpription. This can be a structure, a union
   /// or a function block.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilderAddComponent
      {
      /// <summary>
      /// Adds a type component to the specified parent component.
      /// If parent is null then the component is added to the root component.
      /// </summary>
      /// <param name="stIdentifier">Component identifier</param>
      /// <param name="stType">Component type</param>
      /// <param name="defaultValue">Default value of the component</param>
      /// <param name="visibleName">Visible name of the component</param>
      IBuilderComponent AddComponent(string stIdentifier, string stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName);
      }
   #endregion

   #region IBuilderComponent

   /// <summary>
   /// This interface provides functions to set the properties of
   /// the sepcified component. 
   /// </summary>
   [ReleasedInterface]
   public interface IBuilderComponent2
      : IBuilderComponent, IBuilderAddCustomType, IBuilderSetDescription, IBuilderSetUnit, IBuilderSetFilter
      {
      /// <summary>
      /// Sets the attribute "OnlineAccess" of the specified type component.
      /// </summary>
      /// <param name="onlineAccess">The attribute value</param>
      void SetAttributeOnlineAccess(AccessRight onlineAccess);

      /// <summary>
      /// Sets the attribute "OfflineAccess" of the specified type component.
      /// </summary>
      /// <param name="offlineAccess">The attribute value</param>
      void SetAttributeOfflineAccess(AccessRight offlineAccess);
      }
   #endregion

   #region IBuilderConnector

   /// <summary>
   /// Base connector builder; it inherits parameter creation, so parameters can be added directly
   /// to a connector.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilderConnector
      : IBuilderAddParameter
      {
      /// <summary>
      /// The interface name given as a string reference, so it can be localized.
      /// </summary>
      void SetInterfaceName(IBuilderStringRef name);
      /// <summary>
      /// Sets the role of the connector.
      /// </summary>
      void SetConnectorRole(ConnectorRole role);
      /// <summary>
      /// Connector id as an int.
      /// </summary>
      void SetConnectorId(int nConnectorId);
      /// <summary>
      /// Host path as an int.
      /// </summary>
      void SetHostPath(int nHostPath);
      /// <summary>
      /// The attribute makes every call site raise a compiler warning. Use SetExtendedDriverInfo
      /// from IBuilderSetExtendedDriverInfo, which IBuilderConnector3 inherits.
      /// </summary>
      [Obsolete("This methode is Obsolete, use SetExtendedDriverInfo instead !")]
      IBuilderDriverInfo SetDriverInfo(bool nBeedsBusCycle);
      /// <summary>
      /// Marks the connector as explicit or not.
      /// </summary>
      void SetExplicit(bool bExplicit);
      /// <summary>
      /// Can be called more than once; each call adds an adapter.
      /// </summary>
      void AddAdapter(IBuilderAdapter adapter);
      }

   /// <summary>
   /// Also inherits IBuilderSetExtendedDriverInfo, which replaces the obsolete SetDriverInfo.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilderConnector3 
      : IBuilderConnector2 , IBuilderSetExtendedDriverInfo 
      {
      /// <summary>
      /// Can be called repeatedly to add further interface names beside the one set by
      /// SetInterfaceName.
      /// </summary>
      void AddAdditionalInterface(string stInterface);

      /// <summary>
      /// Adds one editor name per call.
      /// </summary>
      void AddShowEditor(string stEditor);
      /// <summary>
      /// Limits plugged devices matched by type, id and version to uiMaxNumber. The count is
      /// unsigned, so it cannot be negative. bCheckRecursive selects whether the check also counts
      /// devices further down the tree.
      /// </summary>
      void AddConstraint(uint uiMaxNumber, bool bCheckRecursive, int nDeviceType, string stDeviceId, string stVersion);
      /// <summary>
      /// Same limit, but devices are matched by module id instead of device identification.
      /// </summary>
      void AddConstraint(uint uiMaxNumber, bool bCheckRecursive, string stModuleId);
      }

   /// <summary>
   /// Adds mapping, status page and allowed-device settings.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilderConnector4
      : IBuilderConnector3
      {
      /// <summary>
      /// Switches always-mapping on or off; IBuilderConnector7 adds a mode enum for it.
      /// </summary>
      void SetAlwaysMapping(bool bAlwaysMapping);
      /// <summary>
      /// Hides or shows the connector in the status page.
      /// </summary>
      void SetHideInStatusPage(bool bHideInStatusPage);
      /// <summary>
      /// Switches whether updates are allowed.
      /// </summary>
      void SetUpdateAllowes(bool bUpdateAllowed);
      /// <summary>
      /// Restricts pluggable devices to those matching this type, id and version; the two overloads
      /// mirror AddConstraint.
      /// </summary>
      void AddAllowOnly(int nDeviceType, string stDeviceId, string stVersion);
      /// <summary>
      /// Same restriction, matched by module id.
      /// </summary>
      void AddAllowOnly(string stModuleId);
      }

   /// <summary>
   /// Adds disabling of always-mapping and the initial status flag.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilderConnector5
      : IBuilderConnector4
      {
      /// <summary>
      /// Disables always-mapping.
      /// </summary>
      void SetAlwaysMappingDisabled(bool bAlwaysMappingDisabled);
      /// <summary>
      /// A 32-bit unsigned flag word written as given.
      /// </summary>
      void SetInitialStatusFlag(UInt32 uiInitialStatusFlag);
      }


   /// <summary>
   /// Adds the blob init const switch.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilderConnector6
      : IBuilderConnector5
      {
      /// <summary>
      /// Enables or disables the use of blob init const.
      /// </summary>
      void SetUseBlobInitConst(bool bEnabled);
      }

   /// <summary>
   /// Adds a mode for always-mapping.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilderConnector7
      : IBuilderConnector6
      {
      /// <summary>
      /// Selects always-mapping by AlwaysMappingMode rather than by the boolean setters of earlier
      /// versions.
      /// </summary>
      void SetAlwaysMappingMode(AlwaysMappingMode mode);
      }

   #endregion

   #region IBuilderAddParameter

   /// <summary>
   /// Shared by connectors and other builders that hold parameters.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilderAddParameter
      {
      /// <summary>
      /// nParameterId identifies the parameter. stType names its type and defaultValueType gives
      /// its default.
      /// </summary>
      IBuilderParameter AddParameter(int nParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValueType);
      /// <summary>
      /// Returns a section builder for grouping parameters under a localized name.
      /// </summary>
      IBuilderParameterSection AddParameterSection(IBuilderStringRef name);
      }
   #endregion

    #region IBuilder

    /// <summary>
    /// Interface for building a device description.
    /// </summary>
    [ReleasedInterface]
    public interface IBuilder
    {
        /// <summary>
        /// Sets the namespace for all generated types.
        /// If not set IecXml is used.
        /// </summary>
        /// <param name="stNamespace"></param>
        void SetTypesNamespace(string stNamespace);

        /// <summary>
        /// Sets the namespace for all generated strings.
        /// If not set, IecXml is used.
        /// </summary>
        /// <param name="stNamespace"></param>
        void SetStringsNamespace(string stNamespace);

        /// <summary>
        /// Sets the namespace for all generated file references.
        /// If not set, IecXml is used.
        /// </summary>
        /// <param name="stNamespace"></param>
        void SetFilesNamespace(string stNamespace);


        /// <summary>
        /// Creates a value type 
        /// </summary>
        /// <param name="stType">An expression which evaluates to a value</param>
        /// <returns></returns>
        IBuilderValueType CreateValueType(string stType);

        /// <summary>
        /// Adds a structure type.
        /// </summary>
        IBuilderStructType AddStructType(string stName);

        /// <summary>
        /// Adds an enumeration type.
        /// </summary>
        /// <param name="stName">Name of the type</param>
        /// <param name="stBaseType">Type of the enumeration</param>
        IBuilderEnumType AddEnumType(string stName, string stBaseType);

        /// <summary>
        /// Adds a range type.
        /// </summary>
        /// <param name="stName">Name of the typ</param>
        /// <param name="stBaseType">Base type of the range</param>
        /// <param name="stMin">Minimum value</param>
        /// <param name="stMax">Maximum value</param>
        /// <param name="stDefault">Default value</param>
        void AddRangeType(string stName, string stBaseType, string stMin, string stMax, string stDefault);

        /// <summary>
        /// Adds a bitfield type.
        /// </summary>
        /// <param name="stName">Name of the type</param>
        /// <param name="stBaseType">Type of the storage</param>
        IBuilderBitfieldType AddBitfieldType(string stName, string stBaseType);

        /// <summary>
        /// Build a string reference.
        /// </summary>
        /// <param name="stLanguage">The language of the string</param>
        /// <param name="stIdentifier">The identifier</param>
        /// <param name="stValue">The value</param>
        /// <returns></returns>
        IBuilderStringRef AddStringRef(string stLanguage, string stIdentifier, string stValue);

        /// <summary>
        /// Starts a parameter filter.
        /// </summary>
        /// <param name="stName"></param>
        IBuilderParameterFilter AddParameterFilter(string stName);

        /// <summary>
        /// Creates a device id.
        /// </summary>
        /// <param name="nType"></param>
        /// <param name="stId"></param>
        /// <param name="stVersion"></param>
        /// <returns></returns>
        IBuilderDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion);

        /// <summary>
        /// Creates a device information for regular devices.
        /// </summary>
        /// <param name="name">Device name</param>
        /// <param name="description">Device description (HTML string)</param>
        /// <param name="vendor">Device vendor</param>
        /// <param name="stOrderNumber">Order number</param>
        /// <param name="image">Device image</param>
        /// <param name="icon">Device icon as bitmap</param>
        IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon);

        /// <summary>
        /// Creates a device.
        /// </summary>
        /// <param name="deviceIdentification">Unique device identification </param>
        /// <param name="deviceInfo">Device information</param>
        IBuilderDevice CreateDevice(IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo);

        /// <summary>
        /// Creates a device.
        /// </summary>
        /// <param name="bHidenInCatalog">True if the device is hidden in the add device dialog</param>
        /// <param name="deviceIdentification">Unique device identification </param>
        /// <param name="deviceInfo">Device information</param>
        IBuilderDevice CreateDevice(bool bHidenInCatalog, IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo);

        /// <summary>
        /// Adds a device for a hotconnect module
        /// </summary>
        /// <param name="stModuleId">Id of the hotconnect module</param>
        /// <param name="deviceInfo">Device information of the hotconnect module </param>
        IBuilderModuleDevice AddModuleDevice(string stModuleId, IBuilderDeviceInfo deviceInfo);

        /// <summary>
        /// Builds a file reference.
        /// </summary>
        /// <param name="stLanguage"></param>
        /// <param name="stFileRefType"></param>
        /// <param name="stIdentifier"></param>
        /// <param name="stFileName"></param>
        /// <returns></returns>
        IBuilderFileRef AddFileRef(string stLanguage, string stFileRefType, string stIdentifier, string stFileName);


        /// <summary>
        /// Builds the resulting device description.
        /// </summary>
        /// <param name="stream"></param>
        void BuildDeviceDescription(Stream stream);

    }

    /// <summary>
    /// Interface for building a device description.
    /// </summary>
    [ReleasedInterface]
    public interface IBuilder2
        : IBuilder
    {
        /// <summary>
        /// Creates a device.
        /// </summary>
        /// <param name="deviceIdentification">Unique device identification </param>
        /// <param name="deviceInfo">Device information</param>
        IBuilderDevice2 CreateDevice2(IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo);

        /// <summary>
        /// Creates a device.
        /// </summary>
        /// <param name="bHidenInCatalog">True if the device is hidden in the add device dialog</param>
        /// <param name="deviceIdentification">Unique device identification </param>
        /// <param name="deviceInfo">Device information</param>
        IBuilderDevice2 CreateDevice2(bool bHidenInCatalog, IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo);

        /// <summary>
        /// Adds a device for a hotconnect module
        /// </summary>
        /// <param name="stModuleId">Id of the hotconnect module</param>
        /// <param name="deviceInfo">Device information of the hotconnect module </param>
        IBuilderModuleDevice2 AddModuleDevice2(string stModuleId, IBuilderDeviceInfo deviceInfo);


        /// <summary>
        /// Lets a caller test a type name before adding a type, since every added type is
        /// identified by its name.
        /// </summary>
        bool ContainsTypeName(string stName);
        /// <summary>
        /// Returns a type name that ContainsTypeName reports as not yet used.
        /// </summary>
        string GetNewUniqueTypeName();
        /// <summary>
        /// Same as above, with the given prefix put in front of the generated part.
        /// </summary>
        string GetNewUniqueTypeName(string stPraefix);
        /// <summary>
        /// Prefix and suffix surround the generated part; the whole name must still be unused.
        /// </summary>
        string GetNewUniqueTypeName(string stPraefix, string stSufix);

    }
    #endregion

    #region IBuilderConnector2

    /// <summary>
    /// Each member has an explicit number, so adding or reordering members does not change existing
    /// values. The four points lie around the input read and the output write of a cycle. There is
    /// no Flags attribute, so exactly one value is meant, not a combination.
    /// </summary>
    public enum CallSpec
    {
        /// <summary>
        /// Before the inputs are read.
        /// </summary>
        [ReleasedEnumMember()]
        BeforeReadInputs = 0,
        /// <summary>
        /// After the inputs are read.
        /// </summary>
        [ReleasedEnumMember()]
        AfterReadInputs = 1,
        /// <summary>
        /// Before the outputs are written.
        /// </summary>
        [ReleasedEnumMember()]
        BeforeWriteOutputs = 2,
        /// <summary>
        /// After the outputs are written.
        /// </summary>
        [ReleasedEnumMember()]
        AfterWriteOutputs = 3,
    }
    #endregion

    #region IBuilderDependentDevice

    /// <summary>
    /// This interface provides functions to define device dependencies.
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderDependentDevice
    {
        /// <summary>
        /// Defines that the specified device is a dependent device which are
        /// automatically added if the device is added to a device tree.
        /// </summary>
        /// <param name="deviceIdentification">Specifies the device which should be plugged</param>
        void AddDependentDevice(IBuilderDeviceIdentification deviceIdentification);
    }

    /// <summary>
    /// This interface provides functions to define device dependencies.
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderDependentDevice2
        : IBuilderDependentDevice
    {
        /// <summary>
        /// Defines that the specified device is a dependent device which are
        /// automatically added if the device is added to a device tree.
        /// </summary>
        /// <param name="deviceIdentification">Specifies the device which should be plugged</param>
        /// <param name="bAutoInsertDevice">Automatically inerts deviceIdentification when a parent device is inserted</param>
        void AddDependentDevice(IBuilderDeviceIdentification deviceIdentification, bool bAutoInsertDevice);
    }
    #endregion

   #region IBuilderAddCustomType
   /// <summary>
   /// Lets a builder embed a custom type definition as raw XML.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilderAddCustomType
      {
      /// <summary>
      /// Takes an existing XmlElement from System.Xml.
      /// </summary>
      void AddCustomType(XmlElement xmlCustomType);
      /// <summary>
      /// Same content passed as a string.
      /// </summary>
      void AddCustomType(string stCustomType);
      }
   #endregion

   #region IBuilderAddConnector
   /// <summary>
   /// Adds connectors built from a module type, an interface name and an adapter.
   /// </summary>
   [ReleasedInterface()]
   public interface IBuilderAddConnector
      {
      /// <summary>
      /// Returns the base connector builder.
      /// </summary>
      IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderAdapter adapter);
      }

   /// <summary>
   /// Second version, returning the extended connector.
   /// </summary>
   [ReleasedInterface()]
   public interface IBuilderAddConnector2
      : IBuilderAddConnector
      {
      /// <summary>
      /// Same arguments as AddConnector, but returns IBuilderConnector2.
      /// </summary>
      IBuilderConnector2 AddConnector2(int nModuleType, string stInterface, IBuilderAdapter adapter);
      }
   #endregion

   #region IBuilderAddLogicalDevice
   /// <summary>
   /// Adds logical devices.
   /// </summary>
   [ReleasedInterface()]
   public interface IBuilderAddLogicalDevice
      {
      /// <summary>
      /// Takes no arguments and returns the builder for the new logical device.
      /// </summary>
      IBuilderLogicalDevice AddLogicalDevice();
      }
   #endregion

   #region IBuilderAddParameter

   /// <summary>
   /// Extends parameter creation with the online-change init switch.
   /// </summary>
   [ReleasedInterface]
   public interface IBuilderAddParameter2 : IBuilderAddParameter
      {
      /// <summary>
      /// Selects whether parameters are initialized again on an online change.
      /// </summary>
      void SetInitOnOnlineChange(bool bInitOnOnlineChange);
      }
   #endregion

    }
namespace PELTELOR.ElreVia.DeviceObject {
   /// <summary>
   /// Describes the status of a module
   /// </summary>
   [Flags]
   public enum ModuleStatus
      {
      /// <summary>
      /// Indicates that the module is working.
      /// </summary>
      [ReleasedEnumMember()]
      ModuleWorking = ModuleEnabled | DriverFound | ModuleFound | ModuleConfigured | ModuleActive,

      /// <summary>
      /// Indicates that the module location is enabled for the module.
      /// </summary>
      [ReleasedEnumMember()]
      ModuleEnabled = 0x1,

      /// <summary>
      /// Indicates that the diag provider is set to ON, so the module sends diagnosis informations.
      /// </summary>
      [ReleasedEnumMember()]
      DiagProvider = 0x2,

      /// <summary>
      /// Indicates that the module device is disabled, so the module doesn’t work.
      /// </summary>
      [ReleasedEnumMember()]
      DeviceEnabled = 0x4,

      /// <summary>
      /// This bit is not part of ModuleWorking. ModuleWorking is 0x1 | 0x10 | 0x20 | 0x40 | 0x80 =
      /// 0xF1, so ModuleNoLicense, DiagProvider and DeviceEnabled never count toward it. To test
      /// for a working module, compare (status &amp; ModuleWorking) with ModuleWorking; a plain
      /// equality check fails as soon as any extra bit such as BusError is also set.
      /// </summary>
      [ReleasedEnumMember()]
      ModuleNoLicense = 0x8,

      /// <summary>
      /// Indicates that the driver for the module was found.
      /// </summary>
      [ReleasedEnumMember()]
      DriverFound = 0x10,

      /// <summary>
      /// Indicates that the (enabled) module was seen on the bus, while scanning the bus.
      /// </summary>
      [ReleasedEnumMember()]
      ModuleFound = 0x20,

      /// <summary>
      /// Indicates that the module is configured.
      /// </summary>
      [ReleasedEnumMember()]
      ModuleConfigured = 0x40,

      /// <summary>
      /// Indicates wheter the module works with its symbolic variables or not.
      /// </summary>
      [ReleasedEnumMember()]
      ModuleActive = 0x80,

      /// <summary>
      /// Indicates that there is an error on the module field bus.
      /// </summary>
      [ReleasedEnumMember()]
      BusError = 0x100,

      /// <summary>
      /// Indicates that there is an error in the module.
      /// </summary>
      [ReleasedEnumMember()]
      ModuleError = 0x200,

      /// <summary>
      /// Indicates that there is a diagnosis in the module.
      /// </summary>
      [ReleasedEnumMember()]
      ModuleDiagnosis = 0x400,

      /// <summary>
      /// Indicates that the module is the passive redundancy module.
      /// </summary>
      [ReleasedEnumMember()]
      ModuleRedundancyPassive = 0x800,
      // The PROFINET IO configuration's (279) names.
      Enabled = ModuleEnabled, Registered = DriverFound, Found = ModuleFound, InstanceFound = ModuleFound, Configured = ModuleConfigured,
      Active = ModuleActive, Diag = ModuleDiagnosis, Diagnosis = ModuleDiagnosis, Error = ModuleError, ErrorManual = ModuleError,
      PlugError = BusError, ErrorNotFound = BusError,

      /// <summary>
      /// If this error bit is set then the error was cleared after the last call of the 'errorquery״ method.
      /// The error bit in the status is not set.
      /// </summary>
      [ReleasedEnumMember()]
      ErrorCleared = 0x1000
      }
   #region IModuleStatusEventArgs

   /// <summary>
   /// Provides the informations about a module which triggered a module status event.
   /// </summary>
   [ReleasedDelegate()]
   public delegate void ModuleStatusEventHandler(object sender, IModuleStatusEventArgs e);
   #endregion
   #region IDeviceExtFactory

   #region UpdateDeviceParameter_interfaces

   /// <summary>
   /// Per the member comments, the update runs in this order: GetMatch decides whether the factory
   /// takes part. StartUpdateParameters comes next, then MergeParameter and AddParameter once per
   /// parameter, and EndUpdateParameters comes last.
   /// </summary>
   [ReleasedInterface()]
   public interface IUpdateDeviceParametersFactory
      {
      /// <summary>
      /// Checks if a parameterset matches for processing within a factory
      /// </summary>
      /// <param name="deviceObject">The device to be changed</param>
      /// <param name="connector">The connector</param>
      /// <returns>True if update neccessary</returns>
      bool GetMatch(IDeviceObject deviceObject, IConnector connector);

      /// <summary>
      /// If a device should be updated, at first this method will be called. 
      /// It can be used to collect the needed infos for the several update methods.
      /// </summary>
      void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector);

      /// <summary>
      /// After all updates are done, this method will be called. It can be used to do some finishing.
      /// </summary>    
      void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector);

      /// <summary>
      /// This methods will be called for every parameter which exists in the new configuration (connector).
      /// In the background, the method Merge will also be called.
      /// </summary>
      /// <returns>True when updating parameter successful</returns>
      bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam);

      /// <summary>
      /// This method will be called for every parameter which was not present in the old parameter list. 
      /// It gives the factory an opportunity to do something, beside the normal procedure, automatically adding a non existing parameter.
      /// If this method return with false, the normal procedure will be skipped, which means no parameter will be added here.
      /// </summary>
      /// <returns>
      /// True if update parameter successful and parameter should be added automatically,
      /// otherwise false.
      /// </returns>
      bool AddParameter(IParameterSet paramset, IParameter newparam);

      }

   /// <summary>
   /// Adds the removal hook; returning false from RemoveParameter keeps the parameter.
   /// </summary>
   [ReleasedInterface()]
   public interface IUpdateDeviceParametersFactory2
      : IUpdateDeviceParametersFactory
      {
      /// <summary>
      /// This method will be called for every parameter which is not present in the new configuration (connector).
      /// It gives the factory an opportunity to do something, beside the normal procedure, automatically removing a non existing parameter.
      /// If this method return with false, the normal procedure will be skipped, which means no parameter will be removed here.
      /// </summary>
      /// <returns>
      /// True if update parameter successful and parameter should be removed automatically,
      /// otherwise false.
      /// </returns>
      bool RemoveParameter(IParameterSet paramset, IParameter newparam);
      }
   #endregion


   /// <summary>
   /// Defines behaviour of output values while target state switches to STOP or RESET
   /// </summary>
   [TypeGuid("{F333AD6D-DC68-4baa-A3A3-20BE74EB2E18}")]
   public enum StopResetBehaviour
      {
      /// <summary>
      /// Keep last process values running immediately on 'STOP' or 'RESET'
      /// and keep them while 'STOP' and 'RESET'
      /// on
      /// </summary>
      [ReleasedEnumMember()]
      KeepCurrentValues = 0,

      /// <summary>
      /// Set values to default on 'STOP' or 'RESET'
      /// </summary>
      [ReleasedEnumMember()]
      SetToDefault,

      /// <summary>
      /// Stay in this mode while 'STOP' and 'RESET' while task executes.
      /// On 'STOP' the output values are kept.
      /// On 'RESET' the output values are defaulted.
      /// </summary>
      [ReleasedEnumMember()]
      ExecuteProgram,

      }

   #region IFactory

   /// <summary>
   /// Delegate to handle the event 'ParameterChanged'
   /// </summary>
   [ReleasedDelegate()]
   public delegate void ParameterChangedEventHandler(object sender, ParameterChangedEventArgs e);

   /// <summary>
   /// Delegate to handle events that provide access to a parameter.
   /// </summary>
   [ReleasedDelegate()]
   public delegate void ParameterEventHandler(object sender, ParameterEventArgs e);

   /// <summary>
   /// Delegate to handle the events 'ParameterMoved~'.
   /// </summary>
   [ReleasedDelegate()]
   public delegate void ParameterMovedEventHandler(object sender, ParameterMovedEventArgs e);

   /// <summary>
   /// Delegate to handle events that provide access to a parameter section
   /// </summary>
   [ReleasedDelegate()]
   public delegate void ParameterSectionChangedEventHandler(object sender, ParameterSectionChangedEventArgs e);

   #endregion

   /// <summary>
   /// Defines how the process value should be handle by the symbolic configuration editor
   /// </summary>
   [TypeGuid("{866CCDEC-84A7-4590-AEAB-383C7BD79437}")]
   public enum SymbolicAccessMode
      {
      /// <summary>
      /// The check box will be hidden
      /// </summary>
      [ReleasedEnumMember()]
      Hidden = 0,

      /// <summary>
      /// The check box will be shown but disabled
      /// </summary>
      [ReleasedEnumMember()]
      Disabled,

      /// <summary>
      /// The check box will shown, data type is selectable
      /// </summary>
      [ReleasedEnumMember()]
      Enabled,

      /// <summary>
      /// The check box will be shown, data type is fixed
      /// </summary>
      [ReleasedEnumMember()]
      EnabledFixed

      }

   /// <summary>
   /// Represents a adapter 'Var' describing the maximum number of
   /// allowed slaves.
   /// </summary>
   /// <summary>
   /// Represents an adapter 'Fixed' whose modules are given (read by the IEC exchange plug-in, 507).
   /// </summary>
   [ReleasedInterface()]
   public interface IFixedAdapter
      : IAdapter
      {
      }

   [ReleasedInterface()]
   public interface IVarAdapter
      : IAdapter
      {
      /// <summary>
      /// Maximum number of devices the adapter accepts.
      /// </summary>
      int MaxDevices { get; }
      }

   /// <summary>
   /// Represents a adapter 'Var' describing the maximum number of
   /// allowed slaves.
   /// This interface has priority over IVarAdapter.
   /// </summary>
   [ReleasedInterface()]
   public interface IVarAdapter2
      : IVarAdapter
      {
      /// <summary>
      /// Default device for the position nIndex.
      /// </summary>
      IDeviceIdentification GetDefaultDevice(int nIndex);
      }

   /// <summary>
   /// Represents a adapter 'Slot' which may hold a default device.
   /// </summary>
   [ReleasedInterface()]
   public interface ISlotAdapter
      : IAdapter
      {
      /// <summary>
      /// Tells whether the slot may stay without a device.
      /// </summary>
      bool AllowEmptySlot { get; }

      /// <summary>
      /// Default device for the position nIndex in the slot.
      /// </summary>
      IDeviceIdentification GetDefaultDevice(int nIndex);
      }

   /// <summary>
   /// A slot entry that can hold a device.
   /// </summary>
   [ReleasedInterface()]
   public interface ISlotDeviceObject
      {
      /// <summary>
      /// The device in the slot; check HasDevice from ISlotDeviceObject2 first where that interface
      /// is available.
      /// </summary>
      IDeviceObject GetDeviceObject();
      /// <summary>
      /// Interface names that a device must offer to be plugged into this slot.
      /// </summary>
      string[] GetPossibleInterfacesForPlug();
      }

   /// <summary>
   /// Adds an explicit occupancy check.
   /// </summary>
   [ReleasedInterface]
   public interface ISlotDeviceObject2
      : ISlotDeviceObject
      {
      /// <summary>
      /// Reports whether a device is plugged into the slot.
      /// </summary>
      bool HasDevice { get; }
      }

   #endregion
   #region IExtDeviceDescription2
   /// <summary>
   /// Defines the specified vendor of a interface.
   /// </summary>
   [ReleasedInterface()]
   public interface IVendorDescription
      {
      /// <summary>
      /// The identification number of the vendor
      /// </summary>
      int VendorId { get; }
      /// <summary>
      /// The version of the vendor's description format
      /// </summary>
      string Version { get; }

      /// <summary>
      /// The fixed informations about the vendor
      /// </summary>
      IVendorInfo VendorInfo { get; }

      /// <summary>
      /// The device families of the vendor
      /// </summary>
      IDeviceFamily[] Families { get; }

      /// <summary>
      /// Gets the device family by its identification number.
      /// </summary>
      /// <param name="nFamilyId">Identification number</param>
      /// <returns>The device family or NULL if not found</returns>
      IDeviceFamily GetFamily(int nFamilyId);
      }

   /// <summary>
   /// Defines the static informations about a vendor.
   /// </summary>
   [ReleasedInterface()]
   public interface IVendorInfo
      {
      /// <summary>
      /// The name of the vendor
      /// </summary>
      string Name { get; }

      /// <summary>
      /// Some addresses of the vendor.
      /// </summary>
      string[] Addresses { get; }

      /// <summary>
      /// Some phone numbers of the vendor.
      /// </summary>
      string[] Phones { get; }

      /// <summary>
      /// Some fax numbers of the vendor.
      /// </summary>
      string[] Faxes { get; }

      /// <summary>
      /// Some mail addresses of the vendor.
      /// </summary>
      string[] MailAddresses { get; }
      /// <summary>
      /// Some web addresses of the vendor.
      /// </summary>
      string[] WebAddresses { get; }

      }
   #endregion

   #region INode_Ext

   #region IUpdateConnectorsFactory

   /// <summary>
   /// Allows to execute some commands while updating a device, e.g. replace
   /// alike modules with the same Profinet IO module type but different adapter (Node/Node128).
   /// </summary>
   [ReleasedInterface()]
   public interface IUpdateConnectorsFactory
      {
      /// <summary>
      /// Called on device update when IDE finds modules with different adapter but same type code.
      /// Change module settings if needed.
      /// </summary>
      /// <param name="stOldInterface">Old adapater</param>
      /// <param name="stNewInterface">New adaper</param>
      /// <param name="usOldModuleType">Current module type code</param>
      /// <param name="usNewModuleType">Desired module type code</param>
      /// <returns>true if module settings changed</returns>
      bool UpdateConnectors(string stOldInterface, string stNewInterface, UInt16 usOldModuleType, UInt16 usNewModuleType);
      }
   #endregion
   #endregion

   #region ISortTaskMapping

   /// <summary>
   /// This interface provides access to the task mapping related informations,
   /// which are required to sort the device directly below the java root node.
   /// </summary>
   [ReleasedInterface]
   public interface ITaskMapping
      {
      /// <summary>
      /// Read-only id of the parameter the mapping belongs to.
      /// </summary>
      UInt32 ParameterId { get; }
      /// <summary>
      /// Bit offsets are int here, while BitOffset below is long, so the absolute offset can exceed
      /// the int range.
      /// </summary>
      int ParameterBitOffset { get; set; }
      /// <summary>
      /// Offset within the IEC address, in bits.
      /// </summary>
      int IecAddrBitOffset { get; set; }
      /// <summary>
      /// Size in bits.
      /// </summary>
      int BitSize { get; set; }
      /// <summary>
      /// Absolute offset in bits, stored as long.
      /// </summary>
      long BitOffset { get; set; }
      /// <summary>
      /// Read-only; tells whether the mapping goes to an existing variable.
      /// </summary>
      bool MapToExisiting { get; }
      /// <summary>
      /// Data type, stored as a string.
      /// </summary>
      string DataType { get; set; }
      /// <summary>
      /// Mapped address, stored as a string.
      /// </summary>
      string MappedAddress { get; set; }
      /// <summary>
      /// Read-only data element behind the mapping.
      /// </summary>
      IDataElement DataElement { get; }
      }

   /// <summary>
   /// This interface provides informations about the device, which is contained in a retain hash table.
   /// Use IRoot.GetTaskMappingInfos() to get the hash table.
   /// </summary>
   [ReleasedInterface]
   public interface ITaskMappingInfo
      {
      /// <summary>
      /// The IO provider of the device.
      /// </summary>
      IIoProvider IoProvider { get; }
      /// <summary>
      /// Module index as an int.
      /// </summary>
      int ModuleIndex { get; }
      }

   /// <summary>
   /// This interface provides functions to create a sorted TaskMapping list
   /// </summary>
   [ReleasedInterface]
   public interface ISortTaskMapFactory
      {
      /// <summary>
      /// The dictionary is keyed by ITaskMappingInfo, so the key type's equality decides which
      /// mappings are grouped together. bIsInput separates input mappings from output mappings, and
      /// taskGuid selects the task.
      /// </summary>
      void SortTaskMappings(IDeviceObject rootDevice, Dictionary<ITaskMappingInfo, List<ITaskMapping>> taskmapList, bool bIsInput, Guid taskGuid);
      }

   /// <summary>
   /// This interface provides function to resolve the target's device indentification before
   /// device description update necessary.
   /// </summary>
   [ReleasedInterface()]
   public interface IUpdateDeviceIDProvider
      {
      /// <summary>
      /// defaultDeviceID is passed in as the value to use when nothing else is resolved.
      /// </summary>
      IDeviceIdentification GetTargetDeviceID(int projectHandle, Guid objectGuid, IDeviceIdentification defaultDeviceID);
      }
   #endregion


   #region IStringTable

   /// <summary>
   /// Interface for a string reference.
   /// A stringtable contains localized stings.
   /// String references can be used in devices descriptions instead of a direct string.
   /// This enabled support for multi languages in devices.
   /// A string reference is identified by a namespace and identifier pair.
   /// </summary>
   [ReleasedInterface]
   public interface IStringRef
      {
      /// <summary>
      /// The namespace of the reference
      /// </summary>
      string Namespace { get; }

      /// <summary>
      /// The identifier.
      /// </summary>
      string Identifier { get; }

      /// <summary>
      /// Default value not used.
      /// </summary>
      string Default { get; }
      }

   /// <summary>
   /// Stores localized strings keyed by namespace, language and identifier.
   /// </summary>
   [ReleasedInterface]
   public interface IStringTable
      {

      #region manage entries

      /// <summary>
      /// One entry per namespace, language and identifier combination.
      /// </summary>
      void AddLocalizedString(string stNamespace, string stLanguage,
         string stIdentifier, string stValue);

      /// <summary>
      /// Removes only the entry for the given language; other languages of the same identifier
      /// stay.
      /// </summary>
      void RemoveLocalizedString(string stNamespace, string stLanguage,
         string stIdentifier);

      /// <summary>
      /// Creates a reference without storing a value; the value comes from the table when the
      /// reference is resolved.
      /// </summary>
      IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault);

      #endregion
      }

   /// <summary>
   /// Adds lookup of the value for a reference.
   /// </summary>
   [ReleasedInterface]
   public interface IStringTable2
      : IStringTable
      {
      /// <summary>
      /// Creates a string from the specified reference.
      /// </summary>
      /// <param name="stNamespace">The namespace of the reference</param>
      /// <param name="stIdentifier">The identifier of the reference</param>
      /// <param name="stDefault">The default value of the reference</param>
      /// <param name="stValue">The resulting value</param>
      /// <returns></returns>
      bool ResolveString(string stNamespace, string stIdentifier, string stDefault, out string stValue);
      }

   /// <summary>
   /// Adds listing of all references for one language.
   /// </summary>
   [ReleasedInterface]
   public interface IStringTable3
      : IStringTable2
      {
      /// <summary>
      /// Get all string references for a specific language.
      /// </summary>
      /// <param name="stLanguage"></param>
      /// <returns></returns>
      IStringRef[] GetStringTable(string stLanguage);
      }

   /// <summary>
   /// Adds lookup in a language chosen by the caller.
   /// </summary>
   [ReleasedInterface]
   public interface IStringTable4
      : IStringTable3
      {
      /// <summary>
      /// Resolve a string for a specific language.
      /// </summary>
      /// <param name="stNamespace"></param>
      /// <param name="stLanguage"></param>
      /// <param name="stIdentifier"></param>
      /// <param name="stDefault"></param>
      /// <param name="stValue"></param>
      /// <returns></returns>
      bool ResolveString(string stNamespace, string stLanguage, string stIdentifier, string stDefault, out string stValue);
      }

   #endregion

   #region IFileReferenceCollection
   /// <summary>
   /// A named file from the repository.
   /// </summary>
   [ReleasedInterface]
   public interface IRepositoryFileReference
      {
      /// <summary>
      /// Name of the filereference
      /// </summary>
      string Name { get; }
      /// <summary>
      /// Opens the filereference and returns a stream to it.
      /// </summary>
      /// <returns>Stream if File exists otherwise NULL</returns>
      Stream OpenFileStream();
      }

   /// <summary>
   /// Adds the file path.
   /// </summary>
   [ReleasedInterface]
   public interface IRepositoryFileReference2
      : IRepositoryFileReference
      {
      /// <summary>
      /// A property despite its Get prefix.
      /// </summary>
      string GetFilePath { get; }
      }
   /// <summary>
   /// FilreferenceCollection retreived by KDB/SDB 
   /// </summary>
   [ReleasedInterface]
   public interface IRepositoryFileReferenceCollection
      {
      /// <summary>
      /// Indexer to acces Filereferences
      /// </summary>
      /// <param name="stKey"></param>
      /// <returns></returns>
      IRepositoryFileReference this[string stKey]
         {
         // Get-only, so the collection cannot be changed through this indexer; valid keys come
         // from FileRefKeys.
         get;
         }
      /// <summary>
      /// Gets a vector of filereference keys.
      /// </summary>
      string[] FileRefKeys { get; }
      }
   #endregion

   #region ISubTypeCategory
   /// <summary>
   /// Category data of a sub type.
   /// </summary>
   [ReleasedInterface]
   public interface ISubTypeCategory
      {
      /// <summary>
      /// The sub type category as a string.
      /// </summary>
      string SubTypeCategory { get; }
      /// <summary>
      /// The parent category, used to build a category tree.
      /// </summary>
      string ParentSubTypeCategory { get; }
      /// <summary>
      /// The localized form of the category.
      /// </summary>
      IStringRef SubCategory { get; }
      }
   #endregion

   #region ISymbolicDataElement
   /// <summary>
   /// Gives a data element's symbolic type.
   /// </summary>
   [ReleasedInterface]
   public interface ISymbolicDataElement
      {
      /// <summary>
      /// The symbolic type as a string.
      /// </summary>
      string SymbolicType { get; }
      }
   #endregion

   #region ITypeList

   /// <summary>
   /// Common interface of all type definitions.
   /// </summary>
   [ReleasedInterface]
   public interface ITypeDefinition
      {
      /// <summary>
      /// Key under which ITypeList.Types stores the definition.
      /// </summary>
      string Identifier { get; }
      /// <summary>
      /// Read-only flag set by the implementation.
      /// </summary>
      bool CreatedType { get; }
      }

   /// <summary>
   /// Describes an array type with up to three dimensions.
   /// </summary>
   [ReleasedInterface]
   public interface ITypeArray
      : ITypeDefinition
      {
      /// <summary>
      /// Element type name.
      /// </summary>
      string BaseType { get; set; }
      /// <summary>
      /// Tells how many of the three dimension border objects below apply; the type comment allows
      /// up to three.
      /// </summary>
      int Dimensions { get; set; }
      /// <summary>
      /// Borders of the first dimension.
      /// </summary>
      ITypeArrayBorders FirstDimension { get; }
      /// <summary>
      /// Borders of the second dimension.
      /// </summary>
      ITypeArrayBorders SecondDimension { get; }
      /// <summary>
      /// Borders of the third dimension.
      /// </summary>
      ITypeArrayBorders ThirdDimension { get; }
      }

   /// <summary>
   /// Borders of one array dimension.
   /// </summary>
   [ReleasedInterface]
   public interface ITypeArrayBorders
      {
      /// <summary>
      /// Borders are strings here, while IBuilder4.AddArrayType takes int borders, so a border can
      /// hold an expression as well as a number.
      /// </summary>
      string LowerBorder { get; set; }
      /// <summary>
      /// For array[-1..10] the lower border is "-1" and the upper border is "10", giving 12
      /// elements.
      /// </summary>
      string UpperBorder { get; set; }
      }

   /// <summary>
   /// Describes a bitfield type.
   /// </summary>
   [ReleasedInterface]
   public interface ITypeBitField
      : ITypeDefinition
      {
      /// <summary>
      /// Type of the storage that holds the bits.
      /// </summary>
      string BaseType { get; set; }
      /// <summary>
      /// Appends a component to TypeComponents and returns it; the default value is passed as a
      /// string.
      /// </summary>
      ITypeComponent AddComponent(string stIdentifier, string stType, IStringRef visibleName, string stDefaultValue);
      /// <summary>
      /// Components in the order they were added.
      /// </summary>
      IList<ITypeComponent> TypeComponents { get; }
      }

   /// <summary>
   /// Describes a component of a structure, union or bitfield type.
   /// </summary>
   [ReleasedInterface]
   public interface ITypeComponent
      {
      /// <summary>
      /// Component name.
      /// </summary>
      string Identifier { get; set; }
      /// <summary>
      /// Component type name.
      /// </summary>
      string Type { get; set; }
      /// <summary>
      /// Default value as a string.
      /// </summary>
      string DefaultValue { get; set; }
      /// <summary>
      /// Localized visible name.
      /// </summary>
      IStringRef VisibleName { get; set; }
      /// <summary>
      /// Localized description.
      /// </summary>
      IStringRef Description { get; set; }
      /// <summary>
      /// Localized unit.
      /// </summary>
      IStringRef Unit { get; set; }
      /// <summary>
      /// Access rights are kept separately for offline and online access.
      /// </summary>
      AccessRight OfflineAccess { get; set; }
      /// <summary>
      /// Access right while online.
      /// </summary>
      AccessRight OnlineAccess { get; set; }
      }

   /// <summary>
   /// Describes an enumeration type.
   /// </summary>
   [ReleasedInterface]
   public interface ITypeEnum
      : ITypeDefinition
      {
      /// <summary>
      /// Type of the enumeration values.
      /// </summary>
      string BaseType { get; set; }
      /// <summary>
      /// The value is passed as a string.
      /// </summary>
      ITypeEnumComponent AddEnum(string stIdentifier, IStringRef visibleName, string stValue);
      /// <summary>
      /// Enumeration values in the order they were added.
      /// </summary>
      IList<ITypeEnumComponent> TypeComponents { get; }
      }

   /// <summary>
   /// Adds the IEC type and its library.
   /// </summary>
   [ReleasedInterface]
   public interface ITypeEnum2
      : ITypeEnum
      {
      /// <summary>
      /// Name of the IEC type.
      /// </summary>
      string IecType { get; set; }
      /// <summary>
      /// Library that holds the IEC type.
      /// </summary>
      string IecTypeLib { get; set; }
      }

   /// <summary>
   /// Describes a value of an enumeration type.
   /// </summary>
   [ReleasedInterface]
   public interface ITypeEnumComponent
      {
      /// <summary>
      /// Name of the enumeration value.
      /// </summary>
      string Identifier { get; set; }
      /// <summary>
      /// The value as a string.
      /// </summary>
      string Value { get; set; }
      /// <summary>
      /// Localized name.
      /// </summary>
      IStringRef Name { get; set; }
      /// <summary>
      /// Localized description.
      /// </summary>
      IStringRef Description { get; set; }
      }

   /// <summary>
   /// List of type definitions.
   /// </summary>
   [ReleasedInterface]
   public interface ITypeList
      {
      /// <summary>
      /// Each Add method takes a namespace and an identifier; the new definition can then be found
      /// in Types.
      /// </summary>
      ITypeArray AddArrayType(string stNamespace, string stIdentifier, string stBasetype);
      /// <summary>
      /// Adds a bitfield type.
      /// </summary>
      ITypeBitField AddBitfieldType(string stNamespace, string stIdentifier, string stBasetype);
      /// <summary>
      /// Adds an enumeration type.
      /// </summary>
      ITypeEnum AddEnumType(string stNamespace, string stIdentifier, string stBasetype);
      /// <summary>
      /// Adds a range type.
      /// </summary>
      ITypeRange AddRangeType(string stNamespace, string stIdentifier, string stBasetype);
      /// <summary>
      /// Structures and unions share ITypeStructureUnion, so the kind is fixed only by the Add
      /// method used.
      /// </summary>
      ITypeStructureUnion AddStructureType(string stNamespace, string stIdentifier);
      /// <summary>
      /// Adds a union type.
      /// </summary>
      ITypeStructureUnion AddUnionType(string stNamespace, string stIdentifier);
      /// <summary>
      /// Definitions keyed by string.
      /// </summary>
      IDictionary<string, ITypeDefinition> Types { get; }
      }

   /// <summary>
   /// Describes a range type.
   /// </summary>
   [ReleasedInterface]
   public interface ITypeRange
      : ITypeDefinition
      {
      /// <summary>
      /// Base type of the range.
      /// </summary>
      string BaseType { get; set; }
      /// <summary>
      /// Min, Max and Default are strings, matching IBuilder.AddRangeType.
      /// </summary>
      string Min { get; set; }
      /// <summary>
      /// Upper limit of the range.
      /// </summary>
      string Max { get; set; }
      /// <summary>
      /// Default value of the range.
      /// </summary>
      string Default { get; set; }
      }

   /// <summary>
   /// Describes a structure or union type.
   /// </summary>
   [ReleasedInterface]
   public interface ITypeStructureUnion
      : ITypeDefinition
      {
      /// <summary>
      /// Name of the IEC type.
      /// </summary>
      string IecType { get; set; }
      /// <summary>
      /// Library that holds the IEC type.
      /// </summary>
      string IecTypeLib { get; set; }
      /// <summary>
      /// Same signature as in ITypeBitField.
      /// </summary>
      ITypeComponent AddComponent(string stIdentifier, string stType, IStringRef visibleName, string stDefaultValue);
      /// <summary>
      /// Components in the order they were added.
      /// </summary>
      IList<ITypeComponent> TypeComponents { get; }
      }
   #endregion

   #region IVariableMapping

   /// <summary>
   /// Describes the mapping of a variable.
   /// </summary>
   [ReleasedInterface]
   public interface IVariableMapping
      {
      /// <summary>
      /// Selects whether a new variable is created instead of mapping to an existing one.
      /// </summary>
      bool CreateVariable { get; set; }
      /// <summary>
      /// Name of the mapped variable.
      /// </summary>
      string Variable { get; set; }
      /// <summary>
      /// Read-only long id; it is the key for GetById and Remove(long).
      /// </summary>
      long Id { get; }
      }

   /// <summary>
   /// Adds a default variable.
   /// </summary>
   [ReleasedInterface]
   public interface IVariableMapping2
      : IVariableMapping
      {
      /// <summary>
      /// Name of the default variable.
      /// </summary>
      string DefaultVariable { get; set; }
      }

   /// <summary>
   /// Adds an IO channel FB instance.
   /// </summary>
   [ReleasedInterface]
   public interface IVariableMapping3
      : IVariableMapping2
      {
      /// <summary>
      /// The IO channel FB instance as a string.
      /// </summary>
      string IoChannelFBInstance { get; set; }
      }

   /// <summary>
   /// Collection of variable mappings
   /// </summary>
   [ReleasedInterface]
   public interface IVariableMappingCollection
      : ICollection
      {
      /// <summary>
      /// Looks up by the long id, not by position.
      /// </summary>
      IVariableMapping GetById(long lId);
      /// <summary>
      /// Position-based access; positions shift after RemoveAt or any Remove call.
      /// </summary>
      IVariableMapping this[int nIndex]
         {
         // Get-only; changes go through the Add and Remove methods.
         get;
         }
      /// <summary>
      /// Three removal forms: by id, by position, or by the mapping object.
      /// </summary>
      void Remove(long lId);
      /// <summary>
      /// Removes by position.
      /// </summary>
      void RemoveAt(int nIndex);
      /// <summary>
      /// Removes by the mapping object.
      /// </summary>
      void Remove(IVariableMapping mapping);
      /// <summary>
      /// The new mapping receives its id from the collection.
      /// </summary>
      IVariableMapping AddMapping(string stVariable, bool bCreateVariable);
      }
   #endregion

   [ReleasedInterface]
   public interface IXmlDescriptionConverter
      {
      /// <summary>
      /// Names of the XML root elements.
      /// </summary>
      string[] XmlRootElements { get; }
      }

   }
