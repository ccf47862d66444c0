using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using VisualMessage = PELTELOR.ElreVia.VisualElem.VisualMessage;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Written from its callers (in no part): a finding of the login visualization's element check, kept as its own
    /// kind so that the event watcher removes the findings of a login visualization before it checks it again.
    /// </summary>
    internal class VisualMessageLoginVisu : VisualMessage
    {
        internal VisualMessageLoginVisu(IMetaObject mo, string stText, Severity severity, short sLength, long lPosition)
            : base(mo.ObjectGuid, mo.ProjectHandle, stText, severity, sLength, lPosition)
        {
        }
    }
}
