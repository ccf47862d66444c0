using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// Provides access to a parameter list controller to control how parameters are displayed.
    /// </summary>
    public interface IParameterListExtension : IFunctionStrategy
    {
        /// <summary>
        /// gets the controller used by a parameter lists
        /// </summary>
        IParameterListController GetParameterListController();

        /// <summary>
        /// gets if extension has menu-tree with subMenus
        /// </summary>
        /// <returns>true== extension has menu-tree</returns>
        bool HasTreeMenu { get; }
        
        /// <summary>
        /// Gets a value indicating whether the ExtensionHost should show or hide    
        /// the menu entry for configuration
        /// </summary>
        bool HasUserMenuConfigurationDialog { get; }
        
        /// <summary>
        /// show the user Menu configuration dialog
        /// </summary>
        /// <param name="owner">parent elementary window</param>
        void ShowUserMenuConfigurationDialog(IWin32Window owner);

        /// <summary>
        /// Returns true if this extension supports Keypad-View.
        /// </summary>
        bool IsSupportKeypad { get; }

        /// <summary>
        /// Gets the controller to render the Favorites list.
        /// </summary>
        /// <returns>A IParameterListController for the Favorites list</returns>
        IParameterListController GetFavoritesListController();

        /// <summary>
        /// Reads the favorites.
        /// </summary>
        /// <param name="device">The device for which the favorites should be read.</param>
        /// <returns>Favorites parameters with their id as key.</returns>
        Dictionary<int, IParameter> ReadFavorites(IDevice device);

        /// <summary>
        /// Writes the favorites.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="index">The index.</param>
        /// <param name="subIndex">Index of the sub.</param>
        /// <param name="valueParameter">The value parameter.</param>
        /// <returns>True if applying was sucessfull</returns>
        bool WriteFavorites(IDevice device, int index, int subIndex, IParameter valueParameter);

        /// <summary>
        /// Return all parameters of Favorites
        /// </summary>
        /// <param name="device">Selected device</param>
        /// <returns>List of favorites parameter</returns>
        Dictionary<int, IParameter> ReadAllFavorites(IDevice device);
    }
}
