using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.CancelStart;

/// <summary>
/// Interaction logic for CancelStart.xaml
/// </summary>
[ExcludeFromCodeCoverage]
public partial class CancelStartControl : UserControl
{
    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CancelStartControl"/> class.
    /// </summary>
    public CancelStartControl()
    {
        // The language is set before the XAML is loaded.
        this.UpdateLanguage();
        InitializeComponent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CancelStartControl" /> class.
    /// </summary>
    public CancelStartControl(CancelStartViewModel viewModel) : this() => this.DataContext = viewModel;

    #endregion Public Constructors
}
