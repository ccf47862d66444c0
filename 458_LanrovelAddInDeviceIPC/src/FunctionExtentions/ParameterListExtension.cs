/*
 * Answers the parameter-list contract with fixed values: no parameter list controller, a tree
 * menu, no user-menu configuration dialog and no keypad support. Reading favorites returns null
 * and writing them reports false. GetFavoritesListController returns a new CodeListController on
 * each call. Context is stored, but no member here reads it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.ParameterList;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceIPC.FunctionExtentions
{
    public class ParameterListExtension : IParameterListExtension
    {
        public object Context { get; set; }

        public IParameterListController GetParameterListController()
        {
            return null;
        }

        public bool HasTreeMenu
        {
            get { return true; }
        }

        public bool HasUserMenuConfigurationDialog
        {
            get { return false; }
        }
        /// <summary>
        /// Does nothing; HasUserMenuConfigurationDialog reports false.
        /// </summary>
        public void ShowUserMenuConfigurationDialog(IWin32Window owner)
        {
        }

        public bool IsSupportKeypad
        {
            get { return false; }
        }

        public IParameterListController GetFavoritesListController()
        {
            return new CodeListController();
        }

        public Dictionary<int, IParameter> ReadFavorites(IDevice device)
        {
            return null;
        }

        public bool WriteFavorites(IDevice device, int index, int subIndex, IParameter valueParameter)
        {
            return false;
        }

        public Dictionary<int, IParameter> ReadAllFavorites(IDevice device)
        {
            return null;
        }
    }
}
