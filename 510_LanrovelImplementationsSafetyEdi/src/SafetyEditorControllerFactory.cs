/*
 * Builds a SafetyEditorController for a device, either without an owner window or with a window
 * handle that the controller later passes to the created editor as its owner.
 */
namespace Lanrovel.Implementations.SafetyEditorController
{
    using System;

    using Engineering;
    using Engineering.SafetyEditor.Contracts.Services;

    using Model.Device;

    /// <summary>
    /// Creates a safety editor
    /// </summary>
    [Component]
    internal class SafetyEditorControllerFactory : ISafetyEditorControllerFactory
    {
        public ISafetyEditorController CreateSafetyEditorController(IDevice device)
        {
            // A null handle means no owner window is set when the editor control is created.
            return new SafetyEditorController(device, null);
        }

        public ISafetyEditorController CreateSafetyEditorController(IDevice device, IntPtr parentWindowHandle)
        {
            // The handle becomes a non-null nullable here, so even IntPtr.Zero is passed on as the
            // owner.
            return new SafetyEditorController(device, parentWindowHandle);
        }
    }
}
