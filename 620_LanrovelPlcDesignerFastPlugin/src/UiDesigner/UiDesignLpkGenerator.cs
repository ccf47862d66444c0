using System;
using System.IO;

namespace Lanrovel.PlcDesigner.Fast.Plugin.UiDesigner
{
  /// <summary>
  /// Where the build puts a controller's user-interface design package: beside the project file,
  /// named after the project and the controller device.
  /// </summary>
  internal static class UiDesignLpkGenerator
  {
    internal const string EasyUiLpkFileExtension = "easyuilpk";

    /// <summary>
    /// "C:\p\Machine.project" and device d give "C:\p\Machine.d.easyuilpk"; null without a saved
    /// primary project.
    /// </summary>
    internal static string GetPlcProjectEasyUiLpkFileName(Guid guidPlcDevice)
    {
      string projectPath = APEnvironment.Engine.Projects.PrimaryProject?.Path;
      if (string.IsNullOrEmpty(projectPath) || string.IsNullOrEmpty(Path.GetExtension(projectPath)))
      {
        return null;
      }
      return Path.ChangeExtension(projectPath, guidPlcDevice + "." + EasyUiLpkFileExtension);
    }
  }
}
