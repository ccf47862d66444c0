/*
 * Reads the PinInfo section of a pin. After the tag and a section version come the application pin
 * CRC, the string id of the pin name, the pin revision, the download CRC and a date and time, in
 * the order PinUtilPinInfoWriter writes them. GetPinInfo hands the values out only after
 * ReadSection has run, with the name left as an id to resolve through a string table.
 */
using System;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    class PinUtilPinInfoReader : AbstractPinUtilCodeSectionReader
    {
        private uint _uAppPinCrc;
        private int _nStringIdPinName;
        private uint _uPinRevision;
        private uint _uDownloadCrc;
        private DateTime _dt;

        internal PinUtilPinInfoReader(SafetyCodeReader scr)
            : base(scr)
        { }

        internal override void ReadSection()
        {
            if(!CheckSectionTag(CodeFormatSectionTags.PinInfo, CodeReader.ReadSectionTag()))
            {
                throw new ArgumentOutOfRangeException(String.Empty);
            }

            //read section version
            CodeReader.ReadInt32();

            // Values are stored as signed ints, and the casts to uint give back the values the
            // writer cast to int.
            _uAppPinCrc = (uint)CodeReader.ReadInt32();
            _nStringIdPinName = CodeReader.ReadInt32();
            _uPinRevision = (uint)CodeReader.ReadInt32();
            _uDownloadCrc = (uint)CodeReader.ReadInt32();
            _dt = CodeReader.ReadDateTime();
            ReadSectionCalled = true;
        }

        internal void GetPinInfo(out uint uAppPinCrc, out int nStringIdPinName, out uint uPinRevision, out uint uDownloadCrc, out DateTime dt)
        {
            CheckIfReadSectionCalled();
            uAppPinCrc = _uAppPinCrc;
            nStringIdPinName = _nStringIdPinName;
            uPinRevision = _uPinRevision;
            uDownloadCrc = _uDownloadCrc;
            dt = _dt;
        }
    }
}
