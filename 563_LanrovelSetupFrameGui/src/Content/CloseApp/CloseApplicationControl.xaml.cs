using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.CloseApp;

/// <summary>
/// Interaction logic for CloseApplicationControl.xaml
/// </summary>
[ExcludeFromCodeCoverage]
public partial class CloseApplicationControl : UserControl
{
    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CloseApplicationControl"/> class.
    /// </summary>
    public CloseApplicationControl()
    {
        this.UpdateLanguage();
        InitializeComponent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CloseApplicationControl" /> class.
    /// </summary>
    public CloseApplicationControl(CloseApplicationViewModel viewmodel) : this() => DataContext = viewmodel;

    #endregion Public Constructors
}
