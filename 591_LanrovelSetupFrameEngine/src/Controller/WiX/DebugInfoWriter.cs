/*
 * Writes two diagnostic files into the user's temp folder. The first is a copy of a given
 * configuration file, and the second is a text listing of every file found under a working folder.
 * The constructor captures the temp path and an optional log callback. CreateDebugOutputInTemp
 * then copies the config and writes the listing, logging a warning before it starts and an error
 * if anything throws.
 */
using System;
using System.IO;
using System.Text;
using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX
{
    public class DebugInfoWriter
    {
        private const string PayloadFile = "payload.txt";
        private const string XmlSourceFile = "bootstrapperInfo.xml";
        private readonly Action<string, LogLevelType> log;
        private readonly string tempPath;

        public DebugInfoWriter(Action<string, LogLevelType> logDelegate)
        {
            this.tempPath = Path.GetTempPath();
            this.log = logDelegate;
        }

        public void CreateDebugOutputInTemp(string workingFolder, string configFilePath)
        {
            // If either argument is blank, nothing is written and nothing is logged.
            if (string.IsNullOrWhiteSpace(workingFolder) || string.IsNullOrWhiteSpace(configFilePath))
            {
                return;
            }

            try
            {
                this.log?.Invoke(string.Format(WiXTextData.LogMessageCreateDebugFile, this.tempPath), LogLevelType.Warn);
                if (!Directory.Exists(this.tempPath))
                {
                    Directory.CreateDirectory(this.tempPath);
                }

                var destFileName = Path.Combine(this.tempPath, DebugInfoWriter.XmlSourceFile);
                // File.Copy without the overwrite flag fails when the target already exists, so an
                // earlier copy is removed first.
                if (File.Exists(destFileName))
                {
                    File.Delete(destFileName);
                }

                File.Copy(configFilePath, destFileName);
                // File.Create truncates any earlier listing. Each path found recursively through
                // all subdirectories is written as UTF-8 followed by the platform newline, giving
                // one line per file.
                using (var payLoadFile = File.Create(Path.Combine(this.tempPath, DebugInfoWriter.PayloadFile)))
                {
                    foreach (var filePath in Directory.GetFiles(workingFolder, "*.*", SearchOption.AllDirectories))
                    {
                        var content = Encoding.UTF8.GetBytes(filePath + Environment.NewLine);
                        payLoadFile.Write(content, 0, content.Length);
                    }

                    payLoadFile.Flush();
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing config file or an unreadable working folder, is
                // logged as an error and swallowed, and files already written are left in place.
                this.log?.Invoke(string.Format(WiXTextData.LogMessageDebugInfoError, ex), LogLevelType.Error);
            }
        }
    }
}
