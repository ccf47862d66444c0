/*
 * Warning message saying that an IEC type name is not unique, attached to one object but to no
 * position inside it. The text is formatted once in the constructor, while the project handle is
 * read from the current primary project on every access.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace ELREVIA.OpcUaDataModel.Infrastructure.Messages
{
    [TypeGuid("{53FF2729-CD0C-45BB-AEAD-2912CF2444C2}")]
    public class IecTypeNameNotUniqueMessage : IMessage
    {
        public IecTypeNameNotUniqueMessage(string typename, Guid objectGuid)
        { 
			Text = string.Format(Strings.Message_TypeNameNotUnique, typename);
			ObjectGuid = objectGuid;
        }
        public int ProjectHandle
		{
            get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
        }
        public string Text { get; }
        public Guid ObjectGuid { get; }
        public Severity Severity
		{
            get { return Severity.Warning; }
        }
        /// <summary>
        /// Position, offset and length all return -1, so no location within the object is given.
        /// </summary>
        public long Position
		{
            get { return -1; }
        }
        public short PositionOffset
		{
            get { return -1; }
        }
        public short Length
		{
            get { return -1; }
        }
    }
}
