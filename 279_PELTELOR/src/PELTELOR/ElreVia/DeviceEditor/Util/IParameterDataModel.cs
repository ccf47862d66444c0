using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    /// <summary>
    /// Interface for parameter data models
    /// </summary>
    public interface IParameterDataModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Loads the data
        /// </summary>
        /// <param name="con">Device config</param>
        void LoadData(IConnector con);

        /// <summary>
        /// Saves the data
        /// </summary>
        /// <param name="con">Device config</param>
        void SaveData(IConnector con);

        /// <summary>
        /// Checks whether the data has to be reloaded after a parameter change
        /// </summary>
        /// <param name="sender">Sender of the change</param>
        /// <param name="e">Parameter change arguments</param>
        /// <returns>True, if the data has to be reloaded</returns>
        bool CheckReload(object sender, ParameterChangedEventArgs e);
    }
}
