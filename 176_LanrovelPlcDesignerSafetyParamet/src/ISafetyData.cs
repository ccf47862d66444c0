/*
 * Exposes a safety parameter set as raw bytes, with its checksum and version, plus settable
 * group-selection and timing state.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Contracts
{
    public interface ISafetyData : IObject
	{
		byte[] SafeyParameterset { get; }
		UInt64 SafetyParametersetCrc { get; }
		string SafetyParametersetVersion { get; }
		bool IsLogicDrive { get; }
		/// <summary>
		/// Typed as object, so callers must cast it themselves.
		/// </summary>
		object SelectedParameterGroup { get; set; }
		Stopwatch StopWatch { get; set; }
	}
}
