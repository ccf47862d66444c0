using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.CloseProcess;

/// <summary>
/// Interaction logic for CloseProcessControl.xaml
/// </summary>
[ExcludeFromCodeCoverage]
[SuppressMessage("Major Code Smell", "S1075:URIs should not be hardcoded", Justification = "Narrow scope")]
public partial class CloseProcessControl : UserControl
{
    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CloseProcessControl" /> class.
    /// </summary>
    public CloseProcessControl()
    {
        // The language is updated before InitializeComponent here; the order differs from
        // DenyOldInstallControl.
        this.UpdateLanguage();
        InitializeComponent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CloseProcessControl" /> class.
    /// </summary>
    public CloseProcessControl(CloseProcessModel viewmodel) : this() => DataContext = viewmodel;

    #endregion Public Constructors

    #region Private Properties

    /// <summary>
    /// Direct cast: a DataContext of another type throws InvalidCastException, while a null
    /// DataContext leaves the null-conditional calls below doing nothing.
    /// </summary>
    private CloseProcessModel ViewModel => (CloseProcessModel)DataContext;

    #endregion Private Properties

    #region Private Methods

    /// <summary>
    /// Starting and stopping the polling timer with the control's lifetime keeps it from ticking
    /// while the view is not shown.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e) => ViewModel?.OnLoaded();

    private void UserControl_Unloaded(object sender, RoutedEventArgs e) => ViewModel?.OnUnloaded();

    #endregion Private Methods
}
