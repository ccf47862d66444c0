/*
 * Design-time subclass of CloseProcessModel that returns fixed sample values and has no controller
 * or event aggregator.
 */
namespace Lanrovel.Setup.Frame.Gui.Content.CloseProcess;

internal class CloseProcessModelMockup : CloseProcessModel
{
    #region Public Constructors

    /// <summary>
    /// Both base arguments are null, so any base member that needs the controller is overridden
    /// below.
    /// </summary>
    public CloseProcessModelMockup() : base(default, default) => ProcessNameDetectionErrorMessage = "An serious error occured";

    #endregion Public Constructors

    #region Public Properties

    public override string[] ForbiddenProcessNames => new[] { "ForbiddenProcess 1", "ForbiddenProcessName 2" };
    public override string Message => "Setup cannot be performed while another Lanrovel Engineering Tool is running. Please quit these programs.";
    /// <summary>
    /// The getter always returns true and the setter discards writes.
    /// </summary>
    public override bool ProcessNameDetectionError
    {
        get => true;
        protected set { }
    }

    /// <summary>
    /// Also true, unlike the base, which negates the error flag.
    /// </summary>
    public override bool ProcessNameDetectionOk => true;

    #endregion Public Properties
}
