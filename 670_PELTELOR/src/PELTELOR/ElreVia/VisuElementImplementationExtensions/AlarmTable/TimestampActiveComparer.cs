/*
 * Orders alarm stubs by active timestamp in the reverse of the order that
 * AlarmBannerComplexElementCall.CompareTimestampActive defines, for use wherever an IComparer of
 * AlarmMetaObjectStub is expected.
 */
#region using
using System.Collections.Generic;

using PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable.MetaObjectStubs;
#endregion using

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable
{
    internal sealed class TimestampActiveComparer : IComparer<AlarmMetaObjectStub>
    {
        private AlarmBannerComplexElementCall _alarmBannerComplexElementCall = null;
        internal TimestampActiveComparer(AlarmBannerComplexElementCall alarmBannerComplexElementCall)
        {
            this._alarmBannerComplexElementCall = alarmBannerComplexElementCall;
        }
        public int Compare(AlarmMetaObjectStub x, AlarmMetaObjectStub y)
        {
            // Negating the result reverses the order: where CompareTimestampActive returns a
            // positive value for x, this returns a negative one, so x sorts first.
            return -this._alarmBannerComplexElementCall.CompareTimestampActive(x, y);
        }
    }
}
