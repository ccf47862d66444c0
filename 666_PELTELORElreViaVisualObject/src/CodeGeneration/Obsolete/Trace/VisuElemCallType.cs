namespace PELTELOR.Visu
{
	/// <summary>
	/// The call types the visualization passes to an element's generated call (pElementCallParam^.iCallType), as the
	/// trace and trend element initialization writes them into the CASE of the generated code; each number is the one
	/// the generator's comments give for the visu library's enumeration.
	/// </summary>
	public enum VisuElemCallType
	{
		VisuElemCallType_Init = 0,
		VisuElemCallType_Update = 1,
		VisuElemCallType_ResetTrigger = 2,
		VisuElemCallType_GetVariableName = 4,
		VisuElemCallType_GetVariableValue = 5,
		VisuElemCallType_StartTrace = 6,
		VisuElemCallType_StopTrace = 7,
		VisuElemCallType_SaveTrace = 8,
		VisuElemCallType_LoadTrace = 9,
		VisuElemCallType_GetStringApproxMeasurer = 10,
		VisuElemCallType_GetMinMaxTimestamps = 13,
		VisuElemCallType_GetTooltip = 14,
		VisuElemCallType_IsVariableVisible = 15,
		VisuElemCallType_CalledIsVariableVisible = 16,
		VisuElemCallType_SetActiveYAxis = 17,
		VisuElemCallType_SetDynamicTrendColors = 18,
		VisuElemCallType_GetVariableNameW = 19,
	}
}
