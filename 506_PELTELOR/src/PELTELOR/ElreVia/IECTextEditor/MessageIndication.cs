namespace PELTELOR.ElreVia.IECTextEditor
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Contains information about a message hint which should appear in a text editor
    /// </summary>
    public class MessageIndication
    {
        /// <summary>
        /// Gets the offset of the message hint
        /// </summary>
        public int Offset { get; private set; }


        /// <summary>
        /// Gets the length of the message hint
        /// </summary>
        public int Length { get; private set; }


        /// <summary>
        /// Gets the text of the message
        /// </summary>
        public string Text { get; private set; }


        /// <summary>
        /// Gets the severity of the message
        /// </summary>
        public Severity Severity { get; private set; }


        /// <summary>
        /// Determines whether the message belongs to the precompile category
        /// </summary>
        public bool Precompile { get; private set; }


        /// <summary>
        /// Gets the guid of the object containing this message
        /// </summary>
        public Guid ObjectGuid { get; private set; }


        /// <summary>
        /// Gets the guid of the category of this message
        /// </summary>
        public Guid CategoryGuid { get; private set; }


        /// <summary>
        /// Gets the message that is wrapped in this MessageIndication
        /// </summary>
        public IMessage Message { get; private set; }


        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageIndication"/> class
        /// </summary>
        private MessageIndication()
        {
        }
        #endregion
        #region Create / normalization / update after text editor changes
        /// <summary>
        /// Normally used way to create a new MessageIndication
        /// </summary>
        /// <param name="message">Message to create the indication from</param>
        /// <param name="category">Category of the message</param>
        /// <param name="editor">Editor object</param>
        /// <returns>a new MessageIndication instance</returns>
        public static MessageIndication Create(IMessage message, IMessageCategory category, IECTextEditor editor)
        {
            // Messages from another project are skipped; a project handle of -1 is accepted for
            // any editor.
            if (message.ProjectHandle != editor.ProjectHandle && message.ProjectHandle != -1)
            {
                return null;
            }

            // Only messages that belong to the object shown in this editor get a hint.
            if (message.ObjectGuid != editor.ObjectGuid)
            {
                return null;
            }

            // The category decides the Precompile flag, and any category other than the three
            // listed gives no indication.
            Guid catGuid = PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromObject(category).Guid;
            bool isPrecompileMessage;
            if (catGuid == MessageIndicationController.GUID_COMPILEMESSAGECATEGORY ||
                catGuid == MessageIndicationController.GUID_STATICANALYSISMESSAGECATEGORY)
            {
                isPrecompileMessage = false;
                // Only fatal errors, errors and warnings pass; every lower severity is declined.
                if (_declineMessagePredicate(message))
                {
                    return null;
                }
            }
            else if (catGuid == MessageIndicationController.GUID_PRECOMPILEMESSAGECATEGORY)
            {
                isPrecompileMessage = true;
                if (_declineMessagePredicate(message))
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            PELTELOR.ElreVia.TextDocument.ITextDocument textDocument = null;
            // A failure to get the document is treated like having no document, so no indication
            // is created.
            try
            {
                textDocument = editor.GetTextDocument(false);
            }
            catch
            {
            }

            if (textDocument == null)
            {
                return null;
            }

            // Position is a line id, not a line number; an id that no longer matches a line gives
            // no indication.
            int nLine = textDocument.FindLineById(message.Position);
            if (nLine < 0)
            {
                return null;
            }

            MessageIndication msgIndication = new MessageIndication();

            // The offset is clamped to the document end, e.g. line start 100 + PositionOffset 7 =
            // 107, but 105 if the text is only 105 long.
            msgIndication.Offset = Math.Min(textDocument.GetLineStartOffset(nLine) + message.PositionOffset, textDocument.Length);
            // A negative length becomes 0 and is then cut so the span ends at the document end,
            // e.g. offset 100, length 10, text length 105 gives 5.
            msgIndication.Length = Math.Max(message.Length, (short)0);
            if (msgIndication.Offset + msgIndication.Length > textDocument.Length)
            {
                msgIndication.Length = textDocument.Length - msgIndication.Offset;
            }

            // "\r\n" is replaced before the single characters so a Windows line break turns into
            // one space, not two.
            msgIndication.Text = message.Text.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Replace("  ", " ");
            // Longer texts keep 80 characters plus " [...]", so a hint is at most 86 characters.
            if (msgIndication.Text.Length > 80)
            {
                msgIndication.Text = msgIndication.Text.Substring(0, 80) + " [...]";
            }

            msgIndication.Severity = message.Severity;
            msgIndication.Precompile = isPrecompileMessage;
            msgIndication.ObjectGuid = message.ObjectGuid;
            msgIndication.CategoryGuid = catGuid;
            msgIndication.Message = message;

            return msgIndication;
        }


        /// <summary>
        /// Gets the decline predicate
        /// </summary>
        private static readonly Predicate<IMessage> _declineMessagePredicate = p =>
          {
              // Returns true (decline) for every severity except FatalError, Error and Warning.
              return p.Severity != PELTELOR.ElreVia.Core.Messages.Severity.FatalError && p.Severity != PELTELOR.ElreVia.Core.Messages.Severity.Error && p.Severity != PELTELOR.ElreVia.Core.Messages.Severity.Warning;
          };


        /// <summary>
        /// Adjusts offset after text has been inserted in the editor's text document
        /// </summary>
        /// <param name="offset">Insertion offset</param>
        /// <param name="length">Insertion length</param>
        /// <param name="editor">Editor object</param>
        public void HandleTextInserted(int offset, int length, IECTextEditor editor)
        {
            // An insertion exactly at the start shifts the hint instead of growing it, e.g. hint
            // 10..15 with 3 chars inserted at 10 becomes 13..18; an insertion at the end grows it.
            if (offset <= Offset)
            {
                Offset += length;
            }
            else if (offset <= Offset + Length)
            {
                Length += length;
            }

            Normalize(editor);
        }


        /// <summary>
        /// Adjusts offset after text has been removed from the editor's text document
        /// </summary>
        /// <param name="offset">Removed offset</param>
        /// <param name="length">Removed length</param>
        /// <param name="editor">Editor object</param>
        public void HandleTextRemoved(int offset, int length, IECTextEditor editor)
        {
            // Any removal starting at or before the hint start shifts it back by the removed
            // length, but not before the removal start; one starting inside or at the end shrinks
            // the length.
            if (offset <= Offset)
            {
                Offset = Math.Max(Offset - length, offset);
            }
            else if (offset <= Offset + Length)
            {
                Length -= length;
            }

            Normalize(editor);
        }


        /// <summary>
        /// Normalizes the offset's and length's values to a valid range 
        /// that corresponds to the range of the editor's text
        /// </summary>
        /// <param name="editor">Editor object</param>
        private void Normalize(IECTextEditor editor)
        {
            PELTELOR.ElreVia.TextDocument.ITextDocument textDocument = null;
            try
            {
                textDocument = editor.GetTextDocument(false);
            }
            catch
            {
            }

            if (textDocument == null)
            {
                // Without a document the adjusted values are kept unclamped.
                return;
            }

            Offset = Math.Min(Offset, textDocument.Length);
            Length = Math.Max(Length, 0);
            if (Offset + Length > textDocument.Length)
            {
                Length = textDocument.Length - Offset;
            }

            Length = Math.Max(Length, 0);
        }
        #endregion
    }
}
