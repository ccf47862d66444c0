/*
 * Stores one message text as the content of an alarm notification. It exposes that text to the
 * editor through a display name, details, searchable text blocks, position-based content lookup
 * and in-place replacement. The message field is the only state, and every position-based member
 * recognises only the message position.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Represents a MessageNotifiable.
    /// </summary>
    [TypeGuid("{848EF233-9252-4489-B50F-08932A4C2912}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class MessageNotifiable : AbstractNotifiable, IMessageNotifiable
    {
        #region user defined data

        /// <summary>
        /// Gets the message.
        /// </summary>
        [DefaultSerialization("Message")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stMessage;
        #endregion

        #region IAlarmConfigurationElement Members

        public string Name
        {
            get { return Strings.MessageNotifiable_Name; }
        }

        /// <summary>
        /// Throws IncompleteConfigurationException when the message is null or empty, so a missing
        /// message is reported instead of being shown as blank details.
        /// </summary>
        public string Details
        {
            get
            {
                if (string.IsNullOrEmpty(_stMessage))
                {
                    throw new IncompleteConfigurationException(this);
                }
                return _stMessage;
            }
        }

        #endregion

        #region IMessageNotifiable members

        public string Message
        {
            get { return _stMessage; }
            set { _stMessage = value; }
        }

        #endregion

        #region IAlarmNotifiable Members

        /// <summary>
        /// Each read creates a new instance with no message set, not a copy of this one.
        /// </summary>
        public IAlarmNotifiable NewInstance
        {
            get
            {
                return new MessageNotifiable();
            }
        }

        #endregion

        #region IAlarmConfigurationObject Members

        // Als TableObject wollen wir die Messages an der Tabellennachricht definieren, und nicht an den Parametern
        public SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition, int iIndex) 
        {
            List<SearchableTextBlock> blocks = new List<SearchableTextBlock>();
            // An empty or null message contributes no block, so the returned array can be empty.
            if (!string.IsNullOrEmpty(_stMessage))
            {
                AlarmConfigurationChildObject.AddSearchableTextBlock(blocks, _stMessage, EditorPosition.MessageNotifiableMessage, tablePosition);
            }
            return blocks.ToArray();
        }

        /// <summary>
        /// Positions other than the message position yield an empty string; a null message yields
        /// null.
        /// </summary>
        public string GetContentString(EditorPosition position)
        {
            string stText = string.Empty;

            switch (position)
            {
                case EditorPosition.MessageNotifiableMessage:
                    stText = _stMessage;
                    break;
            }

            return stText;
        }

        /// <summary>
        /// Edits the message in place when the position matches and ignores any other position; the
        /// result is null in every case.
        /// </summary>
        public ElreVia.Core.Messages.IMessage Replace(EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
        {
            switch (position)
            {
                case EditorPosition.MessageNotifiableMessage:
                    AlarmCommon.Replace(ref _stMessage, nPositionOffset, nLength, stReplacement);
                    break;
            }

            return null;
        }

        #endregion

    }
}
