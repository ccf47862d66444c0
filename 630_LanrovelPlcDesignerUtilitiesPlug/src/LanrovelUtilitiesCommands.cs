/*
 * Runs the host's offline boot project command through the engine's command manager. The command
 * gets a fixed argument string, the target directory and the device GUID as text.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    internal class LanrovelUtilitiesCommands : Lanrovel.PlcDesigner.Utilities.Contracts.ILanrovelUtilitiesCommands
    {
        // Command argument strings
        private const string CreateOfflineBootProjectArgument = "forLDAFile";

        // Command GUIDS
        private static readonly Guid CreateOfflineBootProjectCommand = new Guid("cf46872e-7cf6-484e-acee-f8b9da763449");

        public void CreateOfflineBootProject(string targetDirectoryPath, Guid deviceGuid)
        {
            // The command reads its parameters by position, so this order of argument, path, then
            // GUID must be kept.
            string[] parameter = new string[3];
            parameter[0] = CreateOfflineBootProjectArgument;
            parameter[1] = targetDirectoryPath;
            parameter[2] = deviceGuid.ToString();

            ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(CreateOfflineBootProjectCommand, parameter);
        }
    }
}
