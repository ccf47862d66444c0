/*
 * Runs a command-line executable from a given working folder and logs its output and error lines
 * to an ILog. Each output line also goes through an optional callback, and any non-blank text the
 * callback returns is sent through a MessageFileWriter. RunCli prepares the message file, checks
 * the folder, starts the process with both streams redirected, and blocks until it exits. While it
 * waits, the event handlers do the per-line work on other threads. DisplayMessage sends text
 * straight through the same writer, so it shares that channel with messages taken from the
 * process.
 */
namespace Lanrovel.Setup.CliCaller
{
    using System;
    using System.Diagnostics;
    using System.IO;

    using Lanrovel.Setup.Contracts;
    using Lanrovel.Setup.MessageTunnel;

    public class CliExecutor
    {
        #region Fields

        private readonly string cliExecutableName;
        private readonly Func<string, string> extractMessageCallback;
        private readonly ILog log;
        private readonly MessageFileWriter messageFileWriter;
        private readonly string workingFolder;

        #endregion

        #region Constructors and Destructors

        public CliExecutor(string workingFolder, string cliExecutableName, Func<string, string> extractMessageCallback, ILog log)
        {
            this.workingFolder = workingFolder;
            this.cliExecutableName = cliExecutableName;
            this.extractMessageCallback = extractMessageCallback;
            this.log = log;

            this.messageFileWriter = new MessageFileWriter();
        }

        #endregion

        #region Public Properties

        public string CommandLineArgumentsFile => "DA65B5F1-2DAC-4E69-AA7A-5167EDCB3342.txt";

        #endregion

        #region Public Methods and Operators

        public void DisplayMessage(string msg)
        {
            this.messageFileWriter.SendText(msg);
        }

        /// <summary>
        /// Returns the process exit code. If preparing the message file fails, the error is only
        /// logged and the run goes on. A blank or nonexistent working folder throws
        /// InvalidOperationException before the process starts.
        /// </summary>
        public int RunCli(string arguments)
        {
            try
            {
                this.messageFileWriter.EnsureFile();
            }
            catch (Exception e)
            {
                this.log.Log(e.ToString());
            }

            if (string.IsNullOrWhiteSpace(this.workingFolder) || !Directory.Exists(this.workingFolder))
            {
                throw new InvalidOperationException(string.Format(TextData.ErrorInvalidWorkingFolder, this.workingFolder));
            }

            var exePath = Path.Combine(this.workingFolder, this.cliExecutableName);

            this.log.Log(TextData.LogStartProcess, exePath, arguments);

            // UseShellExecute must be false for the two streams to be redirected, and
            // EnableRaisingEvents is needed for Exited to fire.
            using (var proc = new Process
                             {
                                 StartInfo =
                                     {
                                         UseShellExecute = false,
                                         WorkingDirectory = this.workingFolder,
                                         FileName = exePath,
                                         Arguments = arguments,
                                         RedirectStandardError = true,
                                         RedirectStandardOutput = true
                                     },
                                 EnableRaisingEvents = true
                             })
            {
                proc.OutputDataReceived += this.Proc_OutputDataReceived;
                proc.ErrorDataReceived += this.Proc_ErrorDataReceived;
                proc.Exited += this.Proc_Exited;

                proc.Start();
                // Asynchronous line reading can only begin after Start, and it feeds the
                // DataReceived handlers while WaitForExit blocks this thread.
                proc.BeginOutputReadLine();
                proc.BeginErrorReadLine();
                proc.WaitForExit();

                proc.OutputDataReceived -= this.Proc_OutputDataReceived;
                proc.ErrorDataReceived -= this.Proc_ErrorDataReceived;
                proc.Exited -= this.Proc_Exited;

                return proc.ExitCode;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Null data, which marks the end of a stream, becomes an empty string. Braces become
        /// brackets so that text such as "{0}" cannot act as a placeholder when a logger treats the
        /// message as a format string, as ConsoleLogger does.
        /// </summary>
        private string GetText(DataReceivedEventArgs e)
        {
            return (e?.Data ?? "").Replace('{', '[').Replace('}', ']');
        }

        private void Proc_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            this.log.Log(TextData.ErrorDuringProcess, this.GetText(e));
        }

        private void Proc_Exited(object sender, EventArgs e)
        {
            this.log.Log(TextData.LogProcessEnded);
        }

        private void Proc_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            string txt = this.GetText(e);

            this.log.Log("CLI:\t" + txt);

            // With a null callback nothing is extracted, and blank results are not sent.
            var extractedMsg = this.extractMessageCallback?.Invoke(txt);
            if (!string.IsNullOrWhiteSpace(extractedMsg))
            {
                this.messageFileWriter.SendText(extractedMsg);
            }
        }

        #endregion
    }
}
