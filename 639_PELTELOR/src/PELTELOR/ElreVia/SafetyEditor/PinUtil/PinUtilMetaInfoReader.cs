using System;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    class PinUtilMetaInfoReader : AbstractPinUtilCodeSectionReader
    {
        private int _nStringIdName;
        private int _nStringIdVersion;
        private int _nStringIdComment;
        private int _nObjectProperties;
        private uint _uContentCrc;

        internal PinUtilMetaInfoReader(SafetyCodeReader scr)
            : base(scr)
        { }

        internal override void ReadSection()
        {
            if(!CheckSectionTag(CodeFormatSectionTags.ObjectHeader, CodeReader.ReadSectionTag()))
            {
                throw new ArgumentOutOfRangeException(String.Empty);
            }
            // Every field read here must stay in this order, since the reader advances through the
            // section one value at a time.
            CodeReader.ReadInt32();//read section version as we don't need it right now
            //we don't need the length of the overall object as we are just reading it bit by bit
            CodeReader.ReadObjectLength();
            _nStringIdName = CodeReader.ReadInt32();
            _nObjectProperties = CodeReader.ReadObjectProperties();
            //the crc excludes name,comment and other properties
            _uContentCrc = (uint)CodeReader.ReadContentCrc();
            _nStringIdVersion = CodeReader.ReadInt32();
            _nStringIdComment = CodeReader.ReadInt32();
            CodeReader.ReadInt32();//read an unnecessary integer

            ReadSectionCalled = true;
        }

        internal void GetMetaInfo(PinUtilStringTableReader sstr, out CodeFormatObjectType type, out string stName, out string stVersion, out string stComment, out uint uContentCrc)
        {
            CheckIfReadSectionCalled();

            //cut overall flags
            type = (CodeFormatObjectType)((_nObjectProperties >> 16) & 0xFF);
            // The ids only mean something once the matching meta string table section has been
            // read.
            stName = sstr.GetString(_nStringIdName);
            stVersion = sstr.GetString(_nStringIdVersion);
            stComment = sstr.GetString(_nStringIdComment);
            uContentCrc = _uContentCrc;
        }
    }
}
