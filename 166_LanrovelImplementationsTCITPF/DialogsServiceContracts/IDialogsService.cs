namespace Lanrovel.Engineering.DialogsService.Contracts.Services
{
    /// <summary>The service that shows the engineering's common dialogs; its callers here use no member of it.</summary>
    [Service]
    public interface IDialogsService
    {
    }
}
