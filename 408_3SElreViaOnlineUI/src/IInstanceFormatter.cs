using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Add external formatting to online state instance</summary>
	[ReleasedInterface]
	public interface IInstanceFormatter
	{
		/// <summary>Return formatted instance for online state.<br></br>
		/// Only called, iff the service with <paramref name="gdApplication"/> is started.</summary>
		/// <param name="gdApplication">Guid of the application, provides the instance</param>
		/// <param name="stOriginalInstance">original instance filled by called dialog</param>
		/// <returns>Instance used for online state settings</returns>
		string FormatInstance(Guid gdApplication, string stOriginalInstance);
	}
}
