using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.NavigatorControl {
  /// <summary>
  /// Suppose a project with a library (P1-> L1). When modifying the library (in the project L1), 
  /// this is displayed in the Project-Navigator (e.g. on the project or on the in line). This is insured
  /// by an aquantace relation from implementation to the MetaObject that can be identified by using
  /// a crosswalk / mapping table.
  /// During compilation and download of the project P1 the same information is displayed in the
  /// messages view to insure a seameless feedback. 
  /// Similarly, a feedback shall be given for unused Library objects, whenever a project is compiled
  /// and / or downloaded.
  /// This process in described in the function diagram for elrevia code indicator
  /// 
  /// In a 3rd scenario some message is displayed in the Navigator but this state is not specific
  /// for the object. (The list can be extended)
  /// 
  /// The state is based on four different signals:
  /// 
  /// 1.) changes compared to source code (is MO modified)
  /// 2.) changes compared to last download (at least one NotDownload message)
  /// 3.) to be removed
  /// 4.) used non used object 
  /// 
  /// For simplifying matters in this specification, signal 3. and 4. are described as special cases 
  /// of 2., so there are the two following signals being considered:
  ///    
  /// 1.) changes compared to source code (is MO modified)
  /// 2.) changes compared to last download (at least one NotDownload message)
  /// 
  /// Signal 1. is retrieved from IMetaObject.IsModified, signal 2. is retrieved
  /// from the IMessageStorage by connecting the MetaObject, the Message and the
  /// MessageType information. Signals 3. and 4. are retrieved from the ProjectObjectController.
  /// </summary>
  [ReleasedInterface]
  public interface ICodeIndicatorService {
    /// <summary>
    /// Returns one of four states for the given stub. NotApplicable is zero, so a
    /// default-initialized CodeIndicatorState means no indicator is shown. Signal 1 maps to
    /// IMetaObject.IsModified, signal 2 to message storage, and signals 3 and 4 to the object
    /// controller.
    /// </summary>
    CodeIndicatorState GetState(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos);
  }

  /// <summary>
  /// the state of a CodeIndicator, see also documentation of ICodeIndicatorService
  /// </summary>
  public enum CodeIndicatorState {
    /// <summary>
    /// state "N" - not applicable - no code indicator shall be displayed for this object
    /// </summary>
    [ReleasedEnumMember]
    NotApplicable = 0,

    /// <summary>
    /// state "U" - unchanged - the object's data has not been modified since last compilation and/or the download resulted without warnings
    /// </summary>
    [ReleasedEnumMember]
    Unchanged,

    /// <summary>
    /// state "M" - modified - the object's source code has been changed and/or the last download was done with warnings
    /// </summary>
    [ReleasedEnumMember]
    Changed,

    /// <summary>
    /// state "!" - not used - error, the object is not used
    /// </summary>
    [ReleasedEnumMember]
    Unused
  }
}
