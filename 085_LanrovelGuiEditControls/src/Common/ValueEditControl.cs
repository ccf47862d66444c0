using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// Edit control for one parameter value.
    /// </summary>
    public class ValueEditControl : UserControl
    {
        /// <summary>
        /// A value can be edited unless the edit mode makes it read-only for all, or the parameter
        /// has no write access. Without a parameter only the edit mode decides.
        /// </summary>
        public static bool IsEditable(EditMode editMode, IParameter parameter)
        {
            if (editMode == EditMode.ReadOnlyFromAll)
            {
                return false;
            }

            return parameter == null || parameter.Attributes.HasWriteAccess();
        }
    }
}
