using System.Windows.Forms;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies
{
    /// <summary>
    /// Device-specific part of the export dialog that supplies the LDA options.
    /// </summary>
    public interface IExportOptionsControl
    {
        /// <summary>
        /// UI control containing options to fill.
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// UI control title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Changes UI control's visibility of passwords.
        /// </summary>
        /// <param name="show">True to show the passwords</param>
        void ShowPasswords(bool show);

        /// <summary>
        /// Returns if data entered in the UI control is valid.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Returns data entered in the UI control.
        /// </summary>
        ILdaOptions Data { get; }
    }
}
