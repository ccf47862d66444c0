using System.Windows.Forms;

namespace Lanrovel.Engineering.AddInManagement.Contracts.Model
{
    /// <summary>
    /// The control an add-in hands out for one of its descriptions; the host shows and hides it.
    /// </summary>
    public interface IAddInControl
    {
        Control AddInControl { get; }

        IAddInControlDescription AddInControlDescription { get; }

        void OnShowAddInControl();

        void OnHideAddInControl();
    }
}
