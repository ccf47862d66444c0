using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lanrovel.Setup.Frame.Gui.Content.Banner;

/// <summary>
/// Interaction logic for BannerControl.xaml
/// </summary>
[ExcludeFromCodeCoverage]
public partial class BannerControl : UserControl
{
    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="BannerControl"/> class.
    /// </summary>
    public BannerControl()
    {
        // The language is set before the XAML is loaded.
        this.UpdateLanguage();
        InitializeComponent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BannerControl" /> class.
    /// </summary>
    public BannerControl(BannerViewModel viewModel) : this() => DataContext = viewModel;

    #endregion Public Constructors

    #region Private Methods

    private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // DragMove throws unless the left button is down, so it is called only for that button.
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            Application.Current.MainWindow?.DragMove();
        }
    }
    #endregion Private Methods
}
