/*
 * Base for writers of one tagged section into a shared SafetyCodeWriter; derived writers implement
 * WriteSection and bracket their output with StartTag and EndTag.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [PELTELOR.ElreVia.Safety.ConditionalActivateMessages("AP.Safety")]
    internal abstract class AbstractPinUtilCodeSectionWriter
    {
        private readonly SafetyCodeWriter _scw;

        internal AbstractPinUtilCodeSectionWriter(SafetyCodeWriter scw)
        {
            Debug.Assert(scw != null);
            _scw = scw;
        }

        protected SafetyCodeWriter CodeWriter => _scw;

        protected void StartTag(CodeFormatSectionTags tag)
        {
            // Places the tag in the top byte, the layout that CheckSectionTag extracts on the
            // reader side; a tag with value 2 becomes 0x02000000.
            _scw.StartSection((int) tag << 24);
        }

        protected void EndTag()
        {
            _scw.EndSection();
        }

        internal abstract void WriteSection();
    }
}
