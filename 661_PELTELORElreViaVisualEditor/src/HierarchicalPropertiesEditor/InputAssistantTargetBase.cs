/*
 * Base for input-assistant targets. It provides no argument formatters, reports itself always
 * enabled, and offers the common categories chosen by _bAllowConstants.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public abstract class InputAssistantTargetBase : InputAssistantBase, IInputAssistantTarget
    {

        /// <summary>
        /// Set by derived classes and passed as the only argument when the common category list is
        /// built.
        /// </summary>
        protected bool _bAllowConstants;

        protected InputAssistantTargetBase(ErrorProviderPositionConfiguration errorProvider)
            : base(errorProvider)
        {
        }

        #region IInputAssistantTarget Members

        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
        {
            get { return null; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            return CommonInputAssistantCategories.InputAssistantCategories(_bAllowConstants);
        }

        /// <summary>
        /// The method is empty, so completing an input assistant triggers nothing in this class.
        /// </summary>
        public void InputAssistantCompleted(string stText) { }

        /// <summary>
        /// Virtual so derived targets, such as the variable-types editor, can replace the category
        /// list. GetInputAssistantCategories is not virtual and keeps returning the common list.
        /// </summary>
        public virtual IInputAssistantCategory[] GetCategories()
        {
            return CommonInputAssistantCategories.InputAssistantCategories(_bAllowConstants);
        }

        #endregion
    }
}
