/*
 * Provides the parameter-list behaviour for this device: controllers for the full index list and
 * for a favorites list, plus reading and writing of favorite slots. Favorites are stored in
 * parameter index 0x261c, subindices 1 to 50. Each slot's value packs a target parameter's index
 * into the upper 16 bits and its subindex into bits 8 to 15. Reading decodes each slot into a
 * parameter keyed by slot number, and writing encodes it back the same way. The configuration
 * dialog reads all 50 slots, lets the user edit them, and writes all 50 back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Lanrovel.Engineering;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.CommonDialogs;
using Lanrovel.Gui.ParameterList;
using Lanrovel.Model.Device;

using Microsoft.Practices.Unity;

namespace Lanrovel.AddIn.Devicec500.FunctionExtensions
{   
    public class ParameterListExtension : IParameterListExtension
    {
        #region IFunctionStrategy Members
        public object Context { get; set; }
        #endregion

        #region IParameterListExtension Members

        /// <summary>
        /// A new controller is created on every call.
        /// </summary>
        public IParameterListController GetParameterListController()
        {
            return new IndexListController();
        }

        public bool HasTreeMenu
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets whether the component implements the user menu configuration or not.
        /// Return <c>false</c> if the component should not appear in the UI.
        /// </summary>
        public bool HasUserMenuConfigurationDialog
        {
            get { return true; }
        }


        /// <summary>
        /// Context must hold an IDevice, or the cast throws. Any read failure shows an error box
        /// and stops. Cancelling the dialog leaves the device unchanged, while OK writes all 50
        /// slots.
        /// </summary>
        public void ShowUserMenuConfigurationDialog(IWin32Window owner)
        {
            var device = (IDevice)Context;

            var config = ReadUserMenuConfig(device);
            if (config == null)
            {
                MessageBox.Show(owner, Strings.ErrorReadingFavorites, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            using (var selectionDialog = new ParameterSelectionForm())
            {

                // The 50 matches the number of slots that ReadUserMenuConfig and
                // WriteUserMenuConfig handle.
                selectionDialog.Initialize(device, 50, null, Strings.Favorites);
                selectionDialog.ParameterConfiguration = config;

                if (selectionDialog.ShowDialog(owner) != DialogResult.OK)
                {
                    return;
                }

                WriteUserMenuConfig(device, selectionDialog.ParameterConfiguration);
            }
        }

        /// <summary>
        /// Returns null when Read returns null, when any slot result has an error, or on any
        /// exception, so callers cannot tell these cases apart.
        /// </summary>
        static private Dictionary<int, IParameter> ReadUserMenuConfig(IDevice device)
        {
            try
            {
                var manager = SystemManager.GetService<IIndexParameterManager>();

                var configParameters = new List<IParameter>(50);
                var config = new Dictionary<int, IParameter>();

                for (int i = 1; i <= 50; i++)
                {
                    configParameters.Add(manager.GetIndexParameter(device, 0x261c, i));
                }

                var readParameterResults = manager.Read(configParameters);

                if (readParameterResults == null)
                    return null;

                foreach (var parameterResult in readParameterResults)
                {
                    if (parameterResult.HasError)
                        return null;

                    // The dictionary key is the slot parameter's own subindex, 1 to 50.
                    int slot = ((IndexId)parameterResult.Parameter.Id).SubIndex;
                    var paramId = (uint)parameterResult.ParameterValue.Value;

                    // Example: a raw value of 0x12345600 gives index 0x1234 and subIndex 0x56. The
                    // low byte is ignored.
                    var index = Convert.ToInt32(paramId >> 0x10);
                    var subIndex = Convert.ToInt32((paramId & 0xFF00) >> 8);

                    var parameter = manager.GetIndexParameter(device, index, subIndex);
                    // Add throws if a slot number repeats, and the catch then returns null.
                    config.Add(slot, parameter);
                }

                return config;

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Every call writes all 50 slots. A slot missing from config is written as 0. Errors are
        /// reported in a message box that has no owner window.
        /// </summary>
        static private void WriteUserMenuConfig(IDevice device, Dictionary<int, IParameter> config)
        {
            try
            {
                var manager = SystemManager.GetService<IIndexParameterManager>();
                // This is only the starting capacity; the list grows to hold all 50 values.
                var configValues = new List<IParameterValue>(32);

                for (int i = 1; i <= 50; i++)
                {
                    var indexParameter = manager.GetIndexParameter(device, 0x261c, i);
                    uint value = 0;
                    IParameter valueParameter;
                    if (config.TryGetValue(i, out valueParameter))
                    {
                        var indexData = (IndexId)valueParameter.Id;
                        // This is the reverse of the decoding in the read methods. For example,
                        // index 0x1234 and subindex 0x56 give 0x12340000 | 0x5600 = 0x12345600.
                        // The masks drop index bits above 16 and subindex bits above 8.
                        uint index = (Convert.ToUInt32(indexData.Index & 0xFFFF) << 0x10);
                        uint subIndex = (Convert.ToUInt32(indexData.SubIndex & 0xFF) << 8);
                        value = index | subIndex;
                    }

                    configValues.Add(manager.CreateParameterValue(indexParameter, value));
                }

                // All slot values go to the manager in a single Write call.
                manager.Write(configValues);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// If injection did not set Configuration, it is fetched from SystemManager before the
        /// controller is created.
        /// </summary>
        public IParameterListController GetFavoritesListController()
        {
            if (Configuration == null)
            {
                Configuration = SystemManager.GetService<IConfiguration>();
            }
            return new FavoritesIndexListController();
        }


        /// <summary>
        /// Reads only the first 8 slots.
        /// </summary>
        public Dictionary<int, IParameter> ReadFavorites(IDevice device)
        {
            return ReadFavorites(device, 8);
        }

        /// <summary>
        /// Reads all 50 slots.
        /// </summary>
        public Dictionary<int, IParameter> ReadAllFavorites(IDevice device)
        {
            return ReadFavorites(device, 50);
        }

        /// <summary>
        /// The two failure signals differ. It returns null when no slot parameters are found or
        /// Read returns null. It returns an empty dictionary when any result has an error or an
        /// exception occurs. Slot parameters that resolve to null are skipped, not read.
        /// </summary>
        private Dictionary<int, IParameter> ReadFavorites(IDevice device, int favoriteCount)
        {
            try
            {
                var manager = SystemManager.GetService<IIndexParameterManager>();

                var configParameters = new List<IParameter>(favoriteCount);
                var config = new Dictionary<int, IParameter>(favoriteCount);

                for (int i = 1; i <= favoriteCount; i++)
                {
                    var param = manager.GetIndexParameter(device, 0x261c, i);
                    if (param != null)
                        configParameters.Add(param);
                }

                if (configParameters.Count == 0)
                    return null;

                var readParameterResults = manager.Read(configParameters);

                if (readParameterResults == null)
                    return null;

        
                foreach (var parameterResult in readParameterResults)
                {
                    if (parameterResult.HasError)
                        return new Dictionary<int, IParameter>();

                    // Uses the same slot key and bit decoding as ReadUserMenuConfig.
                    var slot = ((IndexId)parameterResult.Parameter.Id).SubIndex;
                    var paramId = (uint)parameterResult.ParameterValue.Value;

                    var index = Convert.ToInt32(paramId >> 0x10);
                    var subIndex = Convert.ToInt32((paramId & 0xFF00) >> 8);

                    var parameter = manager.GetIndexParameter(device, index, subIndex);
                    config.Add(slot, parameter);
                }

                return config;

            }
            catch (Exception)
            {
                return new Dictionary<int, IParameter>();
            }
        }

        public bool IsSupportKeypad
        {
            get { return false; }
        }

        /// <summary>
        /// Unity sets this through property injection when the object is built up.
        /// </summary>
        [Dependency]
        public IConfiguration Configuration { get; set; }

        /// <summary>
        /// Writes one slot, given by index and subIndex, with valueParameter's index and subindex
        /// packed as in WriteUserMenuConfig. A null valueParameter writes 0. Returns true only when
        /// Write returns a result without an error that carries a non-null value.
        /// </summary>
        public bool WriteFavorites(IDevice device, int index, int subIndex, IParameter valueParameter)
        {
            var manager = SystemManager.GetService<IIndexParameterManager>();
            var indexParameter = manager.GetIndexParameter(device, index, subIndex);

            uint value = 0;
            if (valueParameter != null)
            {
                var indexData = (IndexId) valueParameter.Id;
                uint indexValue = (Convert.ToUInt32(indexData.Index & 0xFFFF) << 0x10);
                uint subIndexValue = (Convert.ToUInt32(indexData.SubIndex & 0xFF) << 8);
                value = indexValue | subIndexValue;
            }

            var parameterValue = manager.CreateParameterValue(indexParameter, value);
            var result = manager.Write(parameterValue);
            if ((result == null) || result.HasError)
            {
                return false;
            }
            // The ?. yields null, and so false, when the result has no ParameterValue.
            return (result.ParameterValue?.Value != null);
        }

        #endregion
    }
}
