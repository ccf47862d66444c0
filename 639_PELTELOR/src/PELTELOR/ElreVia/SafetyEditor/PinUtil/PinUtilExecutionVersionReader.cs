/*
 * Reads the AppParams section of an application object and keeps its target execution version,
 * which GetTargetExecutionVersion returns only after ReadSection has run.
 */
using System;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    class PinUtilExecutionVersionReader : AbstractPinUtilCodeSectionReader
    {
        private uint _uTgtExecVersion;

        internal PinUtilExecutionVersionReader(SafetyCodeReader scr)
            : base(scr)
        { }

        internal override void ReadSection()
        {
            // A different tag at the reader's position throws ArgumentOutOfRangeException, so all
            // sections before this one must already be consumed.
            if(!CheckSectionTag(CodeFormatSectionTags.AppParams, CodeReader.ReadSectionTag()))
            {
                throw new ArgumentOutOfRangeException(String.Empty);
            }

            //read section version
            CodeReader.ReadInt32();

            _uTgtExecVersion = (uint)CodeReader.ReadInt32();
            ReadSectionCalled = true;
        }

        internal uint GetTargetExecutionVersion()
        {
            CheckIfReadSectionCalled();
            return _uTgtExecVersion;
        }
    }
}
