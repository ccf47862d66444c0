/*
 * Defines the message category shown for unit conversion messages, as an icon and a text, with one
 * shared Singleton instance. It also defines a message type built on MessageStorageMessage that
 * implements IMessage by forwarding each member to the base property of the same name.
 */
namespace PELTELOR.ElreVia.UnitConversionObject
{
	using System;
	using System.Drawing;
	

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;
	
	[TypeGuid("{C742F80E-C663-4CF2-936B-978666811DD7}")]
	public class UnitConversionMessageCategory : IMessageCategory
	{
		/// <summary>
		/// A single shared instance, so callers can pass the same category object wherever one is
		/// needed.
		/// </summary>
		public static readonly IMessageCategory Singleton = new UnitConversionMessageCategory();

		#region IMessageCategory Members

		public Icon Icon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UnitConversionObject.Resources.UnitConversion_Editor.ico");
			}
		}

		public string Text
		{
			get { return Strings.UnitConversion; }
		}

		#endregion
	}

	class UnitConversionMessage : PELTELOR.ElreVia.Utilities.MessageStorageMessage, IMessage
	{
		/// <summary>
		/// The text-only form attaches the message to the primary project, with no object GUID, the
		/// raw severity value 16 and zero position and length.
		/// </summary>
		public UnitConversionMessage(string stText)
			: base(ProjectHandleIntern, Guid.Empty, stText, 16, 0, 0, 0) { }
		/// <summary>
		/// The Severity is stored as its int value, and the Severity property casts it back, so a
		/// value passed here round-trips unchanged.
		/// </summary>
		public UnitConversionMessage(string stText, Severity sev, Guid objGuid, int nProjectHandle, long lPosition)
			: base(nProjectHandle, objGuid, stText, (int)sev, 0, lPosition, 0) { }

		public Severity Severity
		{
			get { return (Severity)SeverityInt; }
		}

		/// <summary>
		/// Returns -1 when there is no projects collection or no primary project, so the text-only
		/// constructor still works with no project open.
		/// </summary>
		private static int ProjectHandleIntern
		{
			get { return (APEnvironment.Engine.Projects != null && APEnvironment.Engine.Projects.PrimaryProject != null) ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1; }
		}

		#region IMessage Members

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
