using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    /// <summary>
    /// Reads the application parameters in the safety code section of a Safety CU or SRace object.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class SafetyAppParamsReader : AbstractSafetyCodeSectionReader
    {
        private CheckerParams _chkparms;
        /// <summary>
        /// Byte length of the combined application check section. It is declared here but not read
        /// in this class.
        /// </summary>
        private const int LENGTH_OF_PRERELEASE_COMBINED_APP_CHECK_SECTION = 24;

        #region internal methods
        internal SafetyAppParamsReader(ObjectStreamReader scr)
            : base(scr)
        {
        }

        internal void ReadAppSection(string stObjectCreatorVersion)
        {
            // check if mandatory application parameter section exists
            int nByteSize;
            if (!ReadMandatorySectionHead(CodeSectionTags.AppParams, out nByteSize))
                return;

            // The first UInt32 of the section goes into the checker parameters together with the
            // creator version. The next five fields are warning options, read in stream order.
            _chkparms = new CheckerParams(stObjectCreatorVersion, ReadUInt32());

            _chkparms.SetWarningOptions(
                ReadUInt32(), ReadInt32(), ReadInt32(), ReadInt32(),
                ReadInt32());

            // The extended parameters are checked before the section is closed, so they are
            // evaluated against the stream position after the fixed fields.
            CheckExtendedCheckerParams(_chkparms);

            // end of section
            CloseSection();
        }

        internal CheckerParams GetCheckerParams()
        {
            return _chkparms;
        }
        #endregion
    } // class SafetyAppParamsReader
} // namespace
