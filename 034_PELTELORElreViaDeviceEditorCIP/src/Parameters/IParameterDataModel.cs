/*
 * Defines a parameter data model that raises property-change notifications and loads and saves its
 * data through an IConnector. It also tracks whether it is loading, saving or changed.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.WFC.Controls.PropertyView;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Parameters
{
    #region IParameterDataModel

    /// <summary>
    /// Interface IParameterDataModel
    /// </summary>
    public interface IParameterDataModel : INotifyPropertyChanged
    {
        bool IsLoading { get; set; }
        bool IsSaving { get; set; }
        bool IsChanged { get; set; }
        void LoadData(IConnector con);
        void SaveData(IConnector con);
        bool CheckReload( object sender, ParameterChangedEventArgs e );
    }

    #endregion
}
