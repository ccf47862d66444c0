using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace VisualStyles.Tests
{
   /// <summary>
   /// Starts a visual tool as its README command does: its exe in its own build folder under mono, with the profile
   /// beside it, on the X display the tests run on, in a home folder of the test's own; then watches the display's
   /// windows (xwininfo) for its main window.
   /// </summary>
   internal sealed class StartedProgram : IDisposable
   {
      private readonly Process _process;

      internal StartedProgram(string partFolder, string exeName, string arguments)
      {
         // The tests run from tests/<Area>.Tests/bin/<Configuration>/<Framework>/; the exe lies in the same
         // configuration folder of its part.
         string baseDirectory = Path.GetDirectoryName(typeof(StartedProgram).Assembly.Location);
         string framework = Path.GetFileName(baseDirectory);
         string configuration = Path.GetFileName(Path.GetDirectoryName(baseDirectory));
         string root = Path.GetFullPath(Path.Combine(baseDirectory, "..", "..", "..", "..", ".."));
         string exeFolder = Path.Combine(root, partFolder, "bin", configuration, framework);
         string home = Path.Combine(Path.GetTempPath(), "VisualTools.Tests", Path.GetRandomFileName());
         Directory.CreateDirectory(home);
         var info = new ProcessStartInfo("mono", "\"" + Path.Combine(exeFolder, exeName) + "\" " + arguments)
         {
            WorkingDirectory = exeFolder,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
         };
         info.EnvironmentVariables["MONO_IOMAP"] = "all";
         info.EnvironmentVariables["HOME"] = home;
         info.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
         info.EnvironmentVariables.Remove("XDG_DATA_HOME");
         Output.AppendLine(info.FileName + " " + info.Arguments);
         _process = Process.Start(info);
         _process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (Output) Output.AppendLine(e.Data); };
         _process.ErrorDataReceived += (sender, e) => { if (e.Data != null) lock (Output) Output.AppendLine(e.Data); };
         _process.BeginOutputReadLine();
         _process.BeginErrorReadLine();
      }

      internal System.Text.StringBuilder Output { get; } = new System.Text.StringBuilder();

      internal bool HasExited => _process.HasExited;

      /// <summary>Whether a top-level window of that caption appears on the display within the time.</summary>
      internal bool WaitForWindow(string caption, TimeSpan timeout)
      {
         DateTime end = DateTime.UtcNow + timeout;
         do
         {
            if (Windows().Contains("\"" + caption + "\""))
               return true;
            Thread.Sleep(500);
         }
         while (DateTime.UtcNow < end && !_process.HasExited);
         return false;
      }

      /// <summary>Whether a window of that caption is shown (an error box of the start-up shows an "OK" button).</summary>
      public bool Shows(string caption) => Windows().Contains("\"" + caption + "\"");

      private static string Windows()
      {
         var info = new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true };
         using (Process xwininfo = Process.Start(info))
         {
            string stTree = xwininfo.StandardOutput.ReadToEnd();
            xwininfo.WaitForExit();
            return stTree;
         }
      }

      public void Dispose()
      {
         if (!_process.HasExited)
         {
            _process.Kill();
            _process.WaitForExit();
         }
         _process.Dispose();
      }
   }
}
