using Lanrovel.Engineering;
using Lanrovel.Engineering.WpfDialogService.Contracts.Services;

namespace Lanrovel.Implementations.WpfDialogService;

[Component]
public class DialogService : IDialogService
{
    #region Implementierung der Schnittstelle IDialogService

    /// <summary>
    /// General method for displaying modal message
    /// </summary>
    /// <param name="message">Displayed message</param>
    /// <param name="title">Header of the message box</param>
    /// <param name="buttonTypes">Available button styles (ok, yesno, ...)</param>
    /// <param name="imageType">Available image types (Error, Warning, Information)</param>
    /// <param name="defaultResult">Default value, if user closes window with close button without selecting any button
    /// </param>
    public MessageBoxResult ShowModalMessage(string message,
        string title,
        MessageBoxButton buttonTypes,
        MessageBoxImage imageType,
        MessageBoxResult defaultResult)
    {
        // The casts convert by numeric value only, so the contract enums must keep the same values
        // as their System.Windows counterparts. A value with no matching member is passed through
        // unchecked. The call blocks until the user closes the box.
        return (MessageBoxResult)System.Windows.MessageBox.Show(message, title, (System.Windows.MessageBoxButton)buttonTypes, (System.Windows.MessageBoxImage)imageType, (System.Windows.MessageBoxResult)defaultResult);
    }

    #endregion
}
