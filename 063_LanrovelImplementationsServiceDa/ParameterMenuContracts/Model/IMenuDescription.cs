using System.Collections.Generic;

namespace Lanrovel.Engineering.ParameterMenu.Contracts.Model
{
    /// <summary>
    /// One menu of a device's parameter menu: its text and its submenus. The parameters of a menu
    /// come from <see cref="Services.IParameterMenu.GetParameters"/>.
    /// </summary>
    public interface IMenuDescription
    {
        string Text { get; }

        IList<IMenuDescription> SubMenus { get; }
    }
}
