using Lanrovel.Setup.Frame.Contracts;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.DenyOldInfo;

/// <summary>
/// ViewModel implementation for <see cref="DenyOldInstallControl" />
/// </summary>
public class DenyOldInstallViewModel : BindableBase
{
    private readonly ISetupController controller;
    private readonly IVersionHelper versionHelper;

    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DenyOldInstallViewModel" /> class.
    /// </summary>
    public DenyOldInstallViewModel(ISetupController controller, IVersionHelper versionHelper)
    {
        this.controller = controller;
        this.versionHelper = versionHelper;
    }

    #endregion Public Constructors

    #region Public Properties

    /// <summary>
    /// Gets the message header.
    /// </summary>
    /// <value>
    /// The header.
    /// </value>
    public virtual string Header => string.Format(TextData.Header, versionHelper?.GetDisplayVersion(controller)
.Middle);

    /// <summary>
    /// Gets the message subheader.
    /// </summary>
    /// <value>
    /// The sub header.
    /// </value>
    public virtual string SubHeader => string.Format(TextData.SubHeader, controller?.Messages?.ProductTitle);

    #endregion Public Properties
}
