using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The message category of the visual editor in the message view. The editor's views, renderers and the online
	/// mode add their messages to it; the element model (663) and the paint commands (667) are handed it by the host
	/// as their shared visualization message category. Written from its callers (in no part).
	/// </summary>
	[TypeGuid("{23C2B54F-E849-440B-ACF8-71CC565D2CB4}")]
	public class VisualMessageCategory : IMessageCategory
	{
		/// <summary>
		/// The one category the editor's messages are shown and cleared under.
		/// </summary>
		public static readonly VisualMessageCategory Singleton = new VisualMessageCategory();

		public string Text
		{
			get { return Strings.VisualMessageCategory; }
		}

		public System.Drawing.Icon Icon
		{
			get { return Icons.VisuIconSmall; }
		}

		/// <summary>
		/// Every instance stands for the same category, so messages added under a new instance are found under
		/// the singleton.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is VisualMessageCategory;
		}

		public override int GetHashCode()
		{
			return typeof(VisualMessageCategory).GetHashCode();
		}
	}

	/// <summary>
	/// A message of the visual editor: its severity and text, and where known the object and project it is tied to
	/// and the position in the object it points at. Written from its callers (in no part).
	/// </summary>
	internal class VisualMessage : PELTELOR.ElreVia.Utilities.MessageStorageMessage, IMessage
	{
		public VisualMessage(Severity sev, string stText)
			: this(sev, stText, Guid.Empty, ProjectHandleIntern)
		{
		}

		public VisualMessage(Severity sev, string stText, Guid objGuid, int nProjectHandle)
			: this(sev, stText, objGuid, nProjectHandle, 0L)
		{
		}

		public VisualMessage(Severity sev, string stText, Guid objGuid, int nProjectHandle, long lPosition)
			: base(nProjectHandle, objGuid, stText, (int)sev, 0, lPosition, 0)
		{
		}

		public Severity Severity
		{
			get { return (Severity)SeverityInt; }
		}

		/// <summary>
		/// A message without an object is tied to the primary project, or to none (-1).
		/// </summary>
		private static int ProjectHandleIntern
		{
			get
			{
				return (APEnvironment.Engine.Projects != null && APEnvironment.Engine.Projects.PrimaryProject != null)
					? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
			}
		}

		int IMessage.ProjectHandle { get { return ProjectHandle; } }
		Guid IMessage.ObjectGuid { get { return ObjectGuid; } }
		long IMessage.Position { get { return Position; } }
		short IMessage.PositionOffset { get { return PositionOffset; } }
		short IMessage.Length { get { return Length; } }
		string IMessage.Text { get { return Text; } }
	}
}
