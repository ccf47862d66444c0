/*
 * Describes one function a terminal can be configured with: where it comes from, the device value
 * that selects it, its identifier and display name, an optional device description and application
 * configuration, and the mapping, validation and identification data gathered for it later. The
 * constructors check the identifier and IO-Link use against the source. The copy constructor
 * deep-copies the configuration, mappings, constraint violations, signal flows and identifier
 * values, but shares the device description and predecessor. IdentifierValues holds configured and
 * current vendor and device ids. The ValidationMasterConstraintsError types record violated master
 * constraints per signal direction, and each clones itself together with its subtype data.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows;

// ReSharper disable VirtualMemberCallInConstructor
namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
    public class TerminalFunction
    {
        /// <summary>
        /// Several names are aliases that share another member's numeric value, so comparisons and
        /// switches cannot tell them apart; for example, Ediag, IoLinkDescription and
        /// EmbeddedIoddAndRelatedConfig are all 1.
        /// </summary>
        public enum FunctionSource
        {
            LesCoded = 0,
            EmbeddedIoddAndRelatedConfig = 1,
            ParameterDescriptionInLxd = 2,
            // An IODD taken from the IODD repository (not embedded in the device).
            IoddKVDB = 3,
            // The predefined functions that the selection parameter writes as 1 (simple) and 3 (expert).
            PredefinedSimple = 4,
            PredefinedExpert = 5,
            // The ixxx IO-Link overview's name for a function identified from a device description (IODD).
            IoLinkDeviceDescription = IoddKVDB,
            // The i500 IO-Link strategy's (132) names: a function of an embedded IODD with its
            // configuration, one of the selection values the description lists, and a function of
            // an extension box.
            IoLinkDescription = EmbeddedIoddAndRelatedConfig,
            PreInstalled = ParameterDescriptionInLxd,
            ExtensionBox = 6,
            // The terminal configuration assistant's (502) names: a function coded by the device, one
            // of an IODD embedded in the device, one identified from an IODD of the repository, and one
            // of the selection values the parameter description lists.
            Device = LesCoded,
            Ediag = EmbeddedIoddAndRelatedConfig,
            Identified = IoddKVDB,
            ManualSelection = ParameterDescriptionInLxd
        }
        #region constructors incl. dependent methods
        /// <summary>
        /// The source decides the checks: LesCoded (also Device) needs a non-empty identifier,
        /// EmbeddedIoddAndRelatedConfig (also IoLinkDescription and Ediag) also needs usesIoLink to
        /// be true, and all other sources accept any identifier. A null displayName throws only
        /// after these checks.
        /// </summary>
        public TerminalFunction(int terminalNumber, FunctionSource source, int functionSelectionParameterDeviceValue, bool supportedByPresentToolVersion, bool validFromPointOfViewOfDeviceDescription, string identifier, bool usesIoLink, string displayName,
            Iodd.Abstractions.IoLinkDeviceDescription ioLinkDeviceDescription = null, Iodd.ApplicationConfiguration.ApplicationConfiguration applicationConfiguration = null)
        {
            TerminalNumber = terminalNumber;
            Source = source;
            switch (source)
            {
                // usesIoLink is not stored for this source, so UsesIoLink stays false even when
                // true is passed.
                case FunctionSource.LesCoded:
                {
                    if (string.IsNullOrEmpty(identifier))
                        throw new ArgumentNullException(nameof(identifier));
                    break;
                }
                case FunctionSource.EmbeddedIoddAndRelatedConfig:
                {
                    if (string.IsNullOrEmpty(identifier))
                        throw new ArgumentNullException(nameof(identifier));
                    if (!usesIoLink)
                        throw new ArgumentOutOfRangeException(nameof(usesIoLink));
                    UsesIoLink = true;
                    break;
                }
                // Every other source, including the aliases of IoddKVDB and
                // ParameterDescriptionInLxd, takes usesIoLink as given.
                default:
                {
                    UsesIoLink = usesIoLink;
                    break;
                }
            }
            Identifier = identifier;
            
            FunctionSelectionParameterDeviceValue = functionSelectionParameterDeviceValue;
            DisplayName = displayName ?? throw new ArgumentNullException(nameof(displayName));
            SupportedByPresentToolVersion = supportedByPresentToolVersion;
            ValidFromPointOfViewOfDeviceDescription = validFromPointOfViewOfDeviceDescription;
            IoLinkDeviceDescription = ioLinkDeviceDescription;
            ApplicationConfiguration = applicationConfiguration;
        }

        /// <summary>
        /// Runs the same checks as the main constructor; the vendor and device ids are set only
        /// after it has completed.
        /// </summary>
        public TerminalFunction(int terminalNumber, FunctionSource source, int functionSelectionParameterDeviceValue, bool supportedByPresentToolVersion, bool validFromPointOfViewOfDeviceDescription, string identifier, bool usesIoLink, string displayName, uint? vendorId, uint? deviceId,
            Iodd.Abstractions.IoLinkDeviceDescription ioLinkDeviceDescription = null, Iodd.ApplicationConfiguration.ApplicationConfiguration applicationConfiguration = null)
            : this(terminalNumber, source, functionSelectionParameterDeviceValue, supportedByPresentToolVersion, validFromPointOfViewOfDeviceDescription, identifier, usesIoLink, displayName, ioLinkDeviceDescription, applicationConfiguration)

        {
            VendorId = vendorId;
            DeviceId = deviceId;
        }

        /// <summary>
        /// Mutable parts become new objects: application configuration, port mappings, constraint
        /// violations, signal flow lists and identifier values. IoLinkDeviceDescription and
        /// Predecessor are shared references, so changes to them are visible through both
        /// instances.
        /// </summary>
        public TerminalFunction(TerminalFunction original)
        {
            // A null original leaves every property at its default, including a null DisplayName
            // and Identifier.
            if (original is null)
                return;
            TerminalNumber = original.TerminalNumber;
            Source = original.Source;
            FunctionSelectionParameterDeviceValue = original.FunctionSelectionParameterDeviceValue;
            Identifier = original.Identifier;
            UsesIoLink = original.UsesIoLink;
            DisplayName = original.DisplayName;
            IoLinkDeviceDescription = original.IoLinkDeviceDescription;
            if (!(original.ApplicationConfiguration is null))
                ApplicationConfiguration = new Iodd.ApplicationConfiguration.ApplicationConfiguration(original.ApplicationConfiguration);
            if (!(original.InputMapping is null))
                InputMapping = new PortMapping(original.InputMapping);
            InputMappingIsValid = original.InputMappingIsValid;
            if (!(original.OutputMapping is null))
                OutputMapping = new PortMapping(original.OutputMapping);
            OutputMappingIsValid = original.OutputMappingIsValid;
            MappingRealizesApplicationConfiguration = original.MappingRealizesApplicationConfiguration;
            VendorId = original.VendorId;
            DeviceId = original.DeviceId;
            // Null entries are dropped, and each violation clones through its virtual GetClone, so
            // subtypes and their counts are kept.
            if (!(original.MasterConstraintsViolations is null))
            {
                MasterConstraintsViolations = new List<ValidationMasterConstraintsError>();
                foreach (var masterConstraintError in original.MasterConstraintsViolations)
                    if (!(masterConstraintError is null))
                        MasterConstraintsViolations.Add(masterConstraintError.GetClone());
            }
            Predecessor = original.Predecessor;
            if (!(original.NonIoLinkInputSignalFlowList is null))
            {
                NonIoLinkInputSignalFlowList = new List<NonIoLinkInputSignalFlow>();
                foreach (var nonIoLinkInputSignalFlow in original.NonIoLinkInputSignalFlowList)
                    NonIoLinkInputSignalFlowList.Add(nonIoLinkInputSignalFlow.GetClone());
            }
            if (!(original.NonIoLinkOutputSignalFlowList is null))
            {
                NonIoLinkOutputSignalFlowList = new List<NonIoLinkOutputSignalFlow>();
                foreach (var nonIoLinkOutputSignalFlow in original.NonIoLinkOutputSignalFlowList)
                    NonIoLinkOutputSignalFlowList.Add(nonIoLinkOutputSignalFlow.GetClone());
            }
            ProductId = original.ProductId;
            IdOfCurrentProcessData = original.IdOfCurrentProcessData;
            SupportedByPresentToolVersion = original.SupportedByPresentToolVersion;
            ValidFromPointOfViewOfDeviceDescription = original.ValidFromPointOfViewOfDeviceDescription;
            // The IdentifierValues copy constructor accepts null, so a copy always gets its own
            // IdentifierValues object, with all ids null when the original had none.
            if (!(original is null))
                IdentifierValues = new IdentifierValues(original.IdentifierValues);
        }

        /// <summary>
        /// Copies the original, then replaces the copied configuration with a copy of the given
        /// one; with null, the copy of the original's configuration is kept.
        /// </summary>
        public TerminalFunction(TerminalFunction original, Iodd.ApplicationConfiguration.ApplicationConfiguration applicationConfiguration)
            : this(original)
        {
            if (!(applicationConfiguration is null))
                ApplicationConfiguration = new Iodd.ApplicationConfiguration.ApplicationConfiguration(applicationConfiguration);
        }
        #endregion constructors incl. dependent methods

        #region read-write properties
        public int TerminalNumber { get; }
        public FunctionSource Source { get; }
        /// <summary>
        /// the device value of the input parameter which selects this function during configuration
        /// will often be the port function, but must not allways
        /// </summary>
        public int FunctionSelectionParameterDeviceValue { get; }
        public string Identifier { get; }
        public bool UsesIoLink { get; }
        public string DisplayName { get; }
        public Iodd.Abstractions.IoLinkDeviceDescription IoLinkDeviceDescription { get; }
        public Iodd.ApplicationConfiguration.ApplicationConfiguration ApplicationConfiguration { get; set; }
        public PortMapping InputMapping { get; set; }
        public bool? InputMappingIsValid { get; set; }
        public PortMapping OutputMapping { get; set; }
        public bool? OutputMappingIsValid { get; set; }
        public bool? MappingRealizesApplicationConfiguration { get; set; }
        public uint? VendorId { get; set; }
        public uint? DeviceId { get; set; }
        public IList<ValidationMasterConstraintsError> MasterConstraintsViolations { get;  set; }
        public TerminalFunction Predecessor { get; set; }
        public List<NonIoLinkInputSignalFlow> NonIoLinkInputSignalFlowList { get; set; }
        public List<NonIoLinkOutputSignalFlow> NonIoLinkOutputSignalFlowList { get; set; }
        public string ProductId { get; set; }
        public string IdOfCurrentProcessData { get; set; }
        public bool SupportedByPresentToolVersion { get;  }
        public bool ValidFromPointOfViewOfDeviceDescription { get; }
        public IdentifierValues IdentifierValues { get;  private set; }
        #endregion read-write properties

        #region methods
        /// <summary>
        /// Creates the holder on first use and otherwise overwrites all four ids in place; because
        /// each copy owns a separate holder, this does not affect the instance a copy was made
        /// from.
        /// </summary>
        public void SaveIdentifierIdValues(uint? configuredVendorId, uint? configuredDeviceId, uint? currentVendorId, uint? currentDeviceId)
        {
            if (IdentifierValues is null)
            {
                IdentifierValues = new IdentifierValues(configuredVendorId, configuredDeviceId,
                    currentVendorId, currentDeviceId);
            }
            else
            {
                IdentifierValues.ConfiguredVendorId = configuredVendorId;
                IdentifierValues.ConfiguredDeviceId = configuredDeviceId;
                IdentifierValues.CurrentVendorId = currentVendorId;
                IdentifierValues.CurrentDeviceId = currentDeviceId;
            }
        }
        #endregion methods

        #region for testing/diagnosis
        /// <summary>
        /// Joins the device value and source with an underscore, adds the identifier only for
        /// LesCoded, then the IO-Link flag and ids; for example, value 3, source PredefinedExpert,
        /// UsesIoLink and VendorId 5 give "3_PredefinedExpert_UsesIoLink_VId5".
        /// </summary>
        public override string ToString()
        {
            // For values that have aliases, the printed source name can be any of the names that
            // share that value.
            var text = FunctionSelectionParameterDeviceValue + "_" + Source;
            if (Source == FunctionSource.LesCoded && !(Identifier is null))
                text += "_" + Identifier;
            if (UsesIoLink)
                text += "_UsesIoLink";
            if (VendorId.HasValue)
                text += "_VId" + VendorId;
            if (DeviceId.HasValue)
                text += "_DId" + DeviceId;
            // The description's file name is appended directly, without an underscore.
            if (!(IoLinkDeviceDescription?.FileInfo?.Name is null))
                text += IoLinkDeviceDescription.FileInfo.Name;
            return text;
        }
        #endregion for testing/diagnosis
    }

    /// <summary>
    /// Configured and current vendor and device ids, each nullable and settable on its own.
    /// </summary>
    public class IdentifierValues
    {
        # region constructors incl. dependent methods
        public IdentifierValues()
        {
        }

        public IdentifierValues(uint? configuredVendorId, uint? configuredDeviceId,
            uint? currentVendorId, uint? currentDeviceId)
        {
            ConfiguredVendorId = configuredVendorId;
            ConfiguredDeviceId = configuredDeviceId;
            CurrentVendorId = currentVendorId;
            CurrentDeviceId = currentDeviceId;
        }

        /// <summary>
        /// A null original yields an instance with all four ids null instead of throwing.
        /// </summary>
        public IdentifierValues(IdentifierValues original)
        {
            if (original is null)
                return;
            ConfiguredVendorId = original.ConfiguredVendorId;
            ConfiguredDeviceId = original.ConfiguredDeviceId;
            CurrentVendorId = original.CurrentVendorId;
            CurrentDeviceId = original.CurrentDeviceId;
        }
        #endregion constructors incl. dependent methods

        #region read-write properties
        public uint? ConfiguredVendorId { get; set; }
        public uint? ConfiguredDeviceId { get; set; }
        public uint? CurrentVendorId { get; set; }
        public uint? CurrentDeviceId { get; set; }
        #endregion read-write properties
    }

    /// <summary>
    /// Base for violated master constraints and holds only the signal direction; subclasses add
    /// counts and override GetClone to copy them.
    /// </summary>
    public class ValidationMasterConstraintsError
    {
        #region constructors incl. dependent methods
        public ValidationMasterConstraintsError(Iodd.Abstractions.PdiDescription.Direction signalDirection)
        {
            SignalDirection = signalDirection;
        }

        /// <summary>
        /// Virtual so that cloning through a base reference keeps the concrete subtype.
        /// </summary>
        public virtual ValidationMasterConstraintsError GetClone()
        {
            return new ValidationMasterConstraintsError(SignalDirection);
        }
        #endregion constructors incl. dependent methods

        #region properties
        public Iodd.Abstractions.PdiDescription.Direction SignalDirection { get; }
        #endregion properties
    }

    public class UsageSelectionExceedsMaximum : ValidationMasterConstraintsError
    {
        #region constructors incl. dependent methods
        public UsageSelectionExceedsMaximum(Iodd.Abstractions.PdiDescription.Direction signalDirection)
            : base(signalDirection)
        {
        }

        /// <summary>
        /// Copies every settable property; a property added to this class must also be added here,
        /// or clones will lose its value.
        /// </summary>
        public override ValidationMasterConstraintsError GetClone()
        {
            return new UsageSelectionExceedsMaximum(SignalDirection)
            { SignalPoolType = SignalPoolType, CountOfExceeds = CountOfExceeds, Maximum = Maximum };
        }
        #endregion constructors incl. dependent methods

        #region read-write properties
        public Iodd.ApplicationConfiguration.SignalPoolType SignalPoolType { get; set; }
        public int CountOfExceeds { get; set; }
        public int Maximum { get; set; }
        #endregion read-write properties
    }

    public class CountOfNeededMappingEntriesExceedsMaximum : ValidationMasterConstraintsError
    {
        #region constructors incl. dependent methods
        public CountOfNeededMappingEntriesExceedsMaximum(Iodd.Abstractions.PdiDescription.Direction signalDirection)
            : base(signalDirection)
        {
        }

        /// <summary>
        /// Copies the count of exceeds and the maximum together with the direction.
        /// </summary>
        public override ValidationMasterConstraintsError GetClone()
        {
            return new CountOfNeededMappingEntriesExceedsMaximum(SignalDirection)
            { CountOfExceeds = CountOfExceeds, Maximum = Maximum };
        }
        #endregion constructors incl. dependent methods

        #region read-write properties
        public int CountOfExceeds { get; set; }
        public int Maximum { get; set; }
        #endregion read-write properties
    }
}
