using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Gui.ExtendedParameterList;

namespace Lanrovel.AddIn.ParameterList
{
    /// <summary>
    /// The parameter list page as the add-in host shows it: the extended parameter list control,
    /// its communication resumed while shown and suspended while hidden.
    /// </summary>
    public class ParameterListAddInControl : ExtendedParameterListControl, IAddInControl
    {
        public ParameterListAddInControl(IAddInControlDescription addInControlDescription)
        {
            AddInControlDescription = addInControlDescription;
        }

        public IAddInControlDescription AddInControlDescription { get; }

        public void OnShowAddInControl()
        {
            OnShowControl();
        }

        public void OnHideAddInControl()
        {
            OnHideControl();
        }
    }
}
