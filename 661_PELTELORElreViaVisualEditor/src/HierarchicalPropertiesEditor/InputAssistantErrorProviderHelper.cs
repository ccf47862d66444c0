/*
 * Shows one validation message next to an edit control through a WinForms ErrorProvider, placing
 * the icon as the configuration specifies. SetControl must run before UpdateErrorText is called
 * without an explicit control, otherwise nothing is shown. UpdateErrors runs the hierarchical
 * properties checker on the edited object and shows only the first error found.
 */
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    internal class InputAssistantErrorProviderHelper
    {
        private readonly ErrorProviderPositionConfiguration _errorProviderWithPosition;
        private Control _control;

        internal InputAssistantErrorProviderHelper(ErrorProviderPositionConfiguration errorProviderWithPosition)
        {
            _errorProviderWithPosition = errorProviderWithPosition;
        }

        internal void SetControl(Control control)
        {
            // The control is remembered only when an ErrorProvider instance exists; otherwise any
            // previously stored control is kept.
            if (control == null || _errorProviderWithPosition == null || _errorProviderWithPosition.ErrorProviderInstance == null)
                return;

            _control = control;
        }

        /// <summary>
        /// Reads the object for the given project and GUID and initializes the checker with its
        /// frame interface configuration and the node. It then checks the control's text for the
        /// requested check types. The first error's message is shown, and an empty list clears the
        /// message.
        /// </summary>
        internal void UpdateErrors(int nProjectHandle, System.Guid gdObject, Control control, IHierarchicalPropertiesNodeBase node, CheckTypes checkTypes)
        {
            IHierarchicalPropertiesConfigurationChecker checker = APEnvironment.CreateHierarchicalPropertiesChecker();
            IVisualObject9 config = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdObject).Object as IVisualObject9;

            System.Diagnostics.Debug.Assert(config != null);

            checker.Initialize(config.FrameInterfaceConfiguration, node, nProjectHandle, gdObject);
            var lstErrors = checker.DoChecks(checkTypes, control.Text);

            if (lstErrors.Any() == true)
                UpdateErrorText(lstErrors.First().Message);
            else
                UpdateErrorText(string.Empty);
        }

        internal void UpdateErrorText(string stErrorText, Control additionalControl = null)
        {
            // additionalControl takes precedence over the stored control. Passing an empty string
            // clears the error icon, since ErrorProvider.SetError treats an empty string as no
            // error.
            if (_errorProviderWithPosition == null || _errorProviderWithPosition.ErrorProviderInstance == null || (additionalControl == null && _control == null))
                return;

            _errorProviderWithPosition.ErrorProviderInstance.SetError(additionalControl ?? _control, stErrorText);
            _errorProviderWithPosition.ErrorProviderInstance.SetIconAlignment(additionalControl ?? _control, _errorProviderWithPosition.IconAlignment);
            _errorProviderWithPosition.ErrorProviderInstance.SetIconPadding(additionalControl ?? _control, _errorProviderWithPosition.IconPadding);
        }
    }
}
