/*
 * Supplies the alarm class template icon's resource name to the shared alarm class editor view, so
 * template objects open with it.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    [TypeGuidAttribute("{40E02212-B5C1-4E84-AE72-2A2EAF814BA3}")]
    internal sealed class AlarmClassTemplateObjectEditorView : AbstractAlarmClassObjectEditorView
    {
        protected override string SmallIconName
        {
            get { return "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.AlarmClassTemplateSmall.ico"; }
        }
    }
}
