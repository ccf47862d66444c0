/*
 * Names the two output layouts, None or Indented, an export may request.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DocExport
{
    public enum Formatting
    {
        [ReleasedEnumMember]
        None = 0x1,

        [ReleasedEnumMember]
        Indented = 0x2,
    }
}
