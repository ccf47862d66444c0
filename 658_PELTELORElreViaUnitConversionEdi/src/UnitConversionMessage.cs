/*
 * Defines a message for the message storage. The short constructor targets the primary project
 * with an empty object Guid, severity code 16 and position 0. The long constructor takes all of
 * these from the caller. The explicit IMessage members forward to the inherited base values.
 */
using System;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.UnitConversionEditor
{
	internal class UnitConversionMessage : MessageStorageMessage, IMessage
	{
		/// <summary>
		/// Uses the primary project's handle, or -1 when there is no project list or no primary
		/// project.
		/// </summary>
		public UnitConversionMessage(string stText)
			: base(ProjectHandleIntern, Guid.Empty, stText, 16, 0, 0L, 0)
		{
		}

		public UnitConversionMessage(string stText, Severity sev, Guid objGuid, int nProjectHandle, long lPosition)
			: base(nProjectHandle, objGuid, stText, (int)sev, 0, lPosition, 0)
		{
		}

		public Severity Severity
		{
			// Turns the stored integer back into Severity. It mirrors the cast in the long
			// constructor.
			get { return (Severity)SeverityInt; }
		}

		/// <summary>
		/// Read freshly each time a short-form message is created.
		/// </summary>
		private static int ProjectHandleIntern
		{
			get
			{
				if (APEnvironment.Engine.Projects != null && APEnvironment.Engine.Projects.PrimaryProject != null)
					return APEnvironment.Engine.Projects.PrimaryProject.Handle;
				return -1;
			}
		}

		#region IMessage Members

		/// <summary>
		/// The explicit IMessage members only return the matching inherited properties.
		/// </summary>
		int IMessage.ProjectHandle
		{
			get { return ProjectHandle; }
		}

		Guid IMessage.ObjectGuid
		{
			get { return ObjectGuid; }
		}

		long IMessage.Position
		{
			get { return Position; }
		}

		short IMessage.PositionOffset
		{
			get { return PositionOffset; }
		}

		short IMessage.Length
		{
			get { return Length; }
		}

		string IMessage.Text
		{
			get { return Text; }
		}

		#endregion
	}
}
