/*
 * A Prism module that, once initialized, places DeviceInformationControl in the device information
 * region. The control shows its view model's device name, type and firmware version side by side.
 * The view model reads each value from the host's device information on every get, and gives an
 * empty string when that information or the value is missing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.View;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace Lanrovel.Safety.DeviceInformationModule
{
    /// <summary>
    /// The module that shows which device the editor works on, in the device information region.
    /// </summary>
    public class DeviceInformation : IModule
    {
        private readonly IRegionManager regionManager;

        public DeviceInformation(IRegionManager regionmanager)
        {
            this.regionManager = regionmanager;
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The view is registered by type, so the region builds the control, and the view model
            // its constructor needs, only when the region asks for the view.
            this.regionManager.RegisterViewWithRegion(RegionNames.DeviceInformationRegion, typeof(Views.DeviceInformationControl));
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}

namespace Lanrovel.Safety.DeviceInformationModule.ViewModels
{
    /// <summary>
    /// The device's name, type and firmware version, read from the device information the host
    /// gave the editor.
    /// </summary>
    public class DeviceInformationViewModel : Observable<DeviceInformationViewModel>, IDisposable
    {
        private readonly ICommonSettings commonSettings;

        public DeviceInformationViewModel(ICommonSettings commonsettings)
        {
            this.commonSettings = commonsettings;
        }

        public string DeviceName => commonSettings.DeviceInformation?.DeviceName ?? string.Empty;

        public string DeviceType => commonSettings.DeviceInformation?.DeviceType ?? string.Empty;

        public string Version => commonSettings.DeviceInformation?.Version?.ToString() ?? string.Empty;

        public void Dispose()
        {
            // Disposing only calls GC.SuppressFinalize; nothing else is released.
            GC.SuppressFinalize(this);
        }
    }
}

namespace Lanrovel.Safety.DeviceInformationModule.Views
{
    public class DeviceInformationControl : UserControl
    {
        public DeviceInformationControl(ViewModels.DeviceInformationViewModel viewModel)
        {
            DataContext = viewModel;
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            // The bindings use nameof, so a renamed view model property keeps its binding. Each
            // TextBlock gets a 10-unit right margin as spacing.
            foreach (var property in new[] { nameof(viewModel.DeviceName), nameof(viewModel.DeviceType), nameof(viewModel.Version) })
            {
                var text = new TextBlock { Margin = new Thickness(0, 0, 10, 0) };
                text.SetBinding(TextBlock.TextProperty, new Binding(property));
                panel.Children.Add(text);
            }

            Content = panel;
        }
    }
}
