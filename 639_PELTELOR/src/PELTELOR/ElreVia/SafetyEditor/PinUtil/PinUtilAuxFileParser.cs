/*
 * Reads the metadata of each object in an auxiliary code blob and lists it as a parameter entry
 * typed "PAR" with an empty domain. It reads the header and then the meta string table, in the
 * same order as the application parser. In place of the content CRC from the header it stores each
 * object's overall CRC. Call ReadAuxObjectsMetaData before ObjectList, which is null until then.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    class PinUtilAuxFileParser
    {
        private List<IObjectEntry> _objectList;
        private readonly byte[] _auxCode;

        internal PinUtilAuxFileParser(byte[] auxCode)
        {
            Debug.Assert(auxCode != null);
            _auxCode = auxCode;
        }

        internal void ReadAuxObjectsMetaData()
        {
            _objectList = new List<IObjectEntry>();
            List<byte[]> objectCodeList = SafetyCodeReader.SplitCodeIntoSingleObjects(_auxCode);
            foreach(byte[] currentObjectCode in objectCodeList)
            {
                SafetyCodeReader scr = new SafetyCodeReader(currentObjectCode);

                PinUtilMetaInfoReader pumir = new PinUtilMetaInfoReader(scr);
                pumir.ReadSection();//read the crc beforehand so we don't overwrite the codereader's pointer in the array

                PinUtilStringTableReader pustr = new PinUtilStringTableReader(scr, CodeFormatSectionTags.MetaStringTable);
                pustr.ReadSection();


                CodeFormatObjectType type;
                string stName;
                string stVersion;
                string stComment;
                uint uContentCrc;
                pumir.GetMetaInfo(pustr, out type, out stName, out stVersion, out stComment, out uContentCrc);

                // Overwrites the header's content CRC, so parameter entries are later compared by
                // the CRC of the whole object rather than its content only.
                uContentCrc = (uint)scr.ReadOverallCrc();

                _objectList.Add(new ObjectEntry(stName, String.Empty, "PAR", stVersion, uContentCrc));
            }
        }

        internal List<IObjectEntry> ObjectList
        {
            get
            {
                return _objectList;
            }
        }
    }
}
