// Written from their callers (in no part): the call types of the alarm table's and alarm banner's element call, the CASE
// labels of the generated code (pElementCallParam^.iCallType). Numbered as the code gives them: 670's simulation of the
// same call (AlarmTableComplexElementCall) and the members each branch reads or sets in the call parameter. The names
// whose number no file gives (the variable registration, acknowledge, font queries, optional callback, the filter
// criteria and their activity, the setup, the history sorting) have distinct free numbers, said beside them.

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
    /// <summary>
    /// The alarm table's call types as the HMI alarm table and banner (AlarmTableComplexElementCallHMI) name them.
    /// </summary>
    internal enum EnumElementCallType
    {
        /// <summary>Registers the active alarms and initializes the callback.</summary>
        ecvsInitialize = 0,
        /// <summary>Reads the active alarms.</summary>
        ecvsReadByAddress = 1,
        /// <summary>Retrieves the data of the rows.</summary>
        ecvsReadByAdrProperty = 2,
        /// <summary>The alarm state transition counter.</summary>
        ecvsAccessByAdr = 3,
        /// <summary>The alarm storage counter.</summary>
        ecvsCountPropertyConst = 4,
        /// <summary>The number of rows in the alarm storage.</summary>
        ecvsCountProperty = 5,
        /// <summary>Sets the string measurer.</summary>
        ecvsSetStringApproxMeasurer = 12,
        /// <summary>Whether the controller can tell if it has an alarm storage.</summary>
        ecvsDetermineStorageCapability = 14,
        /// <summary>Whether the alarm storage exists on the controller.</summary>
        ecvsExistsDataSource = 15,
        // No file gives the numbers of the calls below: each has a distinct free one (670's simulation handles 0-5 and 12-15,
        // and answers 11 and 16-19, whose names no file gives, with nothing: those are left to them). A call of the same
        // meaning has the same number in CallType.
        /// <summary>Registers the alarm table's variables.</summary>
        ecvsRegisterVariables = 6,
        /// <summary>Acknowledges the selected alarms.</summary>
        ecvsAcknowledge = 7,
        /// <summary>Whether the fonts can be determined.</summary>
        ecvsCanDetermineFonts = 8,
        /// <summary>The number of fonts.</summary>
        ecvsCountFonts = 9,
        /// <summary>The optional callback (the generated code's evaluation of several data blocks).</summary>
        ecvsOptionalCallback = 10,
        /// <summary>Sets the filter criteria.</summary>
        ecvsSetFilterCriteria3 = 20,
        /// <summary>The activity on the filter criteria.</summary>
        ecvsDoActivityOnFilterCriteria = 21,
    }

    /// <summary>
    /// The same call types as the alarm table's element initialization (AlarmTableElementInitialization) names them.
    /// </summary>
    internal enum CallType
    {
        /// <summary>Registers the active alarms.</summary>
        InitAlarmTable = 0,
        /// <summary>Determines the active alarms.</summary>
        Update = 1,
        /// <summary>Retrieves the data of the visible rows.</summary>
        GetNumberOfVisibleRows = 2,
        /// <summary>The alarm state transition counter.</summary>
        GetAlarmStateTransitionID = 3,
        /// <summary>The alarm storage counter.</summary>
        GetAlarmStorageStateChangeID = 4,
        /// <summary>The number of rows in the alarm storage.</summary>
        GetNumberOfRowsInAlarmStorage = 5,
        /// <summary>The string measurer.</summary>
        GetIStringApproxMeasurer = 12,
        /// <summary>The alarm storage's error code.</summary>
        GetAlarmStorageErrorCode = 13,
        // No file gives the numbers below; those of the same meaning as in EnumElementCallType share its number.
        /// <summary>Registers the variables (EnumElementCallType.ecvsRegisterVariables).</summary>
        Register = 6,
        /// <summary>The generated code's evaluation of several data blocks (EnumElementCallType.ecvsOptionalCallback).</summary>
        SetGeneratedCodeEvaluationMultipleDatablocks = 10,
        /// <summary>The filter changed (EnumElementCallType.ecvsSetFilterCriteria3).</summary>
        FilterChanged = 20,
        /// <summary>The activity on the filter criteria (EnumElementCallType.ecvsDoActivityOnFilterCriteria).</summary>
        GetActivityOnFilterCriteria = 21,
        /// <summary>Sets the table up.</summary>
        Setup = 22,
        /// <summary>The sorting setting of the history.</summary>
        GetHistorySortingSetting = 23,
    }
}
