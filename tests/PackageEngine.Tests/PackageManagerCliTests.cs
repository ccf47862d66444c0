using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PackageEngine.Tests
{
   /// <summary>The package manager's command line (423), started as its own process on the installation of the test.</summary>
   public partial class PackageEngineTests
   {
      /// <summary>
      /// Copies the program and the plug-ins beside it (the engine, and this host's doubles of the host
      /// services the engine requires) into the installation folder, gives it a profile, and runs it there.
      /// </summary>
      private int RunPackageManager(string stArguments, out string stOutput)
      {
         foreach (string stFile in Directory.GetFiles(Path.GetDirectoryName(typeof(PackageEngineTests).Assembly.Location)))
            File.Copy(stFile, Path.Combine(_stRoot, Path.GetFileName(stFile)), true);
         Directory.CreateDirectory(Path.Combine(_stRoot, "Profiles"));
         File.WriteAllText(Path.Combine(_stRoot, "Profiles", "Std.profile"), "<Profile />");

         ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(_stRoot, "PackageManager.exe") + "\" " + stArguments)
         {
            WorkingDirectory = _stRoot,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
         };
         info.EnvironmentVariables["MONO_IOMAP"] = "all";
         using (Process process = Process.Start(info))
         {
            var error = process.StandardError.ReadToEndAsync();
            stOutput = process.StandardOutput.ReadToEnd() + error.Result;
            process.WaitForExit();
            return process.ExitCode;
         }
      }

      [Fact]
      public void CommandLineInstallsAPackage()
      {
         string stTarget = Path.Combine(_stRoot, "Target");
         string stPackage = MakePackage(stTarget);

         string stOutput;
         Assert.True(RunPackageManager("--profile=Std --install=\"" + stPackage + "\"", out stOutput) == 0, stOutput);

         Assert.Contains("Installing Test package", stOutput);
         Assert.Equal("installed by the package", File.ReadAllText(Path.Combine(stTarget, "readme.txt")));
         Assert.Contains(Engine.GetInstalledPackages(), p => p.Id == PackageGuid);
      }

      [Fact]
      public void CommandLineUninstallsAPackage()
      {
         string stTarget = Path.Combine(_stRoot, "Target");
         Install(MakePackage(stTarget));

         string stOutput;
         Assert.True(RunPackageManager("--profile=Std --uninstall=\"" + PackageGuid.ToString("B") + ",1.0.0.0\"", out stOutput) == 0, stOutput);

         Assert.False(File.Exists(Path.Combine(stTarget, "readme.txt")));
         Assert.False(Engine.IsPackageInstalled(PackageGuid, new Version(1, 0, 0, 0)));
      }
   }
}
