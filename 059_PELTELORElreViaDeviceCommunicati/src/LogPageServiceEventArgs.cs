#region Using Directives
using System;
#endregion

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Information regarding the updates in <see cref="LogPageService"/>'s data.
	/// </summary>
	public class LogServiceEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes the all members of a new instance of class <see cref="LogServiceEventArgs"/>.
		/// </summary>
		/// <param name="info"><see cref="LogServiceUpdateInformation"/> saved to <see cref="UpdateInformation"/>.</param>
		public LogServiceEventArgs(LogServiceUpdateInformation info)
		{
			// Stores the reference as given. The service builds a new information object for each
			// event, so listeners may keep it. Its IDs are database keys, not device entry
			// handles.
			UpdateInformation = info;
		}

		/// <summary>
		/// Indicates the updates in service's data.
		/// </summary>
		public LogServiceUpdateInformation UpdateInformation { get; set; }
	}


	/// <summary>
	/// Structure containing information regarding the pending updates.
	/// </summary>
	public class LogServiceUpdateInformation
	{
		/// <summary>
		/// Indicates what kind of entry updates are available.
		/// </summary>
		public LogServiceEntryUpdates EntryUpdates { get; set; }

		/// <summary>
		/// Indicates the newest ID present in the database.
		/// </summary>
		public long NewestID { get; set; }

		/// <summary>
		/// Indicates the oldest ID present in the database.
		/// </summary>
		public long OldestID { get; set; }

		/// <summary>
		/// Indicates that the number of entries available in the database has exceeded the estimated possibilities.
		/// </summary>
		public bool IsOverflown { get; set; } = false;
	}
}
