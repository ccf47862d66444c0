using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel {
    /// <summary>Enumeration of node access levels.</summary>
    /// <remarks>Enum member for undefined access level has to be specified with zero.</remarks>
    [TypeGuid("{8C687DCD-ECFF-44E1-889D-F3FCCE386F75}")]
    [System.Flags()]
    public enum NodeAccessLevelType : uint {
        /// <summary>Access is neither readable nor writable.</summary>
        [ReleasedEnumMember()]
        None = 0x00,
        /// <summary>Node attribute(s) are to be sampled.</summary>
        [ReleasedEnumMember()]
        CurrentRead = 0x01,
        /// <summary>Node attribute(s) may be written.</summary>
        [ReleasedEnumMember()]
        CurrentWrite = 0x02,
        /// <summary>Node history may be read.</summary>
        [ReleasedEnumMember()]
        HistoryRead = 0x04,
        /// <summary>Node history can be updated.</summary>
        [ReleasedEnumMember()]
        HistoryWrite = 0x08,
        /// <summary>SemanticChange events may be generated for this node.</summary>
        [ReleasedEnumMember()]
        SemanticChange = 0x10,
        /// <summary>StatusCode can be written to this node value attribute.</summary>
        [ReleasedEnumMember()]
        StatusWrite = 0x20,
        /// <summary>Timestamp can be written to this node value attribute.</summary>
        [ReleasedEnumMember()]
        TimestampWrite = 0x40,
        /// <summary>Non atomic reads supported for this node array value attribute.</summary>
        [ReleasedEnumMember()]
        NonatomicRead = 0x100,
        /// <summary>Non atomic writes supported for this node array value attribute.</summary>
        [ReleasedEnumMember()]
        NonatomicWrite = 0x200,
        /// <summary>Only full array writes are supported for this node value attribute.</summary>
        [ReleasedEnumMember()]
        WriteFullArrayOnly = 0x400,
      // The names 487 reads (another version's).
        Read = CurrentRead, Write = CurrentWrite
   }
}
