using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	/// <summary>
	/// Defines file information used to load or store device files from/to project.
	/// </summary>
	public interface IFileInfo
	{
		/// <summary>
		/// Gets the name of the file.
		/// </summary>
		/// <value>The name of the file.</value>
		string FileName
		{
			// This is the file name as stored in the project, used as the key together with the
			// group in the grouped variant.
			get;
		}

		/// <summary>
		/// Gets the time stamp.
		/// </summary>
		/// <value>The time stamp.</value>
		DateTime TimeStamp
		{
			// The time zone kind of this DateTime is not specified by this contract.
			get;
		}
	}
}
