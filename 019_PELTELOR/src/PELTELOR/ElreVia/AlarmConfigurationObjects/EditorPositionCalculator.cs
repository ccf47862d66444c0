/*
 * Packs an editor position for alarm configuration cells into one long and unpacks it again. Bits
 * 13 to 15 hold the embedded subelement and bits 8 to 12 the column. Bits 16 to 47 hold a row
 * identifier whose upper 16 bits are a major row and whose lower 16 bits are a minor row. A
 * position whose subelement field is zero is treated as carrying no cell, and nothing else is
 * decoded from it.
 */
using System;
using PELTELOR.ElreVia.Controls.CodeEditor;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{F6838BCD-CAE1-4578-823F-8CE0B12BD9C2}")]
    sealed class EditorPositionCalculator : IEditorPositionCalculator2
    {
        private const byte MAX_COLUMNS_PER_ROW = 31;

        #region IEditorPositionCalculator Members

        public EditorPosition CalculateEditorPosition(EmbeddedSubelement offset, int iRowIdentifier, byte byCol)
        {
            // The column field is five bits wide, so 31 is the largest column that fits.
            if (MAX_COLUMNS_PER_ROW < byCol)
            {
                throw new ArgumentException(string.Format(Strings.InvalidColumnIndex_Error, byCol, MAX_COLUMNS_PER_ROW));
            }

            // Example: major row 3 and minor row 2 (row 0x30002), subelement 1 and column 5 give
            // 0x300022500.
            return (EditorPosition)(((((long)iRowIdentifier) << 16) & 0xFFFFFFFFFFFF) | (((long)offset) << 13) | (((long)(byCol)) << 8));
        }

        public bool DetermineEditorPosition(EditorPosition position, out EmbeddedSubelement offset, out int iRowIdentifier, out byte byCol)
        {
            int iCombinedRow = -1, iMinorRow = -1;
            bool hasOffset = this.DetermineEditorPosition(position, out offset, out iCombinedRow, out iMinorRow, out byCol);
            // When no subelement is found, both row parts are -1, and CombineRows(-1, -1) yields
            // -1 again.
            iRowIdentifier = this.CombineRows(iCombinedRow, iMinorRow);
            return hasOffset;
        }
        #endregion

        #region IEditorPositionCalculator2 Members

        public bool DetermineEditorPosition(EditorPosition position, out EmbeddedSubelement offset, out int iRowIdentifierMajor, out int iRowIdentifierMinor, out byte byCol)
        {
            bool hasOffset = false;
            offset = (EmbeddedSubelement)0;
            iRowIdentifierMajor = -1;
            iRowIdentifierMinor = -1;
            byCol = 0xFF;

            long lPosition = (long)position;
            // The subelement is read first because it decides whether the rest is decoded.
            // Otherwise the out values keep -1, -1 and 0xFF.
            int iOffset = (int)((lPosition & 0xE000) >> 13);

            if (iOffset != 0)
            {
                hasOffset = true;
                offset = (EmbeddedSubelement)iOffset;

                int iCombinedRow = (int)((lPosition & 0xFFFFFFFF0000) >> 16);
                this.SplitRows(iCombinedRow, out iRowIdentifierMajor, out iRowIdentifierMinor);

                byCol = (byte)((lPosition & 0x00001F00) >> 8);
            }

            return hasOffset;
        }

        public int CombineRows(int iIndexMajor, int iIndexMinor)
        {
            return (iIndexMajor << 16) | (iIndexMinor & 0xFFFF);
        }

        private void SplitRows(int iCombinedRow, out int iIndexMajor, out int iIndexMinor)
        {
            iIndexMinor = (iCombinedRow & 0xFFFF);
            iIndexMajor = (int)((iCombinedRow & 0xFFFF0000) >> 16);
        }

        #endregion
    }
}
