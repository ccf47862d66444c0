/*
 * Carries one alarm import problem as an IMessage that points at no project object. Row and column
 * are stored as one-based numbers and appended to the text.
 */
using System;

using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    internal sealed class AlarmImportMessage : IMessage
    {
        string m_stMessage;
        Severity m_eSeverity;
        int m_iRow;
        int m_iColumn;

        /// <summary>
        /// Adds the offset before delegating to the other constructor. For example, column 2 with
        /// offset 3 becomes 5, which is stored as 6.
        /// </summary>
        internal AlarmImportMessage(string stMessage, Severity eSeverity, int iRow, int iColumn, int iColumnOffset)
            :this(stMessage, eSeverity, iRow, iColumn+iColumnOffset)
        {
        }

        internal AlarmImportMessage(string stMessage, Severity eSeverity, int iRow, int iColumn)
        {
            m_stMessage = stMessage;
            m_eSeverity = eSeverity;
            m_iRow = iRow + 1; // +1 for human readable count
            m_iColumn = iColumn + 1; // +1 for human readable count
        }

        #region IMessage Members

        public int ProjectHandle
        {
            // The values -1 and an empty Guid mark the message as tied to no project and no
            // object.
            get { return -1; }
        }

        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        public long Position
        {
            get { return 0; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        public string Text
        {
            get
            {
                string stPositionInfo = string.Empty;
                // These checks test the already incremented values, so a part is left out only
                // when the caller passed -2 or less; an input of -1 is shown as 0. Row 0 and
                // column 4 give " (<row text>: 1, <column text>: 5)".
                if (0 <= m_iRow && 0 <= m_iColumn)
                    stPositionInfo = string.Format(" ({0}: {1}, {2}: {3})", Strings.ImportRow_Text, m_iRow, Strings.ImportColumn_Text, m_iColumn);
                else if (0 <= m_iRow)
                    stPositionInfo = string.Format(" ({0}: {1})", Strings.ImportRow_Text, m_iRow);
                else if (0 <= m_iColumn)
                    stPositionInfo = string.Format(" ({0}: {1})", Strings.ImportColumn_Text, m_iColumn);

                return m_stMessage + stPositionInfo;
            }
        }

        public Severity Severity
        {
            get { return m_eSeverity; }
        }

        #endregion
    }
}
