namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// Read through ILanrovelUtilitiesDevDesc; every member is a get-only switch taken from the
  /// device description.
  /// </summary>
  public interface IDevDescCustomItemsPlc
  {
    /// <summary>
    /// Directory the target files are written to.
    /// </summary>
    string TargetDirectory { get; }

    /// <summary>
    /// Temporary working directory, kept apart from TargetDirectory.
    /// </summary>
    string TargetTempDirectory { get; }

    /// <summary>
    /// specifies if the device supports license points
    /// </summary>
    bool SupportsLicensePoints { get; }

    /// <summary>
    /// if license points are supported, than the value is set by default to the this offset value otherwise it is set to 0
    /// </summary>
    int CreditPointsOffset { get; }

    /// <summary>
    /// specify that the soft plc supports soft plc parameters from device (file group as category)
    /// or e-plan structure (lib group as category)
    /// </summary>
    bool SupportsSoftPlcParameters { get; }

    /// <summary>
    /// true -> to do all soft plc parameter managers generate lib group and the category read from
    /// order number of ct list lib group
    /// </summary>
    bool SoftPlcParaMgrAsIecLibrary { get; }

    /// <summary>
    /// create soft plc custom i/o templates
    /// </summary>
    bool SoftPlcParaMgrCreateTemplates { get; }

    /// <summary>
    /// true -> support to use special fix point values with a fix point offset and factor
    /// else -> mark the parameters which should be modified, defined in SoftPlcParaMgr
    /// </summary>
    IFixPointSupport SoftPlcParaMgrFixPoint { get; }

    /// <summary>
    /// Specifies support of save field parameter sets by a soft plc.
    /// false -> non supported, true: indepent of param set changed date.
    /// </summary>
    IFieldDeviceParameterSets SupportFieldDeviceParameterSets { get; }

    /// <summary>
    /// specify that the soft plc supports mc file creation (MotionCam file creation)
    /// false -> no mc files in project directory (e.g. FastMotion profiles which uses an own mc file handling)
    /// </summary>
    bool SupportsLanrovelMotionCamFiles { get; }

    /// <summary>
    /// specify that the soft plc supports call of multi checksum function (which supports multi
    /// files for calculation instead of only one)
    /// </summary>
    bool SupportsMultiChecksumCall { get; }

    /// <summary>
    /// specify that the soft plc supports (remanent) saving of parameter values in custom items
    /// </summary>
    bool SupportsSavingParValuesInCustomItems { get; }

    /// <summary>
    /// specify that the soft plc supports (remanent) saving of parameter values in elrevia parameters
    /// </summary>
    bool SupportsSavingParValuesInElreviaParameters { get; }

    /// <summary>
    /// specify that the soft plc supports support of fast motion (dynamic parameter scaling)
    /// if yes: ESoftMotionDynParSetType::TN_UserDefSetsOnly -> required SoftMotionNodeConfig.stDynParList
    /// </summary>
    bool SupportFASTMotion { get; }

    /// <summary>
    /// specify that support of FASTProfile (dynamic parameter scaling)
    /// if yes: ESoftMotionDynParSetType::TN_UserDefSetsOnly -> required SoftMotionNodeConfig.stDynParList
    /// if no:  ESoftMotionDynParSetType::TN_FactorGroup
    /// </summary>
    bool SupportFASTProfile { get; }

    /// <summary>
    /// specify the minimal supported FASTProfile version
    /// This parameter doesn't set the supported FastProfile number, only used to show a message box if
    /// the instance is obsolete when this project is loaded
    ///
    /// minimal version is currently 3.0 - what is the equal of 16.1
    /// </summary>
    System.Version MinFASTProfileVersion { get; }

    /// <summary>
    /// specify the maximal supported FASTProfile version
    /// This parameter doesn't set the supported FastProfile number, only used to show a message box if
    /// the instance is obsolete when this project is loaded
    ///
    /// maximal version is currently 6.0 - what is the equal of 18.3
    /// </summary>
    System.Version MaxFASTProfileVersion { get; }

    /// <summary>
    /// specify that the soft plc supports insert of task selection settings
    /// </summary>
    bool SupportOfTaSelection { get; }

    /// <summary>
    /// specify that the soft plc supports dual use dependent code generation
    /// if yes => use code generation settings of lanrovel library manager
    /// </summary>
    bool SupportOfDualUse { get; }

    /// <summary>
    /// soft plcs after v30 always create ldp's of slave devices
    /// </summary>
    bool CreateSlaveLdps { get; }

    /// <summary>
    /// specifies, if the project check uses check visu class id to check fenvavel web visu
    /// or not
    /// </summary>
    bool SupportOfCheckElreviaWebVisu { get; }

    /// <summary>
    /// specifies, if a non blocking lesd communication is to support
    /// (so far only 9400 standard and 9400 motion Ab v30 with insufficient firmware)
    /// </summary>
    bool SupportNonBlockingLesCommunication { get; }

    /// <summary>
    /// specify that the soft plc supports support of plc program library list
    /// </summary>
    bool CreatePlcPrgLibraryList { get; }

    /// <summary>
    /// specify that the soft plc supports support of hardware component list
    /// </summary>
    bool CreateHwComponentList { get; }

    /// <summary>
    /// Specifies support of a separated parameter file (opposition to a customitem)
    /// </summary>
    ISeparatedParameterFile SupportOfSeperatedParameterFile { get; }

    /// <summary>
    /// specify that the soft plc supports max allowed credits in device description
    /// 0 → not used (other solutions) >0 → used once for a specific device with many credits (e.g. FAST)
    /// </summary>
    int MaxAllowedCredits { get; }

    /// <summary>
    /// specify that the soft plc supports selectable par sets (1xS - 9xS)
    /// </summary>
    bool SupportSelectableParSets { get; }

    /// <summary>
    /// specify that the soft plc supports creation of hal device key files
    /// </summary>
    bool SupportOfHalDevices { get; }
  }
}
