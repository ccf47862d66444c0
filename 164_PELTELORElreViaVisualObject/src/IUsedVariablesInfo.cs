/*
 * Lists the variables a visualization uses, along with a total tag count held as an unsigned
 * 64-bit value.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IUsedVariablesInfo
	{
		IEnumerable<IVisualizationVariableInfo> UsedVariables { get; }
		UInt64 TotalTags { get; }
	}
}
