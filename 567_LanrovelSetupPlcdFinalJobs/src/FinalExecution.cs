/*
 * Dispatches each final setup job according to the operation mode, and for one job also the
 * execution mode, both read from the shared CommandArguments. Each public method builds a fresh
 * action object with the same log and arguments and calls it once. The device cleanup needs two
 * runs: a Prepare run before installation records the current devices in a temp file, and an
 * Execute run afterwards reads that file to find what was added.
 */
using System;
using DotNetFile = System.IO.File;
using DotNetDirectory = System.IO.Directory;
using DotNetPath = System.IO.Path;
using Lanrovel.Setup.Contracts;
using Lanrovel.Setup.Plcd.FinalJobs.CustomActions;
using System.Linq;

namespace Lanrovel.Setup.Plcd.FinalJobs
{
    public class FinalExecution
    {
        private readonly ILog log;
        private readonly CommandArguments commandArguments;

        public FinalExecution(ILog log, CommandArguments commandArguments)
        {
            this.log = log;
            this.commandArguments = commandArguments;
        }

        /// <summary>
        /// Remove unwanted devices from device cache (requires a PLCDesigner restart to apply effect).
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public void ExecuteRemoveUnwantedDevices()
        {
            // Prepare and Execute use separate instances, so no state passes between them except
            // the temp file that Prepare writes.
            if (commandArguments.OperationMode == OperationMode.Prepare)
            {
                var prepare = new RemoveUnwantedDevicesAction(log);
                prepare.Prepare();
            }
            else if (commandArguments.OperationMode == OperationMode.Execute)
            {
                var execute = new RemoveUnwantedDevicesAction(log);
                execute.RemoveUnwantedDevices();
            }
            else
            {
                // None, and Undefined, which equals it, land here and throw.
                throw new InvalidOperationException("Unknown OperationMode: " + commandArguments.OperationMode);
            }
        }

        /// <summary>
        /// Replaces the PLCSafetyParameterListPlugIn.dll with a customized version.
        /// </summary>
        public void ExecuteSafetyParameterListPlugin()
        {
            // Both conditions must hold; a Repair, an Uninstall or a Prepare run only logs.
            if (commandArguments.OperationMode == OperationMode.Execute &&
                commandArguments.ExecutionMode == ExecutionMode.Install)
            {
                var replaceSafetyPlugin = new SafetyParameterListPluginAction(commandArguments, log);
                replaceSafetyPlugin.ReplaceSafetyPlugin();
                return;
            }

            // The message gets the operation mode alone, even when it was the execution mode that
            // failed the check.
            log.Log(TextData.FinalExecution_ExecuteSafetyParameterListPlugin_WrongMode, commandArguments.OperationMode);
        }

        /// <summary>
        /// This function substitutes the PLCD standard libraries for 32 bit with the 64 bit versions (and vice versa)
        /// depending on the PLCD architecture.
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public void ExecuteSubstitute32to64BitAction()
        {
            // Unlike the safety plugin job, this one ignores the execution mode, so it also runs
            // on repair or uninstall.
            switch (commandArguments.OperationMode)
            {
                case OperationMode.Execute:
                    // Copy the custom 64bit Files for PLC automation Device and 64bit
                    var execute = new Substitute32to64BitActionAction(commandArguments, log);
                    execute.ReplaceFilesPlugin();
                    break;

                case OperationMode.Prepare:
                    throw new InvalidOperationException("OperationMode \"Prepare\" is not yet implemented for Customaction 'Substitute32to64BitActionAction'.");

                default:
                    // None or Undefined returns without doing or logging anything.
                    break;
            }
        }


        public void ExecuteSubstituteFilesAction()
        {
            // Any mode other than Execute only logs.
            if (commandArguments.OperationMode == OperationMode.Execute)
            {
                var execute = new SubstituteFilesAction(commandArguments, log);
                execute.ReplaceFiles();
                return;
            }

            log.Log(TextData.FinalExecution_ExecuteSafetyParameterListPlugin_WrongMode, commandArguments.OperationMode);
        }
    }
}
