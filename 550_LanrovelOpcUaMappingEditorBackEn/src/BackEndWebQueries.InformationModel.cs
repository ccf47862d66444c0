using System;
using System.Diagnostics; // Splitting up a NodeId
using static Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Additional.BaseModelDataWithDependencies;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel; // For persistence part of mapping
using Lanrovel.OpcUaModel.InformationModel.Project; // InformationModelProjectModel
using Lanrovel.OpcUaModel.InformationModel.InformationModel; // For uaNodeModel
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services; // Interface service
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel; // ViewData
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries.InformationModelHelpers;
using Newtonsoft.Json;
using OpcUaMappingEditor.Persistence.Contracts; // Needs project: OpcUaMappingEditor.Persistence.Contracts
using OpcUaMappingEditor.Persistence.Implementation;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
  /// <summary>
  /// The implementation of the InformationModelQueries interface that defines the queries of the WebUI interface to the
  /// back end.
  /// <remarks>
  /// Class InformationModelQueries is part of the mapping menu functionality in the VS Code extension, so the
  /// corresponding method are called
  /// when the user uses the buttons of the mapping menu.
  /// </remarks>
  /// </summary>
  internal partial class InformationModelQueries : IInformationModelQueries
  {
    /// <summary>
    /// A helper entry that connects a base model with its actual ChangeKindFromSavedData value and is used before
    /// the changes regarding externally required models are stored in the current saved data.
    /// </summary>
    private class BaseModelChangeEntry
    {
      /// <summary>
      /// The base model whose change is recorded before it is written to the saved data.
      /// </summary>
      public BaseModelData BaseModelData { get; set; }

      /// <summary>
      /// The models this base model itself requires, identified by URI and version.
      /// </summary>
      public UriVersion[] RequiredModels { get; set; }

      public bool IsUseAsRequiredModel { get; set; }

      public bool InsertedAndUsedInMainNodeSet { get; set; }

      /// <summary>
      /// Set only for a newly selected base model that comes from an external file.
      /// </summary>
      public string FullFileNameForNewSelectedExternalFileBaseModels { get; set; }

      /// <summary>
      /// The version to store for this base model once the change is applied.
      /// </summary>
      public Version NewVersion { get; set; }
    }

    /// <summary>
    /// The type for a static value data type table entry
    /// </summary>
    private struct StaticValueDataTypeTableEntry
    {
      /// <summary>
      /// Kept as the plain string form shown in the table, such as "ns=0;i=6". Lookups must compare
      /// against this exact text.
      /// </summary>
      public readonly string NodeId;

      /// <summary>
      /// Stored as double so one table can hold signed, unsigned and floating-point ranges. Doubles
      /// above 2^53 are not exact, so the 64-bit integer limits in the table become the nearest
      /// double. For example, 18446744073709551615 is held as 2^64.
      /// </summary>
      public readonly double MinimumValue;

      /// <summary>
      /// The table's boolean and text entries set both bounds to 0, so a range check alone cannot
      /// distinguish them. Check InputFieldType first.
      /// </summary>
      public readonly double MaximumValue;

      /// <summary>
      /// Selects the UI control for the static value. The table uses CheckBox for boolean, TextArea
      /// for text and Text for all numeric types.
      /// </summary>
      public readonly InputFieldType InputFieldType;

      /// <summary>
      /// Zero for every integer type. The two floating-point entries allow 4 and 8 decimal places.
      /// </summary>
      public readonly int NumberOfAllowedDecimalPlaces;

      /// <summary>
      /// Every entry in the table passes null here, so callers must handle a missing expression.
      /// </summary>
      public readonly string ValidationRegEx;

      /// <summary>
      /// Creates a new instance of a static value data type table entry that is used in the static value data type
      /// table.
      /// </summary>
      /// <param name="nodeIds">The nodeId of the standard OPC UA model as string.</param>
      /// <param name="minimumValue">The minimum value allowed.</param>
      /// <param name="maximumValue">The maximum value allowed.</param>
      /// <param name="inputFieldType">The input field type to be used for a static value of the specified OPC UA data type.</param>
      /// <param name="numberOfAllowedDecimalPlaces">The number of allowed decimal digits.</param>
      /// <param name="validationRegEx">A regular expression being used for validation of static values.</param>
      public StaticValueDataTypeTableEntry(string nodeIds, double minimumValue, double maximumValue,
        InputFieldType inputFieldType, int numberOfAllowedDecimalPlaces, string validationRegEx)
      {
        // The parameter is named nodeIds but holds a single NodeId string.
        NodeId = nodeIds;
        MinimumValue = minimumValue;
        MaximumValue = maximumValue;
        InputFieldType = inputFieldType;
        NumberOfAllowedDecimalPlaces = numberOfAllowedDecimalPlaces;
        ValidationRegEx = validationRegEx;
      }
    }


    /// <summary>
    /// The static value data type table to be used when a reference model (described by an interface or by a base model)
    /// is selected or when required base models are specified.
    /// </summary>
    private static readonly StaticValueDataTypeTableEntry[] StaticValueDataTypeTable = {
      new StaticValueDataTypeTableEntry("ns=0;i=1", 0d, 0d,
        InputFieldType.CheckBox, 0, null),
      new StaticValueDataTypeTableEntry("ns=0;i=2", -128d,
        127d, InputFieldType.Text, 0, null),
      new StaticValueDataTypeTableEntry("ns=0;i=3", 0d, 255d,
        InputFieldType.Text, 0, null),
      new StaticValueDataTypeTableEntry("ns=0;i=4", -32768d,
        32767d, InputFieldType.Text, 0, null),
      new StaticValueDataTypeTableEntry("ns=0;i=5", 0d,
        65535d, InputFieldType.Text, 0, null),
      new StaticValueDataTypeTableEntry("ns=0;i=6", -2147483648d,
        2147483647d, InputFieldType.Text, 0, null),
      new StaticValueDataTypeTableEntry("ns=0;i=7", 0d,
        4294967295d, InputFieldType.Text, 0, null),
      new StaticValueDataTypeTableEntry("ns=0;i=8", -9223372036854775808d,
        9223372036854775808d, InputFieldType.Text, 0, null),
      new StaticValueDataTypeTableEntry("ns=0;i=9", 0d,
        18446744073709551615d, InputFieldType.Text, 0, null),
      new StaticValueDataTypeTableEntry("ns=0;i=10",
        -3.4028234663852886E+38, 3.4028234663852886E+38, InputFieldType.Text, 4, null),
      new StaticValueDataTypeTableEntry("ns=0;i=11",
        -1.7976931348623157E+308, 1.7976931348623157E+308, InputFieldType.Text, 8, null),
      new StaticValueDataTypeTableEntry("ns=0;i=12", 0d, 0d,
        InputFieldType.TextArea, 0, null),
    };
  }
}
