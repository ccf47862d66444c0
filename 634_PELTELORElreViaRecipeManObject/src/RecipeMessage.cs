/*
 * Builds entries for the message storage from a text, a severity, an object Guid, a project handle
 * and a position. The shorter constructors fill in defaults: the primary project's handle,
 * Guid.Empty for the object, the raw severity 16 when none is given, and a zero position. The
 * explicit IMessage members forward each value to the base-class property of the same name.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using System;



namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// A message class for RecipeManObject messages 
    /// </summary>
    internal class RecipeMessage : MessageStorageMessage, IMessage
    {
        /// <summary>
        /// Passes the raw integer 16 as severity; the Severity property later casts that integer
        /// back to the enum.
        /// </summary>
        public RecipeMessage(string stText) : base(ProjectHandleIntern, Guid.Empty, stText, 16, (short)0, 0L, (short)0) { }

        public RecipeMessage(Severity sev, string stText) : base(ProjectHandleIntern, Guid.Empty, stText, (int)sev, (short)0, 0L, (short)0) { }

        public RecipeMessage(Severity sev, string stText, Guid objGuid) : base(ProjectHandleIntern, objGuid, stText, (int)sev, (short)0, 0L, (short)0) { }
        public RecipeMessage(Severity sev, string stText, Guid objGuid, int nProjectHandle) : base(nProjectHandle, objGuid, stText, (int)sev, (short)0, 0L, (short)0) { }
        public RecipeMessage(Severity sev, string stText, Guid objGuid, int nProjectHandle, long lPosition) : base(nProjectHandle, objGuid, stText, (int)sev, (short)0, lPosition, (short)0) { }

        /// <summary>
        /// Reads the integer severity that the base class stores and casts it back to the Severity
        /// enum.
        /// </summary>
        public Severity Severity { get { return (Severity)SeverityInt; } }

        /// <summary>
        /// Looked up again for each construction; it gives -1 when there is no project collection
        /// or no primary project, so a message can still be created with no project open.
        /// </summary>
        static int ProjectHandleIntern
        {
            get
            {
                return APEnvironment.Engine.Projects != null && APEnvironment.Engine.Projects.PrimaryProject != null ?
                    APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
            }
        }
        #region IMessage Member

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
