/*
 * Writes the PinInfo section from values given to the constructor, in the field order
 * PinUtilPinInfoReader expects. The pin name is passed as a string id, so it must come from the
 * string table written into the same pin.
 */
using System;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    class PinUtilPinInfoWriter : AbstractPinUtilCodeSectionWriter
    {
        private readonly uint _uAppPinCrc;
        private readonly int _nStringIdPinName;
        private readonly uint _uPinRevision;
        private readonly uint _uDownloadCrc;
        private readonly DateTime _dt;

        internal PinUtilPinInfoWriter(SafetyCodeWriter scw, uint uAppPinCrc, int nStringIdPinName, uint uPinRevision, uint uDownloadCrc, DateTime dt)
            : base(scw)
        {
            _uAppPinCrc = uAppPinCrc;
            _nStringIdPinName = nStringIdPinName;
            _uPinRevision = uPinRevision;
            _uDownloadCrc = uDownloadCrc;
            _dt = dt;
        }

        internal override void WriteSection()
        {
            StartTag(CodeFormatSectionTags.PinInfo);
            // The unsigned values are written through WriteInt32 by casting them to int.
            CodeWriter.WriteInt32((int)_uAppPinCrc);
            CodeWriter.WriteInt32(_nStringIdPinName);
            CodeWriter.WriteInt32((int)_uPinRevision);
            CodeWriter.WriteInt32((int)_uDownloadCrc);
            CodeWriter.WriteDateTime(_dt);
            EndTag();
        }
    }
}
