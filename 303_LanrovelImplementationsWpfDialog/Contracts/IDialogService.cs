using Lanrovel.Engineering;

namespace Lanrovel.Engineering.WpfDialogService.Contracts.Services
{
    /// <summary>
    /// Shows modal messages for the engineering services; no part held this contract.
    /// </summary>
    [Service]
    public interface IDialogService
    {
        MessageBoxResult ShowModalMessage(string message, string title, MessageBoxButton buttonTypes, MessageBoxImage imageType, MessageBoxResult defaultResult);
    }

    /// <summary>
    /// Button sets of a message; the values are those of System.Windows.MessageBoxButton.
    /// </summary>
    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4
    }

    /// <summary>
    /// Images of a message; the values are those of System.Windows.MessageBoxImage.
    /// </summary>
    public enum MessageBoxImage
    {
        None = 0,
        Error = 16,
        Question = 32,
        Warning = 48,
        Information = 64
    }

    /// <summary>
    /// The button the user chose; the values are those of System.Windows.MessageBoxResult.
    /// </summary>
    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }
}
