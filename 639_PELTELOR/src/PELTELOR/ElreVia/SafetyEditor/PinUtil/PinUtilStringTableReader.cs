/*
 * Reads a string table section, meta or content as chosen by the constructor's tag, into a map
 * from string id to text. The map starts with fixed ids for the empty string and the type names,
 * the same set PinUtilStringTableWriter never writes, so GetString resolves them without their
 * being stored in the section.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    class PinUtilStringTableReader : AbstractPinUtilCodeSectionReader
    {
        private CodeFormatSectionTags _section;
        //not lazy initialize for performance as one wants to save the file anyway when opening

        private Dictionary<int, string> _stringTable = new Dictionary<int, string>();

        internal PinUtilStringTableReader(SafetyCodeReader scr, CodeFormatSectionTags section)
            : base(scr)
        {
            _section = section;
            // 0xFFFF stands for the empty string, as in the writer, so an empty name or comment
            // reads back as String.Empty.
            _stringTable.Add(0xFFFF, String.Empty);
            _stringTable.Add(33025, "SAFEBOOL");
            _stringTable.Add(33121, "SAFEBYTE");
            _stringTable.Add(33169, "SAFEINT");
            _stringTable.Add(33153, "SAFEWORD");
            _stringTable.Add(33185, "SAFEDWORD");
            _stringTable.Add(33203, "SAFEDINT");
            _stringTable.Add(33189, "SAFETIME");
            _stringTable.Add(33024, "BOOL");
            _stringTable.Add(33120, "BYTE");
            _stringTable.Add(33168, "INT");
            _stringTable.Add(33152, "WORD");
            _stringTable.Add(33184, "DWORD");
            _stringTable.Add(33202, "DINT");
            _stringTable.Add(33188, "TIME");
            _stringTable.Add(33039, "ILLEGAL");
        }

        internal override void ReadSection()
        {
            if(!CheckSectionTag(_section, CodeReader.ReadSectionTag()))
            {
                throw new ArgumentOutOfRangeException(String.Empty);
            }

            //read section version
            CodeReader.ReadInt32();

            int nNumOfEntries = CodeReader.ReadInt32();
            for(int i = 0; i < nNumOfEntries; i++)
            {
                CodeReader.ReadStringEntry(out int nStringId, out int nEntryLength, out bool bUnknownFlag);
                // The entry length counts four more than the string, so the string is read with
                // the length minus 4.
                string stRead = CodeReader.ReadString(nEntryLength - 4);
                _stringTable.Add(nStringId, stRead);
            }

            ReadSectionCalled = true;
        }

        internal string GetString(int nStringId)
        {
            CheckIfReadSectionCalled();
            // Throws KeyNotFoundException for an id that is neither fixed nor read from the
            // section.
            return _stringTable[nStringId];
        }
    }
}
