/*
 * Runs the command-line tool. It prints usage when asked; otherwise it loads the customization
 * file, initializes the package manager environment, reads commands from the arguments and
 * executes them in order with a console logger. The process exit code is 0 on success, or the
 * ErrorNumber of the first failure, taken from DefaultExecutionResults or from the failing
 * command's result. The usage helpers list commands from CommandFactory with their argument names
 * and every distinct return value.
 */
namespace Lanrovel.PackageManagerCmd
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Text;

    using Lanrovel.PackageManagerCmd.CommandLine;
    using Lanrovel.PackageManagerCmd.Commands;
    using Lanrovel.Commands.PackageManagement;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Customization;
    using Lanrovel.Engineering.Customization.Contracts.Services;
    using Lanrovel.Engineering.Settings.Contracts;
    using Command = Lanrovel.PackageManagerCmd.Commands.Command;

    class Program
    {
        /// <summary>
        /// One logger serves the whole run. It may be redirected to a log file from the command
        /// line and is disposed after the commands run.
        /// </summary>
        private static readonly ConsoleLogger logger = new ConsoleLogger();

        [STAThread]
        [Localizable(false)]
        static Int32 Main(string[] args)
        {
            Console.WriteLine("Lanrovel - Package Manager");
            Console.WriteLine();

            // Any first argument containing "?", such as "/?" or "-?", prints the public usage and
            // exits with 0 before any setup; one containing "internal" lists all commands instead.
            if (args.Length > 0 && args[0].Contains("?"))
            {
                WritePublicCommandUsage();
                return 0;
            }
            if (args.Length > 0 && args[0].Contains("internal"))
            {
                WriteInternalCommandUsage();
                return 0;
            }

            try
            {
                // A CustomizationException from building the customization ends the run with -1
                // before the environment is initialized.
                SystemManager.RegisterInstance<ICustomization>(new Customization(GetCustomizationFile()));
            }
            catch (CustomizationException ce)
            {
                logger.WriteError(ce.ToString());
                return -1;
            }

            // Path.GetDirectoryName returns null for a root path, which is reported as an
            // incorrect installation (-99).
            if (Path.GetDirectoryName(Application.ExecutablePath) == null)
            {
                ExecuteResult result = DefaultExecutionResults.SystemInstallationIncorrect;
                logger.WriteResult(result);
                return result.ErrorNumber;
            }
 
            CommandLineReader commandLineReader = new CommandLineReader(args);
            // Set before initialization so that warnings from the setup below already go to the
            // log file.
            if (commandLineReader.LogFile != null)
                logger.SetOutputFile(commandLineReader.LogFile);

			try
			{
				// get the full location of the assembly
				string fullPath = Application.ExecutablePath;
				// A CustomSettingsException is only a warning and execution continues; any other
				// failure during setup returns -90 with the exception text.
				try
				{
					PackageManagerCmdStartUp.InitializeEnvironment(new FileInfo(fullPath), null);
				}
				catch (CustomSettingsException ex)
				{
					logger.WriteWarning(ex.Message);
				}
			}
			catch (Exception ex)
			{
				ExecuteResult result = DefaultExecutionResults.SystemManagerFailed;
				logger.WriteResult(result);
				logger.WriteLine(ex.ToString());
				return result.ErrorNumber;
			}

			IResult<ReadOnlyCollection<Command>> commands = commandLineReader.Commands;

            try
            {
                // A null or empty command list returns -1 (MissingStartArguments).
                if (commands.ResultObject == null || commands.ResultObject.Count == 0)
                {
                    ExecuteResult result = DefaultExecutionResults.MissingStartArguments;
                    logger.WriteResult(result);
                    return result.ErrorNumber;
                }

                StringBuilder sb = new StringBuilder("PackageManagerCmd.exe Arguments:");
                foreach (String arg in args)
                {
                    sb.AppendFormat(" {0}", arg);
                }

                logger.WriteLine(sb.ToString());

                // Commands run in the order given. The first result with HasError stops the loop
                // and its ErrorNumber becomes the exit code, so later commands never run.
                foreach (Command command in commands.ResultObject)
                {
                    logger.WriteLine(command.ToString());

                    ExecuteResult result = command.Execute(logger);
                    if (result.HasError)
                    {
                        logger.WriteLine("Execution failed: {0}: {1}", result.ErrorNumber, result.ErrorMessage);
                        return result.ErrorNumber;
                    }

                    // A successful result may still carry a message, which is logged as plain
                    // output.
                    String message = result.ErrorMessage;
                    if (!string.IsNullOrEmpty(message))
                    {
                        logger.WriteLine(message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from a command is logged in full and mapped to -98 (UnknownError).
                logger.WriteLine(ex.ToString());

                ExecuteResult result = DefaultExecutionResults.UnknownError;
                logger.WriteResult(result);
                return result.ErrorNumber;
            }
            finally
            {
                // Runs on every exit from this try, including the early returns above, so the
                // logger is disposed even when a command fails or throws.
                logger.Dispose();
            }

            return 0;
        }

        static FileInfo GetCustomizationFile()
        {
            String directory = Path.GetDirectoryName(typeof(Program).Assembly.CodeBase.Replace("file:///", ""));
            // A null directory, as for a root path, is raised as DirectoryNotFoundException.
            if (directory == null)
            {
                throw new DirectoryNotFoundException("Directory of executable cannot be evaluated");
            }

            return new FileInfo(Path.Combine(directory, @"Customization\Customization.xml"));
        }

        /// <summary>
        /// Prints one line per public command as "-Name [Arg1] [Arg2]" followed by its description,
        /// then the general return values and each command's own return values.
        /// </summary>
        [Localizable(false)]
        static void WritePublicCommandUsage()
        {
            Console.WriteLine("Syntax:\tPackageManagerCmd.exe [command] [command-parameters]");

            Console.WriteLine("Commands:");

            foreach (Command command in CommandFactory.Commands)
            {
                // Commands keeping the default Type internal_command are left out of this listing.
                if (command.Type == CommandType.internal_command)
                    continue;

                StringBuilder sb = new StringBuilder("-");
                sb.Append(command.Name);
                foreach (String argumentName in command.ArgumentNames)
                {
                    sb.AppendFormat(" [{0}]", argumentName);
                }

                Console.WriteLine(sb.ToString());
                Console.WriteLine("    {0}", command.Description);
            }

            Console.WriteLine("");
            Console.WriteLine("or");
            Console.WriteLine("");
            Console.WriteLine("Syntax:\tPackageManagerCmd.exe @[CommandFile]");

            Console.WriteLine();

            Console.WriteLine("Return values:");

            foreach (ExecuteResult result in DefaultExecutionResults.ExecutionResults)
            {
                Console.WriteLine(result.ToString());
            }

            // Several commands can report the same result, so each result's text is printed only
            // the first time it appears.
            List<String> writtenResults = new List<String>();

            foreach (Command command in CommandFactory.Commands)
            {
                if (command.Type == CommandType.internal_command)
                    continue;

                foreach (ExecuteResult result in command.ExecutionResults)
                {
                    string line = result.ToString();
                    if (!writtenResults.Contains(line))
                    {
                        writtenResults.Add(line);
                        Console.WriteLine(line);
                    }
                }
            }
        }

        /// <summary>
        /// Same layout as the public usage, but every command is listed, internal ones included,
        /// together with all their return values.
        /// </summary>
        [Localizable(false)]
        static void WriteInternalCommandUsage()
        {
            Console.WriteLine("Syntax:\tPackageManagerCmd.exe [command] [command-parameters]");

            Console.WriteLine("Commands:");

            foreach (Command command in CommandFactory.Commands)
            {
                StringBuilder sb = new StringBuilder("-");
                sb.Append(command.Name);
                foreach (String argumentName in command.ArgumentNames)
                {
                    sb.AppendFormat(" [{0}]", argumentName);
                }

                Console.WriteLine(sb.ToString());
                Console.WriteLine("    {0}", command.Description);
            }

            Console.WriteLine("");
            Console.WriteLine("or");
            Console.WriteLine("");
            Console.WriteLine("Syntax:\tPackageManagerCmd.exe @[CommandFile]");

            Console.WriteLine();

            Console.WriteLine("Return values:");

            foreach (ExecuteResult result in DefaultExecutionResults.ExecutionResults)
            {
                Console.WriteLine(result.ToString());
            }

            List<String> writtenResults = new List<String>();

            foreach (Command command in CommandFactory.Commands)
            {
                foreach (ExecuteResult result in command.ExecutionResults)
                {
                    string line = result.ToString();
                    if (!writtenResults.Contains(line))
                    {
                        writtenResults.Add(line);
                        Console.WriteLine(line);
                    }
                }
            }
        }
    }
}
