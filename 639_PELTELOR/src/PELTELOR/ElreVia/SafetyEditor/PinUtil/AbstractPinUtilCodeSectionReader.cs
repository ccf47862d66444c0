/*
 * Base for readers of one tagged section of a pin code stream. Derived readers share the
 * SafetyCodeReader passed in and implement ReadSection. They set ReadSectionCalled so that later
 * accessors can assert the section was read first.
 */
using System;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [PELTELOR.ElreVia.Safety.ConditionalActivateMessages("AP.Safety")]
    internal abstract class AbstractPinUtilCodeSectionReader
    {
        private readonly CodeFormat.SafetyCodeReader _scr;
        private bool _bReadSectionCalled;

        internal abstract void ReadSection();

        internal AbstractPinUtilCodeSectionReader(CodeFormat.SafetyCodeReader scr)
        {
            System.Diagnostics.Debug.Assert(scr != null);
            _scr = scr;
        }

        protected CodeFormat.SafetyCodeReader CodeReader
        {
            get
            {
                CodeFormat.SafetyCodeReader result = _scr;
                return result;
            }
        }

        protected static bool CheckSectionTag(CodeFormatSectionTags tagExpected, Int32 nTagFromCode)
        {
            // The tag sits in bits 24 to 31. Masking with 255 undoes sign extension, so
            // 0x85000000, which is negative as an Int32, still yields tag 0x85. The low 24 bits
            // are ignored.
            CodeFormatSectionTags tagFromCode = (CodeFormatSectionTags)(255 & (nTagFromCode >> 24));
            bool result = (tagExpected == tagFromCode);
            return result;
        }

        protected void CheckIfReadSectionCalled()
        {
            System.Diagnostics.Debug.Assert(ReadSectionCalled);
        }

        protected bool ReadSectionCalled
        {
            get
            {
                bool result = _bReadSectionCalled;
                return result;
            }
            set
            {
                _bReadSectionCalled = value;
            }
        }
    }
}
