/*
 * Writes a debug snapshot into the current user's temp folder: a copy of the bootstrapper
 * configuration file, plus a UTF-8 text file that lists every file under a working folder, one
 * full path per line. Nothing happens when either path is blank. Any exception during the copy or
 * the listing is caught and logged at Error level through the optional delegate instead of being
 * thrown, so callers need no guard of their own.
 */
using System;
using System.IO;
using System.Linq;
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
            // The temp path is resolved once, when the writer is built, and both output files go
            // there on every call.
            tempPath = Path.GetTempPath();
            this.log = logDelegate;
        }

        public void CreateDebugOutputInTemp(string workingFolder, string configFilePath)
        {
            if (string.IsNullOrWhiteSpace(workingFolder) || string.IsNullOrWhiteSpace(configFilePath))
            {
                return;
            }

            try
            {
                log?.Invoke(string.Format(WiXTextData.LogMessageCreateDebugFile, tempPath), LogLevelType.Information);

                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }

                var bootstrapperInfoFile = Path.Combine(tempPath, XmlSourceFile);

                // An older copy is deleted first, because File.Copy without the overwrite flag
                // throws when the target already exists.
                if (File.Exists(bootstrapperInfoFile))
                {
                    File.Delete(bootstrapperInfoFile);
                }

                File.Copy(configFilePath, bootstrapperInfoFile);

                // File.Create truncates an existing listing, so each call replaces the previous
                // payload file instead of appending to it.
                using (var testFile = File.Create(Path.Combine(tempPath, PayloadFile)))
                {
                    var queueFiles = Directory.GetFiles(workingFolder, "*.*", SearchOption.AllDirectories);
                    foreach (var path in queueFiles)
                    {
                        var message = $"{path}{Environment.NewLine}";
                        var data = System.Text.Encoding.UTF8.GetBytes(message).ToArray();
                        testFile.Write(data, 0, data.Length);
                    }

                    testFile.Flush();
                }
            }
            catch (Exception e)
            {
                // The exception object fills the format placeholder through its ToString, so the
                // log entry carries the stack trace as well as the message.
                log?.Invoke(string.Format(WiXTextData.LogMessageDebugInfoError, e), LogLevelType.Error);
            }
        }
    }
}
