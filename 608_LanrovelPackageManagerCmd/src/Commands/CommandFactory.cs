/*
 * Finds and builds commands by reflection. On first use it collects every type in this assembly
 * that derives from Command, directly or through another command such as ImportCommand, and caches
 * that list in a static field. CreateCommand and Commands both create new instances from the
 * cached types on each call, using Activator and the parameterless constructor.
 */
namespace Lanrovel.PackageManagerCmd.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

	static class CommandFactory
    {
        private static List<Type> commandTypes;

        public static Command CreateCommand(String commandName)
        {
            if (commandTypes == null)
            {
                ReadCommandTypes();
            }
            
            if (commandTypes == null)
            {
                return null;
            }

            foreach (Type type in commandTypes)
            {
                Command command = Activator.CreateInstance(type) as Command;
                // Matching ignores case, so "forceimport" finds ForceImport. The first type in
                // assembly order whose name matches wins, and instances built for non-matching
                // types are discarded.
                if (command != null && string.Compare(commandName, command.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return command;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a fresh list of new instances each time it is read, so callers that enumerate it
        /// twice get separate objects.
        /// </summary>
        public static IEnumerable<Command> Commands
        {
            get
            {
                if (commandTypes == null)
                {
                    ReadCommandTypes();
                }

                List<Command> commands = new List<Command>();
                if (commandTypes == null)
                {
                    return commands;
                }

                foreach (Type type in commandTypes)
                {
                    Command command = Activator.CreateInstance(type) as Command;
                    if (command != null)
                    {
                        commands.Add(command);
                    }
                }

                return commands;
            }
        }

        private static void ReadCommandTypes()
        {
            Assembly assembly = typeof(CommandFactory).Assembly;

            commandTypes = new List<Type>();

            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsSubclassOf(typeof(Command)))
                {
                    commandTypes.Add(type);
                }
            }
        }
    }
}
