namespace Lanrovel.Commands.PackageManagement
{
	/// <summary>
	/// Interface for loggers supported by the package management command.
	/// </summary>
	public interface ICommandLogger
	{
		//
		// Summary:
		//     Writes a detail message to the command logger.
		//
		// Parameters:
		//   format:
		//     The formatting string for the message.
		//
		//   args:
		//     Objects to format into the formatted message.
		void WriteCommandDetail(string format, params object[] args);
		//
		// Summary:
		//     Writes a debug message to the command logger.
		//
		// Parameters:
		//   format:
		//     A formatting string to use for the message.
		//
		//   args:
		//     Objects to format into the formatted message.
		void WriteDebug(string format, params object[] args);
		//
		// Summary:
		//     Writes a verbose message to the command logger.
		//
		// Parameters:
		//   format:
		//     A formatting string to use for the message.
		//
		//   args:
		//     Objects to format into the formatted message.
		void WriteVerbose(string format, params object[] args);
		//
		// Summary:
		//     Writes a warning message to the command logger.
		//
		// Parameters:
		//   format:
		//     A formatting string to use for the message.
		//
		//   args:
		//     Objects to format into the formatted message.
		void WriteWarning(string format, params object[] args);
		//
		// Summary:
		//     Writes an error message to the command logger.
		//
		// Parameters:
		//   format:
		//     A formatting string to use for the message.
		//
		//   args:
		//     Objects to format into the formatted message.
		void WriteError(string format, params object[] args);

		//
		// Summary:
		//     Writes the results of the execution to the command logger.
		//
		// Parameters:
		//   result:
		//     An ExecuteResult object containing the results of the script execution.
		void WriteResult(ExecuteResult result);

    }
}
