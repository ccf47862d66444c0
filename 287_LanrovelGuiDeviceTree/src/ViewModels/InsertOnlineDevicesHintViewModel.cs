/*
 * Holds a fixed hint text and a bindable UseSharedDeviceDescription flag whose setter raises a
 * property change on every assignment, even when the value is unchanged.
 */
using Lanrovel.Engineering.WpfInfrastructure;

namespace Lanrovel.Gui.DeviceTree.ViewModels
{
    public class InsertOnlineDevicesHintViewModel : BindableObject
    {
        private bool useSharedDeviceDescription;

        public InsertOnlineDevicesHintViewModel(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public bool UseSharedDeviceDescription
        {
            get { return useSharedDeviceDescription; }
            set
            {
                useSharedDeviceDescription = value;
                OnPropertyChanged(nameof(UseSharedDeviceDescription));
            }
        }
    }
}
