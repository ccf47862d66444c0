/*
 * Service contract that creates an ISafetyEditorController for a device, optionally under a native
 * parent window given as an IntPtr handle.
 */
using System;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.SafetyEditor.Contracts.Services
{
  /// <summary>
  /// Factory to create safety controllers.
  /// </summary>
  [Service]
  public interface ISafetyEditorControllerFactory
  {
    ISafetyEditorController CreateSafetyEditorController(IDevice device);
    ISafetyEditorController CreateSafetyEditorController(IDevice device, IntPtr parentWindowHandle);
  }
}
