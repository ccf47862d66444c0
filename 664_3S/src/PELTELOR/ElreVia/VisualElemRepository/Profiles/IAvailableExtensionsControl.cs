/*
 * Declares a Windows Forms control for choosing visualization extensions. It exposes its
 * UserControl, takes the active set, reloads for a profile under a parent control, and raises
 * ActiveExtensionsChanged with ActiveExtensionEventArgs.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    [ReleasedInterface]
    public interface IAvailableExtensionsControl
    {
        UserControl UserControl { get; }
        event ActiveExtensionsChangedEventHandler ActiveExtensionsChanged;
        void SetActiveExtension( IVisualizationProfile[] activeExtensions );
        void ReloadContent( IVisualizationProfile profile, Control parent, IVisualizationProfile[] activeExtensions );
    }
    [ReleasedDelegate]
    public delegate void ActiveExtensionsChangedEventHandler( object sender, ActiveExtensionEventArgs args );
}
