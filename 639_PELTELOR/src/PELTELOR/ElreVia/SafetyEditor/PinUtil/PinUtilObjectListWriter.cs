/*
 * Writes an object list as an AppObjectList section: the entry count, then for each entry the
 * string ids of name, type, version and domain plus its content CRC, in the order
 * PinUtilObjectListReader reads them back.
 */
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    class PinUtilObjectListWriter : AbstractPinUtilCodeSectionWriter
    {
        private readonly List<IObjectEntry> _objectList;
        private readonly PinUtilStringTableWriter _pustw;

        internal PinUtilObjectListWriter(SafetyCodeWriter scw, PinUtilStringTableWriter pustw, List<IObjectEntry> objectList)
            : base(scw)
        {
            // Every name, type, version and domain must have been added to the string table writer
            // before WriteSection, or GetStringRef throws KeyNotFoundException.
            Debug.Assert(pustw != null);
            Debug.Assert(objectList != null);
            _objectList = objectList;
            _pustw = pustw;
        }

        internal override void WriteSection()
        {
            StartTag(CodeFormatSectionTags.AppObjectList);
            CodeWriter.WriteInt32(_objectList.Count);
            for(int i = 0; i < _objectList.Count; i++)
            {
                CodeWriter.WriteObjectEntry(_pustw.GetStringRef(_objectList[i].Name), _pustw.GetStringRef(_objectList[i].Type),
                                            _pustw.GetStringRef(_objectList[i].Version), _pustw.GetStringRef(_objectList[i].Domain),
                                            _objectList[i].ContentCrc);
            }
            EndTag();
        }
    }
}
