using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Lanrovel.Setup.Frame.Gui.Content.DenyOldInfo;

/// <summary>
/// Interaction logic for DenyOldInstallControl.xaml
/// </summary>
[ExcludeFromCodeCoverage]
[SuppressMessage("Major Code Smell", "S1075:URIs should not be hardcoded", Justification = "Narrow scope")]
public partial class DenyOldInstallControl : UserControl
{
    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DenyOldInstallControl"/> class.
    /// </summary>
    public DenyOldInstallControl()
    {
        // Unlike the other controls, the language update runs after InitializeComponent, so it is
        // applied to elements that already exist.
        InitializeComponent();
        this.UpdateLanguage();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DenyOldInstallControl" /> class.
    /// </summary>
    public DenyOldInstallControl(DenyOldInstallViewModel viewModel) : this() => DataContext = viewModel;

    #endregion Public Constructors
}
