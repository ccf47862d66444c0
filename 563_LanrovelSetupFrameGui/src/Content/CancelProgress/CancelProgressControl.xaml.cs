using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.CancelProgress;

/// <summary>
/// Interaction logic for CancelProgressControl.xaml
/// </summary>
[ExcludeFromCodeCoverage]
public partial class CancelProgressControl : UserControl
{
    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CancelProgressControl"/> class.
    /// </summary>
    public CancelProgressControl()
    {
        // The language is set before the XAML is loaded.
        this.UpdateLanguage();
        InitializeComponent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CancelProgressControl" /> class.
    /// </summary>
    public CancelProgressControl(CancelProgressViewModel viewmodel) : this() => DataContext = viewmodel;

    #endregion Public Constructors
}
