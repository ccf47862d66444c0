using System.Collections.Generic;

namespace Lanrovel.Gui.ParameterDialogs
{
    public partial class ParameterDialogContainer
    {
        /// <summary>
        /// Takes back the marking that EnableHighLightParameters set on the controls of the page,
        /// before a new search marks its own hits.
        /// </summary>
        private void DisableHighLightParameters(ParameterDialogBase parameterDialog)
        {
            if (parameterDialog == null || this.highLightedParameterControls == null)
            {
                return;
            }

            foreach (dynamic control in this.highLightedParameterControls)
            {
                control.HighlightControl = false;
            }

            this.highLightedParameterControls = new List<object>();
        }
    }
}
