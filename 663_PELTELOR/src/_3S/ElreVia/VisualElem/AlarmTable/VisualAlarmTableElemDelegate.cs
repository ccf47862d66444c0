/*
 * Alarm table form of the shared tabular alarm delegate; its only change is a default element
 * height of 130.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
    [TypeGuid("{0B9363A7-9A1A-4838-B320-C4948A5839D2}")]
    internal sealed class VisualAlarmTableElemDelegate : AlarmTablularElemDelegate
    {
        internal override int DefaultElementHeight
        {
            get { return 130; }
        }
    }
}
