/*
 * Alarm banner form of the shared tabular alarm delegate; its only change is a default element
 * height of 25.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
    [TypeGuid("{07F4BD45-60EC-4376-8CD1-D24D8BCD655E}")]
    internal sealed class VisualAlarmBannerElemDelegate : AlarmTablularElemDelegate
    {
        internal override int DefaultElementHeight
        {
            get { return 25; }
        }
    }
}
