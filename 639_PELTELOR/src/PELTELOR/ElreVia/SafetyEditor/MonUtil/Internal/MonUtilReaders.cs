// Written from their callers: the monitoring utility's readers of a safety application's code sections. The string
// and value table readers are the code format's own (SafetyStringTableReader, SafetyValueTableReader) on the content
// string table; the section reader base reads a section's tag and length as the code format's readers do.
using _3S.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.MonUtil.Internal
{
    internal abstract class AbstractMonUtilCodeSectionReader
    {
        private readonly SafetyCodeReader _codeReader;

        internal AbstractMonUtilCodeSectionReader(SafetyCodeReader scr)
        {
            _codeReader = scr;
        }

        protected SafetyCodeReader CodeReader
        {
            get { return _codeReader; }
        }

        internal abstract void ReadSection();

        /// <summary>Reads the section's tag, which must be the one expected, and its length.</summary>
        protected void ReadSectionTag(CodeFormatSectionTags expectedTag)
        {
            int nActualTag = _codeReader.ReadSectionTag();
            if ((((int)expectedTag) & 0xFF) != ((nActualTag >> 24) & 0xFF))
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }
            _codeReader.ReadInt32();
        }
    }

    internal class MonUtilStringTableReader : SafetyStringTableReader
    {
        internal MonUtilStringTableReader(SafetyCodeReader scr)
            : base(scr, CodeFormatSectionTags.ContentStringTable)
        {
        }
    }

    internal class MonUtilValueTableReader : SafetyValueTableReader
    {
        internal MonUtilValueTableReader(SafetyCodeReader scr)
            : base(scr)
        {
        }
    }

    /// <summary>A declaration of an object's code as monitoring finds it: its name, type and number.</summary>
    internal class MonUtilBinaryPathItem
    {
        internal MonUtilBinaryPathItem(string stName, string stType, int nDeclarationNumber)
        {
            Name = stName;
            Type = stType;
            DeclarationNumber = nDeclarationNumber;
        }

        internal string Name { get; private set; }

        internal string Type { get; private set; }

        internal int DeclarationNumber { get; private set; }
    }
}
