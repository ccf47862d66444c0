using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device8400.IOTabControls
{
    /// <summary>
    /// This is an interface for any control that changes a value by using the provided context 
    /// combined with a vector.
    /// </summary>
    public interface IChangingControl
    {
        /// <summary>
        /// This method is called when the control is created or loaded.
        /// </summary>
        /// <param name="context">This is the current device context.</param>
        void Initialize(IDevice context);

        /// <summary>
        /// This method is called when the control is deleted or unloaded.
        /// </summary>
        void StopMonitoring();

        /// <summary>
        /// This method is called when the control must start reading the context.
        /// </summary>
        void StartMonitoring();
    }
}
