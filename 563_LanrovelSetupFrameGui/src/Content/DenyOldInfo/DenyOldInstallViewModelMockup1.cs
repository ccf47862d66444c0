namespace Lanrovel.Setup.Frame.Gui.Content.DenyOldInfo;

/// <summary>
/// For use with xaml design time application only.
/// </summary>
public class DenyOldInstallViewModelMockup1 : DenyOldInstallViewModel
{
    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DenyOldInstallViewModelMockup1"/> class.
    /// </summary>
    public DenyOldInstallViewModelMockup1() : base(default, default)
    {
    }

    #endregion Public Constructors

    #region Public Properties

    /// <inheritdoc/>
    public override string Header => string.Format(TextData.Header, "1.2.3.4");

    /// <inheritdoc/>
    public override string SubHeader => string.Format(TextData.SubHeader, "My Super Software");

    #endregion Public Properties
}
