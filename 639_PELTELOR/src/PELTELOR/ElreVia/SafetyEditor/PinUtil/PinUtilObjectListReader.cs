/*
 * Reads the AppObjectList section: a section version, an entry count, then for each entry four
 * string ids and a content CRC. Each id is resolved through a string table reader, which must have
 * read its own section before this one runs. The results are kept as ObjectEntry items for
 * GetObjectList.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    class PinUtilObjectListReader : AbstractPinUtilCodeSectionReader
    {
        private readonly PinUtilStringTableReader _pustr;
        //This must exist twice - once for each ObjectList in the Pin (comparing against previous pin, too!)
        private readonly List<IObjectEntry> _objectList = new List<IObjectEntry>();

        internal PinUtilObjectListReader(SafetyCodeReader scr, PinUtilStringTableReader pustr) 
            : base(scr)
        { 
            Debug.Assert(pustr != null);
            _pustr = pustr;
        }

        internal override void ReadSection()
        {
            if(!CheckSectionTag(CodeFormatSectionTags.AppObjectList, CodeReader.ReadSectionTag()))
            {
                throw new ArgumentOutOfRangeException(String.Empty);
            }

            //read section version
            CodeReader.ReadInt32();

            // A count of zero gives an empty list, and each further ReadSection call appends to
            // the same list.
            int nObjectEntries = CodeReader.ReadInt32();
            ObjectEntry currentEntry = null;
            for(int i = 0; i < nObjectEntries; i++)
            {
                // The field order name, type, version, domain matches what PinUtilObjectListWriter
                // writes; an id missing from the string table makes GetString throw
                // KeyNotFoundException.
                CodeReader.ReadObjectEntry(out int nName, out int nType, 
                                           out int nVersion, out int nDomain, out uint uContentCrc);
                string stName = _pustr.GetString(nName);
                string stType = _pustr.GetString(nType);
                string stVersion = _pustr.GetString(nVersion);
                string stDomain = _pustr.GetString(nDomain);
                currentEntry = new ObjectEntry(stName, stDomain, stType, stVersion, uContentCrc);
                _objectList.Add(currentEntry);
            }
            ReadSectionCalled = true;
        }

        internal List<IObjectEntry> GetObjectList()
        {
            CheckIfReadSectionCalled();
            // Returns the internal list itself, so changes made by the caller show up here.
            return _objectList;
        }
    }
}
