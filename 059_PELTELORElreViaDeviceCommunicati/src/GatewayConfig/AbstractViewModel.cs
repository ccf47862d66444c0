/*
 * Base view model that raises PropertyChanged for the named property and then marks the object as
 * changed; nothing in this class ever clears that flag again.
 */
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    public abstract class AbstractViewModel : INotifyPropertyChanged
    {
        bool _bIsChanged = false;

        public bool IsChanged
        {
            get { return _bIsChanged; }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }

            _bIsChanged = true;
        }
    }
}
