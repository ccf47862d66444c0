using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    /// <summary>
    /// Reads the task time in the safety code section of a Safety task object.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class SafetyTaskTimeReader : AbstractSafetyCodeSectionReader
    {
        #region internal methods
        internal SafetyTaskTimeReader(ObjectStreamReader scr)
            : base(scr)
        {
        }

        internal void ReadSection()
        {
            // check if mandatory task time section exists
            int nByteSize;
            // The section is mandatory. When the head check fails, the stream is not advanced any
            // further here.
            if (!ReadMandatorySectionHead(CodeSectionTags.TaskParams, out nByteSize))
                return;

            // read the task time
            ReadInt32();

            // end of section
            CloseSection();
        }
        #endregion
    } // class SafetyTaskTimeReader
} // namespace
