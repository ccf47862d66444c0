/*
 * Property bags that Json.NET serializes into the bodies posted to the usage server and into the
 * per-session statistics files. InstallationRequest describes the machine and its setup.
 * ExecutionSessionRequest groups the three tracker snapshots that the Merge methods combine across
 * sessions.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UsageAnalysis
{
	class InstallationRequest
	{
		public Guid Id { get; set; }
		public string ProcessorId { get; set; }
		public string ProfileName { get; set; }
		public List<PlugInInfoRequest> PlugInInfos { get; set; }
		public List<PackageInfoRequest> PackageInfos { get; set; }
		public Dictionary<string, object> SystemProperties { get; set; }
		public string UICulture { get; set; }
		public string OLHCulture { get; set; }
		public bool Is64Bit { get; set; }
	}

	class PlugInInfoRequest
	{
		public Guid Guid { get; set; }
		public string Version { get; set; }
		public string Title { get; set; }
		public string Company { get; set; }
	}

	class PackageInfoRequest
	{
		/// <summary>
		/// Holds the package id as text, unlike PlugInInfoRequest, which keeps a Guid.
		/// </summary>
		public string Guid { get; set; }
		public string Version { get; set; }
		public string Title { get; set; }
		public string Vendor { get; set; }
	}
	
	class ExecutionSessionRequest
	{
		public ViewDurationRequest[] ViewDurations { get; set; }
		public CommandCounterRequest[] CommandCounters { get; set; }
		public TerminationInfoRequest TerminationInfo { get; set; }
	}
	
	class ViewDurationRequest
	{
		public string Identification { get; set; }
		public TimeSpan SummarizedDuration { get; set; }
	}

	class CommandCounterRequest
	{
		public string Identification { get; set; }
		public int Counter { get; set; }
	}
	
	/// <summary>
	/// A single session reports TotalTerminations 1 and NormalTerminations 0 or 1; merged results
	/// hold the sums.
	/// </summary>
	class TerminationInfoRequest
	{
		public int NormalTerminations { get; set; }
		public int TotalTerminations { get; set; }
	}
}
