/*
 * Base for input-assistant editors. Each instance builds its own error provider helper from the
 * given position configuration, and derived editors use it to show validation messages.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public abstract class InputAssistantBase
    {
        internal readonly InputAssistantErrorProviderHelper _errorProviderHelper;

        protected InputAssistantBase(ErrorProviderPositionConfiguration errorProvider)
        {
            _errorProviderHelper = new InputAssistantErrorProviderHelper(errorProvider);
        }
    }
}
