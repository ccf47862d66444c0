using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Implementation of the IMessage-Interface.
	/// </summary>
	class VisualMessage : PELTELOR.ElreVia.Utilities.MessageStorageMessage, Core.Messages.IMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VisualMessage"/> class.
		/// </summary>
		/// <param name="stText">Text of the message (this is usually a resource-string).</param>
		public VisualMessage(string stText) : base(ProjectHandleIntern, Guid.Empty, stText, (int)Core.Messages.Severity.Information, 0, 0, 0)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualMessage"/> class.
		/// </summary>
		/// <param name="sev">Severity.</param>
		/// <param name="stText">Text of the message (this is usually a resource-string).</param>
		public VisualMessage(Core.Messages.Severity sev, string stText) : base(ProjectHandleIntern, Guid.Empty, stText, (int)sev, 0, 0, 0)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualMessage"/> class.
		/// </summary>
		/// <param name="sev">Severity.</param>
		/// <param name="stText">Text of the message (this is usually a resource-string).</param>
		/// <param name="objGuid">Guid of the object that causes this message.</param>
        public VisualMessage(Core.Messages.Severity sev, string stText, Guid objGuid) : base(ProjectHandleIntern, objGuid, stText, (int)sev, 0, 0, 0)
		{
		}

        /// <summary>
        /// The visual object's forms: the object and project the message is tied to, and where the text is known, the
        /// length and position of the source the message points at.
        /// </summary>
        public VisualMessage(Guid objGuid, int nProjectHandle, string stText, Core.Messages.Severity sev) : base(nProjectHandle, objGuid, stText, (int)sev, 0, 0, 0)
        {
        }

        public VisualMessage(Guid objGuid, int nProjectHandle, string stText, Core.Messages.Severity sev, short sLength, long lPosition) : base(nProjectHandle, objGuid, stText, (int)sev, sLength, lPosition, 0)
        {
        }

        /// <summary>
        /// The visual object's form for a message about an object: its guid and project.
        /// </summary>
        public VisualMessage(Core.Objects.IMetaObject mo, string stText, Core.Messages.Severity sev) : this(mo.ObjectGuid, mo.ProjectHandle, stText, sev)
        {
        }

        /// <summary>
        /// Casts the stored integer back to the severity enum the constructors stored.
        /// </summary>
        public Core.Messages.Severity Severity { get { return (Core.Messages.Severity)SeverityInt; } }

		/// <summary>
		/// The message is tied to the primary project when one exists, otherwise to -1.
		/// </summary>
		private static int ProjectHandleIntern
		{get{return (APEnvironment.Engine.Projects != null && APEnvironment.Engine.Projects.PrimaryProject != null) ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;}}

		/// <summary>
		/// The explicit interface members only pass the base storage values through.
		/// </summary>
		int Core.Messages.IMessage.ProjectHandle { get { return base.ProjectHandle; } }
		Guid Core.Messages.IMessage.ObjectGuid { get { return base.ObjectGuid; } }
		long Core.Messages.IMessage.Position { get { return base.Position; } }
        short Core.Messages.IMessage.PositionOffset { get { return base.PositionOffset; } }
        short Core.Messages.IMessage.Length { get { return base.Length; } }
        string Core.Messages.IMessage.Text { get { return base.Text; } }
	}
}
