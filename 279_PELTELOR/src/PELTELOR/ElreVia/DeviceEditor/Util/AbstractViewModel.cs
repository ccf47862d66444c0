namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    using PELTELOR.ElreVia.DeviceObject;
    using System.ComponentModel;

    /// <summary>
    /// Base class of a viewmodel for any parameter connector
    /// It has some basic implementations to notify the PropertyChanged
    /// </summary>
    public abstract class AbstractViewModel : INotifyPropertyChanged, IParameterDataModel
    {

        /// <summary>
        /// While false, NotifyPropertyChanged raises nothing, so an UpdateHandler on this model
        /// does not see the change as an edit.
        /// </summary>
        bool _bEnableEvents = true;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null && EnableEvents)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }

        }

        public bool EnableEvents
        {
            get { return _bEnableEvents; }
            set { _bEnableEvents = value; }
        }



        //IParameterDataModel
        public abstract bool CheckReload(object sender, ParameterChangedEventArgs e);

        /// <summary>
        /// The connector passed by UpdateHandler may be null.
        /// </summary>
        public abstract void LoadData(IConnector con);

        public abstract void SaveData(IConnector con);

    }
}
