using System;
using PELTELOR.ElreVia.Core.Messages;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring.Messages
{
    public class Message : IMessage
    {
        /// <summary>
        /// Copies the project, object and source location from msg but takes the new text and
        /// severity. msg must not be null, because its members are read before the body runs.
        /// </summary>
        public Message(IMessage msg, string text, Severity severity)
            : this(msg.ProjectHandle, msg.ObjectGuid, msg.Position, msg.PositionOffset, msg.Length, text, severity)
        {
        }

        /// <summary>
        /// Places the message at the given source position. pos must not be null, for the same
        /// reason.
        /// </summary>
        /// <summary>Places the message at the position of a cross reference.</summary>
        public Message(PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node, string text, Severity severity)
            : this(node.AccessInfo.Position, text, severity)
        {
        }

        public Message(ISourcePosition pos, string text, Severity severity)
            : this(pos.ProjectHandle, pos.ObjectGuid, pos.Position, pos.PositionOffset, pos.Length, text, severity)
        {
        }

        /// <summary>
        /// Values are stored unchecked. All properties are read-only, so a message never changes
        /// after construction.
        /// </summary>
        public Message(int projectHandle, Guid objectGuid, long position, short positionOffset, short length, string text, Severity severity)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            Position = position;
            PositionOffset = positionOffset;
            Length = length;
            Text = text;
            Severity = severity;
        }

        /// <summary>
        /// Unterscheidung des Projekts der Meldung.
        /// </summary>
        public int ProjectHandle { get; }

        /// <summary>
        /// Unterscheidung des Objekts, dem diese Meldung anhängt
        /// </summary>
        public Guid ObjectGuid { get; }

        /// <summary>
        /// Adresse einer ISourcePosition zum Startzeitpunkt
        /// </summary>
        /// <remarks> Analog zu 
        /// <see cref="PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition.Position"/></remarks>
        public long Position { get; }
        /// <summary>
        /// EreignisVersatz des Adresse einer ISourcePosition zum Startzeitpunkt
        /// </summary>
        /// <remarks> Analog zu <see cref="PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition.PositionOffset"/></remarks>
        public short PositionOffset { get; }
        public short Length { get; }

        /// <summary>
        /// Ereignis Nachricht
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Art des Ereignisses
        /// </summary>
        public Severity Severity { get; }
    }

    [TypeGuid("03C115F1-A6A4-47D7-9388-E12A1B916089")]
    public class RefactoringMessageCategory : IMessageCategory2
    {
        /// <summary>
        /// Always true, so messages of this category are not kept across a change of primary
        /// project.
        /// </summary>
        public bool DeleteOnPrimaryProjectSwitch
        {
            get { return true; }
        }

        public string Text
        {
            get { return Strings.MessageCategory_Refactoring; }
        }

        public Icon Icon
        {
            // This category always reports no icon.
            get { return null; }
        }

        /// <summary>
        /// One shared instance, created when the type is first used. The category holds no state of
        /// its own.
        /// </summary>
        public static RefactoringMessageCategory Instance { get; } = new RefactoringMessageCategory();
    }
}
