/*
 * A setup plugin that hooks into numbered installer steps. After planning, it writes the process's
 * command-line arguments to a text file in the working folder. Around installation it starts and
 * stops a message file watcher, and afterwards it deletes the arguments file. The path written in
 * step 4 is kept in a field so that step 6 can remove it. After a successful install or repair, it
 * edits an XML options file under the user's roaming application data, setting a stored date value
 * far into the future. Every failure is logged rather than thrown, so setup continues.
 */
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.MessageTunnel;
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace Lanrovel.Setup.Plugin.Plcd
{
    public class Plugin : IPlugin
    {
        /// <summary>
        /// The watcher is created only on the first access to Value. If step 5 never ran, the Stop
        /// call in step 6 builds a fresh watcher just to stop it.
        /// </summary>
        private readonly Lazy<MessageFileWatcher> messageFile;

        /// <summary>
        /// Set by WriteCommandArgumentsFile and read by DeleteCommandArgumentsFile. It stays null
        /// if step 4 never reached the assignment.
        /// </summary>
        private string commandArgumentsFile;

        public Plugin()
        {
            this.messageFile = new Lazy<MessageFileWatcher>(() =>
            {
                return new MessageFileWatcher();
            });
        }

        public string Name => TextData.Title;
        public int Priority => 10;

        public void OnStep1PreInitialize(ISetupConfig config)
        {
        }

        public void OnStep2Initialized(ISetupConfig config)
        {
        }

        public void OnStep3LicenseChange(ISetupConfig config)
        {
        }

        public void OnStep4PlanningComplete(ISetupConfig config)
        {
            this.WriteCommandArgumentsFile(config);
        }

        public void OnStep5StartInstall(ISetupConfig config)
        {
            // Watcher errors are logged, not rethrown, so a failing watcher cannot abort the
            // installation.
            try
            {
                this.messageFile.Value.Start(config);
            }
            catch (Exception ex)
            {
                config.Log(ex.ToString(), LogLevelType.Error);
            }
        }

        public void OnStep6InstallationDone(ISetupConfig config, bool success)
        {
            // Cleanup runs before the success check, so the arguments file is removed whether or
            // not the installation succeeded.
            this.DeleteCommandArgumentsFile(config);

            try
            {
                this.messageFile.Value.Stop();
            }
            catch (Exception ex)
            {
                config.Log(ex.ToString(), LogLevelType.Error);
            }

            if (success && this.IsInstallOrRepair(config))
            {
                this.SuppressSurvey(config);
            }
        }

        public void OnStep7HiddenRemoval(ISetupConfig config)
        {
        }
        
        private bool IsInstallOrRepair(ISetupConfig config)
        {
            return config.BootstrapperAction == LaunchActionType.Install || config.BootstrapperAction == LaunchActionType.Repair;
        }
        
        private void SuppressSurvey(ISetupConfig config)
        {
            config.Log(TextData.LogSuppressSurveyStart, LogLevelType.Information);

            XmlDocument xmlDocument = new XmlDocument();
            string searchFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PLCDesigner");
            config.Log(string.Format(TextData.LogSuppressSurveySearchPath, searchFolder), LogLevelType.Information);

            try
            {
                // The search covers all subfolders, and the first path ending in the expected name
                // wins, in the order the file system returns paths. A missing folder throws and is
                // caught below.
                string filePath = Directory.GetFiles(searchFolder, "*.opt", SearchOption.AllDirectories).FirstOrDefault(f => f.EndsWith("PLCDesigner.opt"));

                if (string.IsNullOrEmpty(filePath))
                {
                    config.Log(string.Format(TextData.LogSuppressSurveyNoFile, searchFolder), LogLevelType.Information);
                    return;
                }

                config.Log(string.Format(TextData.LogSuppressSurveyLoadFile, filePath), LogLevelType.Information);
                xmlDocument.Load(filePath);

                // Selects the DateTime value inside the entry keyed by the given identifier. If
                // the XML layout differs, nothing is changed and the file is not saved.
                XmlNode node = xmlDocument.SelectSingleNode("Single/Dictionary/Entry/Value/Single[Single='{717FF764-BC0D-4052-A7CF-BF5059A78206}']/Dictionary[@Name='Values']/Entry/Value/Single[@Type='System.DateTime']");

                if (node == null)
                {
                    config.Log(string.Format(TextData.LogSuppressSurveyNodeNotFound, filePath), LogLevelType.Information);
                    return;
                }

                // Overwrites the stored date with a far-future value and saves the file in place.
                // Only the first matching node is changed.
                node.InnerText = "01/01/9999 00:00:00";
                xmlDocument.Save(filePath);
            }
            catch (Exception ex)
            {
                // Errors here are logged only at Information level, so a missing or unreadable
                // options file never fails setup.
                config.Log(string.Format(TextData.LogSuppressSurveyError, ex), LogLevelType.Information);
            }
        }

        private void WriteCommandArgumentsFile(ISetupConfig config)
        {
            try
            {
                string[] commandLineArgs = Environment.GetCommandLineArgs();

                // The file name is fixed, so each run overwrites any earlier file in the same
                // working folder.
                commandArgumentsFile = Path.Combine(config.WorkingFolderPath, "DA65B5F1-2DAC-4E69-AA7A-5167EDCB3342.txt");

                config.Log(string.Format(TextData.LogWritingCommandArgumentsFile, commandLineArgs.Length, commandArgumentsFile), LogLevelType.Information);

                File.WriteAllLines(commandArgumentsFile, commandLineArgs);
            }
            catch (Exception ex)
            {
                config.Log(ex.ToString(), LogLevelType.Warning);
            }
        }

        private void DeleteCommandArgumentsFile(ISetupConfig config)
        {
            try
            {
                // Returns when step 4 never set a path or the file is already gone, so calling
                // this without a prior write does nothing.
                if (string.IsNullOrEmpty(this.commandArgumentsFile) || !File.Exists(this.commandArgumentsFile))
                {
                    return;
                }

                config.Log(string.Format(TextData.LogRemovingCommandArgumentsFile, commandArgumentsFile), LogLevelType.Information);

                File.Delete(this.commandArgumentsFile);
            }
            catch (Exception ex)
            {
                config.Log(ex.ToString(), LogLevelType.Warning);
            }
        }
    }
}
