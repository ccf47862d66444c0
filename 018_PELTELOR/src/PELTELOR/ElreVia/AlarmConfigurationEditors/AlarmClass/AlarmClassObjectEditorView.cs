/*
 * Supplies the alarm class icon's resource name to the shared alarm class editor view, so plain
 * alarm class objects open with it.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    [TypeGuidAttribute("{3923C179-F614-4096-A4B6-C2862E94B49E}")]
    internal sealed class AlarmClassObjectEditorView : AbstractAlarmClassObjectEditorView
    {
        protected override string SmallIconName
        {
            get { return "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.AlarmClassSmall.ico"; }
        }
    }
}
