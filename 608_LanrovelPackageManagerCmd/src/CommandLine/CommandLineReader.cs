namespace Lanrovel.PackageManagerCmd.CommandLine
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Lanrovel.Engineering;
    using Lanrovel.PackageManagerCmd.Commands;

    /// <summary>
    /// Reads the commands of the command line: "-Name" starts a command, the values after it are
    /// its arguments in order, and "name=value" sets a property of the command. "-LogFile file"
    /// sends the output to a file, and "@file" reads the same tokens from the lines of a file.
    /// </summary>
    class CommandLineReader
    {
        private const string LogFileOption = "LogFile";

        public CommandLineReader(string[] args)
        {
            var tokens = new List<string>();
            foreach (var arg in args)
            {
                if (arg.StartsWith("@", StringComparison.Ordinal) && File.Exists(arg.Substring(1)))
                {
                    tokens.AddRange(File.ReadAllLines(arg.Substring(1)).SelectMany(SplitLine));
                }
                else
                {
                    tokens.Add(arg);
                }
            }

            Commands = Read(tokens);
        }

        public FileInfo LogFile { get; private set; }

        /// <summary>The commands in the order given; an error result names an unknown command.</summary>
        public IResult<ReadOnlyCollection<Command>> Commands { get; }

        private IResult<ReadOnlyCollection<Command>> Read(IList<string> tokens)
        {
            var commands = new List<Command>();
            Command current = null;
            int argumentIndex = 0;
            for (int i = 0; i < tokens.Count; i++)
            {
                string token = tokens[i];
                if (token.StartsWith("-", StringComparison.Ordinal))
                {
                    string name = token.Substring(1);
                    if (string.Equals(name, LogFileOption, StringComparison.OrdinalIgnoreCase))
                    {
                        if (i + 1 < tokens.Count)
                        {
                            LogFile = new FileInfo(tokens[++i]);
                        }

                        continue;
                    }

                    current = CommandFactory.CreateCommand(name);
                    if (current == null)
                    {
                        return new Result<ReadOnlyCollection<Command>>(null, "Unknown command: " + name);
                    }

                    commands.Add(current);
                    argumentIndex = 0;
                }
                else if (current != null)
                {
                    int separator = token.IndexOf('=');
                    if (separator > 0)
                    {
                        current.SetProperty(token.Substring(0, separator), token.Substring(separator + 1));
                    }
                    else
                    {
                        current.SetArgument(argumentIndex++, token);
                    }
                }
            }

            return new Result<ReadOnlyCollection<Command>>(new ReadOnlyCollection<Command>(commands));
        }

        private static IEnumerable<string> SplitLine(string line)
        {
            // Values in quotes may hold blanks.
            var parts = line.Split('"');
            for (int i = 0; i < parts.Length; i++)
            {
                if (i % 2 == 1)
                {
                    yield return parts[i];
                }
                else
                {
                    foreach (var part in parts[i].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        yield return part;
                    }
                }
            }
        }
    }
}
