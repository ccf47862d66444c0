/*
 * Supplies a lazily created package builder service: the first read of PackageBuilder brings up
 * SystemManager if needed, registering each IMPLEMENTATIONS.*.DLL file found beside this assembly
 * before startup, then fetches and caches the IPackageBuilder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;

namespace Lanrovel.MotorDescriptionEditor.ViewModel
{
  public static class Les
  {
    private static IPackageBuilder packageBuilderInstance;

    public static IPackageBuilder PackageBuilder
    {
      get
      {
        if (packageBuilderInstance == null)
        {
          // Runs before GetService so the implementation assemblies are registered first; if the
          // fetched service is null, the field stays null and the next read tries again.
          Initialize();
          packageBuilderInstance = SystemManager.GetService<IPackageBuilder>();
        }
        return packageBuilderInstance;
      }
    }

    private static void Initialize()
    {
      // When SystemManager is already initialized, no assemblies are loaded here and the existing
      // setup is used as it is.
      if (!SystemManager.IsInitialized)
      {
        SystemManager.Initialize(null);
        var tracing = SystemManager.GetTracing(typeof(Les));
        var implPath = Path.GetDirectoryName(typeof(Les).Assembly.Location);
        if (!string.IsNullOrEmpty(implPath))
          LoadImplementations(new DirectoryInfo(implPath), tracing);
        // Called only after the implementation assemblies have been registered above.
        SystemManager.Startup();
      }
    }

    private static void LoadImplementations(DirectoryInfo implementationsDirectoryPath, ITracing tracing)
    {
      tracing.EnterMethod(implementationsDirectoryPath);
      var implementationFilePaths = from filePath in implementationsDirectoryPath.GetFiles()
                                                                  select filePath;
      //Only allow DLLs as file extension, otherwise an exception in Assembly.LoadFrom would be raised.
      var implementationFiles = implementationFilePaths.Where((fi) => { return fi.Name.StartsWith("IMPLEMENTATIONS.", StringComparison.OrdinalIgnoreCase) && fi.Name.EndsWith(".DLL", StringComparison.OrdinalIgnoreCase); });
      foreach (var implementationFile in implementationFiles)
      {
        try
        {
          // A file that fails to load or register is traced and skipped, and the remaining files
          // are still tried.
          SystemManager.RegisterComponents(Assembly.LoadFrom(implementationFile.FullName));
          tracing.Debug("Implementation assembly loaded: {0}", implementationFile.FullName);
        }
        catch (Exception ex)
        {
          tracing.Exception("Implementation loader failed.", ex);
        }
      }
      tracing.LeaveMethod();
    }
  }
}
